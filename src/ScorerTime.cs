using UnityEngine;

/// <summary>
/// The match clock.
/// </summary>
public class ScorerTime : MonoBehaviour {
	public float timeMatch;

	void Update () {
		if (CoreGame.instance.matchIsRunning) {
			timeMatch += Time.deltaTime;
		}
	}
}
