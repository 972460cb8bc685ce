// Stand-in for Unity's engine (UnityEngine): the host side (not Unity's API): the player loop, scenes, object registry.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

	public static class Host {
		public static int touchCount;
		public static string[] layerNames = DefaultLayers();

		/// <summary>
		/// Every Frame adds exactly this step to real time, so at timeScale 1 each frame runs one
		/// FixedUpdate (at timeScale 2, two); Unity's frame times vary.
		/// </summary>
		internal const double step = 0.02;
		internal static double time, realtime, fixedTime, deltaTime;
		internal static float timeScale = 1;
		internal static bool inFixed, building;
		internal static int frameCount, loadedLevel;
		internal static AsyncOperation pendingLoad;
		internal static Dictionary<string, object> prefs = new Dictionary<string, object>();
		/// <summary>
		/// Seeded with 0, so Random gives the same sequence on each run and after each Reset,
		/// unlike Unity, which seeds it differently per run.
		/// </summary>
		internal static System.Random random = new System.Random(0);

		static List<GameObject> objects = new List<GameObject>();
		static List<Component> components = new List<Component>();
		static Dictionary<int, Action> scenes = new Dictionary<int, Action>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static List<Invocation> invokes = new List<Invocation>();
		static List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
		class Invocation { public MonoBehaviour target; public string method; public double due; }

		// input: what the next frame sees, and what this frame sees
		static HashSet<KeyCode> held = new HashSet<KeyCode>(), nextDown = new HashSet<KeyCode>(), nextOnce = new HashSet<KeyCode>();
		internal static HashSet<KeyCode> down = new HashSet<KeyCode>(), once = new HashSet<KeyCode>();
		static bool nextMouseDown;
		internal static bool mouseHeld, mouseDown;
		internal static Vector3 mousePosition;

		static string[] DefaultLayers () {
			string[] l = new string[32];
			for (int i = 0; i < 32; i++) l[i] = "";
			l[0] = "Default"; l[1] = "TransparentFX"; l[2] = "Ignore Raycast"; l[4] = "Water"; l[5] = "UI";
			return l;
		}

		public static void Reset () {
			foreach (GameObject go in objects) { go.destroyed = true; foreach (Component c in go.components) c.destroyed = true; }
			objects.Clear(); components.Clear(); scenes.Clear(); coroutines.Clear(); invokes.Clear(); destroys.Clear();
			time = realtime = fixedTime = deltaTime = 0;
			timeScale = 1; frameCount = 0; loadedLevel = 0; pendingLoad = null; inFixed = building = false;
			held.Clear(); nextDown.Clear(); nextOnce.Clear(); down.Clear(); once.Clear();
			touchCount = 0; nextMouseDown = mouseHeld = mouseDown = false; mousePosition = Vector3.zero;
			prefs.Clear();
			layerNames = DefaultLayers();
			random = new System.Random(0);
			Physics.Reset();
		}

		public static void RegisterScene (int index, Action build) { scenes[index] = build; }

		// replace the current scene now; DontDestroyOnLoad objects stay
		public static void LoadScene (int index) {
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.parent_ == null && !go.dontDestroy) DestroyNow(go);
			Compact();
			loadedLevel = index;
			int first = objects.Count;
			building = true;
			try { scenes[index](); } finally { building = false; }
			for (int i = first; i < objects.Count; i++) {
				GameObject go = objects[i];
				if (!go.destroyed && go.activeInHierarchy) foreach (Component c in go.components.ToArray()) Wake(c);
			}
		}

		public static void Press (KeyCode key) { nextDown.Add(key); nextOnce.Add(key); }
		public static void KeyDown (KeyCode key) { nextDown.Add(key); held.Add(key); }
		public static void KeyUp (KeyCode key) { held.Remove(key); }
		internal static bool Key (KeyCode key) { return held.Contains(key) || once.Contains(key); }

		public static void Mouse (float x, float y, int state) {
			mousePosition = new Vector3(x, y, 0);
			if (state == 1) { nextMouseDown = true; mouseHeld = true; }
			else if (state == -1) mouseHeld = false;
		}

		// one player-loop frame
		public static void Frame () {
			frameCount++;
			realtime += step;
			deltaTime = step * timeScale; time += deltaTime;
			down = nextDown; once = nextOnce; nextDown = new HashSet<KeyCode>(); nextOnce = new HashSet<KeyCode>();
			mouseDown = nextMouseDown; nextMouseDown = false;

			if (pendingLoad != null && pendingLoad.allowSceneActivation) {
				AsyncOperation op = pendingLoad;
				pendingLoad = null;
				LoadScene(op.scene);
				op.isDone = true; op.progress = 1;
			}
			int n = components.Count;
			for (int i = 0; i < n; i++) {
				Component c = components[i];
				if (!c.started && c.enabledState && !c.destroyed && c is Behaviour) {
					c.started = true;
					IEnumerator r = Call(c, "Start") as IEnumerator;
					if (r != null && c is MonoBehaviour) StartCoroutine((MonoBehaviour)c, r, null);
				}
			}
			while (fixedTime + step <= time + 1e-9) {
				fixedTime += step;
				inFixed = true;
				Phase("FixedUpdate");
				Physics.Step();
				inFixed = false;
			}
			Phase("Update");
			RunCoroutines();
			RunInvokes();
			Animation.Step((float)deltaTime);
			Phase("LateUpdate");
			n = destroys.Count;
			for (int i = 0; i < n; i++) {
				if (destroys[i].Value > time + 1e-6) continue;
				Object o = destroys[i].Key;
				destroys[i] = new KeyValuePair<Object, double>(null, 0);
				if (!o.destroyed) DestroyNow(o);
			}
			destroys.RemoveAll(d => d.Key == null);
			Compact();
			down.Clear(); once.Clear(); mouseDown = false;
		}

		static void Phase (string method) {
			int n = components.Count;
			for (int i = 0; i < n; i++) {
				Component c = components[i];
				if (c.started && c.enabledState && !c.destroyed && Method(c.GetType(), method, 0) != null) Call(c, method);
			}
		}

		static void Compact () {
			objects.RemoveAll(o => o.destroyed);
			components.RemoveAll(c => c.destroyed);
			coroutines.RemoveAll(c => c.done);
			invokes.RemoveAll(v => v.target == null);
		}

		// registry

		internal static void Register (GameObject go) { objects.Add(go); }
		internal static void Register (Component c) { components.Add(c); }
		internal static IEnumerable<GameObject> Live () {
			for (int i = 0; i < objects.Count; i++) if (!objects[i].destroyed) yield return objects[i];
		}
		internal static IEnumerable<Object> Find (Type type) {
			foreach (GameObject go in Live()) {
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) yield return go;
				foreach (Component c in go.components) if (type.IsInstanceOfType(c)) yield return c;
			}
		}

		// Awake and OnEnable

		static bool Enabled (Component c) { return !(c is Behaviour) || ((Behaviour)c).enabled; }

		static void Wake (Component c) {
			if (c.destroyed || !c.gameObject.activeInHierarchy) return;
			if (!c.awoken) { c.awoken = true; Call(c, "Awake"); }
			if (!c.enabledState && !c.destroyed && Enabled(c) && c.gameObject.activeInHierarchy) { c.enabledState = true; Call(c, "OnEnable"); }
		}

		static void Sleep (Component c) {
			if (c.enabledState) { c.enabledState = false; Call(c, "OnDisable"); }
		}

		internal static void WakeNew (Component c) { if (!building) Wake(c); }

		internal static void WakeTree (GameObject go) {
			if (building || go.destroyed || !go.activeInHierarchy) return;
			foreach (Component c in go.components.ToArray()) Wake(c);
			foreach (Transform ch in go.transform.children.ToArray()) WakeTree(ch.gameObject);
		}

		static void SleepTree (GameObject go) {
			foreach (Component c in go.components.ToArray()) {
				Sleep(c);
				if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c, null);
			}
			foreach (Transform ch in go.transform.children.ToArray()) if (ch.gameObject.activeSelf) SleepTree(ch.gameObject);
		}

		internal static void ActiveChanged (GameObject go, bool was) {
			bool now = go.activeInHierarchy;
			if (now == was || building) return;
			if (now) WakeTree(go); else SleepTree(go);
		}

		internal static void EnabledChanged (Behaviour b) {
			if (building || !b.awoken || b.destroyed || !b.gameObject.activeInHierarchy) return;
			if (b.enabled) Wake(b); else Sleep(b);
		}

		// destroying

		internal static void QueueDestroy (Object o, double t) { destroys.Add(new KeyValuePair<Object, double>(o, time + t)); }

		/// <summary>
		/// A Transform passed alone is skipped without a message here, while Unity refuses it with
		/// an error; a GameObject leaves its parent's children at once.
		/// </summary>
		internal static void DestroyNow (Object o) {
			GameObject go = o as GameObject;
			if (go != null) {
				Transform p = go.transform.parent_;
				if (p != null) p.children.RemoveAll(c => ReferenceEquals(c, go.transform));
				DestroyTree(go);
			} else if (o is Component && !(o is Transform)) {
				Component c = (Component)o;
				Finish(c);
				c.gameObject.components.RemoveAll(x => ReferenceEquals(x, c));
			} else if (!(o is Component)) o.destroyed = true;
		}

		static void DestroyTree (GameObject go) {
			foreach (Component c in go.components.ToArray()) Finish(c);
			foreach (Transform ch in go.transform.children.ToArray()) DestroyTree(ch.gameObject);
			go.destroyed = true;
		}

		static void Finish (Component c) {
			if (c.destroyed) return;
			Sleep(c);
			if (c.awoken) Call(c, "OnDestroy");
			if (c is MonoBehaviour) { StopCoroutines((MonoBehaviour)c, null); CancelInvoke((MonoBehaviour)c, null); }
			c.destroyed = true;
		}

		// invokes

		internal static void AddInvoke (MonoBehaviour mb, string method, float t) { invokes.Add(new Invocation { target = mb, method = method, due = time + t }); }
		internal static void CancelInvoke (MonoBehaviour mb, string method) {
			foreach (Invocation v in invokes) if (ReferenceEquals(v.target, mb) && (method == null || v.method == method)) v.target = null;
		}
		static void RunInvokes () {
			int n = invokes.Count;
			for (int i = 0; i < n; i++) {
				Invocation v = invokes[i];
				if (v.target == null || v.due > time + 1e-6) continue;
				MonoBehaviour mb = v.target;
				v.target = null;
				if (!mb.destroyed) Call(mb, v.method);
			}
			invokes.RemoveAll(v => v.target == null);
		}

		// coroutines

		internal static Coroutine StartCoroutine (MonoBehaviour mb, IEnumerator routine, string name) {
			if (!mb.gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { owner = mb, routine = routine, name = name };
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines (MonoBehaviour mb, string name) {
			foreach (Coroutine co in coroutines) if (ReferenceEquals(co.owner, mb) && (name == null || co.name == name)) co.done = true;
		}

		static void Advance (Coroutine co) {
			bool more = false;
			try { more = co.routine.MoveNext(); }
			catch (Exception e) { Report(e); }
			if (!more) { co.done = true; return; }
			object y = co.routine.Current;
			co.frame = frameCount;
			// Only WaitForSeconds and a yielded Coroutine delay resumption; anything else, an
			// AsyncOperation or a nested IEnumerator too, resumes in the next frame's
			// RunCoroutines, whereas Unity waits for the operation to finish and runs the nested
			// routine first.
			co.until = y is WaitForSeconds ? time + ((WaitForSeconds)y).seconds : 0;
			co.waitFor = y as Coroutine;
		}

		static void RunCoroutines () {
			int n = coroutines.Count;
			for (int i = 0; i < n; i++) {
				Coroutine co = coroutines[i];
				if (co.done || co.frame >= frameCount || co.until > time + 1e-6 || (co.waitFor != null && !co.waitFor.done)) continue;
				Advance(co);
			}
			coroutines.RemoveAll(c => c.done);
		}

		// calling the scripts' methods by name (private too)

		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

		static MethodInfo Method (Type t, string name, int args) {
			var key = (t, name, args);
			MethodInfo m;
			if (methods.TryGetValue(key, out m)) return m;
			for (Type b = t; b != null && m == null; b = b.BaseType)
				foreach (MethodInfo mi in b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && mi.GetParameters().Length == args && !mi.IsGenericMethodDefinition) { m = mi; break; }
			return methods[key] = m;
		}

		static void Report (Exception e) {
			if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			Console.Out.WriteLine(e.ToString());
		}

		static object Invoke (Component c, MethodInfo m, object[] args) {
			try { return m.Invoke(c, args); }
			catch (TargetInvocationException e) { Report(e); return null; }
		}

		internal static object Call (Component c, string method) {
			MethodInfo m = Method(c.GetType(), method, 0);
			return m == null ? null : Invoke(c, m, null);
		}

		// a method by name, given the argument where it takes one
		internal static object CallWith (Component c, string method, object arg) {
			MethodInfo m = Method(c.GetType(), method, 1);
			if (m != null) return Invoke(c, m, new object[] { arg });
			m = Method(c.GetType(), method, 0);
			return m == null ? null : Invoke(c, m, null);
		}

		internal static bool Send (Component c, string method, object arg) {
			MethodInfo m = Method(c.GetType(), method, 1) ?? Method(c.GetType(), method, 0);
			if (m == null) return false;
			Invoke(c, m, m.GetParameters().Length == 1 ? new object[] { arg } : null);
			return true;
		}
	}
}
