using Xunit;
using static Session;

// Rock and meteor fouls (TriggerHandlerBumpyRock at 6 0 2, TriggerHandlerMeteor at -6 0 12)
public class FoulTests {
	const string player = "Player3";

	// Steps the player off the hazard for a frame, waits, then onto the hazard again
	static void Enter (string at, int waitFrames = 0) {
		Run ("set Player3 Transform position 0 0 7", "frames " + (waitFrames + 1), "set Player3 Transform position " + at, "frames 1");
	}

	static string LastFoulTime () {
		return Get (player, "Player", "timeAtWhichIGotFouledByRockLast");
	}

	[Fact]
	public void RockAndMeteorFoulATeamPlayerWithTheirType () {
		Game ();
		Run ("frames 1");
		Enter ("6 0 2");
		Assert.Equal ("true", Get (player, "Player", "fouled"));
		Assert.Equal ("anim_fouled", Get (player, "Animator", "state"));
		Assert.Equal ("FOULED", Get (player, "Player", "state"));
		Assert.Equal ("Rock", Get (player, "Player", "lastRockIGotFouledBy"));
		// he gets up again
		Run ("frames 110");
		Assert.Equal ("false", Get (player, "Player", "fouled"));
		Assert.Equal ("anim_idleStand", Get (player, "Animator", "state"));

		// the meteor burns (its cooldown is shared with the rock's: more than 5 s after it)
		Enter ("-6 0 12", 200);
		Assert.Equal ("anim_burning", Get (player, "Animator", "state"));
		Assert.Equal ("Meteor", Get (player, "Player", "lastRockIGotFouledBy"));
	}

	[Fact]
	public void RockWaitsNineSecondsForTheSameRockAndFiveForAnother () {
		Game ();
		Run ("frames 1");
		Enter ("6 0 2");
		string first = LastFoulTime ();
		// same rock after 5.5 s: no; after 9.5 s: yes (stepped onto another spot of it)
		Enter ("6 0 2.2", 275);
		Assert.Equal (first, LastFoulTime ());
		Enter ("6 0 2.1", 200);
		Assert.NotEqual (first, LastFoulTime ());
		Assert.Equal ("Rock", Get (player, "Player", "lastRockIGotFouledBy"));

		// another hazard: not within 5 s, but after it
		string second = LastFoulTime ();
		Enter ("-6 0 12", 200);
		Assert.Equal (second, LastFoulTime ());
		Enter ("-6 0 12", 60);
		Assert.NotEqual (second, LastFoulTime ());
		Assert.Equal ("Meteor", Get (player, "Player", "lastRockIGotFouledBy"));
	}

	[Fact]
	public void RockDoesNotFoulAgainWhereThePlayerStoodButTheMeteorDoes () {
		Game ();
		Run ("frames 1");
		Enter ("6 0 2");
		string first = LastFoulTime ();
		Enter ("6 0 2", 500);
		Assert.Equal (first, LastFoulTime ());
		Enter ("6.1 0 2");
		Assert.NotEqual (first, LastFoulTime ());

		Enter ("-6 0 12", 500);
		string meteor = LastFoulTime ();
		Enter ("-6 0 12", 500);
		Assert.NotEqual (meteor, LastFoulTime ());
	}
}
