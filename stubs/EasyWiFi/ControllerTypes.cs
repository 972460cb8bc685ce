// Stand-in for Easy WiFi Controller (EasyWiFi.Core, small working replacement): the data of one phone control
// (button, joystick, string backchannel) and the two server-side interfaces.
namespace EasyWiFi.Core {
	public class BaseControllerType {
		public string serverKey;            // the phone it belongs to
		public int logicalPlayerNumber;     // PLAYERNUMBER_DISCONNECTED while its phone is away
		internal string controlName;
		internal int player;
	}

	public class ButtonControllerType : BaseControllerType {
		public bool BUTTON_STATE_IS_PRESSED;
	}

	public class JoystickControllerType : BaseControllerType {
		public float JOYSTICK_HORIZONTAL;
		public float JOYSTICK_VERTICAL;
	}

	// Written by the server, read by the phone
	public class StringBackchannelType : BaseControllerType {
		public string STRING_VALUE;
	}

	public interface IServerController {
		void mapDataStructureToAction (int index);
		void checkForNewConnections (bool isConnect, int playerNumber);
	}

	public interface IServerBackchannel {
		void mapPropertyToDataStream (int index);
		void checkForNewConnections (bool isConnect, int playerNumber);
	}
}
