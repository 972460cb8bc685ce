// Stand-in for Touch Controls Kit (plain stand-in): TCKButton, an empty component (only its type is used).
using UnityEngine;

namespace TouchControlsKit {
	public class TCKButton : MonoBehaviour {
	}
}
