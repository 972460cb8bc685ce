using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The scenes as the editor would hold them: scene 0 the title (here), scene 1 the game (SceneGame).
public static class Scenes {
	static Dictionary<string, GameObject> named = new Dictionary<string, GameObject> ();

	public static void Register () {
		named.Clear ();
		Host.layerNames[13] = "Team1";
		Host.layerNames[14] = "Team2";
		Host.RegisterScene (0, BuildTitle);
		Host.RegisterScene (1, SceneGame.Build);
	}

	// An object of the loaded scenes by name, active or not (objects made at run time: active ones only).
	public static GameObject Find (string name) {
		GameObject go;
		if (named.TryGetValue (name, out go) && go != null) return go;
		return GameObject.Find (name);
	}

	// A new object under parent (null: at the root), on the parent's layer, with the components.
	public static GameObject Make (string name, Transform parent, params Type[] comps) {
		GameObject go = new GameObject (name, comps);
		if (parent != null) {
			go.transform.SetParent (parent, false);
			go.layer = parent.gameObject.layer;
		}
		named[name] = go;
		return go;
	}

	public static T Add<T> (string name, Transform parent) where T : Component {
		return Make (name, parent).AddComponent<T> ();
	}

	public static GameObject At (GameObject go, float x, float y, float z) {
		go.transform.position = new Vector3 (x, y, z);
		return go;
	}

	public static GameObject Off (GameObject go) {
		go.SetActive (false);
		return go;
	}

	public static Text Label (string name, Transform parent, string text = "") {
		Text t = Make (name, parent, typeof(RectTransform)).AddComponent<Text> ();
		t.text = text;
		return t;
	}

	public static Image Img (string name, Transform parent, Sprite sprite = null) {
		Image i = Make (name, parent, typeof(RectTransform)).AddComponent<Image> ();
		i.sprite = sprite;
		return i;
	}

	public static Button Btn (string name, Transform parent) {
		return Make (name, parent, typeof(RectTransform)).AddComponent<Button> ();
	}

	public static Sprite Spr (string name) {
		return new Sprite { name = name };
	}

	public static SpriteRenderer SprR (string name, Transform parent, string sprite) {
		SpriteRenderer r = Add<SpriteRenderer> (name, parent);
		r.sprite = Spr (sprite);
		// sprites cast and take no shadows until SpriteRendererEnableShadows says so
		r.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
		r.receiveShadows = false;
		return r;
	}

	public static Material Mat (string shader) {
		return new Material (Shader.Find (shader));
	}

	// A legacy clip of the Animation: length in seconds, looping or once, events as (time, function, text).
	public static AnimationClip Clip (Animation anim, string name, float length, bool loop, params object[] events) {
		AnimationClip clip = new AnimationClip { name = name, length = length, wrapMode = loop ? WrapMode.Loop : WrapMode.Once };
		for (int i = 0; i + 2 < events.Length; i += 3) {
			clip.AddEvent (new AnimationEvent { time = (float)events[i], functionName = (string)events[i + 1], stringParameter = (string)events[i + 2] });
		}
		anim.AddClip (clip, name);
		return clip;
	}

	// A field player as on the title and the pitch: capsule, sprite animator, body and head sprites,
	// voxel model, sweat drops and the bubble shield (its hit trigger three levels down).
	public static Player MakePlayer (string name, float x, float z, int layer, string tag, List<Sprite> heads) {
		GameObject go = At (Make (name, null, typeof(CapsuleCollider)), x, 0, z);
		go.layer = layer;
		go.tag = tag;
		Player p = go.AddComponent<Player> ();
		p.spriteAnimator = go.AddComponent<Animator> ();
		p.rotatedTransform = Make (name + "Rotated", go.transform).transform;
		p.flippedSpriteTransform = Make (name + "Flipped", go.transform).transform;
		p.spriteRenderer = SprR (name + "Sprite", p.flippedSpriteTransform, "body");
		p.headSpriteRenderer = SprR (name + "Head", p.flippedSpriteTransform, "head0");
		p.headSprites = heads;
		p.voxelPlayerContainer = Off (Make (name + "Voxel", go.transform));
		p.sweatGO = Make (name + "Sweat", go.transform);
		SweatDropsBlinky sweat = p.sweatGO.AddComponent<SweatDropsBlinky> ();
		sweat.sweatSprite = p.sweatGO.AddComponent<SpriteRenderer> ();
		p.bubbleShieldGO = Off (Make (name + "Shield", go.transform));
		GameObject hit = Make (name + "ShieldHit", Make (name + "ShieldBubble", p.bubbleShieldGO.transform).transform, typeof(SphereCollider));
		hit.tag = "bubbleShieldHitTrigger";
		hit.GetComponent<SphereCollider> ().isTrigger = true;
		hit.GetComponent<SphereCollider> ().radius = 1;
		return p;
	}

	// Scene 0: the title intro with two players, its clip and the fader that carries over.
	static void BuildTitle () {
		List<Sprite> heads = new List<Sprite> { Spr ("head0"), Spr ("head1") };
		GameObject title = Make ("Title", null);
		TitleIntroAnimController intro = title.AddComponent<TitleIntroAnimController> ();
		intro.player1 = MakePlayer ("TitlePlayer1", -2, 0, 13, "Untagged", heads);
		intro.player2 = MakePlayer ("TitlePlayer2", 2, 0, 14, "Untagged", heads);
		Animation anim = title.AddComponent<Animation> ();
		anim.clip = Clip (anim, "intro", 6, false, 1.5f, "TriggerAnimEvent", "bikeKick", 2.5f, "TriggerAnimEvent", "shieldBlink",
			3.5f, "TriggerAnimEvent", "getFouled", 6f, "TriggerAnimEvent", "animEnded");

		ScreenFader fader = Add<ScreenFader> ("Fader", null);
		fader.fadeOutListenerGO = title;
		fader.canvasContainerGO = Off (Make ("FaderCanvas", fader.transform, typeof(RectTransform)));
		fader.imageToFade = Img ("FaderImage", fader.canvasContainerGO.transform);
		fader.imageToFade.color = new Color (0, 0, 0, 0);
	}
}
