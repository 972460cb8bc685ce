// Stand-in for Easy WiFi Controller (EasyWiFi.Core, small working replacement): the constants the scripts use.
namespace EasyWiFi.Core {
	public static class EasyWiFiConstants {
		public const int MAX_CONTROLLERS = 8;
		public const int PLAYERNUMBER_DISCONNECTED = -1;

		// Player numbers count from 0 (Player1 is 0)
		public enum PLAYER_NUMBER { Player1, Player2, Player3, Player4, Player5, Player6, Player7, Player8 }
		public enum AXIS { XAxis, YAxis, ZAxis }
		// Only stored by the scripts
		public enum ACTION_TYPE { Position, Rotation }
	}
}
