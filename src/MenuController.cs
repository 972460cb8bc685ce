using UnityEngine;

/// <summary>
/// Base of the menus. CoreGame shows and hides them and feeds them the input.
/// </summary>
public class MenuController : MonoBehaviour {
	public CoreGame coreGame;
	// Switched on while the menu is shown.
	public GameObject[] menuGameObjects;
	[HideInInspector]
	public bool visible;
	[HideInInspector]
	public float timeAtWhichGotVisible;

	public virtual void SetVisible (bool shouldItBe) {
		visible = shouldItBe;
		if (shouldItBe) {
			timeAtWhichGotVisible = Time.realtimeSinceStartup;
		}
	}

	public virtual void HandleInput (bool leftTriggered, bool rightTriggered, bool upTriggered, bool downTriggered, bool backTriggered, bool startTriggered, bool aTriggered, bool bTriggered, bool left, bool right, bool up, bool down, bool isByAppleRemote) {
	}
}
