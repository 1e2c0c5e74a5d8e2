// Job 1: boot.
using UnityEngine;
using Xunit;

/// <summary>
/// Boots once and checks the first run: the GameManager is master, the keyboard is player 0 named
/// P1, and the menu opens on main.
/// </summary>
public class BootTests
{
	[Fact]
	public void BootKeepsTheMasterGameManagerAndAttachesTheKeyboardAsP1()
	{
		Game.Boot();
		GameManager gm = GameManager.Instance;
		Assert.True(gm.isMaster);
		Assert.IsType<PCControllerManager>(gm.CM);
		Assert.Equal("P1", gm.CM.GetUsernameByID(0));
		Assert.IsType<PCManager>(gm.platformManager);
		Assert.IsType<PCAchievementManager>(gm.achievementManager);
		Assert.Equal("main", Game.Get(Object.FindObjectOfType<MainMenuController>(), "menuProgress").ToString());
		Application.LoadLevel(ChambaraScenes.TitleScene);
		Host.Step(2);
		Assert.Equal(ChambaraScenes.TitleScene, Application.loadedLevelName);
		// Same shows no second GameManager replaced the first across the scene load; Assert.True
		// on the Unity object shows it was not destroyed.
		Assert.Same(gm, GameManager.Instance);
		Assert.True(gm);
		Game.NoErrors();
	}
}
