using UnityEngine;

/// <summary>
/// A goal mouth: the ball entering its trigger while a match is running and playing scores for scoringTeam.
/// </summary>
public class Goal : MonoBehaviour {
	public Ball Ball;
	public TeamOption scoringTeam;

	void OnTriggerEnter (Collider other) {
		if (other.gameObject == Ball.gameObject && CoreGame.instance.matchIsRunning && CoreGame.instance.GetState () == CoreGame.InGameState.PLAYING) {
			CoreGame.instance.TriggerGoal (scoringTeam);
		}
	}
}
