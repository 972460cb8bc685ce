// Stand-in for iTween (small working replacement): Hash, MoveTo (linear move to "position" over "time" seconds), Stop.
// The tween is an iTween component on the moved object that steps once a frame in Update.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {
	Vector3 from;
	Vector3 to;
	float time = 1f;
	bool isLocal;
	float elapsed;
	bool started;

	// Key/value pairs into a Hashtable
	public static Hashtable Hash (params object[] args) {
		Hashtable h = new Hashtable ();
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	// Keys read: "position", "time", "islocal". "easetype" is ignored: every move is linear
	public static void MoveTo (GameObject target, Hashtable args) {
		iTween tween = target.AddComponent<iTween> ();
		tween.to = (Vector3)args["position"];
		if (args.Contains ("time")) tween.time = System.Convert.ToSingle (args["time"]);
		if (args.Contains ("islocal")) tween.isLocal = (bool)args["islocal"];
	}

	// Ends the object's tweens now (disabled at once, removed at the end of the frame)
	public static void Stop (GameObject target) {
		foreach (iTween tween in target.GetComponents<iTween> ()) {
			tween.enabled = false;
			Destroy (tween);
		}
	}

	void Update () {
		if (!started) {
			started = true;
			from = isLocal ? transform.localPosition : transform.position;
		}
		elapsed += Time.deltaTime;
		float t = time > 0 ? Mathf.Clamp01 (elapsed / time) : 1f;
		Vector3 p = Vector3.Lerp (from, to, t);
		if (isLocal) transform.localPosition = p; else transform.position = p;
		if (t >= 1f) {
			enabled = false;
			Destroy (this);
		}
	}
}
