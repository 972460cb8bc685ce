using UnityEngine;

/// <summary>
/// On a super shot effect object: the effect switches itself off once it is no longer the current one
/// </summary>
public class BallEffectController : MonoBehaviour {
	public bool thisIsCurrentEffect;

	void Update () {
		if (!thisIsCurrentEffect)
			gameObject.SetActive(false);
	}
}
