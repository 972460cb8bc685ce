/*
 * Runs the settings screen as three single-column rows: audio toggle, on-screen touch controls
 * toggle, and a row 2 that toggles the debug log labels while the restore button is hidden, with
 * an arrow marker placed on the focused row. HandleInput moves the focus from directional input.
 * For remote input it discards the given directions and rebuilds them from pointer swipe deltas
 * gathered across calls. It then places the arrow and runs the focused row's toggle on confirm.
 * Update refreshes the toggle labels each frame, and Start loads the saved audio state and builds
 * the marker tables SetArrowToFocussedItem indexes.
 */
using UnityEngine.Purchasing;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.Collections.Generic;
using Prime31;



public class MenuControllerSettingsMenu : MenuController {
	
	static IExtensionProvider m_StoreExtensionProvider;
	
	
	[HideInInspector]
	public bool			appStoreRestorePurchasesInProgress;
	
	public Button		restorePurchasesButton;
	public UnityStoreListener unityStoreListener;
	public Text audioButtonLabel;
	public Text onscreenTouchControlsButtonLabel;
	public Text debugLogLabelsButtonLabel;
	[HideInInspector]
	public int currentRowIndex = 0;
	int columnCountRow0 = 1;
	[HideInInspector]
	public int rowCount = 2;
	int columnCountRow1 = 1;
	int columnCountRow2 = 1;
	[HideInInspector]
	public int currentColumnIndex = 0;
	public RectTransform selectedControlMarkerArrow;
	List<Vector2> markerPositionsRow0;
	List<Vector2> markerPositionsRow1;
	List<Vector2> markerPositionsRow2;
	bool releasedLeftInBetween = false;
	bool releasedRightInBetween = false;
	bool releasedUpInBetween = false;
	bool releasedDownInBetween = false;
	float timeLastReactedToLeft = -2;
	float timeLastReactedToRight = -2;
	float timeLastReactedToUp = -2;
	float timeLastReactedToDown = -2;
	Vector2 touchDelta = Vector2.zero;
	/// <summary>
	/// Start time of the current swipe measurement; a swipe step fires only 0.123 s after it.
	/// </summary>
	float touchOffsetTime = -2;
	Vector2 prevFrameMousePos;
	/// <summary>
	/// Time of the last swipe turned into left/right; starting at -5 lets the first sideways swipe
	/// pass the 0.0125 s gap.
	/// </summary>
	float lastSidewaysInputTriggered = -5;
	/// <summary>
	/// Latch so one sideways swipe gives one step; it is reset when no touches remain, or after 0.5
	/// s without sideways input and no touches.
	/// </summary>
	bool sidewaysInputReleasedSinceLastReactedToIt = true;
	public Button useAsControllerButton;
	bool debugTestShowUseAsControllerButton = true;
	bool swiping = false;
	bool audioEnabled = true;
	float lastToggledAudioTime;
	/// <summary>
	/// Shows the failure message, shows the menu again only if it is still the current one (it was
	/// hidden when the restore began), and clears the flag so input works again.
	/// </summary>
	public void restoreTransactionsFailedEvent(string error) {
		Debug.Log("MenuControllerSettingsMenu.restoreTransactionsFailedEvent: " +error);
		coreGame.ShowOverlayMessage ("Restoring purchases failed. Please try again later.", true);
		if (coreGame.currentMenu == CoreGame.Menu.SettingsMenu) {
			SetVisible (true);
		}
		appStoreRestorePurchasesInProgress = false;
	}
	
	/// <summary>
	/// Clamps the column to the row's marker count before indexing; for example
	/// ButtonClickHandlerToggleAudio sets column 1, which clamps back to 0 because row 0 has one
	/// marker. In row 2 an empty list makes Clamp return -1 and the Count &gt; 0 check skips the
	/// lookup. The lists exist only after Start.
	/// </summary>
	public void SetArrowToFocussedItem () {
		if (currentRowIndex == 0) {
			currentColumnIndex = Mathf.Clamp(currentColumnIndex,0,markerPositionsRow0.Count-1);
			selectedControlMarkerArrow.anchoredPosition = markerPositionsRow0[currentColumnIndex];
		} else if (currentRowIndex == 1) {
			currentColumnIndex = Mathf.Clamp(currentColumnIndex,0,markerPositionsRow1.Count-1);
			selectedControlMarkerArrow.anchoredPosition = markerPositionsRow1[currentColumnIndex];
		} else 		if (currentRowIndex == 2) {
			currentColumnIndex = Mathf.Clamp(currentColumnIndex,0,markerPositionsRow2.Count-1);
			if (markerPositionsRow2.Count > currentColumnIndex) {
				if (markerPositionsRow2.Count > 0) {
					selectedControlMarkerArrow.anchoredPosition = markerPositionsRow2[currentColumnIndex];
				}
			}
		} 
	}
	
	void OnEnable() {
		 
	}
	void OnDisable() {
		
	}
	
	/// <summary>
	/// Moves focus to the first row, hides the menu, sets the in-progress flag that blocks
	/// HandleInput, shows a waiting overlay and asks the store listener to restore; input stays
	/// blocked until the flag is cleared.
	/// </summary>
	public void ButtonClickHandlerRestorePurchases () {
		currentRowIndex = 0;
		currentColumnIndex = 0;
		SetArrowToFocussedItem ();
		SetVisible (false);
		
		appStoreRestorePurchasesInProgress = true;
		coreGame.ShowOverlayMessage ("Restoring Store Purchases",false);

		unityStoreListener.TriggeriOSAppleTVMacAppStoreRestorePurchases ();
	}

	/// <summary>
	/// Ignores calls within 0.2 s of game time of the last toggle. It mutes if either the live
	/// volume or the saved value is above 0, so a slider value of 0.4 mutes; it sets 1 only when
	/// both are 0. The result is saved to prefs, and audioEnabled drives the label in Update.
	/// </summary>
	public void ButtonClickHandlerToggleAudio () {
		if (Time.time < lastToggledAudioTime + 0.2f) {
			return;
		}
		lastToggledAudioTime = Time.time;
		Debug.Log("ButtonClickHandlerToggleAudio(), time: "+Time.time);
		currentRowIndex = 0;
		currentColumnIndex = 1;
		SetArrowToFocussedItem ();
		float volumeToSet = 0;
		if (AudioListener.volume > 0 || P31Prefs.getFloat ("userSettingsAudioVolume") > 0) {
			volumeToSet = 0;
			audioEnabled = false;
		} else {
			volumeToSet = 1;
			audioEnabled = true;
		}
		AudioListener.volume = volumeToSet;
		P31Prefs.setFloat ("userSettingsAudioVolume",volumeToSet);
	}
	
	/// <summary>
	/// Only flips the Blackbox flag; the button label follows in the next Update.
	/// </summary>
	public void ButtonClickHandlerToggleOnScreenTouchControls () {
		if (Blackbox.userSettingOnScreenTouchControlsEnabled) {
			Blackbox.userSettingOnScreenTouchControlsEnabled = false;
		} else {
			Blackbox.userSettingOnScreenTouchControlsEnabled = true;
		}
    }

    /// <summary>
    /// Flips the setting, applies it to the game at once and rewrites the button label.
    /// </summary>
    public void ButtonClickHandlerToggleDebugLogLabels()
    {
        Blackbox.userSettingDebugLogAndFPSLabelEnabled = !Blackbox.userSettingDebugLogAndFPSLabelEnabled;
        coreGame.SetDebugLogAndFpsLabelsEnabled(Blackbox.userSettingDebugLogAndFPSLabelEnabled);
        debugLogLabelsButtonLabel.text = "Geeky Debug output: " + (Blackbox.userSettingDebugLogAndFPSLabelEnabled ? "on" : "off");
    }

    public void ButtonClickHandlerBackButtonPress () {
		coreGame.TriggerGoBackToPreviousMenu ();
	}
	
	/// <summary>
	/// Sets only the live listener volume; nothing is written to prefs and audioEnabled is left
	/// unchanged.
	/// </summary>
	public void SliderHandlerTournamentAudioVolume(float sliderValue) {
		Debug.Log ("SliderHandlerTournamentAudioVolume(),sliderValue:"+sliderValue);
		AudioListener.volume = sliderValue;
	}

    /// <summary>
    /// Showing hides the coin HUD, stamps the time for the 0.2 s confirm guard and refreshes the
    /// debug label; hiding only records the visible flag.
    /// </summary>
    public override void SetVisible(bool shouldItBe)
    {
        visible = shouldItBe;
        if (shouldItBe == true)
        {
            CoreGame.instance.coinHUD.gameObject.SetActive(false);
            timeAtWhichGotVisible = Time.realtimeSinceStartup;
            debugLogLabelsButtonLabel.text = "Geeky Debug output: " + (Blackbox.userSettingDebugLogAndFPSLabelEnabled ? "on" : "off");
        }
    }
    void Start () {
		// Audio starts as OFF only when a saved volume exists and is 0 or less; without a saved
		// key it stays ON.
		if (P31Prefs.hasKey ("userSettingsAudioVolume")) {
			if (P31Prefs.getFloat ("userSettingsAudioVolume") <= 0) {
				audioEnabled = false;
			}
		}
		
		
		markerPositionsRow0 = new List<Vector2> ();
		markerPositionsRow1 = new List<Vector2> ();
		markerPositionsRow2 = new List<Vector2> ();
		
		// Arrow anchored positions, one per row: (-180, 50), (-180, -56) and (-180, -242).
		markerPositionsRow0.Add (new Vector2(-180f,50f));	//button toggle audio
		markerPositionsRow1.Add (new Vector2(-180f,-56f));	//toggle display onscreen touch controls
		
		// With the restore button hidden from the start, a confirm on row 2 reaches the debug
		// label toggle in HandleInput.
		restorePurchasesButton.gameObject.SetActive(false);
		
		markerPositionsRow2.Add (new Vector2(-180f,-242f));
		SetArrowToFocussedItem ();
	}

	/// <summary>
	/// Restarts swipe measurement: new time origin, zero accumulated delta and the current pointer
	/// as reference.
	/// </summary>
	void StartNewTouchDetection() {
		touchOffsetTime = Time.time;
		touchDelta = Vector2.zero;
		prevFrameMousePos = Input.mousePosition;
	}
	void Update () {
		// Works only while the menu's first object is active; a mouse press begins a swipe here
		// too, and zero touches release the sideways latch.
		if(menuGameObjects[0].activeInHierarchy == true)
		{
			
			if (Input.GetMouseButtonDown(0)) {
				StartNewTouchDetection();
				swiping = true;
			}
			
			if (Input.touchCount < 1) {
				sidewaysInputReleasedSinceLastReactedToIt = true;
			}
			
			if (audioEnabled == true) {
				audioButtonLabel.text = "AUDIO: ON";
			} else {
				audioButtonLabel.text = "AUDIO: OFF";
			}
			
			if (Blackbox.userSettingOnScreenTouchControlsEnabled) {
				onscreenTouchControlsButtonLabel.text = "On SCREEN\nTOUCH CONTROLS: ON";
			} else {
				onscreenTouchControlsButtonLabel.text = "On SCREEN\nTOUCH CONTROLS: OFF";			
			}
			
			
		}
	}

	public override void HandleInput (bool leftTriggered, bool rightTriggered, bool upTriggered, bool downTriggered, bool backTriggered, bool startTriggered, bool aTriggered, bool bTriggered, bool left, bool right, bool up, bool down, bool isByAppleRemote) {
		if (appStoreRestorePurchasesInProgress) {
			return;
		}
		
		if (isByAppleRemote) {
			// The hold-sideways instruction is shown once; the Blackbox flag keeps it from showing
			// again.
			if (Blackbox.uiAlreadyTriggeredShowingRemoteHoldSidewaysInstruction == false) {
				InputDeviceInstructionsController.instance.ShowRemoteHoldSidewaysInstruction ();
				Blackbox.uiAlreadyTriggeredShowingRemoteHoldSidewaysInstruction = true;
			}
			
			// Remote directions are discarded here; in this branch they come only from the swipe
			// below.
			leftTriggered = rightTriggered = upTriggered = downTriggered = false;
			if (Input.GetMouseButtonDown(0)) {
				StartNewTouchDetection();
				swiping = true;
			} else if (Input.GetMouseButton (0)) {
				// Adds up pointer movement between calls while the button stays held.
				touchDelta +=  (Vector2)Input.mousePosition - prevFrameMousePos;
				prevFrameMousePos = Input.mousePosition;
			} else {
				swiping = false;
			}

			
			// The swipe is turned a quarter turn: a drag of (5, 30) becomes (-30, 5), which is
			// sideways with negative x, so left; a drag of (40, 0) becomes (0, 40), so up.
			Vector2 motionDelta = new Vector2(-touchDelta.y,touchDelta.x);
			// A step fires only after 0.123 s since the swipe began or last fired; the reset after
			// firing lets one long drag give repeated steps.
			if (touchOffsetTime != 0 && Time.time > touchOffsetTime + 0.123f && swiping==true) {
				if (motionDelta.x != 0 || motionDelta.y != 0) {
					
					if (Mathf.Abs(motionDelta.x) >= Mathf.Abs(motionDelta.y)) {
						// Sideways steps also need the released latch and a 0.0125 s gap; vertical
						// steps have no latch and can repeat every 0.123 s.
						if (sidewaysInputReleasedSinceLastReactedToIt && Time.time > lastSidewaysInputTriggered + 0.0125f) {
							sidewaysInputReleasedSinceLastReactedToIt = false;
							lastSidewaysInputTriggered = Time.time;
							if (motionDelta.x > 0) {
								rightTriggered = true;
							} else {
								leftTriggered = true;
							}
						}
					} else {
						if (motionDelta.y > 0) {
							upTriggered = true;
						} else {
							downTriggered = true;
						}
					}
					touchOffsetTime = Time.time;
					touchDelta = Vector2.zero;
					prevFrameMousePos = Input.mousePosition;
				}
			}
			
			// The latch is released only when no direction is held or triggered, 0.5 s have passed
			// since the last sideways step and no touch remains.
			if (left == false && right == false && leftTriggered == false && rightTriggered == false) {
				if (Time.time > lastSidewaysInputTriggered + 0.5f) {
					if (Input.touchCount < 1) {
						sidewaysInputReleasedSinceLastReactedToIt = true;
					}
				}
			}
		}

		if (leftTriggered && currentColumnIndex > 0) {
			currentColumnIndex = Mathf.Max (0, currentColumnIndex - 1);
		}
		if (rightTriggered) {
			
			if (currentRowIndex == 0 && currentColumnIndex < (columnCountRow0 -1)) {
				// With one column in row 0 the test 0 < 0 fails, so this never runs.
				currentColumnIndex = Mathf.Min (columnCountRow0, currentColumnIndex + 1);
			}	
			if (currentRowIndex == 1 && currentColumnIndex < (columnCountRow1 -1)) {
				currentColumnIndex ++;
			}	
		}
		// Up and down keep the row within 0..2 and clamp the column to the new row's count.
		if (upTriggered) {
			if (currentRowIndex > 0) {
				currentRowIndex --;
			}
			if (currentRowIndex == 0) {
				currentColumnIndex = Mathf.Min (currentColumnIndex, columnCountRow0 -1);
			} else 
			if (currentRowIndex == 1) {
				currentColumnIndex = Mathf.Min (currentColumnIndex, columnCountRow1 -1);
			} else {
				currentColumnIndex = Mathf.Min (currentColumnIndex, columnCountRow2 -1);
			}
		}
		if (downTriggered) {
			if (currentRowIndex < 2) {
				currentRowIndex ++;
			} 

			if (currentRowIndex == 1) {
				currentColumnIndex = Mathf.Min (currentColumnIndex, columnCountRow1 -1);
			} else {
				currentColumnIndex = Mathf.Min (currentColumnIndex, columnCountRow2 -1);
			}
		}
		// The arrow is placed on every call, even without movement, which also clamps the column.
		SetArrowToFocussedItem ();

		if ((!isByAppleRemote && startTriggered) || aTriggered) {
			
			// A confirm within 0.2 s of showing is dropped; this return also skips the back
			// handling below.
			if(Time.realtimeSinceStartup < timeAtWhichGotVisible + 0.2f)
			{
				return;
			}

			if(currentRowIndex == 0)
			{
				ButtonClickHandlerToggleAudio();
			}
			else if(currentRowIndex == 1)
			{
				ButtonClickHandlerToggleOnScreenTouchControls();
			}
			else if (!restorePurchasesButton.gameObject.activeInHierarchy)
			{
				ButtonClickHandlerToggleDebugLogLabels();
			}

			// On row 2 or during a restore this return skips the back handling for this call.
			if(appStoreRestorePurchasesInProgress == true || currentRowIndex >= 2)
			{
				return;
			}
		}
		if (backTriggered) {
			coreGame.TriggerGoBackToPreviousMenu ();
		}
	}
	
	/// <summary>
	/// Maps the focus to a mode index and passes it with the row to SelectMode. Row 0, column c
	/// gives c+1 for c in 0..3. Row 1, column c gives c+2 for c in 0..4. Any other row gives 1, so
	/// row 1, column 2 calls SelectMode(1, 4).
	/// </summary>
	void TriggerSwitchToNextMenu () {
		int selectedIndex = 1;
		if (currentRowIndex == 0) {
			if (currentColumnIndex == 1) {
				selectedIndex = 2;
			}
			if (currentColumnIndex == 2) {
				selectedIndex = 3;
			}
			if (currentColumnIndex == 3) {
				selectedIndex = 4;
			}
		}
		if (currentRowIndex == 1) {
			if (currentColumnIndex == 0) {
				selectedIndex = 2;
			}
			if (currentColumnIndex == 1) {
				selectedIndex = 3;
			}
			if (currentColumnIndex == 2) {
				selectedIndex = 4;
			}
			if (currentColumnIndex == 3) {
				selectedIndex = 5;
			}
			if (currentColumnIndex == 4) {
				selectedIndex = 6;
			}
		}
		coreGame.SelectMode (currentRowIndex,selectedIndex);
	}
}
