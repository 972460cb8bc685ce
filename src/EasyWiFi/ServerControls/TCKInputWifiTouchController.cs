/*
 * Reads one joystick and four buttons (shoot, sprint, pass, pause) sent from Wi-Fi client
 * controllers and serves them to game code through GetAxis, GetButton, GetButtonDown and
 * GetButtonUp, in the shape of Unity's own input calls. OnEnable and every On_ConnectionsChanged
 * event ask EasyWiFiUtilities.checkForClient to fill the per-control slot arrays for the
 * configured player number. Each frame, Update copies the live state of each bound slot into
 * private fields. It keeps the previous value beside the current one so that press and release
 * edges can be told apart. The pause button also acts on its own, calling the in-game menu with a
 * one-second guard.
 */
using UnityEngine;
using EasyWiFi.Core;
using System;
using EasyWiFi.ServerControls;

namespace EasyWiFi.ServerControls
{
	/// <summary>
	/// Used in conjunction with a "Standard Wifi Touch Joypad with Buttons" client controller. Attach this to a player
	/// to get joypad+buttons input on the device. Several public variables are editable through the
	/// inpector.
	/// </summary>
	[AddComponentMenu("EasyWiFiController/Server/UserControls/Standard Joypad with buttons")]
	public class TCKInputWifiTouchController : MonoBehaviour, IServerController
	{

        #region Our Wiface for taking as input
        public Player myPlayer;
        public int humanPlayerIndex;
        public int indexInCoreGameList;
        public bool alreadyAssignedToAHumanPlayer;

        /// <summary>
        /// Public and so shown in the Inspector, but Update rewrites it every frame that has at
        /// least one joystick slot, so a value set by hand only lasts until then.
        /// </summary>
        public bool _isConnected;

        /// <summary>
        /// Raw, unscaled joystick values from the last bound slot the Update loop visited; GetAxis
        /// returns these, not the sensitivity-scaled ones.
        /// </summary>
        private float joystickHorizontalAxis;
        private float joystickVerticalAxis;

        public CoreGame coreGame;

        /// <summary>
        /// Button state as it was before the latest mapping call; paired with the current state
        /// below it gives the edge tests in GetButtonDown and GetButtonUp.
        /// </summary>
        private bool prevFrameWasSprintBtnDown;
        private bool prevFrameWasShootBtnDown;
        private bool prevFrameWasPassBtnDown;
        private bool prevFrameWasPauseBtnDown;

        /// <summary>
        /// Current pressed state of each button; these change only when Update maps a bound slot,
        /// so after a client drops the last read state stays in place.
        /// </summary>
        private bool sprintBtnDown;
        private bool shootBtnDown;
        private bool passBtnDown;
        private bool pauseBtnDown;
        #endregion
       
		/// <summary>
		/// Controller name which will display in the client servers list - if the Client Controller is of this name, this server will connect to the client.
		/// </summary>
		public	string					control	= "Joystick1";


		/// <summary>
		/// Cast to int and passed to every checkForClient call along with the control name.
		/// </summary>
		public EasyWiFiConstants.PLAYER_NUMBER player;
		/// <summary>
		/// Passed with joystickVertical to getControllerVector3 to choose which world axes the
		/// scaled joystick values go to; vertical defaults to YAxis, horizontal to the enum's zero
		/// value.
		/// </summary>
		public EasyWiFiConstants.AXIS joystickHorizontal;
        public EasyWiFiConstants.AXIS joystickVertical = EasyWiFiConstants.AXIS.YAxis;
        public EasyWiFiConstants.ACTION_TYPE action;

        /// <summary>
        /// Per-control slot counts that checkForClient fills by ref; the Update loop is bounded by
        /// currentNumberControllers, the joystick count, not by these.
        /// </summary>
        private int currentNumberControllersShoot;
        private bool lastValueShoot;

        private int currentNumberControllersSprint;
        private bool lastValueSprint;

        private int currentNumberControllersPass;
        private bool lastValuePass;

        private int currentNumberControllersPause;
        private bool lastValuePause;


		/// <summary>
		/// Client control names and the button controllers they map to.
		/// </summary>
		private string					controlNameShoot	= "shootBtn";
        /// <summary>
        /// One slot per possible controller, MAX_CONTROLLERS long; Update skips a null entry, and
        /// OnEnable tests slot 0 to decide whether a lookup is still needed.
        /// </summary>
        private ButtonControllerType[] buttonShoot = new ButtonControllerType[EasyWiFiConstants.MAX_CONTROLLERS];

		private string				controlNameSprint	= "sprintBtn";
		private ButtonControllerType[] buttonSprint = new ButtonControllerType[EasyWiFiConstants.MAX_CONTROLLERS];

		private string				controlNamePass	= "passBtn";
		private ButtonControllerType[] buttonPass= new ButtonControllerType[EasyWiFiConstants.MAX_CONTROLLERS];
        
		private string				controlNamePause	= "pauseBtn";
		private ButtonControllerType[] buttonPause= new ButtonControllerType[EasyWiFiConstants.MAX_CONTROLLERS];

		private int					currentNumberControllers;

		private Vector3				actionVector3;

        /// <summary>
        /// Realtime of the last pause press that was acted on; it starts at 0, so a press is
        /// accepted only after the first second of runtime.
        /// </summary>
        private float timeLastReactedToPauseButtonPress;

        /// <summary>
        /// Joystick controllers connected for this control.
        /// </summary>
        private JoystickControllerType[] joystick = new JoystickControllerType[EasyWiFiConstants.MAX_CONTROLLERS];

		/// <summary>
		/// sensitivity of joypad
		/// </summary>
		public	float	sensitivity	= 0.01f;

		/// <summary>
		/// Joystick values after scaling by sensitivity; they are only used to build actionVector3.
		/// </summary>
		private float horizontal;
		private float vertical;

        #region Mappings
        /// <summary>
        /// Read by all four query methods; when false they return 0 or false without looking at any
        /// axis or button state.
        /// </summary>
        public bool isConnected
        {
            get
            {
                return _isConnected;
            }
            set
            {
                _isConnected = value;
            }
        }

        /// <summary>
        /// inputDeviceName is not read. Only the exact string "Horizontal" selects the horizontal
        /// axis; any other name, including null, gets the vertical value, so GetAxis(x, "Vertical")
        /// and GetAxis(x, "Jump") both return joystickVerticalAxis.
        /// </summary>
        public float GetAxis(string inputDeviceName, string axis)
        {
            if (isConnected == false) return 0;

            if (axis == "Horizontal")
            {
                return joystickHorizontalAxis;
            }
            else
            {
                return joystickVerticalAxis;
            }
        }

        /// <summary>
        /// True when the last mapping saw the button go from up to down (previous false, current
        /// true); since the flags only move in Update, the answer holds until the next Update maps
        /// that button again. Names are matched against the client control names such as
        /// "shootBtn", and an unknown name returns false.
        /// </summary>
        public bool GetButtonDown(string buttonName)
        {
            if (isConnected == false) return false;

            if (buttonName == controlNameShoot)
            {
                if (prevFrameWasShootBtnDown == false && shootBtnDown == true)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else if (buttonName == controlNameSprint)
            {
                if (prevFrameWasSprintBtnDown == false && sprintBtnDown == true)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else if (buttonName == controlNamePause)
            {
                if (prevFrameWasPauseBtnDown == false && pauseBtnDown == true)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else if (buttonName == controlNamePass)
            {
                if (prevFrameWasPassBtnDown == false && passBtnDown == true)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Level test: true for as long as the last read state is pressed, with no edge check.
        /// </summary>
        public bool GetButton(string buttonName)
        {
            if (isConnected == false) return false;

            if (buttonName == controlNameShoot)
            {
                if (shootBtnDown == true)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else if (buttonName == controlNameSprint)
            {
                if (sprintBtnDown == true)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else if (buttonName == controlNamePause)
            {
                if (pauseBtnDown == true)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else if (buttonName == controlNamePass)
            {
                if (passBtnDown == true)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }



        /// <summary>
        /// Mirror of GetButtonDown: true when the state went from pressed to released.
        /// </summary>
        public bool GetButtonUp(string buttonName)
        {
            if (isConnected == false) return false;

            if (buttonName == controlNameShoot)
            {
                if (prevFrameWasShootBtnDown == true && shootBtnDown == false)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else if (buttonName == controlNameSprint)
            {
                if (prevFrameWasSprintBtnDown == true && sprintBtnDown == false)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else if (buttonName == controlNamePause)
            {
                if (prevFrameWasPauseBtnDown == true && pauseBtnDown == false)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else if (buttonName == controlNamePass)
            {
                if (prevFrameWasPassBtnDown == true && passBtnDown == false)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }
        #endregion

        /// <summary>
        /// hooks up events and other actions when controller is enabled
        /// </summary>
        void OnEnable()
		{
            // Taken off first, so that enabling again does not add a second handler.
            EasyWiFiController.On_ConnectionsChanged -= checkForNewConnections;
            EasyWiFiController.On_ConnectionsChanged += checkForNewConnections;

            // Each lookup runs only if slot 0 is still empty and lastConnectedPlayerNumber is
            // non-negative, so re-enabling a component that already holds its clients does not
            // look them up again; later changes arrive through checkForNewConnections.
            if (joystick[0] == null && EasyWiFiController.lastConnectedPlayerNumber >= 0) EasyWiFiUtilities.checkForClient(control, (int)player, ref joystick, ref currentNumberControllers);
			if (buttonShoot[0] == null && EasyWiFiController.lastConnectedPlayerNumber >= 0) EasyWiFiUtilities.checkForClient(controlNameShoot, (int)player, ref buttonShoot, ref currentNumberControllersShoot);
			if (buttonPass[0] == null && EasyWiFiController.lastConnectedPlayerNumber >= 0) EasyWiFiUtilities.checkForClient(controlNamePass, (int)player, ref buttonPass, ref currentNumberControllersPass);
			if (buttonSprint[0] == null && EasyWiFiController.lastConnectedPlayerNumber >= 0) EasyWiFiUtilities.checkForClient(controlNameSprint, (int)player, ref buttonSprint, ref currentNumberControllersSprint);
			if (buttonPause[0] == null && EasyWiFiController.lastConnectedPlayerNumber >= 0) EasyWiFiUtilities.checkForClient(controlNamePause, (int)player, ref buttonPause, ref currentNumberControllersPause);
        }
        
        /// <summary>
        /// The handler is removed only here and not on disable, so a disabled component stays
        /// subscribed and still refreshes its slots when connections change.
        /// </summary>
        void OnDestroy()
        {
            EasyWiFiController.On_ConnectionsChanged -= checkForNewConnections;
        }

		/// <summary>
		/// This is where player controls are mapped to an action. Here we map the joystick and button states
		/// of every connected controller to the values read through GetAxis and the GetButton methods.
		/// </summary>
		void Update()
		{
			// The loop runs over the joystick count and reads every button array at the same
			// index, so a button slot is visited only when its index is below the number of
			// joystick slots.
			for (int i = 0; i < currentNumberControllers; i++)
			{
				// isConnected is set on each pass, so with several controllers the last slot
				// decides; with no joystick slots the loop does not run and isConnected keeps its
				// old value.
				if (joystick[i] != null && joystick[i].serverKey != null && joystick[i].logicalPlayerNumber != EasyWiFiConstants.PLAYERNUMBER_DISCONNECTED)
				{
					mapDataStructureToActionForJoystick(i);
				    isConnected=true;             				
				}
                else
                {
                    isConnected = false;
                }

				// Each button is mapped only when its slot is filled, has a server key and is not
				// marked PLAYERNUMBER_DISCONNECTED.
				if(buttonShoot[i] != null && buttonShoot[i].serverKey != null && buttonShoot[i].logicalPlayerNumber != EasyWiFiConstants.PLAYERNUMBER_DISCONNECTED)
				{
					mapDataStructureToActionButtonShoot(i);
				}
				if(buttonSprint[i] != null && buttonSprint[i].serverKey != null && buttonSprint[i].logicalPlayerNumber != EasyWiFiConstants.PLAYERNUMBER_DISCONNECTED)
				{
					mapDataStructureToActionButtonSprint(i);
				}
				if(buttonPass[i] != null && buttonPass[i].serverKey != null && buttonPass[i].logicalPlayerNumber != EasyWiFiConstants.PLAYERNUMBER_DISCONNECTED)
				{
					mapDataStructureToActionButtonPass(i);
				}
				if(buttonPause[i] != null && buttonPause[i].serverKey != null && buttonPause[i].logicalPlayerNumber != EasyWiFiConstants.PLAYERNUMBER_DISCONNECTED)
				{
					mapDataStructureToActionButtonPause(i);
				}
			}
		}

		/// <summary>
		/// Maps the data structure to the editor inputs.
		/// </summary>
		/// <param name="i">The index.</param>
		public void mapDataStructureToAction(int i)
		{

		}

		/// <summary>
		/// Maps to button shoot.
		/// </summary>
		/// <param name="index">The index.</param>
		public void mapDataStructureToActionButtonShoot(int index)
		{
            // The old state must be shifted back before the new one is read; in the other order
            // previous would equal current and no edge would be seen. With two controllers both
            // calls run in one frame, so the previous state ends up holding controller 0's new
            // state.
            prevFrameWasShootBtnDown = shootBtnDown;
            shootBtnDown = buttonShoot[index].BUTTON_STATE_IS_PRESSED;
		}
        public void mapDataStructureToActionButtonPause(int index)
		{
            prevFrameWasPauseBtnDown = pauseBtnDown;
            pauseBtnDown=buttonPause[index].BUTTON_STATE_IS_PRESSED;


            // Acts only on a press edge and at least one second after the last accepted press;
            // realtimeSinceStartup keeps counting when Time.timeScale is 0, so the guard still
            // works while paused. Example: a press accepted at 10.0, a new press at 10.6 is
            // ignored, and one at 11.2 is accepted.
            if (Time.realtimeSinceStartup > timeLastReactedToPauseButtonPress + 1 && prevFrameWasPauseBtnDown == false && pauseBtnDown == true) { timeLastReactedToPauseButtonPress = Time.realtimeSinceStartup;

                coreGame.menuControllerIngameUI.HandlePauseButtonPress(true);

            }
        }
		/// <summary>
		/// Maps to button sprint.
		/// </summary>
		/// <param name="index">The index.</param>
		public void mapDataStructureToActionButtonSprint(int index)
		{
            prevFrameWasSprintBtnDown = sprintBtnDown;
            sprintBtnDown=buttonSprint[index].BUTTON_STATE_IS_PRESSED;
		}


		/// <summary>
		/// Maps to button pass.
		/// </summary>
		/// <param name="index">Index.</param>
		public void mapDataStructureToActionButtonPass(int index)
		{
            prevFrameWasPassBtnDown = passBtnDown;
            passBtnDown=buttonPass[index].BUTTON_STATE_IS_PRESSED;
		}

		/// <summary>
		/// Maps the data structure to action for joystick.
		/// </summary>
		/// <param name="index">Index.</param>
		public void mapDataStructureToActionForJoystick(int index)
		{
            // Example: raw horizontal 0.5 with sensitivity 0.01 gives 0.005 here for
            // actionVector3, while GetAxis still returns 0.5.
            horizontal = joystick[index].JOYSTICK_HORIZONTAL * sensitivity;
            vertical = joystick[index].JOYSTICK_VERTICAL * sensitivity;

            actionVector3 = EasyWiFiUtilities.getControllerVector3(horizontal, vertical, joystickHorizontal, joystickVertical);
            joystickHorizontalAxis = joystick[index].JOYSTICK_HORIZONTAL;
            joystickVerticalAxis = joystick[index].JOYSTICK_VERTICAL;
		}



		/// <summary>
		/// Checks for new connections in client/server.
		/// </summary>
		/// <param name="isConnect">If set to <c>true</c> is connect.</param>
		/// <param name="playerNumber">Player number.</param>
		public void checkForNewConnections(bool isConnect, int playerNumber)
		{
			// Both event arguments are ignored; all five lookups re-run for this component's own
			// player on any connection change.
			EasyWiFiUtilities.checkForClient(control, (int)player, ref joystick, ref currentNumberControllers);
			EasyWiFiUtilities.checkForClient(controlNameShoot, (int)player, ref buttonShoot, ref currentNumberControllersShoot);
			EasyWiFiUtilities.checkForClient(controlNameSprint, (int)player, ref buttonSprint, ref currentNumberControllersSprint);
			EasyWiFiUtilities.checkForClient(controlNamePass, (int)player, ref buttonPass, ref currentNumberControllersPass);
			EasyWiFiUtilities.checkForClient(controlNamePause, (int)player, ref buttonPause, ref currentNumberControllersPause);
		}
	}
}
