using UnityEngine;

/// <summary>
/// The opponents' side of the ball's player selection
/// </summary>
public partial class Ball
{
	/// <summary>
	/// Opponent currently selected (the one blobPlayerSelectedTeam2 marks)
	/// </summary>
	public GameObject inputOponent;

	private GameObject lastInputOponent;

	private GameObject lastCandidateOponent;

	private float timeToSelectOponentAgain;

	/// <summary>
	/// The mirror of ActivateNearestPlayer for the opponents (team 2)
	/// </summary>
	private void ActivateNearestOponent()
	{
		//The blob follows the selected opponent
		if (inputOponent != null)
			blobPlayerSelectedTeam2.position = new Vector3(inputOponent.transform.position.x, inputOponent.transform.position.y + 0.1f, inputOponent.transform.position.z);

		GameObject candidateOponent = null;

		//Keeps the known candidate, cutting fast changes between opponents close to the ball
		if (inputOponent != null && inputOponent.tag == "OponentTeam" && lastInputOponent != null && lastCandidateOponent != null)
			return;

		lastInputOponent = inputOponent;

		float minMag = 1000000;
		foreach (GameObject o in coreGame.oponents)
		{
			if (!o.GetComponent<Player>().temporallyUnselectable)
			{
				float tempMag = transform.InverseTransformPoint(o.transform.position).magnitude;

				if (tempMag < minMag)
				{
					minMag = tempMag;
					candidateOponent = o;
				}
			}
		}

		timeToSelectOponentAgain += Time.deltaTime;

		if (timeToSelectOponentAgain > 0.5f)
		{
			if (candidateOponent != null)
			{
				if (candidateOponent.GetComponent<Player>().isPlayerControlled || lastCandidateOponent == null)
				{
					inputOponent = candidateOponent;
				}
			}

			timeToSelectOponentAgain = 0;
		}
		else
		{
			candidateOponent = lastCandidateOponent;
		}

		lastCandidateOponent = candidateOponent;

		if (inputOponent != null && candidateOponent && OwnerIsHumanPlayerFromTeam2())
		{
			if (lastInputOponent == null || lastCandidateOponent == null)
			{
				Player p = inputOponent.GetComponent<Player>();
				Player.Player_State s = p.GetState();

				//The user controlled opponent goes to the controlling state
				if (s != Player.Player_State.PASSING
						&& s != Player.Player_State.SHOOTING
						&& s != Player.Player_State.SUPERSHOOTING
						&& s != Player.Player_State.PICK_BALL
						&& s != Player.Player_State.CHANGE_DIRECTION
						&& s != Player.Player_State.TACKLE
						&& s != Player.Player_State.WAITING_FOR_PASS
						&& p.isPlayerControlled)
				{
					p.SetState(Player.Player_State.CONTROLLING);
				}
			}
		}
	}
}
