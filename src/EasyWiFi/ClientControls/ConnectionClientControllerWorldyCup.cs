using UnityEngine;

namespace EasyWiFi.ClientControls
{
	/// <summary>
	/// The client side of the multiplayer menu: leaves the use-as-controller mode.
	/// </summary>
	public class ConnectionClientControllerWorldyCup : MonoBehaviour
	{
		public void ButtonClickHandlerBackButton () {
			Blackbox.isInuseAsJoypadMode = false;
			CoreGame.instance.TriggerGoBackToPreviousMenu ();
		}
	}
}
