// Stand-in for Unity's engine (UnityEngine): Application, SystemInfo, Screen, Time, Debug, PlayerPrefs, Random, attributes.
using System;

namespace UnityEngine {

	public enum RuntimePlatform {
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
		LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17, WSAPlayerX86 = 18, WSAPlayerX64 = 19, WSAPlayerARM = 20,
		PS4 = 25, XboxOne = 27, tvOS = 31, Switch = 32
	}

	public static class Application {
		public static RuntimePlatform platform {
			get {
				RuntimePlatform p;
				// The platform comes from the UNITY_PLATFORM environment variable and is
				// WindowsPlayer when that is unset or unparsable; Unity reports the platform it
				// actually runs on.
				return Enum.TryParse(Environment.GetEnvironmentVariable("UNITY_PLATFORM"), out p) ? p : RuntimePlatform.WindowsPlayer;
			}
		}
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		/// <summary>
		/// Only a stored value here: Host.Frame advances a fixed step whatever it holds, while
		/// Unity paces frames by it.
		/// </summary>
		public static int targetFrameRate = -1;
		public static int loadedLevel { get { return Host.loadedLevel; } }

		// the scene comes in at the first frame where allowSceneActivation is true
		public static AsyncOperation LoadLevelAsync (int index) {
			// progress starts at 0.9 instead of climbing there as Unity's does, and the scene only
			// comes in at the next Host.Frame.
			AsyncOperation op = new AsyncOperation { scene = index, progress = 0.9f };
			Host.pendingLoad = op;
			return op;
		}
	}

	public class AsyncOperation : YieldInstruction {
		internal int scene;
		public bool allowSceneActivation = true;
		public int priority;
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
	}

	public static class SystemInfo {
		public static string deviceModel { get { return Environment.GetEnvironmentVariable("UNITY_DEVICE_MODEL") ?? "PC"; } }
	}

	public static class Screen {
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	public static class Time {
		public static float time { get { return (float)Host.time; } }
		public static float deltaTime { get { return Host.inFixed ? fixedDeltaTime : (float)Host.deltaTime; } }
		public static float fixedDeltaTime { get { return (float)Host.step; } }
		public static float realtimeSinceStartup { get { return (float)Host.realtime; } }
		public static float timeScale { get { return Host.timeScale; } set { Host.timeScale = value; } }
	}

	public static class Debug {
		public static void Log (object message) { Console.Out.WriteLine(message); }
		public static void LogError (object message) { Console.Out.WriteLine(message); }
	}

	public static class PlayerPrefs {
		static T Get<T> (string key, T d) { object v; return Host.prefs.TryGetValue(key, out v) && v is T ? (T)v : d; }
		public static int GetInt (string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static float GetFloat (string key, float defaultValue = 0) { return Get(key, defaultValue); }
		public static string GetString (string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static void SetInt (string key, int value) { Host.prefs[key] = value; }
		public static void SetFloat (string key, float value) { Host.prefs[key] = value; }
		public static void SetString (string key, string value) { Host.prefs[key] = value; }
		public static bool HasKey (string key) { return Host.prefs.ContainsKey(key); }
	}

	public static class Random {
		// the top is excluded
		public static int Range (int min, int max) { return max <= min ? min : Host.random.Next(min, max); }
		// the top is included
		public static float Range (float min, float max) { return min + (max - min) * (Host.random.Next(0x1000001) / (float)0x1000000); }
	}

	[Flags]
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public class HideInInspector : Attribute { }
	public class SerializeField : Attribute { }
	public class ExecuteInEditMode : Attribute { }
	public class AddComponentMenu : Attribute { public AddComponentMenu (string menuName) { } }
}

namespace UnityEngine.SceneManagement { }
namespace UnityEngine.Networking { }
