// Stand-in for Easy WiFi Controller (EasyWiFi.Core, small working replacement): the connection event and
// the last connected player. Phones connect through EasyWiFi.Core.Phones.
namespace EasyWiFi.Core {
	public delegate void ConnectionsChangedHandler (bool isConnect, int playerNumber);

	public static class EasyWiFiController {
		public static event ConnectionsChangedHandler On_ConnectionsChanged;
		public static int lastConnectedPlayerNumber = -1;

		internal static void RaiseConnectionsChanged (bool isConnect, int playerNumber) {
			if (On_ConnectionsChanged != null) On_ConnectionsChanged (isConnect, playerNumber);
		}

		internal static void Reset () {
			On_ConnectionsChanged = null;
			lastConnectedPlayerNumber = -1;
		}
	}
}
