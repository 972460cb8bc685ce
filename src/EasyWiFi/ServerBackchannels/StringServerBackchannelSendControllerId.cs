using UnityEngine;
using EasyWiFi.Core;

namespace EasyWiFi.ServerBackchannels {
	/// <summary>
	/// Every frame, sends each connected client the humanPlayerIndex of the touch controller
	/// assigned to this player.
	/// </summary>
	[AddComponentMenu("EasyWiFiController/Server/Backchannels/String Backchannel")]
	public class StringServerBackchannelSendControllerId : MonoBehaviour, IServerBackchannel {
		public EasyWiFiConstants.PLAYER_NUMBER player;
		public CoreGame coreGame;

		/// <summary>
		/// checkForClient finds client entries by this name, so it must match the name the client
		/// uses.
		/// </summary>
		string control = "jId"; // The name we will use to identify the input that will be passed to the client..

		int currentNumberControllers = 0;
		StringBackchannelType[] stringBackchannel = new StringBackchannelType[EasyWiFiConstants.MAX_CONTROLLERS];


		public string value; //string we wanna send

		void OnEnable() {
			// Connect up to the controller's connection changed event, to be informed
			// of when a controller has connected or disconnected..
			// Taken off first, so that enabling again does not add a second handler.
			EasyWiFiController.On_ConnectionsChanged -= checkForNewConnections;
			EasyWiFiController.On_ConnectionsChanged += checkForNewConnections;

			// If we are enabled after the controllers have already connected,
			// request that the EasyWiFiController re-initialize them..
			if(stringBackchannel[0] == null && EasyWiFiController.lastConnectedPlayerNumber >= 0) {			
				// Covers clients that connected before this component was enabled.
				EasyWiFiUtilities.checkForClient<StringBackchannelType>(control, (int)player, ref stringBackchannel, ref currentNumberControllers);
			}
		}

		/**
		 * Make sure not to receive callbacks if this script is destroyed...
		 */
		void OnDestroy() {
			EasyWiFiController.On_ConnectionsChanged -= checkForNewConnections;
		}

		void Update() {
			//iterate through all the clients and write to their stringbackchannel
			for (int i=0;i<currentNumberControllers;i++){
				if (stringBackchannel[i] != null &&
					stringBackchannel[i].serverKey != null &&
					stringBackchannel[i].logicalPlayerNumber != EasyWiFiConstants.PLAYERNUMBER_DISCONNECTED) {
					mapPropertyToDataStream(i);
				}
			}
		}

		public void setValue (string newValue){
			value = newValue;
		}
		
		public void mapPropertyToDataStream(int index){
            for (int i = 0; i <coreGame.tCKInputWifiTouchControllers.Count; i++)
            {
                // The first controller with the same player wins; if there is none, the previous
                // value is sent unchanged.
                if (coreGame.tCKInputWifiTouchControllers[i].player == player)
                {
                    value = coreGame.tCKInputWifiTouchControllers[i].humanPlayerIndex.ToString();
                    break;
                }
            }
			stringBackchannel[index].STRING_VALUE = value;
		}

		/** 
		 * Callback from the EasyWiFiController called when a controller has connected/disconnected...
		 */
		public void checkForNewConnections(bool isConnect, int playerNumber) {
			// Any connect or disconnect triggers a full recheck; the arguments are not used.
			EasyWiFiUtilities.checkForClient<StringBackchannelType>(control, (int)player, ref stringBackchannel, ref currentNumberControllers);
		}
	}
}
