/*
 * Lets the player step through teams on a 3D swipe carousel and confirm one. Left/right move the
 * carousel, with a held direction repeating after 0.2 s, or 0.1 s from the remote. Back leaves the
 * menu. Confirm passes the carousel index to the shop controller and then tells coreGame a team
 * was chosen. SetVisible stamps the time that ApplySelection uses to ignore confirms in the first
 * half second.
 */
using UnityEngine;
using UnityEngine.UI;
public class MenuControllerTeamSelection : MenuController {
	
	//openselector gameobject
	public ExampleOpenSelector exampleOpenSelector;
	public ExampleShopController exampleShopController;
	//swipemenu3dcontroller
	public SwipeMenu3DController swipeMenu3DController;
	public TeamOption targetTeam;
	public Button backButton;
	public Button selectButton;

	/// <summary>
	/// Outside joypad mode the back button appears only on touch devices and the select button also
	/// on keyboard platforms; in joypad mode both are hidden.
	/// </summary>
	public override void SetVisible (bool shouldItBe) {
		Debug.Log ("MenuControllerTeamSelection.SetVisible(),shouldItBe:"+shouldItBe);
		visible = shouldItBe;
		if (shouldItBe==true) {
			timeAtWhichGotVisible = Time.realtimeSinceStartup;
			if (Blackbox.isInuseAsJoypadMode == false) {
				backButton.gameObject.SetActive(CoreGame.IsRuntimePlatformTouchDevice);
				selectButton.gameObject.SetActive(CoreGame.IsRuntimePlatformTouchDevice || Blackbox.isPlatformWithKeyboard);
			} else {
				backButton.gameObject.SetActive(false);
				selectButton.gameObject.SetActive(false);
			}
		}
	}
	
	float timeLastReactedToLeft;
	float timeLastReactedToRight;
	
	public override void HandleInput (bool leftTriggered, bool rightTriggered, bool upTriggered, bool downTriggered, bool backTriggered, bool startTriggered, bool aTriggered, bool bTriggered, bool left, bool right, bool up, bool down,bool isByAppleRemote) {
		if (Blackbox.isInuseAsJoypadMode == true) {
			return;
		}
		if (isByAppleRemote) {
			InputDeviceInstructionsController.instance.ShowRemoteHoldSidewaysInstruction();
		}
		if (leftTriggered || (((isByAppleRemote && (Time.realtimeSinceStartup>timeLastReactedToLeft+0.1f)) || Time.realtimeSinceStartup>timeLastReactedToLeft+0.2f) && left)) {
			timeLastReactedToLeft = Time.realtimeSinceStartup;
			
			swipeMenu3DController.SetPreviousItem ();
		}
		if (rightTriggered || (((isByAppleRemote && (Time.realtimeSinceStartup>timeLastReactedToRight+0.1f)) || Time.realtimeSinceStartup>timeLastReactedToRight+0.2f) && right)) {
			timeLastReactedToRight = Time.realtimeSinceStartup;
			
			swipeMenu3DController.SetNextItem();
		}
		// Back is ignored when a confirm arrives in the same call.
		if (backTriggered && !aTriggered && !startTriggered) {
			coreGame.TriggerGoBackToPreviousMenu();
		}
		
		// From the remote only A confirms, not start.
		if ((!isByAppleRemote && startTriggered) || aTriggered) {
			
			ApplySelection();
		}
		
		
	}
	
	/// <summary>
	/// The half-second guard sits here, so every caller of ApplySelection is held to it, not only
	/// HandleInput. The index is passed with PurchaseItemType.None before OnTeamSelected.
	/// </summary>
	public void ApplySelection () {
		if (Time.realtimeSinceStartup < timeAtWhichGotVisible + 0.5f) {
			return;
		}
		
		exampleShopController.currentSelectedCharacterIndex = swipeMenu3DController.GetSelectedIndex ();
		exampleShopController.BuyItem (PurchaseItemType.None, swipeMenu3DController.GetSelectedIndex ());
		coreGame.OnTeamSelected ();
	}
}
