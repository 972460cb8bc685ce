// Stand-in for Unity's engine (UnityEngine): renderers, materials, meshes, lights, cameras, audio and
// particles as plain data. Nothing is drawn and nothing sounds.
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering {
	public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}

namespace UnityEngine {
	public class Shader : Object {
		/// <summary>
		/// Any name gives a new shader here, while Unity's Shader.Find returns null when no shader
		/// of that name exists.
		/// </summary>
		public static Shader Find (string name) { return new Shader { name = name }; }
	}

	public class Material : Object {
		public Shader shader;
		public Color color = Color.white;
		Dictionary<string, float> floats = new Dictionary<string, float>();

		public Material (Shader shader) {
			this.shader = shader;
			name = shader != null ? shader.name : "";
		}

		public Material (Material source) {
			shader = source.shader;
			color = source.color;
			name = source.name;
			floats = new Dictionary<string, float>(source.floats);
		}

		public void SetFloat (string name, float value) { floats[name] = value; }
		public float GetFloat (string name) { return floats.TryGetValue(name, out float v) ? v : 0; }
	}

	public class Renderer : Component {
		public bool enabled = true;
		public Material sharedMaterial;
		public ShadowCastingMode shadowCastingMode = ShadowCastingMode.On;
		public bool receiveShadows = true;
		public int sortingOrder;
		Material own;

		// the first read makes this renderer's own copy of the shared material
		public Material material {
			get {
				if (own == null && sharedMaterial != null) sharedMaterial = own = new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" };
				return own;
			}
			set { sharedMaterial = own = value; }
		}

		internal override void AfterClone () { own = null; }
	}

	public class SpriteRenderer : Renderer {
		public Sprite sprite;
	}

	public class Sprite : Object {
	}

	public class MeshFilter : Component {
		public Mesh sharedMesh;
		Mesh own;

		// the first read makes this object's own copy of the shared mesh
		public Mesh mesh {
			get {
				if (own == null) sharedMesh = own = sharedMesh != null ? sharedMesh.Copy() : new Mesh();
				return own;
			}
			set { sharedMesh = own = value; }
		}

		internal override void AfterClone () { own = null; }
	}

	public class Mesh : Object {
		Vector3[] verts = new Vector3[0];
		Color32[] cols = new Color32[0];
		public Bounds bounds;

		// arrays go in and out as copies, as in Unity; new vertices recompute the bounds
		public Vector3[] vertices {
			get { return (Vector3[])verts.Clone(); }
			set {
				verts = (Vector3[])value.Clone();
				RecalculateBounds();
			}
		}

		public Color32[] colors32 {
			get { return (Color32[])cols.Clone(); }
			set { cols = (Color32[])value.Clone(); }
		}

		public void SetColors (List<Color32> inColors) { cols = inColors.ToArray(); }

		public void RecalculateBounds () {
			bounds = verts.Length > 0 ? new Bounds(verts[0], Vector3.zero) : new Bounds();
			foreach (Vector3 v in verts) bounds.Encapsulate(v);
		}

		internal Mesh Copy () {
			return new Mesh { name = name + " Instance", verts = verts, cols = cols, bounds = bounds };
		}
	}

	public class Light : Behaviour {
		public float intensity = 1;
		public Color color = Color.white;
		public float range = 10;
	}

	public class Camera : Behaviour {
		public float fieldOfView = 60;

		// the first enabled camera tagged "MainCamera"
		public static Camera main {
			get {
				foreach (Camera c in Object.FindObjectsOfType<Camera>())
					if (c.enabled && c.gameObject.tag == "MainCamera") return c;
				return null;
			}
		}
	}

	public class AudioClip : Object {
		public float length;
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1;
		float endTime = -1;

		// playing lasts the clip's length in real time
		public void Play () {
			endTime = clip != null ? Time.realtimeSinceStartup + clip.length : -1;
		}

		public bool isPlaying { get { return Time.realtimeSinceStartup <= endTime; } }
	}

	public class AudioListener : Behaviour {
		public static float volume = 1;
	}

	public static class RenderSettings {
		public static Color ambientSkyColor = new Color(0.212f, 0.227f, 0.259f, 1);
		public static float ambientIntensity = 1;
	}

	public class ParticleSystem : Component {
		bool playing;
		/// <summary>
		/// This stays true until Stop is called, while in Unity a system that does not loop stops
		/// playing by itself once its duration has passed and its particles are gone.
		/// </summary>
		public bool isPlaying { get { return playing; } }
		public void Play () { playing = true; }
		public void Stop () { playing = false; }
	}
}
