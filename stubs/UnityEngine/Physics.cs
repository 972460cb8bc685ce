// Stand-in for Unity's engine (UnityEngine): plain physics. Bodies move by their velocity each fixed
// step; sphere and capsule colliders that overlap get trigger or collision messages; raycasts.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	public class Rigidbody : Component {
		public bool isKinematic;
		public Vector3 velocity;
		public Vector3 angularVelocity;

		// ForceMode.Force on a mass of 1: the force acts over one fixed step
		public void AddForce (Vector3 force) {
			if (!isKinematic) velocity += force * Time.fixedDeltaTime;
		}

		public void Sleep () {
			velocity = Vector3.zero;
			angularVelocity = Vector3.zero;
		}
	}

	public class Collider : Component {
		public bool enabled = true;
		public bool isTrigger;

		// the rigidbody on this object or the nearest parent
		public Rigidbody attachedRigidbody {
			get {
				for (Transform t = transform; t != null; t = t.parent) {
					Rigidbody r = t.GetComponent<Rigidbody>();
					if (r != null) return r;
				}
				return null;
			}
		}

		// the shape in world space: a segment a-b swept by radius r
		internal virtual void Shape (out Vector3 a, out Vector3 b, out float r) {
			a = b = transform.position;
			r = 0;
		}
	}

	public class SphereCollider : Collider {
		public Vector3 center;
		public float radius = 0.5f;

		internal override void Shape (out Vector3 a, out Vector3 b, out float r) {
			Vector3 s = transform.lossyScale;
			a = b = transform.TransformPoint(center);
			r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
		}
	}

	public class CapsuleCollider : Collider {
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2;
		public int direction = 1;	// 0 x, 1 y, 2 z

		internal override void Shape (out Vector3 a, out Vector3 b, out float r) {
			Vector3 s = transform.lossyScale;
			float x = Mathf.Abs(s.x), y = Mathf.Abs(s.y), z = Mathf.Abs(s.z);
			Vector3 axis = direction == 0 ? Vector3.right : direction == 1 ? Vector3.up : Vector3.forward;
			float along = direction == 0 ? x : direction == 1 ? y : z;
			r = radius * (direction == 0 ? Mathf.Max(y, z) : direction == 1 ? Mathf.Max(x, z) : Mathf.Max(x, y));
			Vector3 c = transform.TransformPoint(center), w = transform.rotation * axis * Mathf.Max(0, height * along / 2 - r);
			a = c - w;
			b = c + w;
		}
	}

	public struct ContactPoint {
		public Vector3 point;
		public Vector3 normal;
	}

	public class Collision {
		public Collider collider;
		public ContactPoint[] contacts;
		public Vector3 relativeVelocity;
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public struct RaycastHit {
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;
	}

	public struct LayerMask {
		public static int NameToLayer (string layerName) { return System.Array.IndexOf(Host.layerNames, layerName); }
	}

	public static class Physics {
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);

		// colliders compared by reference (a destroyed object == null in Unity's rule)
		class PairComparer : IEqualityComparer<(Collider, Collider)> {
			public bool Equals ((Collider, Collider) p, (Collider, Collider) q) { return (object)p.Item1 == q.Item1 && (object)p.Item2 == q.Item2; }
			public int GetHashCode ((Collider, Collider) p) { return RuntimeHelpers.GetHashCode(p.Item1) * 31 + RuntimeHelpers.GetHashCode(p.Item2); }
		}
		static readonly PairComparer pairs = new PairComparer();
		static HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>(pairs);
		static Dictionary<(Collider, Collider), bool> touching = new Dictionary<(Collider, Collider), bool>(pairs);	// value: trigger pair

		public static void IgnoreCollision (Collider a, Collider b, bool ignore = true) {
			if (ignore) {
				ignored.Add((a, b));
				ignored.Add((b, a));
			} else {
				ignored.Remove((a, b));
				ignored.Remove((b, a));
			}
		}

		// host side: forget contacts, ignored pairs and the stored settings (also audio and render settings)
		internal static void Reset () {
			ignored.Clear();
			touching.Clear();
			gravity = new Vector3(0, -9.81f, 0);
			AudioListener.volume = 1;
			RenderSettings.ambientSkyColor = new Color(0.212f, 0.227f, 0.259f, 1);
			RenderSettings.ambientIntensity = 1;
		}

		// one fixed step: move the bodies, then send Enter/Stay/Exit for the pairs that touch
		internal static void Step () {
			foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
				if (!body.isKinematic) body.transform.position += body.velocity * Time.fixedDeltaTime;

			List<Collider> live = new List<Collider>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
				if (c.enabled) live.Add(c);
			var now = new Dictionary<(Collider, Collider), bool>(pairs);
			var messages = new List<(Collider, string, object)>();
			for (int i = 0; i < live.Count; i++) {
				for (int j = i + 1; j < live.Count; j++) {
					Collider a = live[i], b = live[j];
					if (a.gameObject == b.gameObject || ignored.Contains((a, b))) continue;
					Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
					// as in Unity: a pair needs a body, two colliders of one body never touch, collisions need a moving body
					if (ra == null && rb == null || (object)ra == rb) continue;
					bool trigger = a.isTrigger || b.isTrigger;
					if (!trigger && (ra == null || ra.isKinematic) && (rb == null || rb.isKinematic)) continue;
					a.Shape(out Vector3 a1, out Vector3 a2, out float r1);
					b.Shape(out Vector3 b1, out Vector3 b2, out float r2);
					if (SegSeg(a1, a2, b1, b2, out float s, out Vector3 ca, out Vector3 cb) > (r1 + r2) * (r1 + r2)) continue;
					var key = touching.ContainsKey((b, a)) ? (b, a) : (a, b);
					now[key] = trigger;
					string phase = touching.ContainsKey(key) ? "Stay" : "Enter";
					if (trigger) {
						messages.Add((a, "OnTrigger" + phase, b));
						messages.Add((b, "OnTrigger" + phase, a));
					} else {
						// the normal points from the other collider to the receiver; the point lies between the surfaces
						Vector3 n = ca == cb ? Vector3.up : (ca - cb).normalized;
						Vector3 point = ((ca - n * r1) + (cb + n * r2)) * 0.5f;
						messages.Add((a, "OnCollision" + phase, Hit(a, b, point, n)));
						messages.Add((b, "OnCollision" + phase, Hit(b, a, point, -n)));
					}
				}
			}
			HashSet<Collider> alive = new HashSet<Collider>(live, ReferenceEqualityComparer.Instance);
			foreach (var p in touching) {
				if (now.ContainsKey(p.Key)) continue;
				(Collider a, Collider b) = p.Key;
				if (alive.Contains(a)) messages.Add((a, p.Value ? "OnTriggerExit" : "OnCollisionExit", p.Value ? b : (object)Hit(a, b, Vector3.zero, Vector3.zero)));
				if (alive.Contains(b)) messages.Add((b, p.Value ? "OnTriggerExit" : "OnCollisionExit", p.Value ? a : (object)Hit(b, a, Vector3.zero, Vector3.zero)));
			}
			touching = now;
			foreach ((Collider c, string name, object arg) in messages)
				if (c != null) c.gameObject.SendMessage(name, arg, SendMessageOptions.DontRequireReceiver);
		}

		static Collision Hit (Collider self, Collider other, Vector3 point, Vector3 normal) {
			Rigidbody rs = self.attachedRigidbody, ro = other.attachedRigidbody;
			return new Collision {
				collider = other,
				contacts = new[] { new ContactPoint { point = point, normal = normal } },
				relativeVelocity = (ro != null ? ro.velocity : Vector3.zero) - (rs != null ? rs.velocity : Vector3.zero)
			};
		}

		public static bool Raycast (Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) {
			hitInfo = new RaycastHit();
			bool found = false;
			Vector3 o = ray.origin, d = ray.direction.normalized, end = o + d * maxDistance;
			foreach (Collider c in Object.FindObjectsOfType<Collider>()) {
				if (!c.enabled || ((layerMask >> c.gameObject.layer) & 1) == 0) continue;
				c.Shape(out Vector3 a, out Vector3 b, out float r);
				// a ray starting inside a collider does not hit it, as in Unity
				if (SegSeg(o, end, a, b, out float s, out _, out _) > r * r || SegSeg(o, o, a, b, out _, out _, out _) <= r * r) continue;
				// the distance to the shape shrinks along the ray up to the nearest approach: bisect for the entry
				float lo = 0, hi = s * maxDistance;
				for (int k = 0; k < 40; k++) {
					float mid = (lo + hi) / 2;
					if (SegSeg(o + d * mid, o + d * mid, a, b, out _, out _, out _) > r * r) lo = mid; else hi = mid;
				}
				if (found && hi >= hitInfo.distance) continue;
				Vector3 p = o + d * hi;
				SegSeg(p, p, a, b, out _, out _, out Vector3 q);
				hitInfo = new RaycastHit { point = p, normal = (p - q).normalized, distance = hi, collider = c };
				found = true;
			}
			return found;
		}

		// closest points c1, c2 of segments p1-q1 and p2-q2 (s: parameter on the first); returns the squared distance
		static float SegSeg (Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2, out float s, out Vector3 c1, out Vector3 c2) {
			Vector3 d1 = q1 - p1, d2 = q2 - p2, r = p1 - p2;
			float a = Vector3.Dot(d1, d1), e = Vector3.Dot(d2, d2), f = Vector3.Dot(d2, r), t;
			if (a < 1e-9f && e < 1e-9f) {
				s = t = 0;
			} else if (a < 1e-9f) {
				s = 0;
				t = Mathf.Clamp01(f / e);
			} else {
				float c = Vector3.Dot(d1, r);
				if (e < 1e-9f) {
					t = 0;
					s = Mathf.Clamp01(-c / a);
				} else {
					float b = Vector3.Dot(d1, d2), denom = a * e - b * b;
					s = denom > 1e-9f ? Mathf.Clamp01((b * f - c * e) / denom) : 0;
					t = (b * s + f) / e;
					if (t < 0) {
						t = 0;
						s = Mathf.Clamp01(-c / a);
					} else if (t > 1) {
						t = 1;
						s = Mathf.Clamp01((b - c) / a);
					}
				}
			}
			c1 = p1 + d1 * s;
			c2 = p2 + d2 * t;
			return (c1 - c2).sqrMagnitude;
		}
	}
}
