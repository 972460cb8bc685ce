/*
 * Shows the multiplayer how-to text in an info panel and maps menu input for this screen. Back
 * goes to the Wi-Fi connection client's back handler, and start or A closes the info panel. Start
 * fills the panel text once, choosing a variant by device model.
 */
using UnityEngine;
using UnityEngine.UI;
using EasyWiFi.ClientControls;

public class MenuControllerUseAsWifiTouchControllerMenu : MenuController
{

	public Button backButton;
	public Button infoPanelButton;
	public Text infoPanelLabel;
	public ConnectionClientControllerWorldyCup connectionClientControllerWorldyCup;
	/// <summary>
	/// Lowercases the device model so the two vendor substring checks ignore case; IndexOf returns
	/// -1 when a substring is absent. Each match replaces the default text, and if both match the
	/// later check wins.
	/// </summary>
	void SetInfoPanelLabel () {
		string instructionMainText = "WELCOME TO WORLDY CUP MULTIPLAYER!\n\n1. Download Worldy Cup on your smartphones, tablets, smart tvs and set top boxes.\n\n2. You can use Bluetooth Controllers or smartphones and tablets as controller (and it shows the full game view on all screens, too!)\n\n3.To use smartphones or tablets as controller:\n\n4. Connect the devices to Wi-Fi.\n\n5. Choose Tournament 2P+ or VS Match 2P+ on one device and Join Game on the other devices.\n\n6. Play with friends and family!";

		string deviceModelLowercase = SystemInfo.deviceModel.ToLowerInvariant ();
		if (deviceModelLowercase.IndexOf ("amazon") != -1) {
			instructionMainText = "WELCOME TO WORLDY CUP MULTIPLAYER!\n\n1. Download Worldy Cup on your smartphones, tablets and Fire TV.\n\n2. You can use Bluetooth Controllers or smartphones and tablets as controller (and it shows the full game view on all screens, too!)\n\n3.To use smartphones or tablets as controller:\n\n4. Connect the devices to Wi-Fi.\n\n5. Choose Tournament 2P+ or VS Match 2P+ on one device and Join Game on the other devices.\n\n6. Play with friends and family!";
		}
		if (deviceModelLowercase.IndexOf ("nvidia") != -1) {
			instructionMainText = "WELCOME TO WORLDY CUP MULTIPLAYER!\n\n1. Download Worldy Cup on your smartphones, tablets, Shield Portable and Shield TV.\n\n2. You can use Bluetooth Controllers or smartphones and tablets as controller (and it shows the full game view on all screens, too!)\n\n3.To use smartphones or tablets as controller:\n\n4. Connect the devices to Wi-Fi.\n\n5. Choose Tournament 2P+ or VS Match 2P+ on one device and Join Game on the other devices.\n\n6. Play with friends and family!";
		}

		infoPanelLabel.text = instructionMainText;
	}
	void Start () {
		SetInfoPanelLabel ();
	}



	float timeAtWhichTriggeredStartInputLast = 0;
	bool alreadyTriggeredRemoteControlsInstruction = false;
	bool alreadyTriggeredJoypadControlsInstruction = false;
	/// <summary>
	/// Directions are ignored; back and confirm in the same call are both handled. Confirm only
	/// closes the panel while it is shown, and nothing here reopens it.
	/// </summary>
	public override void HandleInput (bool leftTriggered, bool rightTriggered, bool upTriggered, bool downTriggered, bool backTriggered, bool startTriggered, bool aTriggered, bool bTriggered,bool left,bool right, bool up, bool down, bool isByAppleRemote) {
		if (backTriggered) {
			connectionClientControllerWorldyCup.ButtonClickHandlerBackButton();
		}
		if (startTriggered || aTriggered) {
			if (infoPanelButton.gameObject.activeInHierarchy) {
				infoPanelButton.gameObject.SetActive (false);
			}
		}
	}
}
