/*
 * Swaps to tutorialKey's string when the menu's static tutorial event fires; OnDestroy
 * unsubscribes so the event stops reaching destroyed objects.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultipleLocalizedText : LocalizedText {
	[SerializeField] string tutorialKey;

	protected override void Awake() {
		base.Awake ();
		MainMenuController.onTutorialSelect += SetTutorialText;
	}

	private void SetTutorialText(){
		SetLocalizedText (tutorialKey);
	}

	private void OnDestroy(){
		MainMenuController.onTutorialSelect -= SetTutorialText;
	}

}
