/*
 * Keeps its labels hidden from Start until the first UpdateHud, which shows them all with a
 * two-line goal-streak text.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class TotalTopScoreHUD : MonoBehaviour
{
	public List<Text> labels;
	
	private void Start(){
	
		for(int count = 0; count < labels.Count; count++){
			
			labels[count].enabled = false;
		}
	}
	
	public void UpdateHud(int targetValue, bool isNewTotalTop = false)
	{
		
		Debug.Log("UpdateTotalTopScoreHUD(),Count:"+targetValue);
		
		// A new top replaces the number: 7 gives "TOP 7", but a new record gives "NEW TOP".
		string labelContentStr = isNewTotalTop ? "GOAL STREAK\nNEW TOP" : "GOAL STREAK\nTOP " + targetValue.ToString();
		
		for(int count = 0; count < labels.Count; count++){
			
			labels[count].text = labelContentStr;
			labels[count].enabled = true;
		}
	}
}
