/*
 * Lays out a row of 3D menu items that follow a SwipeControl's smooth value, keeping the selected
 * item raised and forward, and updates a name label from it. The menu works either as a team
 * picker or as a scenery picker. isCountrySelector picks which saved key restores the choice and
 * which list supplies the label. Start sizes the swipe range from the item count, and Update
 * places every item and refreshes the label each frame.
 */
using UnityEngine;

#region Using Statements
using Prime31;
using EasyWiFi.Core;
using EasyWiFi.ServerControls;
using UnityEngine.UI;
#endregion

public class SwipeMenu3DController : MonoBehaviour {

	public SwipeControl swipeCtrl;
	
	public Transform[] obj = new Transform[0];
	
	public float minXPos;
    public float maxXPos = 115f;
	
	private float swipeSmoothFactor = 1;
		
	private float xDist = 0;
	private float xDistFactor = 0;
	
	private float rememberYPos;
  
    public bool isCountrySelector = true;
    public Text nameLabel;

    public ExampleShopController exampleShopController;
    
	void Start(){
		xDist = maxXPos - minXPos;
		xDistFactor = 1f / xDist;
		if(!swipeCtrl) swipeCtrl = GetComponent<SwipeControl>();
		if(!swipeCtrl) swipeCtrl = gameObject.AddComponent<SwipeControl>();
		
		swipeCtrl.skipAutoSetup = true;
		swipeCtrl.clickEdgeToSwitch = false;			// can't click edges to switch slides				
		swipeCtrl.SetMouseRect(new Rect(0,0,Screen.width,Screen.height));	// mouse rect
		
		swipeCtrl.maxValue = obj.Length - 1;		
		swipeCtrl.currentValue = swipeCtrl.maxValue;
		swipeCtrl.startValue = Mathf.RoundToInt(swipeCtrl.maxValue*0.5f);		
		// Needs at least two items: maxValue is obj.Length - 1 and both this integer division and
		// swipeSmoothFactor divide by it. Example: a 1080-pixel-wide screen with four items gives
		// maxValue 3 and partWidth 360.
		swipeCtrl.partWidth = (Screen.width) / swipeCtrl.maxValue;
		swipeCtrl.Setup();
		swipeSmoothFactor = 1f / swipeCtrl.maxValue;
        rememberYPos = obj[0].position.y;

        SetInitialSelectedItem();
    }

    private void OnEnable()
    {
        // Runs on every enable so that reopening the menu restores the saved choice. The first
        // enable comes before Start has found swipeCtrl; Start restores it then.
        if (swipeCtrl) SetInitialSelectedItem();
    }

    /// <summary>
    /// Defaults to index 1 for teams and 0 for sceneries, then takes the saved index if one exists;
    /// the team key holds the int index that TeamColorsStore.SetTeam1ToIndex writes, despite its
    /// name.
    /// </summary>
    private void SetInitialSelectedItem()
    {
        string savedIndexPlayerPrefs = string.Empty;
        if (isCountrySelector)
        {
            swipeCtrl.currentValue = 1;
            savedIndexPlayerPrefs = "selectedTeamNameTeam1";
        }
        else
        {
            swipeCtrl.currentValue = 0;
            savedIndexPlayerPrefs = "SelectedSceneryIndex";
        }
        if (P31Prefs.hasKey(savedIndexPlayerPrefs))
        {
            Debug.Log("isCountrySelector:" + isCountrySelector + ",P31Prefs.getInt(savedIndexPlayerPrefs):" + P31Prefs.getInt(savedIndexPlayerPrefs));
            swipeCtrl.currentValue = P31Prefs.getInt(savedIndexPlayerPrefs);
        }
    }

    public int GetSelectedIndex()
    {
        // Rounds the eased position and clamps it into 0..maxValue, so reads taken mid-swipe are
        // still valid indexes; for example, a smoothValue of 2.6 gives 3.
        return Mathf.Clamp(Mathf.RoundToInt(swipeCtrl.smoothValue), 0, swipeCtrl.maxValue);

    }
    public void SetSelectedIndex(int targetIndex)
    {
        swipeCtrl.currentValue = targetIndex;

    }
    public void SetNextItem()
    {
        // Steps one item and stops at the ends instead of wrapping.
        swipeCtrl.currentValue = ((swipeCtrl.currentValue+1 < swipeCtrl.maxValue)) ? swipeCtrl.currentValue+1 : swipeCtrl.maxValue;


    }
    public void SetPreviousItem()
    {
        swipeCtrl.currentValue = ((swipeCtrl.currentValue-1 > -1)) ? swipeCtrl.currentValue - 1 : 0;
        

    }
    void Update(){

        Vector3 pos = Vector3.zero;
        for (int i = 0; i < obj.Length; i++)
        {

            pos = obj[i].position;
			// This reduces to minXPos + (i - smoothValue) * xDist / maxValue, so the selected item
			// sits at minXPos. Example: minXPos 0, maxXPos 115, four items and smoothValue 1 put
			// the items at -38.3, 0, 38.3 and 76.7.
			pos.x = (minXPos + i*(xDist*swipeSmoothFactor)) - swipeCtrl.smoothValue*swipeSmoothFactor*xDist;
            // The selected item rises to y 1 and any item half a step or more away sits at 0.5; z
            // pushes items back, up to 10 at a full step away. Each item's own y is overwritten.
            pos.y = 1f * (1 - Mathf.Clamp(Mathf.Abs(i - swipeCtrl.smoothValue), 0, 0.5f));
            pos.z = 10f * Mathf.Clamp(Mathf.Abs(i - swipeCtrl.smoothValue), 0, 1);
            obj[i].position = pos;
          


		}

        if (isCountrySelector)
        {
            nameLabel.text = TeamColorsStore.instance.teams[GetSelectedIndex()].displayName;
        }
        else
        {
            nameLabel.text = SceneriesController.instance.sceneries[GetSelectedIndex()].displayName;
            // Scenery mode also pushes the index to the shop controller every frame.
            exampleShopController.currentSelectedCharacterIndex = GetSelectedIndex();
            exampleShopController.UpdateSelectedItemInfo(false);
            
        }

    }
}
