// Stand-in for Unity's engine (UnityEngine): Object, the base of everything with Unity's null rule.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		string _name = "";
		public HideFlags hideFlags;
		internal bool destroyed;

		public virtual string name { get { return _name; } set { _name = value; } }

		// Unity's null rule: a destroyed object equals null
		static bool IsNull (Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator == (Object a, Object b) {
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator != (Object a, Object b) { return !(a == b); }
		public static implicit operator bool (Object o) { return !IsNull(o); }
		public override bool Equals (object o) { return o == null ? destroyed : o is Object && this == (Object)o; }
		public override int GetHashCode () { return base.GetHashCode(); }
		public override string ToString () { return name + " (" + GetType().FullName + ")"; }

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) { return Clone(original, position, rotation); }

		public static void Destroy (Object obj) { Destroy(obj, 0); }
		public static void Destroy (Object obj, float t) { if (!IsNull(obj)) Host.QueueDestroy(obj, t); }
		public static void DestroyImmediate (Object obj) { if (!IsNull(obj)) Host.DestroyNow(obj); }
		public static void DontDestroyOnLoad (Object target) {
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// A GameObject that has a parent is skipped silently here; Unity also logs a warning
			// that DontDestroyOnLoad only works for root GameObjects.
			if (go != null && go.transform.parent == null) go.dontDestroy = true;
		}

		public static Object FindObjectOfType (Type type) {
			foreach (Object o in Host.Find(type)) return o;
			return null;
		}
		public static T FindObjectOfType<T> () where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object[] FindObjectsOfType (Type type) {
			List<Object> l = new List<Object>(Host.Find(type));
			Object[] a = (Object[])Array.CreateInstance(type, l.Count);
			l.CopyTo(a);
			return a;
		}
		public static T[] FindObjectsOfType<T> () where T : Object { return (T[])FindObjectsOfType(typeof(T)); }

		// Instantiate: a copy of the GameObject tree, references inside the tree point to the copies
		static Object Clone (Object original, Vector3 position, Quaternion rotation) {
			GameObject srcGo = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var comps = new List<Component>();
			GameObject root = CopyTree(srcGo, null, map, comps);
			root.name = srcGo.name + "(Clone)";
			Transform rt = root.transform;
			rt.localPosition = position; rt.localRotation = rotation; rt.localScale = srcGo.transform.localScale;
			foreach (Component c in comps) Remap(c, c.GetType(), map);
			foreach (Component c in comps) c.AfterClone();
			Host.WakeTree(root);
			return (Object)map[original];
		}

		static GameObject CopyTree (GameObject src, Transform parent, Dictionary<object, object> map, List<Component> comps) {
			GameObject go = new GameObject(src, map, comps);
			go.transform.parent_ = parent;
			if (parent != null) parent.children.Add(go.transform);
			foreach (Transform ch in src.transform.children) CopyTree(ch.gameObject, go.transform, map, comps);
			return go;
		}

		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		// fields of the game's and the parts' types; the core classes' own state is set by the copy itself
		static FieldInfo[] Fields (Type t) {
			FieldInfo[] f;
			if (fieldCache.TryGetValue(t, out f)) return f;
			var l = new List<FieldInfo>();
			for (Type b = t; b != null && b != typeof(Component) && b != typeof(Behaviour) && b != typeof(MonoBehaviour) && b != typeof(Transform) && b != typeof(RectTransform); b = b.BaseType)
				foreach (FieldInfo fi in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!fi.FieldType.IsPrimitive && fi.FieldType != typeof(string) && !fi.FieldType.IsEnum) l.Add(fi);
			return fieldCache[t] = l.ToArray();
		}

		static void Remap (object obj, Type t, Dictionary<object, object> map) {
			foreach (FieldInfo f in Fields(t)) {
				object v = f.GetValue(obj), nv = MapValue(v, map);
				if (!ReferenceEquals(v, nv)) f.SetValue(obj, nv);
			}
		}

		static object MapValue (object v, Dictionary<object, object> map) {
			if (v == null) return null;
			object m;
			if (v is Object) return map.TryGetValue(v, out m) ? m : v;
			Type t = v.GetType();
			if (t.IsArray) {
				Array a = (Array)((Array)v).Clone();
				if (a.Rank == 1) for (int i = 0; i < a.Length; i++) a.SetValue(MapValue(a.GetValue(i), map), i);
				return a;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				IList l = (IList)Activator.CreateInstance(t, v);
				for (int i = 0; i < l.Count; i++) l[i] = MapValue(l[i], map);
				return l;
			}
			// Any other value, such as an instance of a nested serializable class, is kept as the
			// same object. The copy therefore shares it, and references to tree objects inside it
			// still point at the originals, while Unity's Instantiate gives the copy its own
			// instance with those references remapped.
			return v;
		}
	}
}
