/*
 * Holds the list of playable teams and decides which team each side uses, saving choices with
 * P31Prefs so they survive between sessions. Awake makes two shallow copies of the list for the
 * second side: one sorted by difficulty, and one kept in original order for the mode at
 * gameModes[1]. It then picks team 1. Assigning team1 or team2 through their setters re-picks the
 * head sprites of the matching CoreGame players, so each assignment has a visible effect. Team 2
 * is derived from the name saved under "selectedTeamNameTeam2", stepped past team 1 where the mode
 * calls for it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Per-team data; customSkinsForTeam is indexed by player position, and an entry whose headSprite
/// is set replaces the random head for that player.
/// </summary>
[Serializable]
public class Team
{

    public string displayName = string.Empty;
    public string fifaCountryCode = string.Empty;
    public Spriteskinner skinner;
    public Sprite flagSprite;
    public int difficultySortingIndex;

    public bool isUnlockable;
    public bool isPurchasable;
    public bool isAvailableForFree;
    public int seenCount=0;

    public List<PlayerSkin> customSkinsForTeam = new List<PlayerSkin>();
    }
public class TeamColorsStore : MonoBehaviour
{

    /// <summary>
    /// Found by FindObjectOfType on first use and cached; it returns null while no TeamColorsStore
    /// exists and searches again on the next call.
    /// </summary>
    public static TeamColorsStore instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<TeamColorsStore>();
            }
            return _instance;
        }
    }



    private static TeamColorsStore _instance;

    public CoreGame coreGame;

	public List<Spriteskinner> teamSkins;
    public List<Team> teams;
    public List<Team> teamsCloneForTeam2;
    public List<Team> teamsCloneForTeam2ForPvP;

	public List<Color> hairColors;

	public Spriteskinner team1Skinner;
	public Spriteskinner team2Skinner;


	public List<Sprite> headSprites;

	private Team _team1;

	/// <summary>
	/// The setter runs SetHeads for coreGame.playersLocal; the value must not be null, since its
	/// displayName is logged first.
	/// </summary>
	public Team team1{
		get{ 
			return _team1;
		}
        set{
            Debug.Log("setting team1 to :" + value.displayName);
            _team1=value;

            SetHeads(coreGame.playersLocal, _team1);
        }
	}

    /// <summary>
    /// Does nothing in joypad mode. For each player, a custom head for that position is looked up
    /// by reference in headSprites and applied by its index, with the last match winning if it
    /// appears twice; if it is not in headSprites, that player is left unchanged. Otherwise a
    /// random index from 0 to headSprites.Count - 1 is used.
    /// </summary>
    private void SetHeads(Player[] targetTeamPlayers, Team targetTeam)
    {
        if (Blackbox.isInuseAsJoypadMode == false)
        {
            for (int i = 0; i < targetTeamPlayers.Length; i++)
            {
                if (targetTeam.customSkinsForTeam != null && targetTeam.customSkinsForTeam.Count >= i + 1 && targetTeam.customSkinsForTeam[i] != null && targetTeam.customSkinsForTeam[i].headSprite != null)
                {
                    
                    for (int l=0;l<headSprites.Count;l++){
                        if (headSprites[l] == targetTeam.customSkinsForTeam[i].headSprite)
                        {
                            targetTeamPlayers[i].headSprites = headSprites;
                            targetTeamPlayers[i].SetHead(l);
                        }
                    }

                }
                else
                {
                    targetTeamPlayers[i].headSprites = headSprites;

                    targetTeamPlayers[i].SetHead(UnityEngine.Random.Range(0, headSprites.Count));
                }
            }
        }
    }

    [HideInInspector]
	public	int			indexTeam1	= 0; 
	[HideInInspector]
	public int					indexTeam2 = 0; 

    private int _indexTeam2ForMP=0;
	public int indexTeam2ForMP{
		get{ 
			
			return _indexTeam2ForMP;
		}
		set{ 
			_indexTeam2ForMP=value;
			Debug.Log ("indexTeam2ForMP.value =:"+value);

		}
	}

	private Team _team2;
	public Team team2{
		get{ 
			return _team2;
		}
        set{
            Debug.Log("setting team2 to :" + value.displayName);
            _team2=value;

            SetHeads(coreGame.playersVisit, _team2);
        }
	}
    
	// Use this for initialization	
	void Awake () { 
		// new List<Team>(teams) copies references, so the Team objects are shared and only order
		// differs. After the sort, an index into teamsCloneForTeam2 can name a different team than
		// the same index in teams, while the PvP copy keeps the order of teams.
		teamsCloneForTeam2 = new List<Team>(teams);
		teamsCloneForTeam2ForPvP = new List<Team>(teams);


		teamsCloneForTeam2.Sort((Team x, Team y) => { return x.difficultySortingIndex.CompareTo(y.difficultySortingIndex);});

		PrepTeamsForNextMatch ();
    }
    
	public void PrepTeamsForNextMatch(){ 

		int targetIndexTeam1 = 0;
		
		// The key holds an int index into teams, not a name. With no saved index a random team is
		// chosen, and since isPlayerSelection is false that pick is not saved.
		if (Prime31.P31Prefs.hasKey ("selectedTeamNameTeam1")) {
			
			targetIndexTeam1 = Prime31.P31Prefs.getInt ("selectedTeamNameTeam1");
			
		} else {
			// The upper bound is exclusive, so this picks from 0 to teams.Count - 1.
			targetIndexTeam1 = UnityEngine.Random.Range (0, teams.Count);
		}
		
		SetTeam1ToIndex (targetIndexTeam1);
		

        if (Blackbox.isInuseAsJoypadMode == false)
        {
            // Goalie heads are re-picked here, not in SetHeads.
            for (int i = 0; i < coreGame.goalies.Length; i++)
            {
                coreGame.goalies[i].SetHead(UnityEngine.Random.Range(0, coreGame.goalies[i].headSprites.Count));
            }
        }
	}

    /// <summary>
    /// Advances the saved team-2 name one step in the difficulty order, wrapping at the end and
    /// stepping past team 1 once. Example: with five teams, a saved name at index 4 gives 5, which
    /// wraps to 0; if that is team 1, it becomes 1. With no saved name it steps from the current
    /// indexTeam2. Only the saved name changes; team2 itself is not reassigned.
    /// </summary>
    public void IncreaseTeam2Index()
    {

       
        string team2NameFromPreviousSession = string.Empty;

        if (Prime31.P31Prefs.hasKey("selectedTeamNameTeam2"))
        {
            team2NameFromPreviousSession = Prime31.P31Prefs.getString("selectedTeamNameTeam2");
        }


        if (team2NameFromPreviousSession != string.Empty)
        {

            // teams.Count bounds a loop that indexes teamsCloneForTeam2; the two hold the same
            // number of entries once Awake has copied the list. If a name occurs twice, the last
            // match wins.
            for(int i=0;i<teams.Count;i++){
                if(teamsCloneForTeam2[i].displayName==team2NameFromPreviousSession){
                    indexTeam2=i;
                }
            }
        }

        indexTeam2++;
        if (indexTeam2 > teamsCloneForTeam2.Count-1)
        {
            indexTeam2 = 0;
        }

        if (teamsCloneForTeam2[indexTeam2].displayName == team1.displayName)
        {
            indexTeam2++;


        }


        if (indexTeam2 > teamsCloneForTeam2.Count-1)
        {
            indexTeam2 = 0;
        }
        Team nextTeam2 = teamsCloneForTeam2[indexTeam2];

        Debug.Log("IncreaseTeam2Index(),indexTeam2:" + indexTeam2+",nextTeam2.displayName:"+nextTeam2.displayName);


        Prime31.P31Prefs.setString("selectedTeamNameTeam2", nextTeam2.displayName);
        Prime31.P31Prefs.synchronize();



    }
	/// <summary>
	/// Sets team 1, which re-picks local heads through the setter, then re-derives team 2 from the
	/// sorted list: the saved team-2 name is looked up and, outside gameModes[1], moved one step on
	/// if it equals team 1. Example: sorted names A, B, C, team 1 B and saved name B give a match
	/// at 1, bumped to 2, so team 2 becomes C. A name that is not found leaves index 0.
	/// </summary>
	public void SetTeam1ToIndex(int paramIndexTeam1,bool isPlayerSelection=false)
    { indexTeam1 = paramIndexTeam1;
        team1Skinner = teams[indexTeam1].skinner;
		team1 = teams [indexTeam1];

		if (isPlayerSelection) {
			Prime31.P31Prefs.setInt ("selectedTeamNameTeam1", indexTeam1);
			Prime31.P31Prefs.synchronize ();

		}

		string team2NameFromPreviousSession = string.Empty;

		// In joypad mode the saved name is ignored and stays empty.
		if (Blackbox.isInuseAsJoypadMode == false && Prime31.P31Prefs.hasKey ("selectedTeamNameTeam2")) {
			team2NameFromPreviousSession = Prime31.P31Prefs.getString ("selectedTeamNameTeam2");
		}




		// The else branch runs only in gameModes[1] with no saved name; it starts at index 0 and
		// moves to 1 if that is team 1.
		if (team2NameFromPreviousSession != string.Empty || coreGame.currentGameMode != coreGame.gameModes [1]) {
			indexTeam2=0;
			
			for (int i = 0; i < teams.Count; i++) {
				
				
				if (teamsCloneForTeam2 [i].displayName == team2NameFromPreviousSession) {
					if (isPlayerSelection) {
						indexTeam2 = i;
					} else {
						indexTeam2 = i;
					
					}
					
				}
			}
			
			
			
			
			if (indexTeam2 > teams.Count - 1) {
				indexTeam2 = 0;
			}
			
			
			
			
			if (coreGame.currentGameMode != coreGame.gameModes [1] && teamsCloneForTeam2 [indexTeam2].displayName == teams [indexTeam1].displayName) {
				indexTeam2 = indexTeam2 + 1;
			}
			
			// wrap list around if it goes beyond index bounds.
			if (indexTeam2 > teamsCloneForTeam2.Count - 1) {
				indexTeam2 = 0;
			}
			
			Debug.Log ("indexTeam2:" + indexTeam2 + ";targetTeamList [indexTeam2]:" + teamsCloneForTeam2 [indexTeam2].displayName);
			team2 = teamsCloneForTeam2 [indexTeam2];

			indexTeam2ForMP = indexTeam2;
			
		} else {
			
			indexTeam2=0;
			
			if (teamsCloneForTeam2 [indexTeam2].displayName ==  teams [indexTeam1].displayName) {
				indexTeam2 = 0;
			}
			
			
			if (teamsCloneForTeam2 [indexTeam2].displayName == teams [indexTeam1].displayName) {
				indexTeam2 = indexTeam2 + 1;
			}
			
			
			
			// wrap list around if it goes beyond index bounds.
			if (indexTeam2 > teams.Count - 1) {
				indexTeam2 = 0;
			}
			
			Debug.Log ("indexTeam2:" + indexTeam2 + ";targetTeamList [indexTeam2]:" + teamsCloneForTeam2 [indexTeam2].displayName);
			team2 = teamsCloneForTeam2 [indexTeam2];
			
			indexTeam2ForMP = indexTeam2;
		}
		
		Debug.Log ("SetTeam1ToIndex(),indexTeam2:"+indexTeam2);



        // Outside gameModes[1] the chosen team 2 is saved and assigned again, so SetHeads runs a
        // second time for the visiting players and the last pick stands; in gameModes[1] this
        // method leaves team2Skinner unchanged.
        if (coreGame.currentGameMode != coreGame.gameModes[1])
        {
            Prime31.P31Prefs.setString("selectedTeamNameTeam2", team2.displayName);

            Prime31.P31Prefs.synchronize();
            team2Skinner = teamsCloneForTeam2[indexTeam2].skinner;

            Debug.Log("indexTeam2:" + indexTeam2 + ";targetTeamList [indexTeam2]:" + teamsCloneForTeam2[indexTeam2].displayName);
            team2 = teamsCloneForTeam2[indexTeam2];

            indexTeam2ForMP = indexTeam2;
            team2Skinner = team2.skinner;
        }
        

    }

	/// <summary>
	/// The parameter hides the indexTeam2 field, so every indexTeam2 in this method is the local
	/// copy and the field keeps its old value; indexTeam2ForMP receives the final local value.
	/// </summary>
	public void SetTeam2ToIndex(int indexTeam2,bool isPlayerSelection=false)
    {

        Debug.Log("!!!!!!!!!!!!!!!!!!!!!!!!!!!!SetTeam2ToIndex(),indexTeam2:" + indexTeam2+",isPlayerSelection:"+ isPlayerSelection);

        team2Skinner = teams[indexTeam2].skinner;
        Debug.Log("indexTeam2:" + indexTeam2 + ";teams [indexTeam2]:" + teams[indexTeam2].displayName);
        team2 = teams[indexTeam2];
        indexTeam2ForMP = indexTeam2;





        // A player selection saves the chosen name first, so the lookup below finds that same team
        // again.
        if (isPlayerSelection)
        {

            Prime31.P31Prefs.setString("selectedTeamNameTeam2", team2.displayName);
            Prime31.P31Prefs.synchronize();
        }
        

        List<Team> previouslyUnplayedTeams;

        // gameModes[1] uses the copy in original order, where the name lookup lands on the same
        // index as in teams; other modes use the difficulty-sorted copy.
        if (coreGame.currentGameMode == coreGame.gameModes[1])
        {
            Debug.Log("&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&picking pvp list!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
            previouslyUnplayedTeams = teamsCloneForTeam2ForPvP;
        }
        else
        {
            Debug.Log("using teamsCloneForTeam2");
            previouslyUnplayedTeams = teamsCloneForTeam2;
        }

       

        string team2NameFromPreviousSession = string.Empty;

        if (Blackbox.isInuseAsJoypadMode == false && Prime31.P31Prefs.hasKey("selectedTeamNameTeam2"))
        {
            team2NameFromPreviousSession = Prime31.P31Prefs.getString("selectedTeamNameTeam2");
        }

        Debug.Log("previousSessionTeam2Name:" + team2NameFromPreviousSession);


        // In gameModes[1] or joypad mode the passed index is kept when no name matches; otherwise
        // it is reset to 0 before the lookup.
        if (team2NameFromPreviousSession != string.Empty || coreGame.currentGameMode == coreGame.gameModes[1] || Blackbox.isInuseAsJoypadMode==true)
        {
            if (coreGame.currentGameMode != coreGame.gameModes[1] && Blackbox.isInuseAsJoypadMode == false)
            {
                indexTeam2 = 0;
            }




            for (int i = 0; i < teams.Count; i++)
            {


                if (previouslyUnplayedTeams[i].displayName == team2NameFromPreviousSession)
                {
                    if (isPlayerSelection)
                    {
                        indexTeam2 = i;
                    }
                    else
                    {
                        indexTeam2 = i;
                    }

                }
            }




            if (indexTeam2 > teams.Count - 1)
            {
                indexTeam2 = 0;
            }




            // In gameModes[0] this compares the two lists at the same index rather than against
            // team 1, and steps on by one when they agree.
            if (coreGame.currentGameMode == coreGame.gameModes[0] && previouslyUnplayedTeams[indexTeam2].displayName == teams[indexTeam2].displayName)
            {
                indexTeam2 = indexTeam2 + 1;
            }

            // wrap list around if it goes beyond index bounds.
            if (indexTeam2 > previouslyUnplayedTeams.Count - 1)
            {
                indexTeam2 = 0;
            }

            Debug.Log("indexTeam2:" + indexTeam2 + ";targetTeamList [indexTeam2]:" + previouslyUnplayedTeams[indexTeam2].displayName);
            team2 = previouslyUnplayedTeams[indexTeam2];

            indexTeam2ForMP = indexTeam2;

        }
        else
        {

            // Reached only outside gameModes[1] and joypad mode with no saved name: the index is
            // 0, or 1 when the chosen list starts with the same team as teams.
            indexTeam2 = 0;

            if (previouslyUnplayedTeams[indexTeam2].displayName == teams[indexTeam2].displayName)
            {
                indexTeam2 = 0;
            }


            if (previouslyUnplayedTeams[indexTeam2].displayName == teams[indexTeam2].displayName)
            {
                indexTeam2 = indexTeam2 + 1;
            }



            // wrap list around if it goes beyond index bounds.
            if (indexTeam2 > teams.Count - 1)
            {
                indexTeam2 = 0;
            }

            Debug.Log("indexTeam2:" + indexTeam2 + ";targetTeamList [indexTeam2]:" + previouslyUnplayedTeams[indexTeam2].displayName);
            team2 = previouslyUnplayedTeams[indexTeam2];
        }
        Debug.Log("indexTeam2:" + indexTeam2+",team2.displayName:"+ team2.displayName);
        // The result is saved whether or not isPlayerSelection is set.
        Prime31.P31Prefs.setString("selectedTeamNameTeam2", team2.displayName);
        Prime31.P31Prefs.synchronize();






        // team2Skinner is first taken from teams at the final index, then replaced by the chosen
        // team's own skinner; team2 is assigned again, re-picking the visiting heads once more.
        team2Skinner = teams[indexTeam2].skinner;
        Debug.Log("indexTeam2:" + indexTeam2 + ";targetTeamList [indexTeam2]:" + previouslyUnplayedTeams[indexTeam2].displayName);
        team2 = previouslyUnplayedTeams[indexTeam2];

        team2Skinner = team2.skinner;
        indexTeam2ForMP = indexTeam2;

    }
}
