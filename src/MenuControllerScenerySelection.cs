/*
 * Drives a scenery picker with two focus rows. Row 0 is the 3D swipe carousel of single sceneries.
 * Row 1 holds two bundle purchase buttons, and a marker graphic is moved and resized over the
 * focused item for joypad, keyboard or remote users. HandleInput turns directional input into
 * carousel steps and row/column changes, SetMarkerRectToFocussedItem then moves the marker, and a
 * confirm press goes to ApplySelection, which passes the focused choice to the shop controller.
 * SetVisible and ToggleAllSceneriesIAPButtonsAsNeeded hide the bundle buttons and marker once
 * Blackbox reports the bundle bought or SceneriesController reports every scenery unlocked.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
public class MenuControllerScenerySelection : MenuController {
	/// <summary>
	/// Focus row: 0 is the swipe carousel, 1 is the bundle buttons; SetVisible,
	/// ToggleAllSceneriesIAPButtonsAsNeeded and ButtonClickHandlerSelectSingleScenery put it back
	/// to 0.
	/// </summary>
	int currentRowIndex = 0;
	int rowCount = 2;
	/// <summary>
	/// With 0 columns the right-step test in HandleInput becomes currentColumnIndex &lt; -1, which
	/// never holds, so row 0 stays on column 0, its single marker rect.
	/// </summary>
	int columnCountRow0 = 0;
	/// <summary>
	/// Row 1 has two columns: 0 for the all-sceneries button and 1 for the
	/// all-sceneries-plus-no-ads button, matching the two rects below and the branches in
	/// ApplySelection.
	/// </summary>
	int columnCountRow1 = 2;
	int currentColumnIndex = 0;
	/// <summary>
	/// Per-column marker placement, indexed by currentColumnIndex: x/y become the anchored position
	/// and width/height the size; both lists are only built in Start.
	/// </summary>
	List<Rect> markerRectPositionsRow0;
	List<Rect> markerRectPositionsRow1;
	
	//openselector gameobject
	public ExampleOpenSelector exampleOpenSelector;
	public ExampleShopController exampleShopController;
	//swipemenu3dcontroller
	public SwipeMenu3DController swipeMenu3DController;
	public Button backButton;
	public Button selectButton;
	public Button allSceneriesButton;
	public Button allSceneriesAndNoAdsButton;
	public Text allSceneriesButtonLabel;
	public Text allSceneriesAndNoAdsButtonLabel;
	public Graphic selectedItemMarkerRect;
	
	void Start () {

		markerRectPositionsRow0 = new List<Rect> ();
		markerRectPositionsRow0.Add(new Rect(4,351,995,380));
		
		markerRectPositionsRow1 = new List<Rect> ();
		markerRectPositionsRow1.Add(new Rect(-258,75,470,140));
		markerRectPositionsRow1.Add(new Rect(233,75,530,140));

		
		// SetMarkerRectToFocussedItem switches the marker on, so the visibility decision must
		// follow it: the marker stays shown only on the TV build or after joypad/keyboard input,
		// and only while the bundle is not bought.
		SetMarkerRectToFocussedItem ();
		
		if (CoreGame.UNITY_APPLETV || Blackbox.userUsedJoypadOrKeyboardInput) {
			if (false == Blackbox.userGotIAPAllSceneries) {
				selectedItemMarkerRect.gameObject.SetActive (true);
			} else {
				selectedItemMarkerRect.gameObject.SetActive (false);
			}
		} else {
			selectedItemMarkerRect.gameObject.SetActive (false);
		}
	}
	
	/// <summary>
	/// Copies the focused column's rect into the marker's RectTransform; for example row 1, column
	/// 1 gives position (233, 75) and size 530 x 140. It returns at once after the bundle purchase,
	/// leaving the marker as hidden; otherwise it needs the tables from Start, and a row outside 0
	/// and 1 leaves the marker where it was.
	/// </summary>
	void SetMarkerRectToFocussedItem() {
		if (Blackbox.userGotIAPAllSceneries) {
			return;
		}
		selectedItemMarkerRect.gameObject.SetActive (true);
		if (currentRowIndex == 0) {
			selectedItemMarkerRect.GetComponent<RectTransform>().anchoredPosition = new Vector2(markerRectPositionsRow0[currentColumnIndex].x,markerRectPositionsRow0[currentColumnIndex].y);
			selectedItemMarkerRect.GetComponent<RectTransform>().sizeDelta = new Vector2(markerRectPositionsRow0[currentColumnIndex].width,markerRectPositionsRow0[currentColumnIndex].height);
		} else if (currentRowIndex == 1) {
			selectedItemMarkerRect.GetComponent<RectTransform>().anchoredPosition = new Vector2(markerRectPositionsRow1[currentColumnIndex].x,markerRectPositionsRow1[currentColumnIndex].y);
			selectedItemMarkerRect.GetComponent<RectTransform>().sizeDelta = new Vector2(markerRectPositionsRow1[currentColumnIndex].width,markerRectPositionsRow1[currentColumnIndex].height);
		}
	}
	
	static MenuControllerScenerySelection _instance;
	/// <summary>
	/// Finds the scene's component on first use and caches it; if none exists it returns null and
	/// searches again on the next access.
	/// </summary>
	public static MenuControllerScenerySelection instance {
		get {
			if (_instance == null) {
				_instance = GameObject.FindObjectOfType<MenuControllerScenerySelection> ();
			}
			
			return _instance;
		}
	}
	
	/// <summary>
	/// Resets focus to row 0 once the bundle is bought, so focus does not stay on buttons that are
	/// about to be hidden. In joypad mode or after purchase both bundle buttons and the marker are
	/// hidden; otherwise the buttons show only while SceneriesController still reports locked
	/// sceneries.
	/// </summary>
	public void ToggleAllSceneriesIAPButtonsAsNeeded() {
		if (Blackbox.userGotIAPAllSceneries) {
			currentRowIndex = 0;
		}
		if (Blackbox.isInuseAsJoypadMode || Blackbox.userGotIAPAllSceneries) {
			allSceneriesButton.gameObject.SetActive(false);
			allSceneriesAndNoAdsButton.gameObject.SetActive(false);
			selectedItemMarkerRect.gameObject.SetActive(false);
		} else {
			bool showIAPs = true;
			if (Blackbox.userGotIAPAllSceneries) {
				showIAPs = false;
			}
			if (showIAPs) {
				if (SceneriesController.instance.areAllSceneriesUnlocked) {
					showIAPs = false;
				}
			}
			allSceneriesButton.gameObject.SetActive(showIAPs);
			allSceneriesAndNoAdsButton.gameObject.SetActive(showIAPs);
		}
	}

	/// <summary>
	/// Showing stamps timeAtWhichGotVisible, which HandleInput uses to drop a confirm in the first
	/// half second, and opens the selector view; hiding only closes that view.
	/// </summary>
	public override void SetVisible (bool shouldItBe) {
		Debug.Log ("MenuControllerScenerySelection.SetVisible(),shouldItBe:"+shouldItBe);
		visible = shouldItBe;
		if (shouldItBe==true) {
			timeAtWhichGotVisible = Time.realtimeSinceStartup;
			exampleOpenSelector.OpenView();
			exampleOpenSelector.GetSelectedCharacter();
			// Outside joypad mode the back button appears only on touch devices and the select
			// button also on keyboard platforms; the bundle buttons follow the same
			// bought/unlocked test as ToggleAllSceneriesIAPButtonsAsNeeded.
			if (Blackbox.isInuseAsJoypadMode == false) {
				backButton.gameObject.SetActive(CoreGame.IsRuntimePlatformTouchDevice);
				selectButton.gameObject.SetActive(CoreGame.IsRuntimePlatformTouchDevice || Blackbox.isPlatformWithKeyboard);
				
				bool showIAPs = true;
				if (Blackbox.userGotIAPAllSceneries) {
					showIAPs = false;
				}
				if (showIAPs) {
					if (SceneriesController.instance.areAllSceneriesUnlocked) {
						showIAPs = false;
					}
				}
				allSceneriesButton.gameObject.SetActive(showIAPs);
				allSceneriesAndNoAdsButton.gameObject.SetActive(showIAPs);
				// activeInHierarchy is also false when a parent object is inactive, so a price
				// label is only filled for a button that is really on screen; the price text comes
				// from the shop controller by product id.
				if (allSceneriesButton.gameObject.activeInHierarchy) {
					allSceneriesButtonLabel.text = "All sceneries: "+exampleShopController.GetPriceDisplayStringForProduct ("allthesoccerfieldsceneries");
				}
				if (allSceneriesAndNoAdsButton.gameObject.activeInHierarchy) {
					allSceneriesAndNoAdsButtonLabel.text = "All sceneries: "+exampleShopController.GetPriceDisplayStringForProduct ("allsceneriesnoforcedads")+"\n+ NO ADS ";
				}
				
			} else {
				backButton.gameObject.SetActive(false);
				selectButton.gameObject.SetActive(false);
				allSceneriesButton.gameObject.SetActive(false);
				allSceneriesAndNoAdsButton.gameObject.SetActive(false);
			}
			
			// After the bundle purchase focus returns to the first carousel position and the
			// marker is hidden, since row 1 is no longer offered.
			if (Blackbox.userGotIAPAllSceneries) {
				currentRowIndex = 0; currentColumnIndex = 0;
				selectedItemMarkerRect.gameObject.SetActive(false);
			}
		} else {
			exampleOpenSelector.CloseView();
		}
	}

	/// <summary>
	/// Times of the last left/right reaction, used to auto-repeat a held direction.
	/// </summary>
	float timeLastReactedToLeft;
	float timeLastReactedToRight;
	
	/// <summary>
	/// Input is dropped in joypad mode and while a store purchase is in progress.
	/// </summary>
	public override void HandleInput (bool leftTriggered, bool rightTriggered, bool upTriggered, bool downTriggered, bool backTriggered, bool startTriggered, bool aTriggered, bool bTriggered, bool left, bool right, bool up, bool down,bool isByAppleRemote) {
		if (Blackbox.isInuseAsJoypadMode == true) {
			return;
		}
		if (exampleShopController.appStorePurchaseInProgress) {
			return;
		}
		if (isByAppleRemote) {
			InputDeviceInstructionsController.instance.ShowRemoteHoldSidewaysInstruction();
		}
		// A fresh press always reacts; a held direction repeats after 0.2 s, or after 0.1 s from
		// the remote. Example: last reaction at 3.00 s, left still held at 3.15 s reacts only when
		// it comes from the remote. In row 0 each step also moves the carousel.
		if (leftTriggered || (((isByAppleRemote && (Time.realtimeSinceStartup>timeLastReactedToLeft+0.1f)) || Time.realtimeSinceStartup>timeLastReactedToLeft+0.2f) && left)) {
			timeLastReactedToLeft = Time.realtimeSinceStartup;
			if (currentRowIndex == 0) {
				swipeMenu3DController.SetPreviousItem ();
			}
			if (currentColumnIndex > 0) {
				currentColumnIndex--;
			}
		}
		if (rightTriggered || (((isByAppleRemote && (Time.realtimeSinceStartup>timeLastReactedToRight+0.1f)) || Time.realtimeSinceStartup>timeLastReactedToRight+0.2f) && right)) {
			timeLastReactedToRight = Time.realtimeSinceStartup;
			if (currentRowIndex == 0) {
				swipeMenu3DController.SetNextItem();
			}
			if (currentRowIndex == 0 && currentColumnIndex < (columnCountRow0-1)) {
				currentColumnIndex++;
			}
			if (currentRowIndex == 1 && currentColumnIndex < (columnCountRow1-1)) {
				currentColumnIndex++;
			}
		}
		// Up goes back to row 0 and always resets the column to 0.
		if (upTriggered) {
			if (currentRowIndex > 0) {
				currentRowIndex--;
			}
			currentColumnIndex = 0;
		}
		if (downTriggered) {
			
			// Row 1 cannot be reached once all fields are owned or unlocked, because its buttons are hidden.
			if (Blackbox.userGotIAPAllSceneries==false && SceneriesController.instance.areAllSceneriesUnlocked==false) {
				// Down lands on row 1, column 1, the no-ads bundle; pressing down again in row 1
				// keeps row 1 and sets column 1 again.
				if (currentRowIndex < 1) {
					currentRowIndex++;
				}
				currentColumnIndex = 0;
				if (currentRowIndex > 0) {
					currentColumnIndex = 1;
				}
			}
		}
		// The marker moves only on fresh presses; an auto-repeated held left/right changes the
		// column without moving the marker.
		if (upTriggered || downTriggered || leftTriggered || rightTriggered) {
			SetMarkerRectToFocussedItem ();
		}
		// Back is ignored when a confirm arrives in the same call; otherwise a back input goes to
		// the selector before leaving the menu.
		if (backTriggered && !aTriggered && !startTriggered) {
			exampleOpenSelector.m_SelectionController.TriggerInput(InputType.back);
			coreGame.TriggerGoBackToPreviousMenu();
		}
		
		// From the remote only the A button confirms, not start; any confirm within 0.5 s of the
		// menu opening is dropped.
		if ((!isByAppleRemote && startTriggered) || aTriggered) {
			
			Debug.Log("MenuControllerScenerySelection:aTriggered");
			if (Time.realtimeSinceStartup < timeAtWhichGotVisible + 0.5f) {
				return;
			}
			
			ApplySelection();
		}
		
	}
	

	
	/// <summary>
	/// Row 0 records and buys the carousel's current index whatever the column; in row 1 column 0
	/// buys all sceneries and column 1 buys the bundle with ad removal.
	/// </summary>
	public void ApplySelection () {
		
		if (currentRowIndex == 0) {
			exampleShopController.currentSelectedCharacterIndex = swipeMenu3DController.GetSelectedIndex ();
			exampleShopController.BuyItem (PurchaseItemType.Scenery, swipeMenu3DController.GetSelectedIndex ());
		} else if (currentColumnIndex == 0) {
			exampleShopController.BuyAllSceneries();
		} else {
			exampleShopController.BuyAllSceneriesAndNoAds();
		}
	}
	
	/// <summary>
	/// Forcing row 0, column 0 makes ApplySelection buy the carousel item even if keyboard focus
	/// was on a bundle button.
	/// </summary>
	public void ButtonClickHandlerSelectSingleScenery () {
		currentRowIndex = 0;
		currentColumnIndex = 0;
		ApplySelection();
	}
	
}
