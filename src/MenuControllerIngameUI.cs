using UnityEngine;

/// <summary>
/// The menu shown during the match: start or back pauses and resumes it.
/// </summary>
public class MenuControllerIngameUI : MenuController {
	public GameObject pausePanel;
	[HideInInspector]
	public bool isPaused;

	public void HandlePauseButtonPress (bool isByController) {
		isPaused = !isPaused;
		Time.timeScale = isPaused ? 0 : 1;
		pausePanel.SetActive (isPaused);
	}

	public override void HandleInput (bool leftTriggered, bool rightTriggered, bool upTriggered, bool downTriggered, bool backTriggered, bool startTriggered, bool aTriggered, bool bTriggered, bool left, bool right, bool up, bool down, bool isByAppleRemote) {
		if (startTriggered || backTriggered) {
			HandlePauseButtonPress (false);
		}
	}
}
