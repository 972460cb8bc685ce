// Stand-in for Photon PUN (plain stand-in, offline room with only this client): PhotonPlayer, PhotonTargets, PunRPC, PhotonMessageInfo.
using System;

public class PhotonPlayer {
	public int ID;

	public PhotonPlayer (int id) {
		ID = id;
	}
}

public enum PhotonTargets { All, Others, AllBuffered, OthersBuffered, AllViaServer }

// Marks a method that PhotonView.RPC may call
[AttributeUsage (AttributeTargets.Method)]
public class PunRPC : Attribute {
}

// Passed to RPC methods that take one; the callers read nothing from it
public struct PhotonMessageInfo {
}
