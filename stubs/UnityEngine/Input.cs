// Stand-in for Unity's engine (UnityEngine): Input, fed by the host (Host.Press, KeyDown, KeyUp, Mouse, touchCount).
namespace UnityEngine {

	public static class Input {
		public static bool GetKeyDown (KeyCode key) { return Host.down.Contains(key); }
		public static bool GetKey (KeyCode key) { return Host.Key(key); }
		public static bool anyKeyDown { get { return Host.down.Count > 0 || Host.mouseDown; } }
		public static int touchCount { get { return Host.touchCount; } }
		/// <summary>
		/// Only button 0 is tracked, so buttons 1 and 2 always read false here, unlike Unity.
		/// </summary>
		public static bool GetMouseButtonDown (int button) { return button == 0 && Host.mouseDown; }
		public static bool GetMouseButton (int button) { return button == 0 && (Host.mouseHeld || Host.mouseDown); }
		public static Vector3 mousePosition { get { return Host.mousePosition; } }
	}

	public enum KeyCode {
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9, KeypadEnter = 271,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Mouse0 = 323, Mouse1, Mouse2,
		JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5,
		JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9, JoystickButton10, JoystickButton11
	}
}
