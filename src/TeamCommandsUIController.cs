/*
 * Drives the team-command speech bubble. ShowCommand stores the command and its target player,
 * writes the command word and an optional "OK!" reply, and copies the target's head sprites into
 * the NPC head icon. It then shows the panel and schedules ClearText, which blanks the labels and
 * resets currentTeamCommand after 2.5 seconds. Other methods swap the powerup slot sprite, the
 * bubble outline and the device-connected panels.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class TeamCommandsUIController : MonoBehaviour
{
	[HideInInspector] public Player currentTeamCommandTargetPlayer;
	
	public Text labelPlayer;
	public Text labelPlayerNPC;
	
	public GameObject panelGO;
	public GameObject[] teamUIHeadIconGOs;
	
	public Image powerupContainerImage;
	public Sprite powerupContainerEmptySprite;
	
	public TeamUIHeadSkinController teamUIHeadSkinControllerPlayer;
	public TeamUIHeadSkinController teamUIHeadSkinControllerPlayerTeamNPC;
	public TeamUIHeadSkinController[] teamUIHeadSkinControllersPlayerTeamNPC;
	
	public GameObject myTeamUIHeadIconGO;
	
	public Image humanPlayerNumIconImage;
	
	public List<Image> iconImages;

	private GameObject previouslyShownNPCIconGO;
	
	public GameObject panelGODeviceCconnected;
	public GameObject panelGODeviceNotCconnected;
	
	public GameObject defaultBubbleBg;
	public GameObject[] bubbleBgsWithOutline;
	
	public Animation blinkAnim;
	
	/// <summary>
	/// Set by ShowCommand and reset to None when the labels are cleared.
	/// </summary>
	[HideInInspector] public TeamCommand currentTeamCommand = TeamCommand.None;

	public void SetPowerupContainerToEmpty(){
		powerupContainerImage.sprite = powerupContainerEmptySprite;
	}

	public void SetPowerupContainerToSprite(Sprite targetSprite){
		powerupContainerImage.sprite = targetSprite;
	}
	
	public void ShowWithOutline(bool shouldI, int outlineIndex = -1){
		
		// The default -1, or shouldI false, gives the plain background. Index 0 or 1 picks that
		// outline and hides the other, and any other index changes nothing. bubbleBgsWithOutline
		// needs at least two entries.
		if(shouldI == false || outlineIndex == -1){
			
			defaultBubbleBg.SetActive(true);;
			
			bubbleBgsWithOutline[0].SetActive(false);
			bubbleBgsWithOutline[1].SetActive(false);
		}else {
			
			if(outlineIndex == 0){
			
				bubbleBgsWithOutline[0].SetActive(true);
				bubbleBgsWithOutline[1].SetActive(false);
			}else if(outlineIndex == 1){
				
				bubbleBgsWithOutline[1].SetActive(true);
				bubbleBgsWithOutline[0].SetActive(false);
			}
		}
	}
	
	public void ShowConnectedState(bool inputDeviceConnected){
		
		// The object is only switched on here, never off; a disconnect just swaps which panel is
		// visible.
		if(inputDeviceConnected){
			
			gameObject.SetActive(true);
		}
		
		panelGODeviceCconnected.SetActive(   inputDeviceConnected);
		panelGODeviceNotCconnected.SetActive(!inputDeviceConnected);
	}
	
	public void Hide(){
		panelGO.SetActive(false);
	}
	
	// Use this for initialization
	void Start ()
	{
		labelPlayer.text = string.Empty;
		labelPlayerNPC.text = string.Empty;
		
		// Every head icon starts hidden, and ShowCommand reveals the first one.
		for (int count = 0; count < teamUIHeadIconGOs.Length; count++) {
			
			teamUIHeadIconGOs[count].SetActive(false);
		}
	}
	
	public void ShowCommand(TeamCommand targetCommand, Player commandTargetPlayer){
		
		currentTeamCommand = targetCommand;
		currentTeamCommandTargetPlayer = commandTargetPlayer;
		
		string commandStr = string.Empty;
		
		// Commands with no case here, such as None, leave the label empty.
		if(targetCommand == TeamCommand.Shoot){

			commandStr = "SHOOT!";
		}else if(targetCommand == TeamCommand.Pass){
			
			commandStr = "PASS!";
		}else if(targetCommand == TeamCommand.Slide){
			
			commandStr = "SLIDE!";
		}else if(targetCommand == TeamCommand.Tackle){
				
			commandStr = "TACKLE!";
		}
		
		// The "OK!" reply appears only when the target is not player-controlled.
		string okStr = commandTargetPlayer.isPlayerControlled ? string.Empty : "OK!";

		Image displaySprite = commandTargetPlayer.spriteSkinner.teamUIHeadSkinController.targetImage;
		
		teamUIHeadIconGOs[0].SetActive(true);
		
		Image activeIconGO = iconImages[0];

		GameObject iconToShowGO = activeIconGO.gameObject;
		activeIconGO.sprite = displaySprite.sprite;
		
		// Copies the target's first sub-skin sprite into the NPC head, then points the controller
		// at the target's skinner before UpdateSkin refreshes it.
		teamUIHeadSkinControllerPlayerTeamNPC.subSkinners[0].targetImage.sprite = commandTargetPlayer.spriteSkinner.subSkinners[0].spriteRenderer.sprite;
		teamUIHeadSkinControllerPlayerTeamNPC.targetPlayerSkinner = commandTargetPlayer.spriteSkinner;
		teamUIHeadSkinControllerPlayerTeamNPC.UpdateSkin();

		if(iconToShowGO){
			
			labelPlayer.text = commandStr;
		
			labelPlayerNPC.text = okStr;
			
			// Cancelling any pending clear first gives a new command its full 2.5 seconds instead
			// of letting an earlier timer wipe it.
			StopCoroutine("ClearText");
		
			// A coroutine can't start on an inactive object, so the timer only starts if the
			// object was already active before it is shown below.
			if(gameObject.active){
		
				StartCoroutine("ClearText", 2.5f);
			}
			
			if(gameObject.active == false){
				
				gameObject.SetActive(true);
			}
			
			panelGO.SetActive(true);
		
			// Hides the icon from the last call before showing the new one.
			if(previouslyShownNPCIconGO){
				
				previouslyShownNPCIconGO.SetActive(false);
			}
		
			iconToShowGO.SetActive(true);
			
			previouslyShownNPCIconGO = iconToShowGO;
		}
	}
	
	public void ClearTextInstantly(){
		
		currentTeamCommand = TeamCommand.None;
		
		labelPlayer.text = string.Empty;
		labelPlayerNPC.text = string.Empty;
	}
	
	IEnumerator ClearText(float delay = 0)
	{
		yield return new WaitForSeconds(delay);
		
		currentTeamCommand = TeamCommand.None;
		
		labelPlayer.text = string.Empty;
		labelPlayerNPC.text = string.Empty;
	}
}
