// Stand-in for the on-screen joystick script (plain stand-in): an empty component (only its type is used).
using UnityEngine;

public class Joystick_Script : MonoBehaviour {
}
