// Stand-in for Unity's engine (UnityEngine): Component, Behaviour, MonoBehaviour and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {

	public class Component : Object {
		internal GameObject gameObject_;
		internal bool awoken, started, enabledState;   // Awake done, Start done, OnEnable done (and no OnDisable since)

		public GameObject gameObject { get { return gameObject_; } }
		public Transform transform { get { return gameObject_.transform; } }
		public override string name { get { return gameObject_.name; } set { gameObject_.name = value; } }
		public string tag { get { return gameObject_.tag; } set { gameObject_.tag = value; } }

		// Instantiate calls this on each copied component, so that inner collections can be deep-copied
		internal virtual void AfterClone () { }

		/// <summary>
		/// MemberwiseClone copies every field, private ones too, and leaves arrays and lists shared
		/// with the source unless AfterClone replaces them; Unity's Instantiate copies serialized
		/// fields and gives the copy its own arrays and lists.
		/// </summary>
		internal Component CloneFor (GameObject go) {
			Component c = (Component)MemberwiseClone();
			c.gameObject_ = go;
			c.awoken = c.started = c.enabledState = false;
			c.ResetCopy();
			return c;
		}
		internal virtual void ResetCopy () { }

		public T GetComponent<T> () { return gameObject_.GetComponent<T>(); }
		public T[] GetComponents<T> () { return gameObject_.GetComponents<T>(); }
		public T GetComponentInChildren<T> () { return gameObject_.GetComponentInChildren<T>(false); }

	}

	public class Behaviour : Component {
		bool enabled_ = true;
		public bool enabled {
			get { return enabled_; }
			set {
				if (value == enabled_) return;
				enabled_ = value;
				Host.EnabledChanged(this);
			}
		}
	}

	public class MonoBehaviour : Behaviour {
		public void Invoke (string methodName, float time) { Host.AddInvoke(this, methodName, time); }
		public void CancelInvoke () { Host.CancelInvoke(this, null); }
		public void CancelInvoke (string methodName) { Host.CancelInvoke(this, methodName); }

		public Coroutine StartCoroutine (IEnumerator routine) { return Host.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine (string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine (string methodName, object value) {
			IEnumerator r = Host.CallWith(this, methodName, value) as IEnumerator;
			return r == null ? null : Host.StartCoroutine(this, r, methodName);
		}
		public void StopCoroutine (string methodName) { Host.StopCoroutines(this, methodName); }
		public void StopAllCoroutines () { Host.StopCoroutines(this, null); }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction {
		internal float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string name;
		internal bool done;
		internal int frame;          // resumes only in a later frame
		internal double until;       // and not before this time
		internal Coroutine waitFor;  // and not before this one ends
	}
}
