/*
 * Each frame, sends the linked goalkeeper back to its origin once it is over 5 units from this
 * area, not flying, and not holding the ball.
 */
using UnityEngine;

public class Area : MonoBehaviour {

	public GoalKeeper goalkeeper;

	CoreGame coreGame;

	// Use this for initialization
	void Start () {
		// Looked up once at start; Update relies on it being found.
		coreGame = (CoreGame) FindObjectOfType (typeof(CoreGame));
	
	}
	
	// Update is called once per frame
	void Update () {
		if ((goalkeeper.transform.position - this.transform.position).magnitude > 5
		    && !coreGame.CheckIfGKisFlying (goalkeeper)
		    && goalkeeper.Ball.owner != goalkeeper.gameObject) {
						goalkeeper.SetState (GoalKeeper.GoalKeeper_State.GO_ORIGIN_GOALKEEPER);
				}
	}
}
