using UnityEngine;
using Prime31;
using Xunit;
using static Session;

// Sceneries (SceneriesController), teams (TeamColorsStore), the shop (ExampleShopController)
// Fields: 0 Classic Stadium, 1 Snow Field (locked, coins), 2 Night Match, 3 Moon Base (locked, coins)
// Teams: 0 Brazil, 1 Germany, 2 Spain, 3 Argentina; by difficulty Argentina, Spain, Germany, Brazil
public class ShopTests {
	const string sc = "SceneriesController SceneriesController";

	static string Sceneries (string method, string args = "") {
		return Run ("call " + sc + " " + method + " " + args);
	}

	[Fact]
	public void SceneriesUnlockSelectAndCount () {
		Game ();
		Run ("frames 1");
		Assert.Equal ("2", Get ("SceneriesController", "SceneriesController", "unlockedSceneriesCount"));
		Assert.Equal ("false", Get ("SceneriesController", "SceneriesController", "areAllSceneriesUnlocked"));

		// bought by product id: unlocked, chosen, celebrated
		Sceneries ("UnlockSceneryByProductId", "moonbasescenery");
		Assert.Equal ("3", Get ("SceneriesController", "SceneriesController", "unlockedSceneriesCount"));
		Assert.Equal (3, P31Prefs.getInt ("SelectedSceneryIndex"));
		Assert.Equal ("true", Get ("UnlockRewardEffects", "GameObject", "activeSelf"));

		// chosen by its number: applied even though locked, and unlocked
		Sceneries ("SetSceneryByProductIdNum", "2");
		Assert.Equal ("true", Get ("ScenerySnow", "GameObject", "activeSelf"));
		Assert.Equal ("true", Get ("SceneriesController", "SceneriesController", "areAllSceneriesUnlocked"));
		Assert.Equal ("2", Sceneries ("GetChosenSceneryIdNum").Trim ());
		Assert.Equal ("snowfieldscenery", Sceneries ("GetChosenSceneryProdId").Trim ());

		// the moon: its gravity, no stadium, no out lines, helmets for the keepers, its light
		Sceneries ("SetSceneryByPurchaseProductId", "moonbasescenery");
		Assert.Equal ("true", Get ("SceneryMoon", "GameObject", "activeSelf"));
		Assert.Equal ("false", Get ("ScenerySnow", "GameObject", "activeSelf"));
		Assert.Equal ("false", Get ("SceneryMoonHigh", "GameObject", "activeSelf"));
		Assert.Equal (new Vector3 (0, -1.62f, 0), Physics.gravity);
		Assert.Equal (new Color (0.1f, 0.1f, 0.2f), RenderSettings.ambientSkyColor);
		Assert.Equal ("false", Get ("StadiumBg", "GameObject", "activeSelf"));
		Assert.Equal ("false", Get ("OutTriggers", "GameObject", "activeSelf"));
		Assert.Equal ("true", Get ("Keeper2SpaceHelmet", "GameObject", "activeSelf"));
		Assert.Equal ("true", Get ("DefaultLight", "GameObject", "activeSelf"));
		Assert.Equal ("false", Get ("BallLight", "GameObject", "activeSelf"));

		// progress from the last wraps to the first
		string o = Sceneries ("ProgressScenery");
		Assert.Contains ("targetIndex:0", o);
		Assert.Equal (0, P31Prefs.getInt ("SelectedSceneryIndex"));
	}

	[Fact]
	public void SceneriesRefuseLockedPicksSkipThemAndUnlockRandomOnesForCoins () {
		Game ();
		Run ("frames 1");
		string o = Sceneries ("SetSceneryByIndex", "1");
		Assert.DoesNotContain ("picked scenery index", o);
		Assert.Equal ("false", Get ("ScenerySnow", "GameObject", "activeSelf"));
		// progress steps over one locked field
		o = Sceneries ("ProgressScenery");
		Assert.Contains ("targetIndex:2", o);

		// coins unlock the locked coin fields one by one, then nothing is left
		o = Sceneries ("UnlockRandomSceneryWithCoins");
		Assert.Contains ("adding locked scenery:Snow Field", o);
		Assert.Contains ("adding locked scenery:Moon Base", o);
		Assert.Equal ("true", Get ("SceneriesController", "SceneriesController", "sceneryAtLastUnlockCallWasLockedBefore"));
		Assert.Equal ("3", Get ("SceneriesController", "SceneriesController", "unlockedSceneriesCount"));
		int first = P31Prefs.getInt ("SelectedSceneryIndex");
		Assert.True (first == 1 || first == 3);
		Sceneries ("UnlockRandomSceneryWithCoins");
		Assert.Equal ("4", Get ("SceneriesController", "SceneriesController", "unlockedSceneriesCount"));
		Assert.Equal (4 - first, P31Prefs.getInt ("SelectedSceneryIndex"));
		Sceneries ("UnlockRandomSceneryWithCoins");
		Assert.Equal ("false", Get ("SceneriesController", "SceneriesController", "sceneryAtLastUnlockCallWasLockedBefore"));
		Assert.Equal (0, P31Prefs.getInt ("SelectedSceneryIndex"));

		// a random pick among them: its container on, the others off, its index saved
		Sceneries ("ChooseRandomScenery");
		string[] containers = { "SceneryClassic", "ScenerySnow", "SceneryNight", "SceneryMoon" };
		int on = 0;
		for (int i = 0; i < containers.Length; i++) {
			if (Get (containers[i], "GameObject", "activeSelf") == "true") {
				on++;
				Assert.Equal (i, P31Prefs.getInt ("SelectedSceneryIndex"));
			}
		}
		Assert.Equal (1, on);

		// an unknown product unlocks nothing and celebrates nothing
		Game ();
		Run ("frames 1");
		Sceneries ("UnlockSceneryByProductId", "nosuchfield");
		Assert.Equal ("2", Get ("SceneriesController", "SceneriesController", "unlockedSceneriesCount"));
		Assert.Equal ("false", Get ("UnlockRewardEffects", "GameObject", "activeSelf"));
	}

	[Fact]
	public void TeamsForANewMatchOpponentsInDifficultyOrderAndHeads () {
		// team 1 saved as Brazil, the saved opponent is Brazil too: the next one by difficulty plays
		string o = Game (null, null, () => {
			P31Prefs.setInt ("selectedTeamNameTeam1", 0);
			P31Prefs.setString ("selectedTeamNameTeam2", "Brazil");
		});
		Assert.Contains ("setting team1 to :Brazil", o);
		Assert.Contains ("setting team2 to :Argentina", o);
		Assert.Equal ("Argentina", P31Prefs.getString ("selectedTeamNameTeam2"));
		// Brazil's first player has his own head
		Assert.Equal ("head3", Get ("Player1Head", "SpriteRenderer", "sprite"));

		o = Run ("call TeamColorsStore TeamColorsStore IncreaseTeam2Index");
		Assert.Contains ("nextTeam2.displayName:Spain", o);
		Assert.Equal ("Spain", P31Prefs.getString ("selectedTeamNameTeam2"));
		o = Run ("call TeamColorsStore TeamColorsStore PrepTeamsForNextMatch");
		Assert.Contains ("setting team2 to :Spain", o);

		// team 1 by index (the player's choice is saved); an opponent equal to it is skipped
		o = Run ("call TeamColorsStore TeamColorsStore SetTeam1ToIndex 2 true");
		Assert.Contains ("setting team1 to :Spain", o);
		Assert.Contains ("setting team2 to :Germany", o);
		Assert.Equal (2, P31Prefs.getInt ("selectedTeamNameTeam1"));
		o = Run ("call TeamColorsStore TeamColorsStore IncreaseTeam2Index");
		Assert.Contains ("nextTeam2.displayName:Brazil", o);
		// team 2 picked by the player (tournament): that team plays and is saved by name
		o = Run ("call TeamColorsStore TeamColorsStore SetTeam2ToIndex 1 true");
		Assert.Contains ("team2.displayName:Germany", o);
		Assert.Equal ("Germany", P31Prefs.getString ("selectedTeamNameTeam2"));

		// team 2 by index in a VS match takes that very team
		Run ("set CoreGame CoreGame currentGameMode \"VS Match\"");
		o = Run ("call TeamColorsStore TeamColorsStore SetTeam2ToIndex 0 true");
		Assert.Contains ("team2.displayName:Brazil", o);
		Assert.Equal ("Brazil", P31Prefs.getString ("selectedTeamNameTeam2"));
		Assert.Equal ("head3", Get ("Player3Head", "SpriteRenderer", "sprite"));
	}

	[Fact]
	public void ShopColoursItemsByLockStateBuysAndResets () {
		Game (null, null, () => P31Prefs.setInt ("coinCount", 900));
		Run ("frames 30", "press Return", "frames 2");
		Assert.Equal ("900 COINS", Get ("ShopSceneriesMoney", "Text", "text"));
		Assert.Equal (Color.black, Obj<Renderer> ("SceneryCarouselItem1").material.color);
		Assert.Equal (new Color (1, 0.8f, 0.4f), Obj<Renderer> ("SceneryCarouselItem2").material.color);

		// no-ads: the store refuses, until it answers paid
		string o = Run ("call ShopSceneries ExampleShopController NoAds");
		Assert.Contains ("purchaseFailedEvent: PaymentDeclined", o);
		Assert.False (Blackbox.userGotIAPNoAds);
		// the host cannot answer for the store
		Assert.Contains ("error: ", Refused ("call ShopSceneries ExampleShopController purchaseSuccessfulEvent null"));
		Assert.False (Blackbox.userGotIAPNoAds);
		UnityEngine.Purchasing.UnityPurchasing.AnswerPaidForTests (true);
		Run ("call ShopSceneries ExampleShopController NoAds");
		Assert.True (Blackbox.userGotIAPNoAds);
		Assert.False (Blackbox.userGotIAPAllSceneries);

		// a paid locked field: unlocked by its product id, applied, and the match starts
		o = Run ("frames 30", "press RightArrow", "frames 40", "press Return", "frames 1");
		Assert.Contains ("ShopController: purchaseSuccessfulEvent", o);
		Assert.Equal ("true", Get ("ScenerySnow", "GameObject", "activeSelf"));
		Assert.Equal ("true", Get ("UnlockRewardEffects", "GameObject", "activeSelf"));
		Assert.Equal ("IngameUI", Get ("CoreGame", "CoreGame", "currentMenu"));

		// reset: every item locked again and saved so, the coins back to 4200
		Run ("call ShopSceneries ExampleShopController ResetPurchases", "frames 1");
		Assert.Equal ("4200 COINS", Get ("ShopSceneriesMoney", "Text", "text"));
		Assert.Equal (4200, P31Prefs.getInt ("coinCount"));
		Assert.Equal (0, P31Prefs.getInt ("ShopItemLockState_SceneryCarouselItem0"));
		Assert.Equal ("0", Get ("SceneryCarouselItem0", "ExampleShopItem", "lockState"));
	}

	[Fact]
	public void ShopItemsKeepTheirSavedLockState () {
		Game (null, null, () => P31Prefs.setInt ("ShopItemLockState_SceneryCarouselItem3", 1));
		Run ("frames 30", "press Return", "frames 2");
		Assert.Equal ("1", Get ("SceneryCarouselItem3", "ExampleShopItem", "lockState"));
		Assert.Equal (new Color (1, 0.8f, 0.6f), Obj<Renderer> ("SceneryCarouselItem3").material.color);
	}
}
