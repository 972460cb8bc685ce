using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Prime31;

/// <summary>
/// This is used to populate a list of sceneries.
/// </summary>
public class SceneriesController : MonoBehaviour
{
    private static SceneriesController _instance;

    public List<Scenery> sceneries;

    [HideInInspector]
    public Scenery currentScenery;

	[HideInInspector]
    public Scenery previousScenery;

    public Light defaultLight;

    public GameObject stadiumBg;

    public GameObject triggeringOutCollidersContainer;

    public Light ballLightForNighttimeSceneries;

    public CoreGame coreGame;

    [HideInInspector]
	public bool sceneryAtLastUnlockCallWasLockedBefore = false;

    /// <summary>
    /// Found with FindObjectOfType on first use and then cached. It stays null when no
    /// SceneriesController is in the scene, and the search runs again on the next access.
    /// </summary>
    public static SceneriesController instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType(typeof(SceneriesController)) as SceneriesController;

            return _instance;
        }
    }

    public int unlockedSceneriesCount
    {
        get
        {
            int result = 0;
            for (int i = 0; i < sceneries.Count; i++)
            {
                if (sceneries[i].isUnlocked)
                {
                    result++;
                }
            }
            return result;
        }
    }

    /// <summary>
    /// True for an empty list.
    /// </summary>
    public bool areAllSceneriesUnlocked
    {
        get
        {
            bool result = true;
            for (int i = 0; i < sceneries.Count; i++)
            {
                if (sceneries[i].isUnlocked == false)
                {
                    result = false;
                }
            }
            return result;
        }
    }

    void Start()
    {
        if (!coreGame)
        {
            coreGame = GameObject.FindObjectOfType<CoreGame>();
        }

        // In VR mode every scenery is unlocked in memory only; nothing is written to prefs here.
        if (Blackbox.isInVRMode)
        {
            for (int i = 0; i < sceneries.Count; i++)
            {
                sceneries[i].isUnlocked = true;
            }
        }
    }

    /// <summary>
    /// Random.Range with ints excludes the upper bound, so the index runs 0..Count-1. Outside demo
    /// mode SetSceneryByIndex ignores a locked pick, and the current scenery stays active.
    /// </summary>
    public void ChooseRandomScenery()
    {
        int numSceneries = sceneries.Count;
        int targetIndex = Random.Range(0, numSceneries);
        SetSceneryByIndex(targetIndex);
    }

    /// <summary>
    /// Only moves the stored selection index; nothing is applied here. Example with 4 sceneries and
    /// a stored index of 3: 3+1 wraps to 0, and if 0 is locked it becomes 1. Every locked entry
    /// is stepped over.
    /// </summary>
    public void ProgressScenery()
    {
        int targetIndex = P31Prefs.getInt("SelectedSceneryIndex");
        Debug.Log("ProgressScenery(),targetIndex cached:" + targetIndex);
        targetIndex++;
        if (targetIndex > sceneries.Count-1)
        {
            targetIndex = 0;
        }
        while (!sceneries[targetIndex].isUnlocked)
        {
            targetIndex++;
            if (targetIndex > sceneries.Count - 1)
            {
                targetIndex = 0;
            }
        }
        Debug.Log("targetIndex:" + targetIndex);
        // Joypad and store-preview modes must not overwrite the player's saved choice.
        if (!Blackbox.isInuseAsJoypadMode && !Blackbox.inShowTeamsAndSceneriesDemoMode)
        {
            P31Prefs.setInt("SelectedSceneryIndex", targetIndex);
            P31Prefs.synchronize();
        }
    }

    /// <summary>
    /// Used after watching a rewarded video.
    /// Selects random locked scenery and unlocks it.
    /// If no locked scenery is present, it will pick from already unlocked ones
    /// </summary>
    /// <returns> The scenery that was unlocked</returns>
    public Scenery UnlockRandomSceneryWithCoins()
    {
        // When no locked coin-unlockable scenery is left, the first scenery is the result and is
        // selected again. The flag set below tells the caller whether anything new was unlocked.
        Scenery result = sceneries[0];
        List<Scenery> tmpLockedSceneries = new List<Scenery>();
        for (int i = 0; i < sceneries.Count; i++)
        {
            if (!sceneries[i].isUnlocked && sceneries[i].isUnlockableWithCoins && !sceneries[i].isUnlockedFromTheStart)
            {
                Debug.Log("adding locked scenery:" + sceneries[i].displayName);
                tmpLockedSceneries.Add(sceneries[i]);
            }
        }
        if (tmpLockedSceneries.Count > 0)
        {
			sceneryAtLastUnlockCallWasLockedBefore = true;
            result = tmpLockedSceneries[Random.Range(0, tmpLockedSceneries.Count)];
        }
		else
		{
			sceneryAtLastUnlockCallWasLockedBefore = false;
		}
        result.isUnlocked = true;
        int newSceneryIndex = 0;
        // The first entry with the same productIdName wins, so duplicate names resolve to the
        // earliest index.
        for (int i = 0; i < sceneries.Count; i++)
        {
            if(sceneries[i].productIdName == result.productIdName)
            {
                newSceneryIndex = i;
                break;
            }
        }

        if (!Blackbox.isInuseAsJoypadMode && !Blackbox.inShowTeamsAndSceneriesDemoMode)
        {
            P31Prefs.setInt("SelectedSceneryIndex", newSceneryIndex);
            P31Prefs.synchronize();
        }

        return result;
    }

    /// <summary>
    /// Used after succesful purchase of non-album scenery IAP.
    /// Selects suitable scenery item based on matching IAP names.
    /// Then it unlocks and shows unlock preview.
    /// </summary>
    /// <returns> The scenery that was unlocked</returns>
	public Scenery UnlockSceneryByProductId(string productIdentifier, bool isAndroid = false)
    {
        // With no match, sceneries[0] is returned without being unlocked. Index 0 is still stored,
        // and the reward effects are skipped.
        Scenery result = sceneries[0];
		bool isFound = false;
        for (int i = 0; i < sceneries.Count; i++)
        {
			// On Android the stored id is also compared in lower case, while the incoming id is
			// used as given. The loop has no break, so every matching entry is unlocked and the
			// last one is returned.
			if((!isAndroid && sceneries[i].purchaseProductId == productIdentifier)
				|| (isAndroid && (sceneries[i].purchaseProductId.ToLower() == productIdentifier || sceneries[i].purchaseProductId == productIdentifier)))
            {
				result = sceneries[i];
                result.isUnlocked = true;
				isFound = true;
            }
        }
        int newSceneryIndex = 0;
        for (int i = 0; i < sceneries.Count; i++)
        {
            if (sceneries[i].productIdName == result.productIdName)
            {
                newSceneryIndex = i;
                break;
            }
        }

        if (!Blackbox.isInuseAsJoypadMode && !Blackbox.inShowTeamsAndSceneriesDemoMode)
		{
			P31Prefs.setInt("SelectedSceneryIndex", newSceneryIndex);
			P31Prefs.synchronize();
        }
		if (isFound)
        {
            coreGame.ShowUnlockRewardEffects(true);
        }

        return result;
    }

    /// <summary>
    /// Used after succesful arbitrary scenery IAP purchase.
    /// Basically unlocks and selects for current scenery IAPs.
    /// </summary>
    /// <param name="productIdentifier"></param>
    public void SetSceneryByPurchaseProductId(string productIdentifier)
    {
        // With no match, index 0 is applied, and allowPickingLocked lets it show even if the first
        // scenery is locked.
        Scenery result = sceneries[0];
        bool isFound = false;
        for (int i = 0; i < sceneries.Count; i++)
        {
            if (sceneries[i].purchaseProductId == productIdentifier)
            {
                result = sceneries[i];
                result.isUnlocked = true;
                isFound = true;
            }
        }
        int newSceneryIndex = 0;
        for (int i = 0; i < sceneries.Count; i++)
        {
            if (sceneries[i].productIdName == result.productIdName)
            {
                newSceneryIndex = i;
                break;
            }
        }
        SetSceneryByIndex(newSceneryIndex, true);
    }

    /// <summary>
    /// Not suse anymore, but use to select scenery by number id.
    /// Used to be based on scenery store ids, but are nto using them anymore;o
    /// </summary>
    /// <param name="productIdentifier"></param>
    public void SetSceneryByProductIdNum(string productIdentifier)
    {
        Scenery result = sceneries[0];
        bool isFound = false;
        for (int i = 0; i < sceneries.Count; i++)
        {
            if (sceneries[i].productIdNum == productIdentifier)
            {
                result = sceneries[i];
                result.isUnlocked = true;
                isFound = true;
            }
        }
        int newSceneryIndex = 0;
        for (int i = 0; i < sceneries.Count; i++)
        {
            if (sceneries[i].productIdNum == result.productIdNum)
            {
                newSceneryIndex = i;
                break;
            }
        }
        SetSceneryByIndex(newSceneryIndex, true);
    }

    /// <summary>
    /// Used by iCadeMenu.cs
    /// </summary>
    /// <returns>The product identifier NUMBER of the current chosen scenery. Not purchase product id.</returns>
    public string GetChosenSceneryIdNum()
    {
        return currentScenery.productIdNum;
    }

    /// <summary>
    /// This is used when we want to signal iCade ot steam controllers what's been picked.
    /// Used by iCadeMenu.cs
    /// </summary>
    /// <returns> Gets chosen scenery purchase product id.</returns>
    public string GetChosenSceneryProdId()
    {
        return currentScenery.purchaseProductId;
    }

    /// <summary>
    /// Active scenery setter. The one that is used across the whole project.
    /// Select scenery by setting its array index as user preference int.
    /// Use the chosen scenery at currentScenery, and enable the appropriate container,
    /// that contains said scenery's skybox and gameObjects.
    /// Note that some sceneries belong on same containers, differing only on skybox and light.
    /// Eg.: "CansasDaytime" and "CanadaNight" belong in same container.
    /// </summary>
    public void SetSceneryByIndex(int targetIndex, bool allowPickingLocked = false)
    {
        // Locked sceneries are refused unless the caller allows them or the store demo is running.
        // An index outside the list throws.
        if (!sceneries[targetIndex].isUnlocked && !allowPickingLocked && !Blackbox.inShowTeamsAndSceneriesDemoMode)
            return;

        // All containers go off before the chosen one comes on, because several sceneries share
        // one container; the reverse order would hide it again.
        for (int i = 0; i < sceneries.Count; i++)
        {
			if (sceneries[i].sceneryContainerGOLowDetail)
			{
				sceneries[i].sceneryContainerGOLowDetail.active = false;
			}
			if (sceneries[i].sceneryContainerGOHighDetail)
			{
				sceneries[i].sceneryContainerGOHighDetail.active = false;
			}
        }

        Debug.Log("picked scenery index; " + targetIndex);
        Scenery result = currentScenery = sceneries[targetIndex];
        // Only the low-detail container is switched on; high-detail containers stay off after this
        // call.
        if (result.sceneryContainerGOLowDetail != null)
        {
            result.sceneryContainerGOLowDetail.active = true;
        }
		else
		{
			Debug.Log("low detail scenery go missing");
		}
		// These are global settings: ambient light and gravity apply to the whole scene, not only
		// to scenery objects.
		RenderSettings.ambientSkyColor = result.ambientLight;
		RenderSettings.ambientIntensity = result.intensityAmbientLight;
		defaultLight.gameObject.active = result.usesDefaultLight;
		// The ball light is on exactly when the default light is off.
		ballLightForNighttimeSceneries.gameObject.SetActive(!result.usesDefaultLight);
		ballLightForNighttimeSceneries.range = result.nightTimeBallLightRange;
		ballLightForNighttimeSceneries.color = result.nightTimeBallLightColor;
		ballLightForNighttimeSceneries.intensity = result.nightTimeBallLightIntensity;
		Physics.gravity = result.physicsGravity;
		stadiumBg.active = result.usesStadiumBg;
        triggeringOutCollidersContainer.SetActive(result.triggerOutOnBallOut);

        // cache - only sceneries that aren't preview ones in product store selection screen
		if (!Blackbox.inShowTeamsAndSceneriesDemoMode && !Blackbox.isInuseAsJoypadMode &&
			!Blackbox.inShowTeamsAndSceneriesDemoMode)
        {
			// Written without synchronize, unlike the unlock methods.
			P31Prefs.setInt("SelectedSceneryIndex", targetIndex);
        }
        Debug.Log("scenery name:" + sceneries[targetIndex].displayName);

        // Called last so that costume changes see the new currentScenery.
        coreGame.ApplyPlayerCostumeChangesOnScenerySelected();
    }
}
