// Stand-in for Easy WiFi Controller's phone side (not part of the library's server API): the phones are devices,
// so this small in-process client connects a phone for a player, presses its buttons, moves its joystick and
// reads what the server sends back. Player numbers count from 0 (EasyWiFiConstants.PLAYER_NUMBER).
using System;
using System.Collections.Generic;

namespace EasyWiFi.Core {
	public static class Phones {
		// The phone's controls, named as the server scripts look them up
		const string Joystick = "Joystick1";
		static readonly string[] Buttons = { "shootBtn", "sprintBtn", "passBtn", "pauseBtn" };
		const string Backchannel = "jId";

		internal static List<BaseControllerType> controls = new List<BaseControllerType> ();

		// A phone for the player connects (again: its controls come back released) and the event is raised
		public static void Connect (int player) {
			if (!controls.Exists (c => c.player == player)) {
				Add (new JoystickControllerType (), Joystick, player);
				foreach (string b in Buttons) Add (new ButtonControllerType (), b, player);
				Add (new StringBackchannelType (), Backchannel, player);
			}
			foreach (BaseControllerType c in controls) {
				if (c.player != player) continue;
				c.logicalPlayerNumber = player;
				if (c is ButtonControllerType) ((ButtonControllerType)c).BUTTON_STATE_IS_PRESSED = false;
				if (c is JoystickControllerType) { ((JoystickControllerType)c).JOYSTICK_HORIZONTAL = 0; ((JoystickControllerType)c).JOYSTICK_VERTICAL = 0; }
			}
			EasyWiFiController.lastConnectedPlayerNumber = player;
			EasyWiFiController.RaiseConnectionsChanged (true, player);
		}

		// The player's phone leaves: its controls read as disconnected, and the event is raised
		public static void Disconnect (int player) {
			foreach (BaseControllerType c in controls) {
				if (c.player == player) c.logicalPlayerNumber = EasyWiFiConstants.PLAYERNUMBER_DISCONNECTED;
			}
			EasyWiFiController.RaiseConnectionsChanged (false, player);
		}

		public static void SetButton (int player, string control, bool pressed) {
			Find<ButtonControllerType> (player, control).BUTTON_STATE_IS_PRESSED = pressed;
		}

		public static void SetJoystick (int player, float horizontal, float vertical) {
			JoystickControllerType j = Find<JoystickControllerType> (player, Joystick);
			j.JOYSTICK_HORIZONTAL = horizontal;
			j.JOYSTICK_VERTICAL = vertical;
		}

		// What the server-side backchannel last sent to the phone (null before anything was sent)
		public static string GetBackchannel (int player, string control) {
			return Find<StringBackchannelType> (player, control).STRING_VALUE;
		}

		// Forgets every phone, the connection event's listeners and the last connected player (for the host's reset)
		public static void Reset () {
			controls.Clear ();
			EasyWiFiController.Reset ();
		}

		static void Add (BaseControllerType c, string name, int player) {
			c.controlName = name;
			c.player = player;
			c.serverKey = "phone" + player;
			controls.Add (c);
		}

		static T Find<T> (int player, string control) where T : BaseControllerType {
			T found = controls.Find (c => c.player == player && c.controlName == control && c.logicalPlayerNumber == player) as T;
			if (found == null) throw new ArgumentException ("no connected phone control " + control + " for player " + player);
			return found;
		}
	}
}
