/*
 * A component that only holds a public Ball reference and has no behaviour.
 */
using UnityEngine;

public class MyCamera : MonoBehaviour {
	public Ball Ball;
}
