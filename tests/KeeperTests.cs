using UnityEngine;
using Xunit;
using static Session;

// The goalkeepers (GoalKeeper, Area)
public class KeeperTests {
	const string keeper = "Keeper1";

	static string State () {
		return Get (keeper, "GoalKeeper", "state");
	}

	[Fact]
	public void KeeperRestsChasesCatchesRaisesAndThrowsToATeammate () {
		Match ();
		Run ("frames 5");
		Assert.Equal ("RESTING", State ());
		Assert.Equal ("true", Call (keeper, "Animation", "IsPlaying", "gk_guard_rest"));
		// a loose ball within 10 units: he runs for it
		Run ("set Ball Transform position 10 0.2486359 7.3", "frames 1");
		Assert.Equal ("STOLE_BALL", State ());
		Run ("frames 30");
		Assert.True (Obj<Transform> (keeper).position.x < 18.4f);
		Assert.Equal ("anim_walking", Get (keeper, "Animator", "state"));

		// the ball at his feet: caught low, raised, then thrown out to a teammate
		Run ("set Ball Rigidbody isKinematic false", "set Ball Transform position " + (Obj<Transform> (keeper).position.x - 0.7f).ToString (System.Globalization.CultureInfo.InvariantCulture) + " 0.2486359 7.3", "frames 2");
		Assert.Equal ("GET_BALL_DOWN", State ());
		Assert.Equal (keeper, Get ("Ball", "Ball", "owner"));
		Assert.Equal ("anim_goalieGrab", Get (keeper, "Animator", "state"));
		Run ("frames 41");
		Assert.Equal ("UP_WITH_BALL", State ());
		Run ("frames 41");
		Assert.Equal ("PASS_HAND", State ());
		Assert.Equal ("anim_pass", Get (keeper, "Animator", "state"));
		Run ("frames 10");
		// to the free teammate nearest the ball, more than 2 units in front of him, no opponent on the line
		Assert.Equal ("WAITING_FOR_PASS", Get ("Player2", "Player", "state"));
		Assert.Equal ("IDLE", Get ("Player1", "Player", "state"));
		Assert.True (Obj<Rigidbody> ("Ball").velocity.x < -10);
	}

	[Fact]
	public void KeeperThrowsToTheOtherTeammateWhenAnOpponentStandsOnTheLine () {
		Match ();
		// Player3 halfway between him and Player2 (the teammate nearest the ball)
		Run ("frames 5", "set Player3 Transform position 13.25 0 5.15", "set Ball Rigidbody isKinematic false",
			"set Ball Transform position 17.8 0.8 7.3", "frames 60");
		Assert.Equal ("WAITING_FOR_PASS", Get ("Player1", "Player", "state"));
		Assert.Equal ("IDLE", Get ("Player2", "Player", "state"));
	}

	[Fact]
	public void KeeperLeavesRestOnlyForALooseOrEnemyBallWithinTenUnits () {
		Match ();
		Run ("set Ball Transform position 7 0.2486359 7.3", "frames 5");
		Assert.Equal ("RESTING", State ());
		// his own team's ball near him: he stays
		Run ("set Player1 Transform position 12 0 7.3", "set Ball Ball owner Player1", "frames 5");
		Assert.True (Vector3.Distance (Obj<Transform> ("Ball").position, Obj<Transform> (keeper).position) < 10);
		Assert.Equal ("RESTING", State ());
		Run ("set Player3 Transform position 12 0 7.3", "set Ball Ball owner Player3", "frames 2");
		Assert.Equal ("STOLE_BALL", State ());
	}

	[Fact]
	public void KeeperCatchesLowMidOrHighByTheBallsHeight () {
		string[] heights = { "0.25", "0.8", "1.6" };
		string[] states = { "GET_BALL_DOWN", "GET_BALL", "GET_BALL_UP" };
		string[] clips = { "UP_WITH_BALL", "PASS_HAND", "PASS_HAND" };
		for (int i = 0; i < heights.Length; i++) {
			Match ();
			Run ("frames 5", "set Ball Rigidbody isKinematic false",
				"set Ball Transform position 17.8 " + heights[i] + " 7.3", "frames 2");
			Assert.Equal (states[i], State ());
			Assert.Equal (keeper, Get ("Ball", "Ball", "owner"));
			// after the save clip: the low catch is raised first, the others are thrown at once
			Run ("frames 41");
			Assert.Equal (clips[i], State ());
		}
	}

	[Fact]
	public void KeeperDivesSlideHimAndHeGetsUpOrThrowsIfHeTouchedTheBall () {
		Match ();
		Transform t = Obj<Transform> (keeper);
		Vector3 start = t.position, right = t.right;
		Run ("call Keeper1 Animation Play gk_clear_left_up", "call Keeper1 GoalKeeper SetState JUMP_LEFT", "frames 10");
		Assert.Equal ("true", Call ("CoreGame", "CoreGame", "CheckIfGKisFlying", keeper));
		Assert.Equal ("0", Get (keeper, "CapsuleCollider", "direction"));
		Assert.Equal ("anim_goalie_upwards", Get (keeper, "Animator", "state"));
		// 5 units a second to his left
		Assert.True (Vector3.Distance (start - right, t.position) < 0.01f);
		// he lands (the clip's event plays the sound), slides no further and gets up to chase
		Run ("frames 25");
		Assert.Equal ("hitGround", Get (keeper, "AudioSource", "clip"));
		Vector3 landed = t.position;
		Run ("frames 10");
		Assert.Equal (landed, t.position);
		Run ("frames 30");
		Assert.Equal ("STOLE_BALL", State ());
		Assert.Equal ("1", Get (keeper, "CapsuleCollider", "direction"));

		// a low dive that meets the ball keeps it and throws it out
		Match ();
		Run ("call Keeper1 Animation Play gk_clear_right_down", "call Keeper1 GoalKeeper SetState JUMP_RIGHT_RASO",
			"set Ball Rigidbody isKinematic false", "set Ball Transform position 18.5 0.2486359 8", "frames 3");
		Assert.Equal (keeper, Get ("Ball", "Ball", "owner"));
		Assert.Equal ("0 0 0", Get (keeper, "CapsuleCollider", "center"));
		Run ("frames 60");
		Assert.Equal ("PASS_HAND", State ());
	}

	[Fact]
	public void AreaCallsAFarKeeperHomeWhereHeRestsAgain () {
		Match ();
		Run ("set Keeper1 Transform position 12 0 7.3", "frames 1");
		Assert.Equal ("GO_ORIGIN_GOALKEEPER", State ());
		Run ("frames 150");
		Assert.Equal ("RESTING", State ());
		Assert.True (Vector3.Distance (Obj<Transform> (keeper).position, new Vector3 (18.5f, 0, 7.3f)) < 0.6f);
		// not while diving
		Run ("call Keeper1 Animation Play gk_clear_left_up", "call Keeper1 GoalKeeper SetState JUMP_LEFT",
			"set Keeper1 Transform position 12 0 7.3", "frames 1");
		Assert.Equal ("JUMP_LEFT", State ());
	}
}
