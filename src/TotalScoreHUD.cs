/*
 * Writes the same coin count into every label in the list.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class TotalScoreHUD : MonoBehaviour
{
	public List<Text> labels;

	public void UpdateHud(int coinCount)
	{
			for(int count = 0; count < labels.Count; count++){
				
				labels[count].text = coinCount.ToString();
			}
	}
}
