// Stand-in for Photon PUN (plain stand-in, offline room with only this client): Photon.MonoBehaviour.
namespace Photon {
	public class MonoBehaviour : UnityEngine.MonoBehaviour {
		PhotonView _photonView;

		// The PhotonView on this GameObject
		public PhotonView photonView {
			get {
				if (_photonView == null) _photonView = GetComponent<PhotonView> ();
				return _photonView;
			}
		}
	}
}
