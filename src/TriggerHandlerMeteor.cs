/*
 * Fouls a player hit by the meteor trigger. It shares the rock-foul cooldown fields on Player, so
 * meteors and rocks respect each other's timing.
 */
using UnityEngine;

public class TriggerHandlerMeteor : MonoBehaviour
{
	public FouledType targetFouledType;
	
	private void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.layer == 13 || other.gameObject.layer == 14){
			
			Player enteringPlayer = other.gameObject.GetComponent<Player>();
			
			if(enteringPlayer == null){
				
				return;
			}
			
			// Unlike the rock there is no same-position check. Only the 9-second cooldown, or 5
			// seconds for another source, applies.
			if(Time.time > enteringPlayer.timeAtWhichIGotFouledByRockLast+9f || (enteringPlayer.lastRockIGotFouledBy != gameObject && Time.time > enteringPlayer.timeAtWhichIGotFouledByRockLast+5f)){
				
				enteringPlayer.lastRockIGotFouledBy = gameObject;
				
				enteringPlayer.timeAtWhichIGotFouledByRockLast = Time.time;
				
				enteringPlayer.positionAtWhichIGotFouledByRockLast = enteringPlayer.transform.position;
			
				enteringPlayer.TriggerFouled(targetFouledType, false);
			}
		}
	}
}
