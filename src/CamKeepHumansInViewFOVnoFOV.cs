using UnityEngine;

public class CamKeepHumansInViewFOVnoFOV : MonoBehaviour {
	/// <summary>
	/// Set by the ball while it is out of the field
	/// </summary>
	public bool forceZoomOutLessNow;
}
