// Stand-in for Photon PUN (plain stand-in, offline room with only this client): PhotonView.
using System;
using System.Reflection;
using UnityEngine;

public class PhotonView : UnityEngine.MonoBehaviour {
	public int ownerId = 1;

	// The only client here owns every view
	public bool isMine { get { return true; } }

	// Nobody else to ask: this client already owns the view
	public void RequestOwnership () {
	}

	public void TransferOwnership (int newOwnerId) {
		ownerId = newOwnerId;
	}

	// All*: calls the [PunRPC] method on this object's MonoBehaviours here; Others*: nobody is there
	public void RPC (string methodName, PhotonTargets target, params object[] parameters) {
		if (target == PhotonTargets.Others || target == PhotonTargets.OthersBuffered) return;
		foreach (UnityEngine.MonoBehaviour mb in GetComponents<UnityEngine.MonoBehaviour> ()) {
			MethodInfo m = FindRPC (mb.GetType (), methodName);
			if (m == null) continue;
			object[] args = parameters;
			ParameterInfo[] ps = m.GetParameters ();
			if (ps.Length == parameters.Length + 1 && ps[ps.Length - 1].ParameterType == typeof (PhotonMessageInfo)) {
				args = new object[ps.Length];
				parameters.CopyTo (args, 0);
				args[ps.Length - 1] = new PhotonMessageInfo ();
			}
			m.Invoke (mb, args);
		}
	}

	static MethodInfo FindRPC (Type t, string name) {
		for (; t != null; t = t.BaseType) {
			foreach (MethodInfo m in t.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
				if (m.Name == name && m.IsDefined (typeof (PunRPC), false)) return m;
			}
		}
		return null;
	}
}
