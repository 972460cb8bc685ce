using UnityEngine;
using Prime31;
using Xunit;
using static Session;

// The title intro (TitleIntroAnimController, ScreenFader) and its hand-over to the game scene
public class TitleTests {
	[Fact]
	public void IntroPlaysItsEventsThenFadesIntoTheGame () {
		Start ();
		Run ("frames 1");
		Assert.Equal ("anim_walking", Get ("TitlePlayer1", "Animator", "state"));
		Assert.Equal ("anim_walking", Get ("TitlePlayer2", "Animator", "state"));
		Assert.Equal ("true", Get ("TitlePlayer2Shield", "GameObject", "activeSelf"));
		Assert.Equal ("false", Get ("TitlePlayer1Sweat", "GameObject", "activeSelf"));

		string o = Run ("frames 76");
		Assert.Contains ("TriggerAnimEven():animStepName:bikeKick", o);
		Assert.Equal ("anim_bikeKick", Get ("TitlePlayer1", "Animator", "state"));
		// the shield blinks from 2.5 s, then stays off
		o = Run ("frames 55");
		Assert.Contains ("animStepName:shieldBlink", o);
		Run ("frames 30");
		Assert.Equal ("false", Get ("TitlePlayer2Shield", "GameObject", "activeSelf"));
		o = Run ("frames 15");
		Assert.Contains ("animStepName:getFouled", o);
		Assert.Equal ("anim_fouled", Get ("TitlePlayer1", "Animator", "state"));

		// the clip ends at 6 s; a second later the fader darkens the screen while the game waits
		o = Run ("frames 185");
		Assert.Contains ("animStepName:animEnded", o);
		Assert.Equal ("true", Get ("FaderCanvas", "GameObject", "activeSelf"));
		Assert.Equal (0, Application.loadedLevel);
		Assert.Equal ("Title", Get ("Title", "GameObject", "name"));

		// the fade ends on black, which lets the game scene in; it fades in and starts on team selection
		Run ("frames 45");
		Assert.Equal (1f, Obj<UnityEngine.UI.Image> ("FaderImage").color.a);
		o = Run ("frames 3");
		Assert.Equal (1, Application.loadedLevel);
		Assert.Contains ("MenuControllerTeamSelection.SetVisible(),shouldItBe:True", o);
		Assert.Equal ("TeamSelection", Get ("CoreGame", "CoreGame", "currentMenu"));
		Assert.Equal ("true", Get ("FaderCanvas", "GameObject", "activeSelf"));
		Run ("frames 40");
		Assert.Equal ("false", Get ("FaderCanvas", "GameObject", "activeSelf"));
		Assert.Equal (0f, Obj<UnityEngine.UI.Image> ("FaderImage").color.a);
	}

	[Fact]
	public void KeyOrTouchCountsOnlyAfterTwoAndAHalfSecondsAndFadesOutOnce () {
		Start ();
		Run ("frames 100", "press Space", "touch 1", "frames 1", "touch 0");
		Assert.Equal ("false", Get ("Title", "TitleIntroAnimController", "alreadyTriggeredSceneSwitch"));
		Assert.Equal ("false", Get ("FaderCanvas", "GameObject", "activeSelf"));

		// at 2.64 s a touch starts the one fade out
		Run ("frames 30", "touch 1", "frames 1", "touch 0");
		Assert.Equal ("true", Get ("Title", "TitleIntroAnimController", "alreadyTriggeredSceneSwitch"));
		Assert.Equal ("true", Get ("FaderCanvas", "GameObject", "activeSelf"));
		// a later key does not restart it: the game is in a little over a second after the first
		Run ("frames 40", "press Return", "frames 20");
		Assert.Equal (1, Application.loadedLevel);
		Assert.Equal ("TeamSelection", Get ("CoreGame", "CoreGame", "currentMenu"));
	}

	[Fact]
	public void AdShowsAfterASecondOnlyOnceAMatchWasPlayedAndWithoutNoAds () {
		// first launch: no match played yet
		Start ();
		Run ("frames 60");
		Assert.Equal (0f, Blackbox.timeLastTriggeredAdDisplayEnded);

		Start ();
		P31Prefs.setInt ("totalPlayedMatchesCount", 1);
		Run ("frames 45");
		Assert.Equal (0f, Blackbox.timeLastTriggeredAdDisplayEnded);
		Run ("frames 10");
		Assert.InRange (Blackbox.timeLastTriggeredAdDisplayEnded, 1f, 1.1f);

		// no-ads bought
		Start ();
		P31Prefs.setInt ("totalPlayedMatchesCount", 3);
		Blackbox.userGotIAPNoAds = true;
		Run ("frames 60");
		Assert.Equal (0f, Blackbox.timeLastTriggeredAdDisplayEnded);
	}
}
