/*
 * Runs the title intro. Start sets up two demo players for sprite or voxel display, begins loading
 * the next scene in the background with activation held back, and fetches ads to be shown one
 * second later. Animation events drive the players through TriggerAnimEvent. Either the
 * animation's end or a tap or key press calls TriggerSceneSwitch, which fades the screen out, and
 * OnFadeOutDone then lets the loaded scene activate.
 */
using UnityEngine;
using Prime31;

public class TitleIntroAnimController : MonoBehaviour 
{
	public Player player1;
	public Player player2;
	
	bool alreadyTriggeredSceneSwitch = false;
	
	private AsyncOperation async;
	
	/// <summary>
	/// Set to Time.time in Start. Input is ignored until startTime + loadOffsetDelay + 1.5 seconds,
	/// so a start at 3.0 accepts taps after 5.5.
	/// </summary>
	float startTime = 100000000;
	float loadOffsetDelay = 1f;
	
	private int _totalPlayedMatchesCount = 0;
	
	int totalPlayedMatchesCount{

		// Reads the stored count on every access. Without the key it returns the cached value,
		// which stays 0.
		get{
			
			if(P31Prefs.hasKey("totalPlayedMatchesCount")){
				
				_totalPlayedMatchesCount = P31Prefs.getInt("totalPlayedMatchesCount");
			}
			
			return _totalPlayedMatchesCount;
		}
	}
	
	// Use this for initialization
	void Start () 
	{
		Application.targetFrameRate = 60;
		
		Heyzap.HeyzapAds.Start("HEYZAP_PUBLISHER_ID", 0);
		
		player1.sweatGO.SetActive(false);
		player2.sweatGO.SetActive(false);
		player2.bubbleShieldGO.SetActive(true);
		
		player1.spriteAnimator.Play("anim_walking");
		player2.spriteAnimator.Play("anim_walking");
		
		startTime = Time.time;
		
		player1.spriteRenderer.enabled = !Blackbox.shouldShowVoxel3DCharacters;
		player1.headSpriteRenderer.enabled = !Blackbox.shouldShowVoxel3DCharacters;
		player1.voxelPlayerContainer.SetActive(	  Blackbox.shouldShowVoxel3DCharacters);
		
		player2.spriteRenderer.enabled = !Blackbox.shouldShowVoxel3DCharacters;
		player2.headSpriteRenderer.enabled = !Blackbox.shouldShowVoxel3DCharacters;
		player2.voxelPlayerContainer.SetActive(	  Blackbox.shouldShowVoxel3DCharacters);
		
		KickOffLoad();
		
		Heyzap.HZInterstitialAd.SetDisplayListener(heyzapStartupIntroInterstitialAdListener);
		Heyzap.HZVideoAd.		SetDisplayListener(heyzapStartupIntroVideoAdListener);
		
		Heyzap.HZInterstitialAd.Fetch();
		Heyzap.HZVideoAd.		Fetch();
		
		Invoke("TriggerShowingAd", 1f);
	}
	
	//Heyzap Ad Nonsense:
	
	Heyzap.HZInterstitialAd.AdDisplayListener heyzapStartupIntroInterstitialAdListener = new Heyzap.HZInterstitialAd.AdDisplayListener(delegate(string adState, string adTag) {
		
        // Of all the states only "hide" acts, recording the end time when the ad closes.
        if (adState.Equals("show")){ 
			
		}
		
        if (adState.Equals("hide")){ 
			
			OnAdDone();
		}
		
        if (adState.Equals("click")){ 
			
		}
		
        if (adState.Equals("failed")){
			
		}
		
        if (adState.Equals("available")){
			
		}
		
        if (adState.Equals("fetch_failed")){
			
		}
		
        if (adState.Equals("audio_starting")){
			
		}
		
        if (adState.Equals("audio_finished")){
			
		}
	});
	
	Heyzap.HZVideoAd.AdDisplayListener heyzapStartupIntroVideoAdListener = new Heyzap.HZVideoAd.AdDisplayListener(delegate(string adState, string adTag) {
		
        if (adState.Equals("show")){ 
			
		}
		
        // Same handling as the interstitial listener: a closed video also records the end time.
        if (adState.Equals("hide")){ 
			
			OnAdDone();
		}
		
        if (adState.Equals("click")){ 
			
		}
		
        if (adState.Equals("failed")){
			
		}
		
        if (adState.Equals("available")){
			
		}
		
        if (adState.Equals("fetch_failed")){
			
		}
		
        if (adState.Equals("audio_starting")){
			
		}
		
        if (adState.Equals("audio_finished")){
			
		}
	});
		
	void TriggerShowingAd(){
		
		// Players who bought no-ads, and players with no recorded match, see no ad. Otherwise an
		// interstitial is preferred over a video.
		if(Blackbox.userGotIAPNoAds){
			
			return;
		}
		
		if(totalPlayedMatchesCount > 0){
			
			if(Heyzap.HZInterstitialAd.IsAvailable()){
				
				Heyzap.HZInterstitialAd.Show ();
			}else if(Heyzap.HZVideoAd.IsAvailable()){
				
				Heyzap.HZVideoAd.Show();
			}
		}
	}
	//End Heyzap Ad Nonsense
	
	void KickOffLoad(){
		
		async = Application.LoadLevelAsync(Application.loadedLevel+1);
	    async.priority = 0;
		
	    // Holds the loaded scene back so the title keeps playing until OnFadeOutDone releases it.
	    async.allowSceneActivation = false;
	}
	
	/// <summary>
	/// Static because the listener delegates are built in field initializers, which cannot reach
	/// instance members.
	/// </summary>
	public static void OnAdDone(){
		
		Blackbox.timeLastTriggeredAdDisplayEnded = Time.time;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(alreadyTriggeredSceneSwitch){
			
			return;
		}
		
		if(Time.time < startTime+loadOffsetDelay+1.5f){
			
			return;
		}
		
		if(Input.touchCount > 0 || Input.anyKeyDown){
			
			TriggerSceneSwitch(0);
		}
	}
	
	public void TriggerAnimEvent(string animStepName){
		
		Debug.Log("TriggerAnimEven():animStepName:" + animStepName);
		
		
		if(animStepName == "bikeKick"){
			
			player1.spriteAnimator.Play("anim_bikeKick");
			
			player1.SetPowerupContainerToEmpty();
		}
		
		if(animStepName == "shieldBlink"){
			
			player2.DepleteBubbleShield(true);
		}
		
		if(animStepName == "getFouled"){
			
			player1.spriteAnimator.Play("anim_fouled");
		}
		
		if(animStepName == "animEnded"){
			
			// Waits one second before the fade when the animation finishes, while a tap fades with
			// no delay.
			TriggerSceneSwitch(1f);
		}
	}
	
	void TriggerSceneSwitch(float delay){
		
		// Once a switch has begun, later taps or the animation end are ignored, so the fader and
		// scene activation run once.
		if(alreadyTriggeredSceneSwitch){
			
			return;
		}
		
		alreadyTriggeredSceneSwitch = true;
		
		Invoke("TriggerFader", delay);
	}
	
	void TriggerFader(){
		
		ScreenFader.instance.FadeOut();
	}
	
	public void OnFadeOutDone(){
		
		async.allowSceneActivation = true;
	}
}
