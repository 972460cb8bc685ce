/*
 * Sets PositionInFOV fields through host lines and reads the moved transforms directly. The
 * component eases its object from a saved start pose, kept in PositionInFOV_backup, to the
 * distance in front of the camera where the mesh bounds fill the view. GoBackward eases the object
 * back and fires the configured end event.
 */
using UnityEngine;
using Xunit;
using static Session;

// PositionInFOV (src/PositionInFOV.cs). The scene: FOVCamera at 0 0 -20 (60 degrees, 1280x720)
// looking along z, FOVTarget at 3 1 0 with a unit cube mesh.
public class PositionInFOVTests {
	const string fov = "FOVPositioner PositionInFOV";
	// the cube's half size 0.52 plus 10 % depth adjustment, over tan 30 degrees
	const float fit = 0.572f / 0.57735027f;

	static Vector3 Target () {
		return Obj<Transform> ("FOVTarget").position;
	}

	/// <summary>
	/// Eased poses are compared within 0.002 units, while restored poses are compared exactly.
	/// </summary>
	static void Near (Vector3 expected, Vector3 actual) {
		Assert.True (Vector3.Distance (expected, actual) < 0.002f, "expected " + expected + ", was " + actual);
	}

	[Fact]
	public void ObjectEasesIntoViewThenBackWithTheEndEvent () {
		Game ();
		Run ("set " + fov + " Event_End_ScriptTarget TeamCommandsTeam1", "set " + fov + " Event_End_MethodName Hide", "frames 5");
		Assert.Equal ("3 1 0", Get ("FOVPositioner", "PositionInFOV_backup", "position"));
		// on its way: part of the distance a frame
		Vector3 p = Target ();
		Assert.InRange (p.x, 1.5f, 2.5f);
		Assert.InRange (p.z, -7.5f, -5.5f);
		Assert.Equal ("true", Get ("TeamCommandsTeam1Panel", "GameObject", "activeSelf"));

		Run ("frames 300");
		Near (new Vector3 (0, 0, -20 + fit), Target ());
		Assert.True (Quaternion.Angle (Quaternion.identity, Obj<Transform> ("FOVTarget").rotation) < 0.1f);
		Assert.Equal ("false", Get ("TeamCommandsTeam1Panel", "GameObject", "activeSelf"));

		Run ("call TeamCommandsTeam1Panel GameObject SetActive true", "call " + fov + " GoBackward", "frames 5");
		Assert.Equal ("true", Get ("FOVPositioner", "PositionInFOV", "isGoingBack"));
		Assert.InRange (Target ().z, -13.5f, -11.5f);
		Run ("frames 300");
		Assert.Equal (new Vector3 (3, 1, 0), Target ());
		Assert.Equal ("false", Get ("FOVPositioner", "PositionInFOV", "positioning"));
		Assert.Equal ("false", Get ("FOVPositioner", "PositionInFOV", "isGoingBack"));
		Assert.Equal ("false", Get ("TeamCommandsTeam1Panel", "GameObject", "activeSelf"));
		Assert.Equal ("HideInInspector", Get ("FOVPositioner", "PositionInFOV_backup", "hideFlags"));
	}

	[Fact]
	public void FitDistanceFollowsSizeScaleAndDepthAdjustment () {
		Game ();
		Run ("set " + fov + " damping_ratio 1", "frames 1");
		Near (new Vector3 (0, 0, -20 + fit), Target ());
		// The third number of the printed vector is z, parsed with the invariant culture.
		Assert.Equal (-20 + fit, float.Parse (Call ("FOVPositioner", "PositionInFOV", "calculatePosition").Split (' ')[2], System.Globalization.CultureInfo.InvariantCulture), 3);

		Run ("set " + fov + " depth_adjustment 0", "frames 1");
		Near (new Vector3 (0, 0, -20 + 0.52f / 0.57735027f), Target ());

		// a scale override eases the scale toward the factor times the start scale; the fit grows with it
		Run ("set " + fov + " depth_adjustment 10", "set " + fov + " damping_ratio 0.5", "set " + fov + " override_scale true",
			"set " + fov + " scaleFactor 2", "frames 1");
		Near (new Vector3 (1.5f, 1.5f, 1.5f), Obj<Transform> ("FOVTarget").localScale);
		Run ("frames 60");
		Near (new Vector3 (2, 2, 2), Obj<Transform> ("FOVTarget").localScale);
		Near (new Vector3 (0, 0, -20 + 2 * fit), Target ());
		// a position offset is along the camera's axes
		Run ("set " + fov + " position_offset 1 0 0", "frames 60");
		Near (new Vector3 (1, 0, -20 + 2 * fit), Target ());

		// a mesh turned inside the positioned object: its whole box is fitted (0.5 + 0.5 * sqrt 2 wide)
		Game ();
		Run ("call FOVTarget Transform SetParent FOVPositioner false", "set FOVTarget Transform localPosition 0 0 0",
			"set FOVTarget Transform localEulerAngles 0 45 45", "set " + fov + " damping_ratio 1", "set " + fov + " gObject FOVPositioner", "frames 1");
		Near (new Vector3 (0, 0, -20 + 1.7071068f * fit), Obj<Transform> ("FOVPositioner").position);
	}

	[Fact]
	public void StartPoseIsTakenFromTheNewObjectTargetOrCamera () {
		Game ();
		Run ("frames 5", "set " + fov + " gObject SkinMesh");
		Assert.Equal ("0 0 0", Get ("FOVPositioner", "PositionInFOV_backup", "position"));
		Run ("set " + fov + " gObject FOVTarget", "frames 5", "set " + fov + " target_to_position camera");
		Assert.Equal ("0 0 -20", Get ("FOVPositioner", "PositionInFOV_backup", "position"));
		Run ("frames 5", "set " + fov + " camera_view MainCamera");
		Assert.Equal ("0 12 -8", Get ("FOVPositioner", "PositionInFOV_backup", "position"));
	}

	[Fact]
	public void NoDampingNoMoveAndEditModeCallsDoNothingWhilePlaying () {
		Game ();
		Run ("set " + fov + " damping_ratio 0", "frames 20");
		Assert.Equal (new Vector3 (3, 1, 0), Target ());

		Run ("set " + fov + " damping_ratio 0.08", "frames 300", "call " + fov + " BackToPosition", "call " + fov + " SetOriginalPositionRotationScale", "frames 1");
		Near (new Vector3 (0, 0, -20 + fit), Target ());
		Assert.Equal ("true", Get ("FOVPositioner", "PositionInFOV", "positioning"));
		Assert.Equal ("3 1 0", Get ("FOVPositioner", "PositionInFOV_backup", "position"));
		// switched off, it leaves the object where it is
		Run ("set " + fov + " positioning false", "set FOVTarget Transform position 5 5 5", "frames 10");
		Assert.Equal (new Vector3 (5, 5, 5), Target ());
	}

	[Fact]
	public void CameraTargetMovesTheCameraInFrontOfTheObject () {
		Game ();
		Run ("set " + fov + " target_to_position camera", "frames 300");
		Transform cam = Obj<Transform> ("FOVCamera");
		Near (new Vector3 (3, 1, fit), cam.position);
		Near (new Vector3 (0, 0, -1), cam.forward);
		Assert.Equal (new Vector3 (3, 1, 0), Target ());
		Assert.Equal ("0 0 -20", Get ("FOVPositioner", "PositionInFOV_backup", "position"));
	}
}
