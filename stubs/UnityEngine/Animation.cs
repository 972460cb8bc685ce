// Stand-in for Unity's engine (UnityEngine): legacy Animation with named states, clips that play once
// or loop and send their AnimationEvents by SendMessage; Animator as a current state name. No poses.
using System.Collections.Generic;

namespace UnityEngine {
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, ClampForever = 8 }

	public class AnimationEvent {
		public float time;
		public string functionName;
		public string stringParameter;
	}

	public class AnimationClip : Object {
		public float length = 1;
		public WrapMode wrapMode;
		internal List<AnimationEvent> events = new List<AnimationEvent>();

		// kept in time order
		public void AddEvent (AnimationEvent evt) {
			int i = events.FindLastIndex(e => e.time <= evt.time);
			events.Insert(i + 1, evt);
		}
	}

	public class AnimationState {
		public string name;
		public AnimationClip clip;
		public float speed = 1;
		public float time;
		public bool enabled;
		public WrapMode wrapMode;
		internal bool fresh;	// just started: an event at its start time fires too
		public float length { get { return clip != null ? clip.length : 0; } }
		public float normalizedTime { get { return length > 0 ? time / length : 0; } }
		internal AnimationState Copy () { return (AnimationState)MemberwiseClone(); }
	}

	public class Animation : Behaviour {
		public AnimationClip clip;	// the default clip
		public bool playAutomatically = true;
		List<AnimationState> states = new List<AnimationState>();

		public AnimationState this[string name] { get { return states.Find(s => s.name == name); } }

		public void AddClip (AnimationClip clip, string newName) {
			states.RemoveAll(s => s.name == newName);
			states.Add(new AnimationState { name = newName, clip = clip, wrapMode = clip.wrapMode });
		}

		public bool Play () {
			if (clip == null) return false;
			if (states.Find(s => s.clip == clip) == null) AddClip(clip, clip.name);
			return Play(states.Find(s => s.clip == clip).name);
		}

		// stops the other states; a state already playing goes on from where it is
		public bool Play (string animation) {
			AnimationState state = this[animation];
			if (state == null) return false;
			foreach (AnimationState s in states) if (s != state) Halt(s);
			if (!state.enabled) state.enabled = state.fresh = true;
			return true;
		}

		public void Stop () {
			foreach (AnimationState s in states) Halt(s);
		}

		public bool IsPlaying (string name) {
			AnimationState s = this[name];
			return s != null && s.enabled;
		}

		public bool isPlaying { get { return states.Exists(s => s.enabled); } }

		static void Halt (AnimationState s) {
			s.enabled = false;
			s.time = 0;
		}

		void OnEnable () {
			if (playAutomatically) Play();
		}

		internal override void AfterClone () {
			states = states.ConvertAll(s => s.Copy());
		}

		// host side, once a frame: advance every enabled Animation on an active object
		internal static void Step (float dt) {
			foreach (Animation a in Object.FindObjectsOfType<Animation>()) {
				if (!a.enabled) continue;
				foreach (AnimationState s in a.states.ToArray())
					if (s.enabled) a.Advance(s, dt * s.speed);
			}
		}

		void Advance (AnimationState s, float delta) {
			float from = s.time, to = from + delta, len = s.length;
			WrapMode mode = s.wrapMode;	// Default plays once
			s.time = to;
			if (delta > 0 && s.clip != null) {
				// events whose time is passed, in every loop that is passed
				bool loop = mode == WrapMode.Loop && len > 0;
				for (int k = loop ? (int)(from / len) : 0, last = loop ? (int)((to + 1e-4f) / len) : 0; k <= last; k++) {
					foreach (AnimationEvent e in s.clip.events.ToArray()) {
						float t = k * len + e.time;
						// (from, to] with a small slack for float sums of frame times
						if ((s.fresh ? t >= from : t > from + 1e-4f) && t <= to + 1e-4f && s.enabled)
							gameObject.SendMessage(e.functionName, e.stringParameter, SendMessageOptions.DontRequireReceiver);
					}
				}
				s.fresh = false;
			}
			if (!s.enabled || s.time < len - 1e-4f) return;
			if (mode == WrapMode.Loop) s.time = len > 0 ? s.time % len : 0;
			else if (mode == WrapMode.ClampForever) s.time = len;
			else Halt(s);
		}
	}

	public struct AnimatorStateInfo {
		internal string state;
		public bool IsName (string name) { return state == name; }
	}

	public class Animator : Behaviour {
		string state;

		public void Play (string stateName) {
			state = stateName;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo (int layerIndex) {
			return new AnimatorStateInfo { state = state };
		}
	}
}
