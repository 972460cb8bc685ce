using UnityEngine;

/// <summary>
/// Shows input hints, such as holding the TV remote sideways.
/// </summary>
public class InputDeviceInstructionsController : MonoBehaviour
{
	static InputDeviceInstructionsController _instance;
	public static InputDeviceInstructionsController instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<InputDeviceInstructionsController> ();
			}
			return _instance;
		}
	}

	public GameObject remoteHoldSidewaysInstructionPanel;
	public float showDuration = 3f;

	// Each call shows the panel and hides it showDuration seconds after the last call.
	public void ShowRemoteHoldSidewaysInstruction () {
		remoteHoldSidewaysInstructionPanel.SetActive (true);
		CancelInvoke ("HideRemoteHoldSidewaysInstruction");
		Invoke ("HideRemoteHoldSidewaysInstruction", showDuration);
	}

	void HideRemoteHoldSidewaysInstruction () {
		remoteHoldSidewaysInstructionPanel.SetActive (false);
	}
}
