using UnityEngine;

/// <summary>
/// A goal mouth: the ball entering its trigger while playing scores for scoringTeam.
/// </summary>
public class Goal : MonoBehaviour {
	public Ball Ball;
	public TeamOption scoringTeam;

	void OnTriggerEnter (Collider other) {
		if (other.gameObject == Ball.gameObject && CoreGame.instance.GetState () == CoreGame.InGameState.PLAYING) {
			CoreGame.instance.TriggerGoal (scoringTeam);
		}
	}
}
