using UnityEngine;
using Prime31;
using Xunit;
using static Session;

// The match and the ball (Ball, CoreGame)
public class MatchTests {
	const string floorY = "0.2486359";

	[Fact]
	public void MatchSelectsTheNearestPlayersScoresRestartsAndEndsOnTime () {
		Match ();
		Run ("frames 30");
		Assert.Equal ("Player1", Get ("Ball", "Ball", "inputPlayer"));
		Assert.Equal ("Player3", Get ("Ball", "Ball", "inputOponent"));
		Assert.Equal ("-3 0.1 7.3", Get ("BlobTeam2", "Transform", "position"));

		// into team 1's goal: team 2 scores, team 1's keeper goes red in the face
		Run ("set Ball Transform position 19.6 " + floorY + " 7.3", "frames 1");
		Assert.Equal ("1", Get ("CoreGame", "CoreGame", "score_visiting"));
		Assert.Equal ("0", Get ("CoreGame", "CoreGame", "score_local"));
		Assert.Equal ("GOAL", Get ("CoreGame", "CoreGame", "state"));
		Assert.Equal ("anim_idleStandRedFaced", Get ("Keeper1", "Animator", "state"));
		Run ("frames 101");
		Assert.Equal ("PREPARE_TO_KICK_OFF", Get ("CoreGame", "CoreGame", "state"));
		Assert.Equal ("0 " + floorY + " 7.3", Get ("Ball", "Transform", "position"));
		Assert.Equal ("3 0 7.3", Get ("Player1", "Transform", "position"));
		Run ("frames 52");
		Assert.Equal ("PLAYING", Get ("CoreGame", "CoreGame", "state"));

		// the clock runs; at the match length the match ends and the first menu comes back
		float t = float.Parse (Get ("CoreGame", "ScorerTime", "timeMatch"), System.Globalization.CultureInfo.InvariantCulture);
		Assert.InRange (t, 3.5f, 4f);
		Run ("set CoreGame ScorerTime timeMatch 89.95", "frames 5");
		Assert.Equal ("true", Get ("CoreGame", "CoreGame", "_matchHasEnded"));
		Assert.Equal ("false", Get ("CoreGame", "CoreGame", "matchIsRunning"));
		Assert.Equal ("TeamSelection", Get ("CoreGame", "CoreGame", "currentMenu"));
		Assert.Equal (1, P31Prefs.getInt ("totalPlayedMatchesCount"));

		// after the end a ball in a goal scores nothing; in the next match a goal counts again
		Run ("set Ball Transform position 19.6 " + floorY + " 7.3", "frames 2");
		Assert.Equal ("1", Get ("CoreGame", "CoreGame", "score_visiting"));
		Assert.Equal ("PLAYING", Get ("CoreGame", "CoreGame", "state"));
		Run ("frames 30", "press Return", "frames 30", "press Return", "frames 2",
			"set Ball Transform position 19.6 " + floorY + " 7.3", "frames 1");
		Assert.Equal ("1", Get ("CoreGame", "CoreGame", "score_visiting"));
		Assert.Equal ("GOAL", Get ("CoreGame", "CoreGame", "state"));
	}

	[Fact]
	public void BallOverASideLineGivesTheThrowInToTheOtherTeamsNearestFreePlayer () {
		Match ();
		// team 1 touched it last (the match starts so): over the top line, team 2 throws in
		Run ("set Ball Transform position -5 " + floorY + " 15", "frames 10");
		Assert.Equal ("top", Get ("Ball", "Ball", "currentBallOutOfFieldSide"));
		Assert.Equal ("-5 0.2486358 15.1", Get ("Ball", "Ball", "throwInPosition"));
		Assert.Equal ("THROW_IN", Get ("Player4", "Player", "state"));
		Assert.Equal ("IDLE", Get ("Player3", "Player", "state"));
		Assert.Equal ("true", Get ("Ball", "Ball", "executingGetBallBackInField"));

		// team 2 last: over the bottom line, team 1's free player (not the human one) throws in
		Match ();
		Run ("set Ball Ball TeamWhichLastTouchedBallBeforeItWentIntoOut team2",
			"set Ball Transform position 18 " + floorY + " -2", "frames 10");
		Assert.Equal ("bottom", Get ("Ball", "Ball", "currentBallOutOfFieldSide"));
		Assert.Equal ("17 0.2486358 -1", Get ("Ball", "Ball", "throwInPosition"));
		Assert.Equal ("THROW_IN", Get ("Player2", "Player", "state"));
		Assert.Equal ("IDLE", Get ("Player1", "Player", "state"));
	}

	[Fact]
	public void BallOverAnEndLineGivesACornerOrAGoalKick () {
		// team 1 (defending +x) puts it wide of team 2's goal: team 2's keeper takes it, the ball 2
		// units in front of him, in the field
		Match ();
		Run ("set Ball Transform position -21 " + floorY + " 3", "frames 20");
		Assert.Equal ("left", Get ("Ball", "Ball", "currentBallOutOfFieldSide"));
		Assert.Equal ("Keeper2", Get ("Ball", "Ball", "owner"));
		Assert.Equal ("-16.5 " + floorY + " 7.3", Get ("Ball", "Transform", "position"));
		Assert.Equal ("false", Get ("Ball", "Ball", "ballMovedOutOfField"));
		Assert.Equal ("STOLE_BALL", Get ("Keeper2", "GoalKeeper", "state"));
		Assert.Equal ("IDLE", Get ("Player4", "Player", "state"));

		Match ();
		Run ("set Ball Ball TeamWhichLastTouchedBallBeforeItWentIntoOut team2",
			"set Ball Transform position 21 " + floorY + " 12", "frames 20");
		Assert.Equal ("Keeper1", Get ("Ball", "Ball", "owner"));
		Assert.Equal ("16.5 " + floorY + " 7.3", Get ("Ball", "Transform", "position"));

		// over its own end line: a corner for the other team at the nearer corner
		Match ();
		Run ("set Ball Transform position 21 " + floorY + " 3", "frames 20");
		Assert.Equal ("right", Get ("Ball", "Ball", "currentBallOutOfFieldSide"));
		Assert.Equal ("20 0.2486358 0", Get ("Ball", "Ball", "cornerKickPosition"));
		Assert.Equal ("CORNER_KICK", Get ("Player3", "Player", "state"));
		Assert.Equal ("null", Get ("Ball", "Ball", "owner"));

		// a team 2 player's touch counts as team 2's
		Match ();
		Run ("set Ball Rigidbody isKinematic false", "set Ball Transform position -3 " + floorY + " 7.3", "frames 2");
		Assert.Equal ("team2", Get ("Ball", "Ball", "TeamWhichLastTouchedBallBeforeItWentIntoOut"));
		Run ("set Ball Transform position -21 " + floorY + " 12", "frames 20");
		Assert.Equal ("-20 0.2486358 14.6", Get ("Ball", "Ball", "cornerKickPosition"));
		Assert.Equal ("CORNER_KICK", Get ("Player2", "Player", "state"));

		// a field that does not call the ball out (the moon) only stops at the stadium walls
		Match ();
		Run ("call SceneriesController SceneriesController SetSceneryByIndex 3 true",
			"set Ball Transform position 22 " + floorY + " 3", "frames 20");
		Assert.Equal ("false", Get ("Ball", "Ball", "ballMovedOutOfField"));
		Assert.Equal ("null", Get ("Ball", "Ball", "owner"));
	}

	[Fact]
	public void SuperShotFoulsThePlayerWhoseShieldItHitsAndTurnsBack () {
		int[] effects = { 0, 1, 4 };
		string[] clips = { "anim_burning", "anim_electrified", "anim_iced" };
		string[] effectObjects = { "BallEffectBurning", "BallEffectElectrifying", "BallEffectIcing" };
		for (int i = 0; i < effects.Length; i++) {
			Match ();
			Run ("call Player3Shield GameObject SetActive true", "set Ball Ball supershotDirection -1",
				"call Ball Ball SetState super " + effects[i], "frames 1");
			Assert.Equal ("true", Get (effectObjects[i], "GameObject", "activeSelf"));
			Run ("set Ball Transform position -3 1 7.3", "frames 1");
			Assert.Equal (clips[i], Get ("Player3", "Animator", "state"));
			Assert.Equal ("true", Get ("Player3", "Player", "fouled"));
			Assert.Equal ("Player3", Get ("CoreGame", "CoreGame", "playerWhoTriggeredSuperShot"));
			Assert.Equal ("1", Get ("Ball", "Ball", "supershotDirection"));
		}
		// it flies back the way it came
		Run ("frames 20");
		Assert.True (Obj<Transform> ("Ball").position.x > 0);
		// back to normal: the effect switches itself off
		Run ("call Ball Ball SetState normal", "frames 1");
		Assert.Equal ("false", Get ("BallEffectIcing", "GameObject", "activeSelf"));
		Assert.Equal ("0.51", Get ("Ball", "SphereCollider", "radius"));
	}

	[Fact]
	public void BallNetworkCallsRunThroughTheOfflineRoom () {
		Match ();
		Run ("call Ball Ball SetScorer 2 3");
		Assert.Equal ("2", Get ("CoreGame", "CoreGame", "score_local"));
		Assert.Equal ("3", Get ("CoreGame", "CoreGame", "score_visiting"));
		Run ("call Ball Ball ChangeStateInGame TRAINING", "frames 1");
		Assert.Equal ("TRAINING", Get ("CoreGame", "CoreGame", "state"));
		Run ("set CoreGame ScorerTime timeMatch 42", "call Ball Ball SetTime");
		Assert.Equal ("42", Get ("CoreGame", "ScorerTime", "timeMatch"));
		// nobody else is in the room: "others" calls reach no one, ownership stays here
		Run ("set Ball Ball owner Player2", "call Ball Ball SetOtherOwnerNull", "call Ball Ball ChangeOwnerPhoton");
		Assert.Equal ("Player2", Get ("Ball", "Ball", "owner"));
		Assert.Equal ("true", Get ("Ball", "PhotonView", "isMine"));
		Run ("set Player4 Player Ball null", "call Ball Ball SetAllPlayersBall");
		Assert.Equal ("Ball", Get ("Player4", "Player", "Ball"));
	}
}
