using UnityEngine;
using Xunit;
using static Session;

// SkinViaMeshColors, SpriteDepthFixer, SpriteRendererEnableShadows, SweatDropsBlinky,
// SpriteProgressBarController and the footprints (SnowFootPrintsWorldyCup)
public class LooksTests {
	static Color32[] Colours () {
		return Obj<MeshFilter> ("SkinMesh").mesh.colors32;
	}

	static Color32 C (byte r, byte g, byte b) {
		return new Color32 (r, g, b, 255);
	}

	[Fact]
	public void MeshColoursAreSwappedPairByPair () {
		Game ();
		Mesh original = Obj<MeshFilter> ("SkinMesh").sharedMesh;
		Run ("frames 1");
		// red to blue, white to yellow, the green matches no pair
		Assert.Equal (new[] { C (0, 0, 255), C (255, 255, 0), C (0, 0, 255), C (0, 128, 0) }, Colours ());
		// the mesh asset is left as it was: the object recolours its own copy
		Assert.Equal (C (255, 0, 0), original.colors32[0]);
	}

	[Fact]
	public void MeshColoursMatchedByTwoPairsTakeTheLastPairsOutput () {
		Game ();
		SkinViaMeshColors skin = Obj<SkinViaMeshColors> ("SkinMesh");
		skin._Color19in = C (255, 0, 0);
		skin._Color19out = C (9, 9, 9);
		// pair 2's output is pair 3's input: swapped once a frame, so the next frame swaps it again
		skin._Color3in = C (255, 255, 0);
		skin._Color3out = C (1, 2, 3);
		Run ("frames 1");
		Assert.Equal (new[] { C (9, 9, 9), C (255, 255, 0), C (9, 9, 9), C (0, 128, 0) }, Colours ());
		Run ("frames 1");
		Assert.Equal (C (1, 2, 3), Colours ()[1]);
		// the alpha is not compared: a match takes the output's
		skin._Color4in = new Color32 (0, 128, 0, 7);
		skin._Color4out = new Color32 (5, 5, 5, 0);
		Run ("frames 1");
		Assert.Equal (new Color32 (5, 5, 5, 0), Colours ()[3]);
	}

	[Fact]
	public void PlayerSpritesSortByDepthAndCastShadows () {
		Game ();
		Run ("set Player1 Transform position -3 0 2", "set Player3 Transform position 3 0 4", "set Player2 Transform position 8 0 0", "frames 1");
		Assert.Equal ("2300", Get ("Player1Sprite", "SpriteRenderer", "sortingOrder"));
		Assert.Equal ("2100", Get ("Player3Sprite", "SpriteRenderer", "sortingOrder"));
		Assert.Equal ("2500", Get ("Player2Sprite", "SpriteRenderer", "sortingOrder"));
		// nearer the camera is drawn over: the order follows each move
		Run ("set Player1 Transform position -3 0 5.5", "frames 1");
		Assert.Equal ("1950", Get ("Player1Sprite", "SpriteRenderer", "sortingOrder"));
		Assert.Equal ("On", Get ("Player1Sprite", "SpriteRenderer", "shadowCastingMode"));
		Assert.Equal ("true", Get ("Player1Sprite", "SpriteRenderer", "receiveShadows"));
		// sprites without the script keep theirs
		Assert.Equal ("Off", Get ("Player1Head", "SpriteRenderer", "shadowCastingMode"));
	}

	[Fact]
	public void SweatDropsBlinkAboutTwiceASecond () {
		Game ();
		int toggles = 0;
		string last = "true";
		for (int i = 0; i < 100; i++) {
			Run ("frames 1");
			string now = Get ("Player1Sweat", "SpriteRenderer", "enabled");
			if (now != last) toggles++;
			last = now;
		}
		// every 0.26 s in 2 s
		Assert.Equal (7, toggles);
	}

	[Fact]
	public void ProgressBarTakesAPercentAndRestoresItsFillWhenDisabled () {
		Game ();
		Run ("frames 1");
		Material bar = Obj<Renderer> ("ProgressBar").material;
		Run ("call ProgressBar SpriteProgressBarController SetValue 50");
		Assert.Equal (0.5f, bar.GetFloat ("_Fill"));
		Run ("call ProgressBar SpriteProgressBarController SetValue 150");
		Assert.Equal (1f, bar.GetFloat ("_Fill"));
		Run ("call ProgressBar SpriteProgressBarController SetValue -10");
		Assert.Equal (0f, bar.GetFloat ("_Fill"));
		Run ("call ProgressBar GameObject SetActive false");
		Assert.Equal (1f, bar.GetFloat ("_Fill"));
	}

	[Fact]
	public void FootprintsLeftRightWhileMovingWithAStepSoundGoneAfterThreeSeconds () {
		Game ();
		Run ("frames 1");
		// standing, or moving too slowly: none
		Run ("set Player1 Rigidbody isKinematic false", "set Player1 Rigidbody velocity 2 0 0", "frames 20");
		Assert.Empty (Prints ());
		Run ("set Player1 Player currentAcceleration 1", "frames 25");
		Transform[] prints = Prints ();
		// one every 0.14 s (more than 0.125 s apart), right first, then alternating
		Assert.Equal (4, prints.Length);
		Assert.Equal ("FootprintR(Clone)", prints[0].name);
		Assert.Equal ("FootprintL(Clone)", prints[1].name);
		Assert.Equal ("FootprintR(Clone)", prints[2].name);
		Assert.True (prints[1].position.x > prints[0].position.x);
		string clip = Get ("Player1", "AudioSource", "clip");
		Assert.True (clip == "step1" || clip == "step2");

		Run ("set Player1 Player currentAcceleration 0", "set Player1 Rigidbody velocity 0 0 0", "frames 120");
		Assert.Equal (4, Prints ().Length);
		Run ("frames 30");
		Assert.Empty (Prints ());
	}

	static Transform[] Prints () {
		System.Collections.Generic.List<Transform> r = new System.Collections.Generic.List<Transform> ();
		foreach (Transform t in Object.FindObjectsOfType<Transform> ()) {
			if (t.name.EndsWith ("(Clone)")) r.Add (t);
		}
		r.Sort ((a, b) => a.position.x.CompareTo (b.position.x));
		return r.ToArray ();
	}
}
