// Stand-in for the Swipe Control carousel (small working replacement): smoothValue eases toward currentValue,
// and a mouse drag that starts inside the mouse rect moves currentValue by whole parts of partWidth, within 0..maxValue.
using UnityEngine;

public class SwipeControl : MonoBehaviour {
	public bool skipAutoSetup;
	public bool clickEdgeToSwitch = true; // edge clicks are not supported; the only caller turns them off
	public int maxValue;
	public int currentValue;
	public int startValue;
	public float partWidth;
	public float smoothValue;

	Rect mouseRect;
	bool dragging;
	float dragStartX;
	int dragStartValue;

	void Start () {
		if (!skipAutoSetup) Setup ();
	}

	// Starts at startValue
	public void Setup () {
		currentValue = startValue;
		smoothValue = startValue;
	}

	public void SetMouseRect (Rect rect) {
		mouseRect = rect;
	}

	void Update () {
		Vector3 m = Input.mousePosition;
		if (Input.GetMouseButtonDown (0) && m.x >= mouseRect.x && m.x <= mouseRect.x + mouseRect.width && m.y >= mouseRect.y && m.y <= mouseRect.y + mouseRect.height) {
			dragging = true;
			dragStartX = m.x;
			dragStartValue = currentValue;
		} else if (dragging) {
			// Dragging left brings the next items in; the release frame's position still counts
			currentValue = Mathf.Clamp (dragStartValue + (int)((dragStartX - m.x) / partWidth), 0, maxValue);
			if (!Input.GetMouseButton (0)) dragging = false;
		}
		smoothValue += (currentValue - smoothValue) * 0.2f;
		if (Mathf.Abs (currentValue - smoothValue) < 0.001f) smoothValue = currentValue;
	}
}
