// Stand-in for Easy WiFi Controller (EasyWiFi.Core, small working replacement): finding a player's phone controls.
using UnityEngine;

namespace EasyWiFi.Core {
	public static class EasyWiFiUtilities {
		// Fills the array with the controls of that name that a phone for that player has had, and count with
		// their number. A phone that left stays listed with logicalPlayerNumber PLAYERNUMBER_DISCONNECTED,
		// which is what the scripts test.
		public static void checkForClient<T> (string controlName, int player, ref T[] controls, ref int count) where T : BaseControllerType {
			count = 0;
			foreach (BaseControllerType c in Phones.controls) {
				if (c is T && c.controlName == controlName && c.player == player && count < controls.Length) controls[count++] = (T)c;
			}
			for (int i = count; i < controls.Length; i++) controls[i] = null;
		}

		// horizontal and vertical put on the chosen axes
		public static Vector3 getControllerVector3 (float horizontal, float vertical, EasyWiFiConstants.AXIS horizontalAxis, EasyWiFiConstants.AXIS verticalAxis) {
			Vector3 v = Vector3.zero;
			Add (ref v, horizontalAxis, horizontal);
			Add (ref v, verticalAxis, vertical);
			return v;
		}

		static void Add (ref Vector3 v, EasyWiFiConstants.AXIS axis, float value) {
			if (axis == EasyWiFiConstants.AXIS.XAxis) v.x += value;
			else if (axis == EasyWiFiConstants.AXIS.YAxis) v.y += value;
			else v.z += value;
		}
	}
}
