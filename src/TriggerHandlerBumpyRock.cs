/*
 * Fouls a player entering the rock's trigger. The cooldowns are stored on the player, so rocks
 * don't foul the same player repeatedly.
 */
using UnityEngine;

public class TriggerHandlerBumpyRock : MonoBehaviour
{
	public FouledType targetFouledType;
	
	public Ball ball;
	
	public Collider collider;
	
	void Start(){
		
		if(ball == null){
			
			ball = GameObject.FindObjectOfType<Ball>();
		}
	}
	
	private void OnTriggerEnter(Collider other)
	{
		// Only colliders on layers 13 and 14 that carry a Player component count.
		if(other.gameObject.layer == 13 || other.gameObject.layer == 14){
			
			Player enteringPlayer = other.gameObject.GetComponent<Player>();
			
			if(enteringPlayer == null){
				
				return;
			}
			
			// No foul if the player is still where the last rock foul happened.
			if(enteringPlayer.positionAtWhichIGotFouledByRockLast != enteringPlayer.transform.position){
				
				// Any rock can foul again after 9 seconds, and a different rock after 5. If this
				// rock fouled at t=10, another rock can foul after t=15 and this one only after
				// t=19.
				if(Time.time > enteringPlayer.timeAtWhichIGotFouledByRockLast+9f || (enteringPlayer.lastRockIGotFouledBy != gameObject && Time.time > enteringPlayer.timeAtWhichIGotFouledByRockLast+5f)){
				
					enteringPlayer.lastRockIGotFouledBy = gameObject;
					
					enteringPlayer.timeAtWhichIGotFouledByRockLast = Time.time;
					
					enteringPlayer.positionAtWhichIGotFouledByRockLast = enteringPlayer.transform.position;
				
					enteringPlayer.TriggerFouled(targetFouledType, false);
				}
			}
		}
	}
}
