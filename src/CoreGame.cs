/*
 * Runs the menus as a history of shown menus: each frame, Update passes keyboard state to the
 * current menu's HandleInput, and ShowMenu and TriggerGoBackToPreviousMenu push and pop that
 * history. Choosing a scenery starts a match, which resets positions, scores and the timer and
 * sets matchIsRunning, a flag Goal also checks. TriggerGoal counts a goal and runs a coroutine
 * that brings the match back to PLAYING. Once scorerTime reaches matchLength, EndMatch returns to
 * the first menu and clears the history. Start must run first, because it records the player start
 * positions that ResetPositions uses.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EasyWiFi.ServerControls;
using Prime31;

/// <summary>
/// Runs the menus and the match: menu flow, scores, goals, kick-offs and the end of the match.
/// </summary>
public class CoreGame : MonoBehaviour {
	public enum Menu { TeamSelection, ScenerySelection, SettingsMenu, UseAsWifiTouchControllerMenu, IngameUI }
	public enum InGameState { PREPARE_TO_KICK_OFF, PLAYING, PRE_GOAL, GOAL, TRAINING }
	public enum LevelOfDifficulty { EASY, MEDIUM, HARD }

	/// <summary>
	/// Lazy lookup: the first CoreGame found is cached; if none exists, the property returns null
	/// and searches again on the next access.
	/// </summary>
	static CoreGame _instance;
	public static CoreGame instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType (typeof(CoreGame)) as CoreGame;
			}
			return _instance;
		}
	}

	public static bool IsRuntimePlatformTouchDevice {
		get { return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer; }
	}

	public static bool UNITY_APPLETV {
		get { return Application.platform == RuntimePlatform.tvOS; }
	}

	// The menu shown at start, then the one shown now.
	public Menu currentMenu;
	// Indexed by Menu.
	public MenuController[] menus;
	public TotalScoreHUD coinHUD;
	public string[] gameModes = { "Tournament", "VS Match" };
	public string currentGameMode = "Tournament";
	public LevelOfDifficulty difficulty;

	public Ball Ball;
	public GoalKeeper GoalieTeam1;
	public GoalKeeper GoalieTeam2;
	public Player[] playersLocal;
	public Player[] playersVisit;
	public Transform centerOfFieldTransform;
	public ScorerTime scorerTime;
	public float matchLength = 90;
	public List<TCKInputWifiTouchController> tCKInputWifiTouchControllers;

	public Image flagTeam1;
	public Image flagTeam2;
	public GameObject overlayMessagePanel;
	public Text overlayMessageLabel;
	public GameObject[] debugLogAndFpsLabels;
	public GameObject unlockRewardEffects;

	[HideInInspector] public InGameState state;
	[HideInInspector] public int score_local;
	[HideInInspector] public int score_visiting;
	[HideInInspector] public bool matchIsRunning;
	[HideInInspector] public bool _matchHasEnded;
	[HideInInspector] public TeamOption lastGoalWasScoredByTeam;
	/// <summary>
	/// Starts at -10, before any value Time.time can give, and is overwritten with Time.time on
	/// each goal.
	/// </summary>
	[HideInInspector] public float timeGoalWasTriggeredLast = -10;
	[HideInInspector] public GameObject lastTouched;
	[HideInInspector] public Player playerWhoTriggeredSuperShot;

	Menu firstMenu;
	List<Menu> menuHistory = new List<Menu> ();
	/// <summary>
	/// Filled once in Start, so resets return players to where the scene placed them, not where
	/// they stood later.
	/// </summary>
	Dictionary<Player, Vector3> playerStartPositions = new Dictionary<Player, Vector3> ();

	/// <summary>
	/// Builds a new array on each access.
	/// </summary>
	public GameObject[] players {
		get { return playersLocal.Select (p => p.gameObject).ToArray (); }
	}

	public GameObject[] oponents {
		get { return playersVisit.Select (p => p.gameObject).ToArray (); }
	}

	public GoalKeeper[] goalies {
		get { return new GoalKeeper[] { GoalieTeam1, GoalieTeam2 }; }
	}

	public MenuControllerIngameUI menuControllerIngameUI {
		get { return (MenuControllerIngameUI)menus [(int)Menu.IngameUI]; }
	}

	MenuControllerTeamSelection teamSelection {
		get { return (MenuControllerTeamSelection)menus [(int)Menu.TeamSelection]; }
	}

	void Start () {
		if (ScreenFader.instance) {
			ScreenFader.instance.FadeIn ();
		}
		foreach (Player p in playersLocal.Concat (playersVisit)) {
			playerStartPositions [p] = p.transform.position;
		}
		firstMenu = currentMenu;
		OpenMenu (currentMenu);
	}

	void Update () {
		bool leftTriggered = Input.GetKeyDown (KeyCode.LeftArrow), rightTriggered = Input.GetKeyDown (KeyCode.RightArrow);
		bool upTriggered = Input.GetKeyDown (KeyCode.UpArrow), downTriggered = Input.GetKeyDown (KeyCode.DownArrow);
		bool left = Input.GetKey (KeyCode.LeftArrow), right = Input.GetKey (KeyCode.RightArrow);
		bool up = Input.GetKey (KeyCode.UpArrow), down = Input.GetKey (KeyCode.DownArrow);
		bool back = Input.GetKeyDown (KeyCode.Escape), start = Input.GetKeyDown (KeyCode.Return);
		bool a = Input.GetKeyDown (KeyCode.Space), b = Input.GetKeyDown (KeyCode.Backspace);
		// Held arrows count as use, but back, start, a and b count only on the frame they go down.
		if (left || right || up || down || back || start || a || b) {
			Blackbox.userUsedJoypadOrKeyboardInput = true;
		}
		menus [(int)currentMenu].HandleInput (leftTriggered, rightTriggered, upTriggered, downTriggered, back, start, a, b, left, right, up, down, UNITY_APPLETV);

		// Checked every frame after input; matchIsRunning turns false in EndMatch, so the match
		// ends only once.
		if (matchIsRunning && scorerTime.timeMatch >= matchLength) {
			EndMatch ();
		}
	}

	public InGameState GetState () {
		return state;
	}

	public void SetState (InGameState newState) {
		state = newState;
	}

	public void ShowMenu (Menu menu) {
		// The current menu is pushed before switching, so going back retraces in reverse:
		// TeamSelection, then ScenerySelection, then IngameUI leaves ScenerySelection on top.
		menuHistory.Add (currentMenu);
		HideCurrentMenu ();
		OpenMenu (menu);
	}

	public void TriggerGoBackToPreviousMenu () {
		// With an empty history this does nothing. Going back pushes nothing, so there is no
		// forward step.
		if (menuHistory.Count == 0) {
			return;
		}
		Menu previous = menuHistory [menuHistory.Count - 1];
		menuHistory.RemoveAt (menuHistory.Count - 1);
		HideCurrentMenu ();
		OpenMenu (previous);
	}

	void HideCurrentMenu () {
		SetMenuObjectsActive (menus [(int)currentMenu], false);
		menus [(int)currentMenu].SetVisible (false);
	}

	void OpenMenu (Menu menu) {
		currentMenu = menu;
		// Off and on again, so that their OnEnable runs for this showing.
		SetMenuObjectsActive (menus [(int)menu], false);
		SetMenuObjectsActive (menus [(int)menu], true);
		menus [(int)menu].SetVisible (true);

		// The coin HUD is hidden only on the settings menu; on every other menu it is shown with
		// the saved coinCount.
		coinHUD.gameObject.SetActive (menu != Menu.SettingsMenu);
		if (menu != Menu.SettingsMenu) {
			coinHUD.UpdateHud (P31Prefs.getInt ("coinCount"));
		}
	}

	void SetMenuObjectsActive (MenuController menuController, bool shouldBe) {
		foreach (GameObject go in menuController.menuGameObjects) {
			go.SetActive (shouldBe);
		}
	}

	// index counts from 1: 1 is gameModes[0].
	public void SelectMode (int row, int index) {
		// An index outside 1..gameModes.Length throws IndexOutOfRangeException; for example, index
		// 2 selects "VS Match".
		currentGameMode = gameModes [index - 1];
		teamSelection.targetTeam = TeamOption.team1;
		ShowMenu (Menu.TeamSelection);
	}

	public void OnTeamSelected () {
		// In VS Match, team 1 is picked first and then team 2, so TeamSelection is shown twice and
		// pushed twice. Tournament goes straight to the scenery.
		if (currentGameMode == gameModes [1] && teamSelection.targetTeam == TeamOption.team1) {
			teamSelection.targetTeam = TeamOption.team2;
			ShowMenu (Menu.TeamSelection);
		} else {
			ShowMenu (Menu.ScenerySelection);
		}
	}

	public void OnScenerySelected () {
		// The in-game UI opens first, then the saved scenery is applied and the match state is
		// reset, before PLAYING lets Goal count goals.
		ShowMenu (Menu.IngameUI);
		SceneriesController.instance.SetSceneryByIndex (P31Prefs.getInt ("SelectedSceneryIndex"));
		ResetPositions ();
		score_local = 0;
		score_visiting = 0;
		scorerTime.timeMatch = 0;
		_matchHasEnded = false;
		matchIsRunning = true;
		SetState (InGameState.PLAYING);
	}

	void ResetPositions () {
		Ball.SetToInitialState ();
		GoalieTeam1.SetToInitialState ();
		GoalieTeam2.SetToInitialState ();
		foreach (KeyValuePair<Player, Vector3> start in playerStartPositions) {
			start.Key.CancelAll ();
			start.Key.transform.position = start.Value;
		}
	}

	public void TriggerGoal (TeamOption scoringTeam) {
		if (scoringTeam == TeamOption.team1) {
			// Team 1 scoring raises score_local; any other value raises score_visiting.
			score_local++;
		} else {
			score_visiting++;
		}
		lastGoalWasScoredByTeam = scoringTeam;
		timeGoalWasTriggeredLast = Time.time;
		// GOAL stops Goal from counting again until the coroutine sets PLAYING. The goalie of the
		// team that conceded plays the red-faced animation.
		SetState (InGameState.GOAL);
		(scoringTeam == TeamOption.team1 ? GoalieTeam2 : GoalieTeam1).TriggerAnimRedFaced ();
		StartCoroutine (KickOffAfterGoal ());
	}

	/// <summary>
	/// For a goal at time t: PREPARE_TO_KICK_OFF and a position reset at t+2, then PLAYING at t+3.
	/// </summary>
	IEnumerator KickOffAfterGoal () {
		yield return new WaitForSeconds (2);
		SetState (InGameState.PREPARE_TO_KICK_OFF);
		ResetPositions ();
		yield return new WaitForSeconds (1);
		SetState (InGameState.PLAYING);
	}

	void EndMatch () {
		_matchHasEnded = true;
		matchIsRunning = false;
		// Stops a pending KickOffAfterGoal, so it cannot set PLAYING after the match has ended.
		// Invoke calls such as the overlay hide keep running.
		StopAllCoroutines ();
		P31Prefs.setInt ("totalPlayedMatchesCount", P31Prefs.getInt ("totalPlayedMatchesCount") + 1);
		// ShowMenu pushes the in-game menu, then the clear empties the history, so back does
		// nothing from the first menu.
		ShowMenu (firstMenu);
		menuHistory.Clear ();
	}

	public bool CheckIfGKisFlying (GoalKeeper goalKeeper) {
		GoalKeeper.GoalKeeper_State s = goalKeeper.GetState ();
		// Flying means any of the four jump states, ground-level or not.
		return s == GoalKeeper.GoalKeeper_State.JUMP_LEFT || s == GoalKeeper.GoalKeeper_State.JUMP_RIGHT
			|| s == GoalKeeper.GoalKeeper_State.JUMP_LEFT_RASO || s == GoalKeeper.GoalKeeper_State.JUMP_RIGHT_RASO;
	}

	public void ShowOverlayMessage (string text, bool autoHide) {
		overlayMessageLabel.text = text;
		overlayMessagePanel.SetActive (true);
		// A pending hide from an earlier message is cancelled, so a new auto-hiding message gets
		// its full 3 seconds. Without autoHide, the panel stays until a later auto-hiding call.
		CancelInvoke ("HideOverlayMessage");
		if (autoHide) {
			Invoke ("HideOverlayMessage", 3);
		}
	}

	void HideOverlayMessage () {
		overlayMessagePanel.SetActive (false);
	}

	public void SetDebugLogAndFpsLabelsEnabled (bool shouldBe) {
		foreach (GameObject label in debugLogAndFpsLabels) {
			label.SetActive (shouldBe);
		}
	}

	public void SetFlags () {
		flagTeam1.sprite = TeamColorsStore.instance.team1.flagSprite;
		flagTeam2.sprite = TeamColorsStore.instance.team2.flagSprite;
	}

	public void ShowUnlockRewardEffects (bool shouldShow) {
		unlockRewardEffects.SetActive (shouldShow);
	}

	public void ApplyPlayerCostumeChangesOnScenerySelected () {
		// Both goalies show or hide the space helmet together, following the current scenery's
		// flag.
		bool helmets = SceneriesController.instance.currentScenery.keepersWearSpaceHelmets;
		foreach (GoalKeeper goalie in goalies) {
			goalie.spaceHelmetGO.SetActive (helmets);
		}
	}
}
