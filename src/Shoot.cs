/*
 * A component that only holds a public Ball reference and has no behaviour.
 */
using UnityEngine;

public class Shoot : MonoBehaviour {
	public Ball Ball;
}
