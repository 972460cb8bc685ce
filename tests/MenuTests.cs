/*
 * Drives the game's menus through the Session helpers: Game restarts on the game scene, Run feeds
 * key presses, frame steps and calls, and Get reads a component member back as text, while
 * P31Prefs and Blackbox are read directly. Every test starts with Game, directly or through Fields
 * or Settings, so the statics and the store's answer begin cleared. A confirm on a newly shown
 * menu comes after a wait of about 30 frames, because one made 20 frames in is ignored.
 */
using UnityEngine;
using Prime31;
using Xunit;
using static Session;

// Team selection, scenery selection, settings, the multiplayer instructions
public class MenuTests {
	/// <summary>
	/// The field picker's focus frame; its RectTransform position and size show whether the
	/// carousel (4 351) or one of the two bundle buttons below it has focus.
	/// </summary>
	const string marker = "SceneryMarker";

	[Fact]
	public void TeamSelectionTurnsConfirmsSavesReskinsAndRestores () {
		Game ();
		Run ("frames 40");
		Assert.Equal ("Germany", Get ("TeamNameLabel", "Text", "text"));
		Run ("press RightArrow", "frames 40");
		Assert.Equal ("Spain", Get ("TeamNameLabel", "Text", "text"));
		Run ("press LeftArrow", "press LeftArrow", "frames 40");
		Assert.Equal ("Brazil", Get ("TeamNameLabel", "Text", "text"));
		Run ("press RightArrow", "press RightArrow", "frames 40");

		string o = Run ("press Return", "frames 2");
		Assert.Contains ("setting team1 to :Spain", o);
		Assert.Equal (2, P31Prefs.getInt ("selectedTeamNameTeam1"));
		Assert.Equal ("ESP_body", Get ("Player1Sprite", "SpriteRenderer", "sprite"));
		Assert.Equal ("ESP_shorts", Get ("Player2ShortsSprite", "SpriteRenderer", "sprite"));
		Assert.Equal ("ESP_body", Get ("HeadIconPlayer1", "Image", "sprite"));
		Assert.Equal ("flag_ESP", Get ("FlagTeam1", "Image", "sprite"));
		Assert.Equal ("ScenerySelection", Get ("CoreGame", "CoreGame", "currentMenu"));

		// back from the fields reopens the teams on the saved one
		Run ("press Escape", "frames 40");
		Assert.Equal ("TeamSelection", Get ("CoreGame", "CoreGame", "currentMenu"));
		Assert.Equal ("Spain", Get ("TeamNameLabel", "Text", "text"));
		Assert.Equal ("TOURNAMENT", Get ("ShopTeamsHeadlineMode", "Text", "text"));
	}

	[Fact]
	public void TeamSelectionButtonsShowPerPlatformAndBackGoesToThePreviousMenu () {
		Game ();
		Run ("frames 1");
		Assert.Equal ("false", Get ("TeamBackButton", "GameObject", "activeSelf"));
		Assert.Equal ("true", Get ("TeamSelectButton", "GameObject", "activeSelf"));
		Game ("Android");
		Run ("frames 1");
		Assert.Equal ("true", Get ("TeamBackButton", "GameObject", "activeSelf"));
		Assert.Equal ("true", Get ("TeamSelectButton", "GameObject", "activeSelf"));
		Run ("call CoreGame CoreGame ShowMenu SettingsMenu", "call CoreGame CoreGame ShowMenu TeamSelection", "press Escape", "frames 1");
		Assert.Equal ("SettingsMenu", Get ("CoreGame", "CoreGame", "currentMenu"));
	}

	[Fact]
	public void ConfirmWithinHalfASecondOfShowingIsIgnored () {
		Game ();
		Run ("frames 20", "press Return", "frames 1");
		Assert.Equal ("TeamSelection", Get ("CoreGame", "CoreGame", "currentMenu"));
		Run ("frames 10", "press Return", "frames 1");
		Assert.Equal ("ScenerySelection", Get ("CoreGame", "CoreGame", "currentMenu"));
		// the fields too: the press that opened them does not buy
		string o = Run ("frames 10", "press Return", "frames 1");
		Assert.DoesNotContain ("BuyItem()", o);
		Assert.Equal ("ScenerySelection", Get ("CoreGame", "CoreGame", "currentMenu"));
	}

	[Fact]
	public void VsMatchAsksForTeamTwoAfterTeamOne () {
		Game ();
		Run ("frames 5", "call CoreGame CoreGame SelectMode 0 2", "frames 40");
		Assert.Equal ("VS MATCH", Get ("ShopTeamsHeadlineMode", "Text", "text"));
		Assert.Equal ("Team 1", Get ("ShopTeamsHeadline", "Text", "text"));
		Run ("press Return", "frames 40");
		Assert.Equal ("TeamSelection", Get ("CoreGame", "CoreGame", "currentMenu"));
		Assert.Equal ("team2", Get ("MenuTeamSelection", "MenuControllerTeamSelection", "targetTeam"));
		Assert.Equal ("Team 2", Get ("ShopTeamsHeadline", "Text", "text"));
		Assert.Equal ("GER_body", Get ("Player1Sprite", "SpriteRenderer", "sprite"));

		string o = Run ("press RightArrow", "frames 40", "press Return", "frames 2");
		Assert.Contains ("setting team2 to :Spain", o);
		Assert.Equal ("ESP_body", Get ("Player3Sprite", "SpriteRenderer", "sprite"));
		Assert.Equal ("GER_body", Get ("Player1Sprite", "SpriteRenderer", "sprite"));
		Assert.Equal ("flag_ESP", Get ("FlagTeam2", "Image", "sprite"));
		Assert.Equal ("ScenerySelection", Get ("CoreGame", "CoreGame", "currentMenu"));
	}

	// Reaches the field picker (the first team confirmed)
	static void Fields () {
		Game ();
		// The 30 frames clear the confirm guard before Return accepts the default team 1.
		Run ("frames 30", "press Return", "frames 40");
	}

	[Fact]
	public void SceneryConfirmOnAnUnlockedFieldAppliesItAndStartsTheMatch () {
		Fields ();
		Assert.Equal ("Classic Stadium", Get ("SceneryNameLabel", "Text", "text"));
		Assert.Equal ("Already Purchased!", Get ("ShopSceneriesCoinPrice", "Text", "text"));
		Run ("press RightArrow", "frames 40");
		Assert.Equal ("Snow Field", Get ("SceneryNameLabel", "Text", "text"));
		Assert.Equal ("500 U", Get ("ShopSceneriesCoinPrice", "Text", "text"));
		// C# concatenation formats 0.99f in the current culture, so the expected text follows that
		// culture's decimal separator.
		Assert.Equal ("$" + 0.99f, Get ("ShopSceneriesMoneyPrice", "Text", "text"));
		Assert.Equal ("Snow Field: ", Get ("ShopSceneriesName", "Text", "text"));
		Run ("press RightArrow", "frames 40");
		Assert.Equal ("Night Match", Get ("SceneryNameLabel", "Text", "text"));

		Run ("press Return", "frames 2");
		Assert.Equal ("true", Get ("SceneryNight", "GameObject", "activeSelf"));
		Assert.Equal ("false", Get ("SceneryClassic", "GameObject", "activeSelf"));
		Assert.Equal ("false", Get ("DefaultLight", "GameObject", "activeSelf"));
		Assert.Equal ("true", Get ("BallLight", "GameObject", "activeSelf"));
		Assert.Equal ("1 0.9 0.6 1", Get ("BallLight", "Light", "color"));
		Assert.Equal ("false", Get ("Keeper1SpaceHelmet", "GameObject", "activeSelf"));
		Assert.Equal (2, P31Prefs.getInt ("SelectedSceneryIndex"));
		Assert.Equal (2, P31Prefs.getInt ("Player"));
		Assert.Equal ("false", Get ("SceneryView", "GameObject", "activeSelf"));
		Assert.Equal ("IngameUI", Get ("CoreGame", "CoreGame", "currentMenu"));
		Assert.Equal ("true", Get ("CoreGame", "CoreGame", "matchIsRunning"));
		Assert.Equal ("PLAYING", Get ("CoreGame", "CoreGame", "state"));
	}

	[Fact]
	public void SceneryLockedFieldAsksTheStoreWhichAnswersUnpaid () {
		Fields ();
		string o = Run ("press RightArrow", "frames 40", "press Return", "frames 1");
		Assert.Contains ("TriggerAppStorePurchase()", o);
		Assert.Contains ("purchaseFailedEvent: PaymentDeclined", o);
		Assert.Equal ("false", Get ("ShopSceneries", "ExampleShopController", "appStorePurchaseInProgress"));
		Assert.Equal ("2", Get ("SceneriesController", "SceneriesController", "unlockedSceneriesCount"));
		Assert.Equal ("ScenerySelection", Get ("CoreGame", "CoreGame", "currentMenu"));
		// input comes back, and a back pressed with a confirm is dropped
		Run ("press LeftArrow", "frames 40");
		Assert.Equal ("Classic Stadium", Get ("SceneryNameLabel", "Text", "text"));
		o = Run ("press RightArrow", "frames 40", "hold Escape", "press Return", "release Escape", "frames 1");
		Assert.Contains ("purchaseFailedEvent", o);
		Assert.Equal ("ScenerySelection", Get ("CoreGame", "CoreGame", "currentMenu"));
	}

	[Fact]
	public void SceneryFocusMovesToTheBundlesWhichTheStoreRefuses () {
		Fields ();
		Assert.Equal ("4 351", Get (marker, "RectTransform", "anchoredPosition"));
		// down enters row 1 on the bundle with no ads
		string o = Run ("press DownArrow", "press Return", "frames 1");
		Assert.Equal ("233 75", Get (marker, "RectTransform", "anchoredPosition"));
		Assert.Equal ("530 140", Get (marker, "RectTransform", "sizeDelta"));
		Assert.Contains ("purchaseFailedEvent", o);
		o = Run ("press LeftArrow", "press Return", "frames 1");
		Assert.Equal ("-258 75", Get (marker, "RectTransform", "anchoredPosition"));
		Assert.Contains ("purchaseFailedEvent", o);
		Assert.False (Blackbox.userGotIAPAllSceneries);
		Assert.False (Blackbox.userGotIAPNoAds);
		// right stops at the last column; up goes back to the carousel
		Run ("press RightArrow", "press RightArrow");
		Assert.Equal ("233 75", Get (marker, "RectTransform", "anchoredPosition"));
		Run ("press UpArrow", "frames 40");
		Assert.Equal ("4 351", Get (marker, "RectTransform", "anchoredPosition"));
		Assert.Equal ("Classic Stadium", Get ("SceneryNameLabel", "Text", "text"));
		Assert.Equal ("All sceneries: ", Get ("AllSceneriesButtonLabel", "Text", "text"));
		Run ("press Escape", "frames 1");
		Assert.Equal ("TeamSelection", Get ("CoreGame", "CoreGame", "currentMenu"));
	}

	[Fact]
	public void SceneryBundlesHiddenOnceOwnedOrAllFieldsUnlocked () {
		Fields ();
		Assert.Equal ("true", Get ("AllSceneriesButton", "GameObject", "activeSelf"));
		UnityEngine.Purchasing.UnityPurchasing.AnswerPaidForTests (true);
		string o = Run ("press DownArrow", "press Return", "frames 1");
		Assert.Contains ("ShopController: purchaseSuccessfulEvent", o);
		Assert.True (Blackbox.userGotIAPAllSceneries);
		Assert.True (Blackbox.userGotIAPNoAds);
		Run ("press Escape", "frames 30", "press Return", "frames 30");
		Assert.Equal ("ScenerySelection", Get ("CoreGame", "CoreGame", "currentMenu"));
		Assert.Equal ("false", Get ("AllSceneriesButton", "GameObject", "activeSelf"));
		Assert.Equal ("false", Get ("AllSceneriesAndNoAdsButton", "GameObject", "activeSelf"));
		Assert.Equal ("false", Get (marker, "GameObject", "activeSelf"));
		// focus cannot reach the hidden row: a confirm acts on the carousel
		Run ("press DownArrow", "press Return", "frames 1");
		Assert.Equal ("IngameUI", Get ("CoreGame", "CoreGame", "currentMenu"));

		Fields ();
		Run ("call SceneriesController SceneriesController UnlockSceneryByProductId snowfieldscenery",
			"call SceneriesController SceneriesController UnlockSceneryByProductId moonbasescenery",
			"press Escape", "frames 30", "press Return", "frames 30");
		Assert.Equal ("false", Get ("AllSceneriesButton", "GameObject", "activeSelf"));
		Assert.Equal ("false", Get ("AllSceneriesAndNoAdsButton", "GameObject", "activeSelf"));
		o = Run ("press DownArrow", "press Return", "frames 1");
		Assert.DoesNotContain ("TriggerAppStorePurchase()", o);
		Assert.Equal ("IngameUI", Get ("CoreGame", "CoreGame", "currentMenu"));
	}

	// Opens the settings (the game's own way there is not in these files)
	static void Settings (string platform = null) {
		Game (platform);
		Run ("frames 5", "call CoreGame CoreGame ShowMenu SettingsMenu", "frames 15");
	}

	/// <summary>
	/// The settings focus arrow sits at y 50 on row 0 (audio), -56 on row 1 (touch controls) and
	/// -242 on row 2 (debug output).
	/// </summary>
	const string arrow = "SettingsArrow";

	[Fact]
	public void SettingsToggleAudioTouchControlsAndDebugOutput () {
		Settings ();
		Assert.Equal ("false", Get ("CoinHUD", "GameObject", "activeSelf"));
		Assert.Equal ("AUDIO: ON", Get ("AudioButtonLabel", "Text", "text"));
		Assert.Equal ("-180 50", Get (arrow, "RectTransform", "anchoredPosition"));

		Run ("press Return", "frames 1");
		Assert.Equal (0f, AudioListener.volume);
		Assert.Equal (0f, P31Prefs.getFloat ("userSettingsAudioVolume"));
		Assert.Equal ("AUDIO: OFF", Get ("AudioButtonLabel", "Text", "text"));
		Run ("frames 15", "press Return", "frames 1");
		Assert.Equal (1f, AudioListener.volume);
		Assert.Equal ("AUDIO: ON", Get ("AudioButtonLabel", "Text", "text"));

		Run ("press DownArrow", "press Return", "frames 1");
		Assert.Equal ("-180 -56", Get (arrow, "RectTransform", "anchoredPosition"));
		// The escaped backslash makes the expected text a literal backslash followed by n, not a
		// line break.
		Assert.Equal ("On SCREEN\\nTOUCH CONTROLS: ON", Get ("TouchControlsButtonLabel", "Text", "text"));

		Run ("press DownArrow", "press Return", "frames 1");
		Assert.Equal ("-180 -242", Get (arrow, "RectTransform", "anchoredPosition"));
		Assert.Equal ("Geeky Debug output: on", Get ("DebugLabelsButtonLabel", "Text", "text"));
		Assert.Equal ("true", Get ("DebugLogLabel", "GameObject", "activeSelf"));
		Assert.Equal ("true", Get ("FpsLabel", "GameObject", "activeSelf"));

		Run ("call MenuSettings MenuControllerSettingsMenu SliderHandlerTournamentAudioVolume 0.5");
		Assert.Equal (0.5f, AudioListener.volume);

		Run ("press Escape", "frames 1");
		Assert.Equal ("TeamSelection", Get ("CoreGame", "CoreGame", "currentMenu"));
		Assert.Equal ("true", Get ("CoinHUD", "GameObject", "activeSelf"));
	}

	[Fact]
	public void SettingsArrowClampsToItsRowsAndConfirmOnTheLastRowDropsBack () {
		Settings ();
		Run ("press DownArrow", "press DownArrow", "press DownArrow", "press DownArrow");
		Assert.Equal ("2", Get ("MenuSettings", "MenuControllerSettingsMenu", "currentRowIndex"));
		Assert.Equal ("-180 -242", Get (arrow, "RectTransform", "anchoredPosition"));
		Run ("hold Escape", "press Return", "release Escape", "frames 1");
		Assert.Equal ("SettingsMenu", Get ("CoreGame", "CoreGame", "currentMenu"));
		Assert.Equal ("Geeky Debug output: on", Get ("DebugLabelsButtonLabel", "Text", "text"));

		Run ("press UpArrow", "press UpArrow", "press UpArrow", "press RightArrow", "press RightArrow");
		Assert.Equal ("0", Get ("MenuSettings", "MenuControllerSettingsMenu", "currentRowIndex"));
		Assert.Equal ("0", Get ("MenuSettings", "MenuControllerSettingsMenu", "currentColumnIndex"));
		Assert.Equal ("-180 50", Get (arrow, "RectTransform", "anchoredPosition"));
		// the audio button's column 1 clamps to row 0's only column
		Run ("call MenuSettings MenuControllerSettingsMenu ButtonClickHandlerToggleAudio");
		Assert.Equal ("0", Get ("MenuSettings", "MenuControllerSettingsMenu", "currentColumnIndex"));
	}

	[Fact]
	public void SettingsOnTheTvRemoteTakeSwipesNotTheDpad () {
		Settings ("tvOS");
		Run ("press DownArrow", "frames 1");
		Assert.Equal ("0", Get ("MenuSettings", "MenuControllerSettingsMenu", "currentRowIndex"));
		Assert.Equal ("true", Get ("RemoteHoldSidewaysPanel", "GameObject", "activeSelf"));

		// the remote is held sideways: a swipe left on its pad is a move down
		Run ("mouse 500 300 down", "mouse 470 300 move", "frames 6", "mouse 470 300 up");
		Assert.Equal ("1", Get ("MenuSettings", "MenuControllerSettingsMenu", "currentRowIndex"));
		Assert.Equal ("-180 -56", Get (arrow, "RectTransform", "anchoredPosition"));
		Run ("frames 5", "mouse 500 300 down", "mouse 530 300 move", "frames 6", "mouse 530 300 up");
		Assert.Equal ("0", Get ("MenuSettings", "MenuControllerSettingsMenu", "currentRowIndex"));
		// a finger left on the pad after the swipe moves no further
		Run ("frames 5", "mouse 500 300 down", "mouse 470 300 move", "frames 30", "mouse 470 300 up");
		Assert.Equal ("1", Get ("MenuSettings", "MenuControllerSettingsMenu", "currentRowIndex"));
		Run ("frames 5", "mouse 500 300 down", "mouse 530 300 move", "frames 6", "mouse 530 300 up");

		// only the remote's A button confirms
		Run ("press Return", "frames 1");
		Assert.Equal ("AUDIO: ON", Get ("AudioButtonLabel", "Text", "text"));
		Run ("press Space", "frames 1");
		Assert.Equal ("AUDIO: OFF", Get ("AudioButtonLabel", "Text", "text"));
		// the hint goes away after a while
		Run ("frames 160");
		Assert.Equal ("false", Get ("RemoteHoldSidewaysPanel", "GameObject", "activeSelf"));
	}

	[Fact]
	public void SettingsRestorePurchasesIsRefusedAndTheMenuComesBack () {
		Settings ();
		string o = Run ("call MenuSettings MenuControllerSettingsMenu ButtonClickHandlerRestorePurchases");
		Assert.Contains ("restoreTransactionsFailedEvent: restore failed", o);
		Assert.Equal ("Restoring purchases failed. Please try again later.", Get ("OverlayMessageLabel", "Text", "text"));
		Assert.Equal ("true", Get ("OverlayMessage", "GameObject", "activeSelf"));
		Assert.Equal ("false", Get ("MenuSettings", "MenuControllerSettingsMenu", "appStoreRestorePurchasesInProgress"));
		Assert.Equal ("true", Get ("MenuSettings", "MenuControllerSettingsMenu", "visible"));
		// input is taken again; the failure message hides itself
		Run ("press DownArrow", "frames 160");
		Assert.Equal ("1", Get ("MenuSettings", "MenuControllerSettingsMenu", "currentRowIndex"));
		Assert.Equal ("false", Get ("OverlayMessage", "GameObject", "activeSelf"));
	}

	[Fact]
	public void WifiInstructionsFollowTheDeviceModelConfirmHidesThemBackLeaves () {
		string[] models = { null, "AFTMM Amazon Fire TV", "NVIDIA SHIELD Android TV" };
		string[] texts = { "smart tvs and set top boxes", "tablets and Fire TV", "Shield Portable and Shield TV" };
		for (int i = 0; i < models.Length; i++) {
			Game (null, models[i]);
			Run ("frames 5", "call CoreGame CoreGame ShowMenu UseAsWifiTouchControllerMenu", "frames 1");
			Assert.Contains (texts[i], Get ("WifiInfoLabel", "Text", "text"));
		}
		Assert.Equal ("true", Get ("WifiInfoPanel", "GameObject", "activeInHierarchy"));
		Run ("press Return", "frames 1");
		Assert.Equal ("false", Get ("WifiInfoPanel", "GameObject", "activeSelf"));
		Blackbox.isInuseAsJoypadMode = true;
		Run ("press Escape", "frames 1");
		Assert.False (Blackbox.isInuseAsJoypadMode);
		Assert.Equal ("TeamSelection", Get ("CoreGame", "CoreGame", "currentMenu"));
	}
}
