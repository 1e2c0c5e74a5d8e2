/*
 * Runs the in-match pause menu and the forced pause shown when a player disconnects. Each frame,
 * Update watches Start or Options from the controllers of players in the match. It records which
 * controller paused and lets only that one drive the menu: focus moves, paged control screens,
 * inverted-Y toggles, skip and quit. TogglePauseUI sets time scale, audio state and menu
 * visibility and tells MatchManager. forcePause and forceUnpause overlay the disconnect screen and
 * restore the earlier state.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Settings {
		public class PauseController : MonoBehaviour {
				/// <summary>
				/// True while the menu is open; TogglePauseUI keeps timeScale at 0 while it is set.
				/// </summary>
				public bool paused { get; private set; }
				/// <summary>
				/// While true, Update skips normal menu input and only serves the disconnect
				/// screen.
				/// </summary>
				public bool forcePaused { get; private set; }

				// create a private static field that holds the instance of this singleton object
				private static PauseController instance;

				// Singleton accessor property so that other classes can get access without needing to declare and point to this object in the inspector
				public static PauseController Instance
				{
						get { return instance; }
				}

				private GameManager GM;
				private MatchManager MM;
				private ControllerManager CM;

				/// <summary>
				/// Set from GameManager's Xbox icon flag in Start. When set, the controls pages
				/// drop to two and some page sprites stay hidden.
				/// </summary>
				public bool isXbox;
				/// <summary>
				/// True while the paged controls screen replaces the main menu list.
				/// </summary>
				bool controlsWindow = false;
				/// <summary>
				/// Number of controls pages; valid page indices are 0..totalPageNum-1.
				/// </summary>
				public int totalPageNum = 3;
				/// <summary>
				/// Slots in a page's pageSprites array, used by checkShouldActivateElement and
				/// ApplyAnimations to pick sprites by role.
				/// </summary>
				readonly int INDEX_PAGE_KEYMAPSBASE = 0;
				readonly int INDEX_PAGE_KEYMAPS = 1;
				readonly int INDEX_PAGE_PAGEBLOCK1 = 2;
				readonly int INDEX_PAGE_PAGEBLOCK2 = 3;
				readonly int INDEX_PAGE_PAGEBLOCK3 = 4;
				readonly int INDEX_PAGE_FRAME = 5;
				readonly int INDEX_PAGE_RIGHTARROW = 6;
				readonly int INDEX_PAGE_LEFTARROW = 7;

				/// <summary>
				/// Controller ID of whoever opened the menu, or -1 before any pause; only that
				/// controller may navigate.
				/// </summary>
				int pausedNum = -1;

				bool wasEnabled = true;

				public SGUI initialFocusSetting; 
				private SGUI focusedSetting;
				public SGUI_MenuButton skip_button;

				public SpriteRenderer pause_frame;
				public SpriteRenderer pause_resume;
				[SerializeField]
				private SpriteRenderer pause_invert;
				public SpriteRenderer pause_controls;
				public SpriteRenderer pause_skip; 
				public SpriteRenderer pause_quit;

				public SpriteRenderer tearDrop;
				public SpriteRenderer tearDrop2;

				public GameObject disconnectGui;

				public SpriteRenderer[] inverted;
				public SpriteRenderer[] invertedRenderers;
				public InvertedSprites[] invertedSprites;
				/// <summary>
				/// Marks which controller IDs 0..3 have a head icon on the first controls page.
				/// SetupInvertControls fills it and ToggleControlsPage reads it.
				/// </summary>
				private bool[] inverted_isActive = new bool[]{ false, false, false, false};

				public int curPageIndex = 0;
				public SpritePage[] spritePages;
				// inverted control setup
				private Vector3 inverted_LeftPos = new Vector3(-0.075f, -0.05f, -0.05f);
				private Vector3 inverted_RightPos = new Vector3(0.075f, -0.05f, -0.05f);
				private Vector3 inverted_LeftTopPos = new Vector3(-0.075f, 0f, -0.05f);
				private Vector3 inverted_LeftBotPos = new Vector3(-0.075f, -0.1f, -0.05f);
				private Vector3 inverted_RightTopPos = new Vector3(0.075f, 0f, -0.05f);
				private Vector3 inverted_RightBotPos = new Vector3(0.075f, -0.1f, -0.05f);

				public TextMesh nameText;

				public bool skipping = false;

				private ChambaraInput.ChambaraDevice indevice;

				/// <summary>
				/// GameManager.Instance is dereferenced at once, so it must be set before this
				/// runs.
				/// </summary>
				private void Awake()
				{
						instance = this;
						GM = GameManager.Instance;
						GM.pauseManager = this;
						CM = GM.CM;
						MM = MatchManager.Instance;
						focusedSetting = initialFocusSetting;
				}

				/// <summary>
				/// Writes localized images into each button's first sprite slot, then picks the
				/// page count. It then hides the menu, which also unpauses MatchManager and sets
				/// timeScale to 1.
				/// </summary>
				void Start() {
						/* Needed for localization */
						pause_resume.sprite = pause_resume.GetComponent<SGUI_MenuButton>().renderers[0].sprites[0] = LocalizationFileManager.GetLocalizedImage("PAUSE_CONTINUE");
						pause_controls.GetComponent<SGUI_MenuButton>().renderers[0].sprites[0] = LocalizationFileManager.GetLocalizedImage("PAUSE_CONTROLS");
						pause_skip.GetComponent<SGUI_MenuButton>().renderers[0].sprites[0] = LocalizationFileManager.GetLocalizedImage("PAUSE_SKIP");
						pause_quit.GetComponent<SGUI_MenuButton>().renderers[0].sprites[0] = LocalizationFileManager.GetLocalizedImage("PAUSE_QUIT");

						GameManager _GM = GameManager.Instance;
						_GM.isSkipping = false;

						if (_GM.useXboxIcons){
								isXbox = true;
						}

						if (isXbox){
								totalPageNum = 2;
						}

						TogglePauseUI(false);
						focusedSetting = initialFocusSetting;

						SetupInvertControls();
				}

				/// <summary>
				/// Order of steps: pause toggling first, then menu input while paused, then the
				/// disconnect text and quit input while force paused.
				/// </summary>
				void Update() {

						if (!forcePaused) {
								if (CM.AnyDeviceGetKeyDown(ChambaraInput.InputType.Start) || CM.AnyDeviceGetKeyDown(ChambaraInput.InputType.Options)) {
										if (MM.allowPause && !skipping) {
												// Keeps the previous pauser so a press from another
												// controller can be rejected and the old ID
												// restored.
												int pauseDeviceNum = pausedNum;
												// Start is checked before Options; -1 means neither
												// came from an in-match player's controller.
												pausedNum = getInputtedControlNum(ChambaraInput.InputType.Start);
												if (pausedNum == -1) {
														pausedNum = getInputtedControlNum(ChambaraInput.InputType.Options);
												}

												// Anyone can open the menu, but only the opener can
												// close it. Example: controller 1 pauses and
												// controller 2 presses Start. The IDs differ and
												// paused is true, so pausedNum reverts to 1.
												if (pauseDeviceNum == pausedNum || paused == false) {	// Extra validation to ensure players can't dually pausing during combat.
														if (GM.controllerInGame(pausedNum)) {
																TogglePauseUI(!paused);
																// Each toggle resets to the first controls page and
																// the initial menu item.
																curPageIndex = 0;
																MoveFocusTo(initialFocusSetting);
														}
												}
												else {
														pausedNum = pauseDeviceNum;
												}
										}
								}
						}

						if (paused && !forcePaused)
						{
								// Shows the pauser's username, refreshed every paused frame.
								nameText.text = CM.GetUsernameByID(pausedNum);

								if (controlsWindow) {
										// Left is only read away from the first page and right
										// only away from the last, so paging stops at both ends.
										// With three pages, left from page 2 goes to 1.
										if (curPageIndex != 0) {
												if (CM.AnyDeviceGetAxis(ChambaraInput.InputType.HorizontalLeftNoVert) && checkPausedControllerMatchesAxis(pausedNum, ChambaraInput.InputType.HorizontalLeftNoVert)) {
														ToggleControlsPage(curPageIndex, false);
														curPageIndex = (curPageIndex == 0) ? totalPageNum-1 : curPageIndex-1;
														ToggleControlsPage(curPageIndex, true);
														AudioManager.PostEvent("Play_ui_cm_scroll", this.gameObject);
												}
										}

										if (curPageIndex != totalPageNum-1) {
												if (CM.AnyDeviceGetAxis(ChambaraInput.InputType.HorizontalRightNoVert) && checkPausedControllerMatchesAxis(pausedNum, ChambaraInput.InputType.HorizontalRightNoVert)) {
														ToggleControlsPage(curPageIndex, false);
														curPageIndex = (curPageIndex+1)%totalPageNum;
														ToggleControlsPage(curPageIndex, true);
														AudioManager.PostEvent("Play_ui_cm_scroll", this.gameObject);
												}
										}

										// On the first page any in-match player can flip their own
										// inverted Y, not only the pauser.
										if (CM.AnyDeviceGetKeyDown(ChambaraInput.InputType.Action1) && curPageIndex == 0){
												int playerCount = MM.player_count;
												// Three is rounded up to four, as in
												// getInputtedControlNum.
												if (playerCount == 3)
												playerCount = 4;

												for (int i = 0; i < playerCount; i++){
														int j = GM.getPlayersControlNum(i);		// get controller ID from player
														if (j < CM.numUsers && j >= 0) {
																if(CM.GetDeviceByStickID(j).GetKeyDown(ChambaraInput.InputType.Action1)){
																		// The sprite is chosen from the old flag just before
																		// it flips, so it shows the new state. Renderers and
																		// sprites are indexed by controller j, invertedY by
																		// player i.
																		invertedRenderers[j].sprite = (!GM.invertedY[i])? invertedSprites[j].playerTrue : invertedSprites[j].playerInactive;
																		GM.invertedY[i] = !GM.invertedY[i];
																		MM.updateInverted();
																		AudioManager.PostEvent("Play_ui_cm_confirm", this.gameObject);
																}
														}												
												}
										}

										// Arrows animate on unscaled time, so they move while
										// timeScale is 0.
										ApplyAnimations(curPageIndex);
								}
								else {
										// Focus follows the SGUI up and down links; MoveFocusTo
										// ignores a missing neighbour.
										if (CM.AnyDeviceGetAxis(ChambaraInput.InputType.VerticalUpNoHorz) && checkPausedControllerMatchesAxis(pausedNum, ChambaraInput.InputType.VerticalUpNoHorz)) {
												MoveFocusTo(focusedSetting.up);
												AudioManager.PostEvent("Play_ui_cm_scroll", this.gameObject);
										}
										if (CM.AnyDeviceGetAxis(ChambaraInput.InputType.VerticalDown) && checkPausedControllerMatchesAxis(pausedNum, ChambaraInput.InputType.VerticalDownNoHorz)) {
												MoveFocusTo(focusedSetting.down);
												AudioManager.PostEvent("Play_ui_cm_scroll", this.gameObject);
										}
								
										// Action1 from any controller reaches here. Resume,
										// Controls, Skip and Quit also require it from the pauser,
										// Invert does not, and other settings toggle without that
										// check.
										if (CM.AnyDeviceGetKeyDown(ChambaraInput.InputType.Action1)) {
												if (focusedSetting.GetType() == typeof(SGUI_MenuButton)) {
														if (focusedSetting.property == "Resume" && checkPausedControllerMatchesInput(pausedNum, ChambaraInput.InputType.Action1)) {
																TogglePauseUI(false);
														}
														else if (focusedSetting.property == "Invert"){
																int playerCount = MM.player_count;
																if (playerCount == 3)
																playerCount = 4;
																
																for (int i = 0; i < playerCount; i++){
																		int j = GM.getPlayersControlNum(i);		// get controller ID from player

																		if (j < CM.numUsers && j >= 0) {
																				if(CM.GetDeviceByStickID(j).GetKeyDown(ChambaraInput.InputType.Action1)){
																						// Shows or hides player i's inverted marker together
																						// with its direct children.
																						SetActiveChildren(inverted[i].gameObject, !GM.invertedY[i]);
																						GM.invertedY[i] = !GM.invertedY[i];
																						MM.updateInverted();
																				}
																		}												
																}
														}
														else if (focusedSetting.property == "Controls" && checkPausedControllerMatchesInput(pausedNum, ChambaraInput.InputType.Action1)) {
																controlsWindow = true;
																ToggleControlsPage(curPageIndex, true);
														}
														else if (focusedSetting.property == "Skip" && checkPausedControllerMatchesInput(pausedNum, ChambaraInput.InputType.Action1)) {	// Quick Play Skip Button
																// skipping blocks further pause toggles in Update.
																// Time is stopped after hiding the menu because
																// TogglePauseUI(false) sets timeScale back to 1.
																skipping = true;
																GM.isSkipping = true;
																TogglePauseUI(false);
																MM.TogglePause(true);		// Disable pausing

																Time.timeScale = 0;	//	Time stop!

																// Tour Matches and Practice Matches behave differently.
																if (GM.mode == GameManager.GameMode.Timed) {
																		MM.DoSkipTut();			//	Opponent does tutorial behavior.
																}
																else {
																		if (GM.isTour) {
																				GM.SetStageWinner(0);
																		}
																		GM.LoadNextInTour();
																}
														}
														else if (focusedSetting.property == "Quit" && checkPausedControllerMatchesInput(pausedNum, ChambaraInput.InputType.Action1)) {
																// The menu is hidden, then the match is re-paused in
																// MatchManager while it runs the quit transition.
																Time.timeScale = 1;	//	Time resume!
																TogglePauseUI(false);
																MM.TogglePause(true);
																MM.StartCoroutine(MM.TransitionToQuit(.5f, 1.6f, .5f));
														}
												}
												else {
														// Settings that aren't menu buttons handle Action1
														// themselves.
														focusedSetting.Toggle();
												}
										}
								}
								// Action2 from the pauser closes the controls screen and returns
								// to the menu list.
								if (CM.AnyDeviceGetKeyDown(ChambaraInput.InputType.Action2) && checkPausedControllerMatchesInput(pausedNum, ChambaraInput.InputType.Action2) && controlsWindow) {
										controlsWindow = false;
										ToggleControlsPage(curPageIndex, false);
								}
						}

						if (forcePaused) {
								// Puts the first disconnected name in place of the $username token
								// in the live text, so the list must hold at least one name. After
								// one replacement the token is gone, and later frames change
								// nothing until UpdateForcePauseText restores it.
								TextMesh disconnectText = disconnectGui.transform.FindChild("DisconnectedText").GetComponent<TextMesh>();
								string[] listOfDisconnectedPlayers = new string[GM.disconnectedPlayers.Count];
								GM.disconnectedPlayers.CopyTo (listOfDisconnectedPlayers);

								string disconnectedPlayer = listOfDisconnectedPlayers [0];

								string text = disconnectText.text;
								disconnectText.text = text.Replace ("$username", disconnectedPlayer);
						}

						if (forcePaused){
								// Start or Options from any controller quits with zero transition
								// timings, if MatchManager allows it.
								if (CM.AnyDeviceGetKeyDown(ChambaraInput.InputType.Start) || CM.AnyDeviceGetKeyDown(ChambaraInput.InputType.Options)) {
										if (MM.canDisconnectQuit) {
												Time.timeScale = 1;	//	Time resume!
												disconnectGui.gameObject.SetActive(false);
												MM.StartCoroutine(MM.TransitionToQuit(0, 0, 0));
										}
								}
						}
				}

				/// <summary>
				/// The old item loses focus before the new one gains it; a null target leaves focus
				/// unchanged.
				/// </summary>
				void MoveFocusTo(SGUI newFocusSetting) {
						if (newFocusSetting != null) {
								focusedSetting.textColor = Color.white;
								focusedSetting.SetFocus(false);

								focusedSetting = newFocusSetting;
								focusedSetting.textColor = Color.white;
								focusedSetting.SetFocus(true);
						}
						return;
				}

				/// <summary>
				/// Opening resets the focus field, plays the pause cue and stops vibration. Closing
				/// shuts the controls screen and refreshes inversion in MatchManager. Both ways,
				/// the five menu sprites and the name follow the on flag.
				/// </summary>
				public void TogglePauseUI(bool on) {
						paused = on;
						MM.TogglePause(on);

						// Time keeping
						Time.timeScale = (paused) ? 0.0f : 1.0f; 

						int playerCount = MM.player_count;

						if (on) {
								focusedSetting = initialFocusSetting;
								AudioManager.PostEvent("Pause_mx_all", this.gameObject);
								AudioManager.SetState("Combat_pauses", "Paused");
								MM.disableAllVibration();
						}
						else {
								AudioManager.PostEvent("Unpause_mx_all", this.gameObject);
								AudioManager.SetState("Combat_pauses", "NotPaused");
								controlsWindow = false;
								ToggleControlsPage(curPageIndex, false);

								MM.updateInverted();
						}

						pause_frame.gameObject.SetActive(on);
						pause_resume.gameObject.SetActive(on);
						pause_controls.gameObject.SetActive(on);
						pause_skip.gameObject.SetActive(on);
						pause_quit.gameObject.SetActive(on);

						nameText.gameObject.SetActive(on);
				}

				/// <summary>
				/// Page indices outside spritePages do nothing. Sprites are filtered by
				/// checkShouldActivateElement; on page 0 the head icons marked in inverted_isActive
				/// follow as well.
				/// </summary>
				void ToggleControlsPage(int pageIndex, bool active) {
						if (pageIndex < 0 || pageIndex >= spritePages.Length)
						return;

						SpriteRenderer[] page = spritePages[pageIndex].pageSprites;


						for (int i = 0; i < page.Length; i++){
								if (checkShouldActivateElement(pageIndex, i))
										page[i].gameObject.SetActive(active);
						}

						// Special-case inverted heads being toggled
						if (pageIndex == 0) {
								for (int i = 0; i < inverted_isActive.Length; i++) {
										if (inverted_isActive[i])
												invertedRenderers[i].gameObject.SetActive(active);
								}
						}

				}

				/// <summary>
				/// Page 0 shows every slot except 3 on Xbox. Page 1 shows frame, keymaps, left
				/// arrow and blocks 1 and 2, plus block 3 and the right arrow off Xbox. Page 2
				/// shows nothing on Xbox, otherwise all but the base keymap and right arrow; other
				/// pages show nothing.
				/// </summary>
				bool checkShouldActivateElement(int pageIndex, int i){
						switch (pageIndex){
								case 0:
										if (isXbox && i == 3)
												return false;
										return true;
								case 1:
										if (i == INDEX_PAGE_FRAME || i == INDEX_PAGE_KEYMAPS || i == INDEX_PAGE_LEFTARROW || i == INDEX_PAGE_PAGEBLOCK1 || i == INDEX_PAGE_PAGEBLOCK2 || (!isXbox && i == INDEX_PAGE_PAGEBLOCK3) || (!isXbox && i == INDEX_PAGE_RIGHTARROW))
												return true;
										return false;
								case 2:
										if (isXbox || i == INDEX_PAGE_KEYMAPSBASE || i == INDEX_PAGE_RIGHTARROW)
												return false;
										return true;
						}
						return false;
				}

				/// <summary>
				/// Eases the page's arrows toward an x of ±0.22 that bobs by up to 1/80. For
				/// example, at a sine peak the right target is 0.2325. On page 0 the
				/// INDEX_PAGE_FRAME slot is the one animated as the right arrow.
				/// </summary>
				void ApplyAnimations(int pageIndex){
						Transform rightarrow = null;
						Transform leftarrow = null;
						switch (pageIndex){
								case 0:
										rightarrow = spritePages[pageIndex].pageSprites[INDEX_PAGE_FRAME].transform;
										break;
								case 1:
										leftarrow = spritePages[pageIndex].pageSprites[INDEX_PAGE_LEFTARROW].transform;
										if (!isXbox)
												rightarrow = spritePages[pageIndex].pageSprites[INDEX_PAGE_RIGHTARROW].transform;
										break;
								case 2:
										if (!isXbox)
												leftarrow = spritePages[pageIndex].pageSprites[INDEX_PAGE_LEFTARROW].transform;
										break;
								default:
										break;
						}

						if (rightarrow != null)
								rightarrow.localPosition = Vector3.Lerp(rightarrow.localPosition, new Vector3(0.22f+Mathf.Sin(Time.unscaledTime*4)/80f, rightarrow.localPosition.y, rightarrow.localPosition.z), Time.unscaledDeltaTime*8f);

						if (leftarrow != null)
								leftarrow.localPosition = Vector3.Lerp(leftarrow.localPosition, new Vector3(-0.22f-Mathf.Sin(Time.unscaledTime*4)/80f, leftarrow.localPosition.y, leftarrow.localPosition.z), Time.unscaledDeltaTime*8f);
				}

				/// <summary>
				/// For each player index set in the team bit mask, marks that player's controller
				/// as having a head icon and sets its sprite from the player's inverted flag. With
				/// two players, icons sit left or right by team. With four, each team fills its
				/// side's top slot and then its bottom slot. Other counts keep scene positions.
				/// </summary>
				void SetupInvertControls(){
						int playerCount = MM.player_count;
						if (playerCount == 3)
						playerCount = 4;

						bool leftActive = false;
						bool rightActive = false;

						for (int i = 0; i < inverted_isActive.Length; i++){
							if (BelvaNo.Configuration.PlayerTeamBitMask.IsPlayerIndexSet(i)){												// find if there is a player set here
								int j = GM.getPlayersControlNum(i);		// get controller ID from player										
										if (j < inverted_isActive.Length && j >= 0) {
												inverted_isActive[j] = true;
												invertedRenderers[j].sprite = (GM.invertedY[i])? invertedSprites[j].playerTrue : invertedSprites[j].playerInactive;
												
												if (MM.player_count == 2) {
														if (inverted_isActive[j] && BelvaNo.Configuration.PlayerTeamBitMask.GetTeamIndex(i) == 0) {
																invertedRenderers[j].transform.localPosition = inverted_LeftPos;
														}
														else if (inverted_isActive[j] && BelvaNo.Configuration.PlayerTeamBitMask.GetTeamIndex(i) == 1) {
																invertedRenderers[j].transform.localPosition = inverted_RightPos;
														}
												}
												else if (MM.player_count == 4) {
														if (inverted_isActive[j] && BelvaNo.Configuration.PlayerTeamBitMask.GetTeamIndex(i) == 0) {
																if (!leftActive) { invertedRenderers[j].transform.localPosition = inverted_LeftTopPos; leftActive = true; }
																else { invertedRenderers[j].transform.localPosition = inverted_LeftBotPos; }
														}
														else if (inverted_isActive[j] && BelvaNo.Configuration.PlayerTeamBitMask.GetTeamIndex(i) == 1) {
																if (!rightActive) { invertedRenderers[j].transform.localPosition = inverted_RightTopPos; rightActive = true; }
																else { invertedRenderers[j].transform.localPosition = inverted_RightBotPos; }
														}
												}
										}
								}
						}
				}

				/// <summary>
				/// Only direct children are set; deeper descendants keep their own active flag.
				/// </summary>
				void SetActiveChildren(GameObject obj, bool active) {
						obj.SetActive(active);
						for (int i = 0; i < obj.transform.childCount; i++){
								obj.transform.GetChild(i).gameObject.SetActive(active);
						}
				}

				/// <summary>
				/// Does nothing while the component is disabled. It stops time without touching
				/// paused or controlsWindow, so forceUnpause can restore them.
				/// </summary>
				public void forcePause() {
						if (enabled) {
								MM.TogglePause (true);
								ToggleControlsPage(curPageIndex, false);

								AudioManager.PostEvent("Play_sfx_constant_disconnect", this.gameObject);

								disconnectGui.gameObject.SetActive (true);
								Time.timeScale = 0; //	Time stop!

								forcePaused = true;
						}
				}

				/// <summary>
				/// Restores the state from before the disconnect: MatchManager pause follows
				/// paused, and the controls page reappears only if controlsWindow was open.
				/// </summary>
				public void forceUnpause() {
						MM.TogglePause (paused);
						ToggleControlsPage(curPageIndex, controlsWindow);
						disconnectGui.gameObject.SetActive (false);

						AudioManager.PostEvent("Play_sfx_constant_reconnect", this.gameObject);

						Time.timeScale = paused? 0 : 1;	//	Time resume if pause menu was enabled prior to disconnect!

						forcePaused = false;
				}

				/// <summary>
				/// Reverses Update's substitution, putting the $username token back in place of the
				/// given name so the next disconnected name can be inserted.
				/// </summary>
				public void UpdateForcePauseText(string name) {
						TextMesh disconnectText = disconnectGui.GetComponentInChildren<TextMesh> ();
						if (disconnectText != null) {
								string text = disconnectText.text;
								
								disconnectText.text = text.Replace (name, "$username");
						}
				}

				/// <summary>
				/// True only for a controller ID in 0..numUsers-1 whose device pressed input this
				/// frame; an unset pausedNum of -1 fails the range check.
				/// </summary>
				bool checkPausedControllerMatchesInput(int controlNum, ChambaraInput.InputType input){
						if (controlNum < CM.numUsers && controlNum >= 0 && CM.GetDeviceByStickID(controlNum).GetKeyDown(input)){
								return true;
						}
						return false;
				}

				/// <summary>
				/// Same range check, but for an axis reported by IsAxisFired.
				/// </summary>
				bool checkPausedControllerMatchesAxis(int controlNum, ChambaraInput.InputType input){
						if (controlNum < CM.numUsers && controlNum >= 0 && CM.GetDeviceByStickID(controlNum).IsAxisFired(input)){
								return true;
						}
						return false;
				}

				/// <summary>
				/// Scans players in index order and returns the controller of the first one
				/// pressing input, or -1. Example: players 0 and 1 on controllers 2 and 0 both
				/// press, so 2 is returned.
				/// </summary>
				int getInputtedControlNum(ChambaraInput.InputType input){
						int playerCount = MM.player_count;
						if (playerCount == 3)		// there is no such thing as three players. Just four or less.
								playerCount = 4;

						for (int i = 0; i < playerCount; i++){
								int j = GM.getPlayersControlNum(i);		// get controller ID from player

								if (j < CM.numUsers && j >= 0) {
										if(CM.GetDeviceByStickID(j).GetKeyDown(input)){
												return j;
										}
								}												
						}
							return -1;
				}
		}
}

/// <summary>
/// Sprites making up one controls page, indexed by the INDEX_PAGE_ constants.
/// </summary>
[System.Serializable]
public class SpritePage{
		public SpriteRenderer[] pageSprites;
}

/// <summary>
/// Head sprites for one controller: playerTrue when its player's inverted Y is on, playerInactive
/// when off.
/// </summary>
[System.Serializable]
public class InvertedSprites{
		public Sprite playerTrue;
		public Sprite playerInactive;
}
