// Stand-in for Unity's engine (UnityEngine): GameObject, a named holder of components in a hierarchy.
using System;
using System.Collections.Generic;

namespace UnityEngine {

	public sealed class GameObject : Object {
		public string tag = "Untagged";
		public int layer;
		bool activeSelf_ = true;
		internal bool dontDestroy;
		internal readonly List<Component> components = new List<Component>();
		Transform transform_;

		public GameObject (string name) : this(name, new Type[0]) { }
		public GameObject (string name, params Type[] components) {
			this.name = name;
			Host.Register(this);
			Attach(Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform());
			foreach (Type t in components) if (t != typeof(Transform) && t != typeof(RectTransform)) AddComponent(t);
		}

		// the copy made by Instantiate (not yet in a hierarchy, not yet awake)
		internal GameObject (GameObject src, Dictionary<object, object> map, List<Component> comps) {
			name = src.name; tag = src.tag; layer = src.layer; activeSelf_ = src.activeSelf_; hideFlags = src.hideFlags;
			map[src] = this;
			Host.Register(this);
			foreach (Component c in src.components) {
				Component n = c.CloneFor(this);
				map[c] = n;
				comps.Add(n);
				Attach(n);
			}
		}

		void Attach (Component c) {
			c.gameObject_ = this;
			components.Add(c);
			if (c is Transform) transform_ = (Transform)c;
			Host.Register(c);
		}

		public Transform transform { get { return transform_; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelf_; } }
		public bool activeInHierarchy { get { return activeSelf_ && (transform_.parent_ == null || transform_.parent_.gameObject.activeInHierarchy); } }
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive (bool value) {
			if (value == activeSelf_) return;
			bool was = activeInHierarchy;
			activeSelf_ = value;
			Host.ActiveChanged(this, was);
		}


		public T AddComponent<T> () where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent (Type type) {
			// a UI object gets a RectTransform
			if ((type == typeof(RectTransform) || type.Namespace == "UnityEngine.UI") && !(transform_ is RectTransform)) ToRect();
			if (type == typeof(RectTransform)) return transform_;
			// RequireComponent attributes on the type are not honored here, so no required
			// components come with it, unlike Unity.
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			Host.WakeNew(c);
			return c;
		}

		void ToRect () {
			Transform o = transform_;
			RectTransform r = new RectTransform();
			r.localPosition = o.localPosition; r.localRotation = o.localRotation; r.localScale = o.localScale;
			r.parent_ = o.parent_;
			if (o.parent_ != null) o.parent_.children[o.parent_.children.IndexOf(o)] = r;
			r.children.AddRange(o.children);
			foreach (Transform ch in r.children) ch.parent_ = r;
			r.gameObject_ = this;
			components[components.IndexOf(o)] = r;
			transform_ = r;
			o.destroyed = true;
			Host.Register(r);
		}

		public T GetComponent<T> () { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent (Type type) {
			foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponents<T> () { return Collect<T>(this, false, false); }
		public T GetComponentInChildren<T> (bool includeInactive) {
			T[] a = Collect<T>(this, includeInactive, true);
			return a.Length > 0 ? a[0] : default(T);
		}
		public T[] GetComponentsInChildren<T> () { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T> (bool includeInactive) { return Collect<T>(this, includeInactive, true); }
		static T[] Collect<T> (GameObject go, bool includeInactive, bool deep) {
			List<T> l = new List<T>();
			Collect(go, includeInactive, deep, l);
			return l.ToArray();
		}
		static void Collect<T> (GameObject go, bool includeInactive, bool deep, List<T> l) {
			if (deep && !includeInactive && !go.activeInHierarchy) return;
			foreach (Component c in go.components) if (c is T) l.Add((T)(object)c);
			if (deep) foreach (Transform ch in go.transform_.children) Collect(ch.gameObject, includeInactive, true, l);
		}

		public void SendMessage (string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage (string methodName, object value, SendMessageOptions options) {
			if (!activeInHierarchy) return;
			bool received = false;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour && !c.destroyed) received |= Host.Send(c, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find (string name) {
			// Matches the whole name only; Unity also takes a path with '/' through the hierarchy,
			// which finds nothing here unless an object has that literal name.
			foreach (GameObject go in Host.Live()) if (go.activeInHierarchy && go.name == name) return go;
			return null;
		}
		public static GameObject FindGameObjectWithTag (string tag) {
			// A tag that is not defined gives null here, unlike Unity, which throws.
			foreach (GameObject go in Host.Live()) if (go.activeInHierarchy && go.tag == tag) return go;
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag (string tag) {
			List<GameObject> l = new List<GameObject>();
			foreach (GameObject go in Host.Live()) if (go.activeInHierarchy && go.tag == tag) l.Add(go);
			return l.ToArray();
		}
	}
}
