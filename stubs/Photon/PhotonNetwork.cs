// Stand-in for Photon PUN (plain stand-in, offline room with only this client): PhotonNetwork.
public static class PhotonNetwork {
	// Never connected to a game server
	public static bool connected { get { return false; } }

	// Nothing is buffered offline
	public static void RemoveRPCs (PhotonView view) {
	}
}
