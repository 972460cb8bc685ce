/*
 * Runs a shop and selector screen in two modes. In country mode, items unlock by their lockState.
 * In scenery mode, unlock state comes from SceneriesController, and locked sceneries are bought
 * through the Unity IAP catalogue held by UnityStoreListener. UpdateSelectedItemInfo reads the
 * selected index and fills the name and price labels. BuyItem then either saves the choice of an
 * unlocked item or starts a store purchase, guarded by appStorePurchaseInProgress. The store
 * callbacks clear that guard, and a successful purchase records the unlock before ending in
 * OnPurchaseComplete, which applies team choices and reskins players, or applies the scenery and
 * closes the view. currentSelectedCharacterIndex and currentPurchaseItemType carry state between
 * these steps, and coins and selections persist through P31Prefs.
 */
using UnityEngine;
using UnityEngine.UI;
using Prime31;
using UnityEngine.Purchasing;

/// <summary>
/// Example script for the selector UI.
/// </summary>
public class ExampleShopController : MonoBehaviour
{
	public UnityStoreManager unityStoreManager;
	/// <summary>
	/// Instance used to start purchases; the product catalogue itself is read from the static
	/// UnityStoreListener.m_StoreController.
	/// </summary>
	public UnityStoreListener unityStoreListener;

	public IABUIManagerWorldyCup iABUIManagerWorldyCup;
	/// <summary>
	/// Set true only when TriggerAppStorePurchase finds a product, and cleared by
	/// purchaseFailedEvent, purchaseSuccessfulEvent and OnPurchaseComplete; while it is true,
	/// BuyItem returns at once.
	/// </summary>
	[HideInInspector]
	public bool appStorePurchaseInProgress;
	/// <summary>
	/// Selects the mode. True means team selection by shop item lockState; false means scenery
	/// selection by SceneriesController unlock flags and store purchases.
	/// </summary>
	public bool isCountrySelector=false;
	public MenuControllerTeamSelection menuControllerTeamSelection;

	public SceneriesController sceneriesController;
	public CoreGame coreGame;
	public ExampleOpenSelector selectorUIController;


	// Money transform.
	public Transform m_MoneyText;

	// Money reference to price.
	public Transform m_CoinPriceText;
	public Transform m_MoneyPriceText;

	public Text headlineModeLabel;
	public Text headlineLabel;

	// Character name.
	public Transform m_NameText;

	public Text priceLabel;

	// List with shop items.
	public ExampleShopItem[] m_ShopItems;
	// Selector transform.
	public Transform m_CharacterSelector;
	
	private GameObject currentSelectedCharacter;
	
	// Total amount of money.
	public int m_MoneyLeft = 4200; 

	/// <summary>
	/// P31Prefs key under which SelectCharacter stores the chosen scenery index.
	/// </summary>
	private string playerPrefsName="Player";
	
	/// <summary>
	/// Indexes m_ShopItems, sceneriesController.sceneries and the TeamColorsStore teams at once,
	/// and is not range checked here, so it must be valid for every array it indexes.
	/// </summary>
	[HideInInspector]
	public int currentSelectedCharacterIndex;

	/// <summary>
	/// P31Prefs key for the coin balance; read in Start and written by AddMoney and ResetPurchases.
	/// </summary>
	private string moneyPlayerPrefsName="coinCount";

	// What color are we going to use for locking states?
	public Color m_UnavailableColor = Color.black;

	/// <summary>
	/// Remembers the type from the last BuyItem so the later purchaseSuccessfulEvent knows what to
	/// grant.
	/// </summary>
	PurchaseItemType currentPurchaseItemType=PurchaseItemType.Scenery;

    /// <summary>
    /// OnEnable replaces this in versus mode with a per-team key, and OnPurchaseComplete branches
    /// on which team key it holds; in tournament mode it keeps its last value.
    /// </summary>
    public string savedIndexPlayerPrefs = "SelectedIndex";

	int previousSelectedItemIndex=-1;


	void Start()
	{
		if (priceLabel) {
			priceLabel.text = string.Empty;
		}

		// Copies a legacy PlayerPrefs value only when P31Prefs lacks the key, so an existing
		// P31Prefs value is never overwritten; because Unity runs OnEnable before Start, any team
		// key set there is the one migrated.
		if (P31Prefs.hasKey (savedIndexPlayerPrefs) == false&&PlayerPrefs.HasKey (savedIndexPlayerPrefs)) {
			P31Prefs.setInt (savedIndexPlayerPrefs, PlayerPrefs.GetInt (savedIndexPlayerPrefs));
		}

		if (P31Prefs.hasKey (moneyPlayerPrefsName)) {
			m_MoneyLeft = P31Prefs.getInt (moneyPlayerPrefsName);
		}

		// Updates the total money text.
		if (m_MoneyText) {
			
			m_MoneyText.GetComponent<Text>().text = (m_MoneyLeft + " COINS");
		}

		// Lets each item load its lock state before the first Update recolours it.
		for (int i = 0; i < m_ShopItems.Length; i++)
		{
			m_ShopItems[i].CheckLockState();
		}

	}



	void Update()
	{
		// Check for items states.
		UpdateItems();
	}



	void OnEnable()
	{
		// Activates the selector game object.
		m_CharacterSelector.gameObject.SetActive(true);

		if (isCountrySelector) {
			string modeText = string.Empty;

			// gameModes[0] is treated as tournament; any other mode counts as a versus match.
			if (coreGame.currentGameMode == (coreGame.gameModes [0])) {
				modeText = "TOURNAMENT";
			} else {
				modeText = "VS MATCH";
			}
			headlineModeLabel.text = modeText;

			if (coreGame.currentGameMode == (coreGame.gameModes [0])) {
				headlineLabel.text = "Choose your team";
			} else {
				if (menuControllerTeamSelection.targetTeam == TeamOption.team1) {
					headlineLabel.text = "Team 1";

					// Team selections persist under a separate key per team, which
					// OnPurchaseComplete later compares against.
					savedIndexPlayerPrefs = "selectedTeamNameTeam1";

				} else {
					headlineLabel.text = "Team 2";

					savedIndexPlayerPrefs = "selectedTeamNameTeam2";
				
				}

			}

		}

	}

	void OnDisable()
	{
		Debug.Log("OnDisable()");

		if (m_CharacterSelector != null)
		{
			// Deactivates the selector game object.
			m_CharacterSelector.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Recolours every item from its lockState each frame. For example, lockState 1 restores the
	/// initial colour, while 0 fails the first test and gets m_UnavailableColor.
	/// </summary>
	public void UpdateItems()
	{
		for (int i = 0; i < m_ShopItems.Length; i++)
		{
			// We have a purchased item.
			if (m_ShopItems[i].lockState > 0f)
			{
				m_ShopItems[i].EnableInitialColor();
			}
			// Comment this part out, if you don't want to permanently lock your characters
			// if the purchase was made with virtual currency.
			else if (m_ShopItems[i].lockState < 1f)
			{
				// Renderer.material gives this renderer its own material instance, so only this
				// item is tinted.
				m_ShopItems[i].m_CharacterObject.GetComponent<Renderer>().material.color = m_UnavailableColor;
			}
		}
	}

	/// <summary>
	/// Linear scan of the loaded catalogue. An id matches either exactly or in lower case, so
	/// "NoAds" finds "noads" or "NoAds". Returns null when nothing matches or the product list is
	/// null.
	/// </summary>
	Product GetTargetInAppProduct(string purchaseProductId){
		Product targetProduct = null;
		
		if (UnityStoreListener.m_StoreController.products != null && UnityStoreListener.m_StoreController.products.all.Length > 0) {
							
				for (int p = 0; p < UnityStoreListener.m_StoreController.products.all.Length; p++) {
					
					if (UnityStoreListener.m_StoreController.products.all [p].definition.id == purchaseProductId.ToLower () || UnityStoreListener.m_StoreController.products.all [p].definition.id == purchaseProductId) {
						targetProduct = UnityStoreListener.m_StoreController.products.all [p];
						break;
					}					
				}				
		}

		return targetProduct;

	}

	/// <summary>
	/// Returns the localized price with the same euro replacement used in UpdateSelectedItemInfo,
	/// or an empty string when the product is not in the catalogue.
	/// </summary>
	public string GetPriceDisplayStringForProduct(string productId){

		string priceString=string.Empty;

		Product targetProduct = GetTargetInAppProduct (productId);
		
					
					if(targetProduct!=null){

							string str = targetProduct.metadata.localizedPriceString;
							
							str = str.Replace("€", "> ");
							
							return str;
					}

		return priceString;
		
	}





	public void UpdateSelectedItemInfo(bool oldSetup=true){
		// Get index of selected item.

		if (priceLabel) {
			priceLabel.text = string.Empty;
		}

		if (oldSetup) {
			// With oldSetup true, the index comes from the selector and a negative result is
			// clamped, so -1 becomes 0; with false, the index already set, for example by
			// BuyItem's targetIndex, is used.
			currentSelectedCharacterIndex = Mathf.Max (0, m_CharacterSelector.GetComponent<CharacterSelectionController> ().GetSelectedObjectIndex ());
		}

		if (previousSelectedItemIndex != currentSelectedCharacterIndex) {
			previousSelectedItemIndex = currentSelectedCharacterIndex;
		}
		
		// The locked test depends on mode: lockState below 1 for teams, the scenery's isUnlocked
		// flag otherwise. The coin cost still comes from m_ShopItems, so scenery mode needs a shop
		// item at each scenery index.
		if ((isCountrySelector && m_ShopItems [currentSelectedCharacterIndex].lockState < 1) || (isCountrySelector == false && sceneriesController.sceneries[currentSelectedCharacterIndex].isUnlocked==false))
		{

			m_CoinPriceText.GetComponent<Text>().text = m_ShopItems[currentSelectedCharacterIndex].costToUnlock + " U";

			// use currency for ya price tag
			if (m_MoneyPriceText != null && m_MoneyPriceText.GetComponent<Text>()!=null&&m_ShopItems[currentSelectedCharacterIndex] != null){
				m_MoneyPriceText.GetComponent<Text>().text = "$" + m_ShopItems[currentSelectedCharacterIndex].moneyCostToUnlock;

			}

			if(isCountrySelector){
				// Team names come from the TeamColorsStore found in the scene, which must exist or
				// this line throws.
				TeamColorsStore tcs = (TeamColorsStore)FindObjectOfType(typeof(TeamColorsStore));

				m_NameText.GetComponent<Text>().text = tcs.teams[currentSelectedCharacterIndex].displayName;
			}else{
				m_NameText.GetComponent<Text>().text = m_ShopItems[currentSelectedCharacterIndex].m_Name;

				if (priceLabel) {
					priceLabel.text = string.Empty;

					// The price is appended only once the store catalogue has products, so a
					// scenery named "X" then shows "X: " plus its localized price; otherwise only
					// the name is shown.
					if (UnityStoreListener.m_StoreController.products != null && UnityStoreListener.m_StoreController.products.all.Length > 0) {

						Scenery s = sceneriesController.sceneries[currentSelectedCharacterIndex];

						if (s.isUnlocked==false) {

							
							Product result = GetTargetInAppProduct(s.purchaseProductId);
							
							if (result != null) {
								// Convert the euro sign since unity uses letters for some reason.
								string localizedPrice = result.metadata.localizedPriceString;
								localizedPrice = localizedPrice.Replace("€", "> ");

								m_NameText.GetComponent<Text>().text = m_NameText.GetComponent<Text>().text + ": " + localizedPrice;
							}

						}
			

		
					} else {
						Debug.Log ("!!UnityStoreListener.m_StoreController.products:" + UnityStoreListener.m_StoreController.products);
						
					}

				
				}
				}
		} else if ((isCountrySelector && m_ShopItems [currentSelectedCharacterIndex].lockState > 0) || (isCountrySelector == false && sceneriesController.sceneries[currentSelectedCharacterIndex].isUnlocked==true)) {

			// Unlocked items show no money price, and m_MoneyPriceText is dereferenced here
			// without the null check used in the locked branch.
			m_CoinPriceText.GetComponent<Text>().text = "Already Purchased!";
			m_MoneyPriceText.GetComponent<Text>().text = string.Empty;

			if(isCountrySelector){
				TeamColorsStore tcs = (TeamColorsStore)FindObjectOfType(typeof(TeamColorsStore));
				
				m_NameText.GetComponent<Text>().text = tcs.teams[currentSelectedCharacterIndex].displayName;
			}else{
				m_NameText.GetComponent<Text>().text = m_ShopItems[currentSelectedCharacterIndex].m_Name;

			}
		}
	}

	/// <summary>
	/// Each bundle wrapper goes through BuyItem with the current index, so the index still needs to
	/// be valid.
	/// </summary>
	public void BuyAllSceneries(){
		BuyItem(PurchaseItemType.AllSceneries);
	}
	public void BuyAllSceneriesAndNoAds(){
		BuyItem(PurchaseItemType.AllSceneriesAndNoAds);
	}
	public void NoAds(){
		BuyItem(PurchaseItemType.NoAds);
	}

	/// <summary>
	/// A targetIndex of -1 keeps the current selection; any other value replaces it before the lock
	/// checks.
	/// </summary>
	public void BuyItem(PurchaseItemType targetPurchaseItemType, int targetIndex=-1)
	{
		if (appStorePurchaseInProgress) {
			return;
		}
		currentPurchaseItemType = targetPurchaseItemType;
		Debug.Log("BuyItem()");

		if (targetIndex != -1) {
			currentSelectedCharacterIndex = targetIndex;

		}
		
		// An unlocked scenery or team bought as a single item is simply selected, and
		// SaveSelection receives targetIndex unchanged, including -1 when none was passed.
		if (((isCountrySelector && m_ShopItems [currentSelectedCharacterIndex].lockState > 0) || (isCountrySelector == false && sceneriesController.sceneries [currentSelectedCharacterIndex].isUnlocked==true)) && currentPurchaseItemType==PurchaseItemType.Scenery)
		{//can select
			
			SelectCharacter ();
			
			m_CharacterSelector.GetComponent<CharacterSelectionController>().SaveSelection(targetIndex);
			
		}
		else if ((isCountrySelector && m_ShopItems [currentSelectedCharacterIndex].lockState < 1) || (isCountrySelector == false && sceneriesController.sceneries [currentSelectedCharacterIndex].isUnlocked == false) || currentPurchaseItemType != PurchaseItemType.Scenery)
		{

			if (isCountrySelector == false) {
				TriggerAppStorePurchase(currentPurchaseItemType);
			}
		}

		// Country mode always finishes here. Scenery mode finishes only if the current scenery is
		// unlocked when this line runs, whatever the purchase type.
		if(isCountrySelector || (isCountrySelector==false&&sceneriesController.sceneries [currentSelectedCharacterIndex].isUnlocked==true)){
			OnPurchaseComplete(currentPurchaseItemType);

		}

	}
	// Called to trigger the forced app store purchase
	void TriggerAppStorePurchase(PurchaseItemType targetPurchaseItemType){

		Debug.Log ("TriggerAppStorePurchase()");

		Product p=null;

		if (targetPurchaseItemType == PurchaseItemType.Scenery) {

			Scenery scenery = sceneriesController.sceneries [currentSelectedCharacterIndex];
			p=GetTargetInAppProduct(scenery.purchaseProductId);
		} else if (targetPurchaseItemType == PurchaseItemType.AllSceneries) {		
			
			p=GetTargetInAppProduct("allthesoccerfieldsceneries");

		}
		else if (targetPurchaseItemType == PurchaseItemType.AllSceneriesAndNoAds) {		
			
			p=GetTargetInAppProduct("allsceneriesnoforcedads");
			
		}
		else if (targetPurchaseItemType == PurchaseItemType.NoAds) {		
			
			p=GetTargetInAppProduct("noforcedads");
			
		}		
		if(p!=null){
			appStorePurchaseInProgress = true;
			unityStoreListener.PurchaseProductById(p.definition.id);


		}else{
			Debug.Log("product is null");

			purchaseFailedEvent("product is null", 0);
		}

	}


	/// <summary>
	/// Fires when a purchase fails.  
	/// </summary>
	/// <param name="error">Error.</param>
	/// <param name="response">Response.</param>
	public void purchaseFailedEvent( string error, int response )
	{
		appStorePurchaseInProgress = false;
		Debug.Log( "purchaseFailedEvent: " + error + ", response: " + response );

	}

	/// <summary>
	/// What is granted depends on currentPurchaseItemType, not on the product received; only single
	/// sceneries use the product id to pick what to unlock.
	/// </summary>
	public void purchaseSuccessfulEvent( Product purchase )
	{
		Debug.Log( "ShopController: purchaseSuccessfulEvent: " + purchase );
		appStorePurchaseInProgress = false;
		if (currentPurchaseItemType == PurchaseItemType.Scenery) {
			sceneriesController.UnlockSceneryByProductId (purchase.definition.id, true);
		} else if (currentPurchaseItemType == PurchaseItemType.AllSceneries) {
			Blackbox.userGotIAPAllSceneries = true;

		}
		else if (currentPurchaseItemType == PurchaseItemType.NoAds) {
			Blackbox.userGotIAPNoAds = true;
		}
		else if (currentPurchaseItemType == PurchaseItemType.AllSceneriesAndNoAds) {
			Blackbox.userGotIAPAllSceneries = true;
			Blackbox.userGotIAPNoAds = true;
			
		}
		OnPurchaseComplete(currentPurchaseItemType);



	}	
	void OnPurchaseComplete (PurchaseItemType targetPurchaseItemType)
	{

		Debug.Log("---------------------------------OnPurchaseComplete(),isCountrySelector:"+isCountrySelector+"--------------------------------------------");
		// Clears the purchase guard again, since this is also reached directly from BuyItem
		// without a store callback.
		appStorePurchaseInProgress=false;

		UpdateItems ();

		if(isCountrySelector==false){

			if(targetPurchaseItemType==PurchaseItemType.Scenery){
				// Applies the scenery through a SceneriesController found in the scene rather than
				// the serialized field.
				FindObjectOfType<SceneriesController>().SetSceneryByIndex(currentSelectedCharacterIndex, false);
			}

			
		}

		if (isCountrySelector) {

			Debug.Log ("playerprefsname:" + savedIndexPlayerPrefs);
			if (savedIndexPlayerPrefs == "selectedTeamNameTeam1") {

				bool hasKey = P31Prefs.hasKey (savedIndexPlayerPrefs);
				// Team 1 is reapplied only when nothing is saved or the saved index differs; for
				// example, a saved 3 with the current 3 changes nothing.
				if (hasKey == false || (hasKey && P31Prefs.getInt (savedIndexPlayerPrefs) != currentSelectedCharacterIndex)) {

					TeamColorsStore tcs = (TeamColorsStore)FindObjectOfType (typeof(TeamColorsStore));
					
					if (menuControllerTeamSelection.targetTeam == TeamOption.team1) {
						tcs.SetTeam1ToIndex (currentSelectedCharacterIndex, true);
					} else {
						tcs.SetTeam2ToIndex (currentSelectedCharacterIndex, true);
					}
					
					coreGame.SetFlags ();
					
					if (menuControllerTeamSelection.targetTeam == TeamOption.team1) {
						
						Spriteskinner[] playerSpriteSkins = FindObjectsOfType<Spriteskinner> ();
						
						for (int s = 0; s < playerSpriteSkins.Length; s++) {
							
							// For team 1, skinners on layer 13 are refreshed, or every skinner in
							// tournament mode; sprite sub-skinners are skipped, voxel skinners are
							// not.
							if (playerSpriteSkins [s].gameObject.layer == 13 || coreGame.currentGameMode == coreGame.gameModes [0]) {

								if (playerSpriteSkins[s].imASubSkinner==false) {
									playerSpriteSkins [s].InitSkinning ();
								}
							}
						}
						
						VoxelPlayerSkinner[] vps = FindObjectsOfType<VoxelPlayerSkinner> ();
						
						for (int s = 0; s < vps.Length; s++) {
							
							
							if (vps [s].gameObject.layer == 13 || coreGame.currentGameMode == coreGame.gameModes [0]) {
								vps [s].InitSkinning ();
							}
						}
					}
					
					if (menuControllerTeamSelection.targetTeam == TeamOption.team2) {
						Spriteskinner[] playerSpriteSkins = FindObjectsOfType<Spriteskinner> ();
						
						for (int s = 0; s < playerSpriteSkins.Length; s++) {
							// Team 2 refreshes only layer 14 skinners, again skipping sprite
							// sub-skinners.
							if (playerSpriteSkins [s].gameObject.layer == 14 && playerSpriteSkins[s].imASubSkinner==false) {
								playerSpriteSkins [s].InitSkinning ();
							}
						}
						
						VoxelPlayerSkinner[] vps = FindObjectsOfType<VoxelPlayerSkinner> ();
						
						for (int s = 0; s < vps.Length; s++) {
							if (vps [s].gameObject.layer == 14) {
								vps [s].InitSkinning ();
							}
						}
					}
				}
			} else if (savedIndexPlayerPrefs == "selectedTeamNameTeam2") {
				Debug.Log ("here n");
				bool hasKey = P31Prefs.hasKey (savedIndexPlayerPrefs);
				// Unlike team 1, a saved value of 0 also forces a reapply, so saved 0 with current
				// 0 reapplies while saved 2 with current 2 does not.
				if (hasKey == false ||(hasKey && (P31Prefs.getInt (savedIndexPlayerPrefs) != currentSelectedCharacterIndex||P31Prefs.getInt (savedIndexPlayerPrefs) == 0))) {
					
					TeamColorsStore tcs = (TeamColorsStore)FindObjectOfType (typeof(TeamColorsStore));
					
					tcs.SetTeam2ToIndex (currentSelectedCharacterIndex, true);
					
					coreGame.SetFlags ();

					// Only Spriteskinner objects are reinitialised in this branch.
					Spriteskinner[] playerSpriteSkins = FindObjectsOfType<Spriteskinner> ();
					
					for (int s = 0; s < playerSpriteSkins.Length; s++) {

						if ((playerSpriteSkins [s].gameObject.layer == 14)&&playerSpriteSkins [s].imASubSkinner==false) {
							playerSpriteSkins [s].InitSkinning ();
						}
					}
				
				}
			}

		}
		// Scenery purchases and selections close the selector and notify CoreGame; bundle types do
		// not.
		if(targetPurchaseItemType==PurchaseItemType.Scenery){
			selectorUIController.CloseView();
			
			coreGame.OnScenerySelected ();
			
		}
	}

	void UpdateTotalMoney()
	{
		// Updates the total money count.
		if (m_MoneyText) {
			
			m_MoneyText.GetComponent<Text>().text = (m_MoneyLeft + " COINS");
		}
	}
	

	/// <summary>
	/// Persists the index only in scenery mode; team indices are saved through the TeamColorsStore
	/// calls instead.
	/// </summary>
	private void SelectCharacter()
	{
		if (isCountrySelector == false) {
			P31Prefs.setInt (playerPrefsName, currentSelectedCharacterIndex);
		}

	}

	// Test.
	void AddMoney()
	{
		// Changes only the stored balance; m_MoneyLeft and its label keep their values until Start
		// reads the key again.
		P31Prefs.setInt(moneyPlayerPrefsName, 4200);
	}


	/// <summary>
	/// Zeroes and saves every item's lockState under its own key, then resets the balance in
	/// memory, on screen and in P31Prefs; the next Update recolours the items as locked.
	/// </summary>
	public void ResetPurchases(){

		for (int i = 0; i < m_ShopItems.Length; i++)
		{
			m_ShopItems[i].lockState = 0; 
			// Saves the state of each item.
			P31Prefs.setInt(m_ShopItems[i].GetPlayerPrefsName(), m_ShopItems[i].lockState);
		}
		
		m_MoneyLeft = 4200;
		UpdateTotalMoney();
		P31Prefs.setInt(moneyPlayerPrefsName, 4200);
	
	}
	}
