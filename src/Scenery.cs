using UnityEngine;
using System;

/// <summary>
/// One soccer field: its store ids, lock state, container objects, lights and gravity.
/// </summary>
[Serializable]
public class Scenery
{
	public string displayName = string.Empty;
	// Store id of the single-field purchase; empty for fields that are never sold.
	public string purchaseProductId = string.Empty;
	public string productIdName = string.Empty;
	public string productIdNum = string.Empty;

	public bool isUnlocked;
	public bool isUnlockedFromTheStart;
	public bool isUnlockableWithCoins;

	public GameObject sceneryContainerGOLowDetail;
	public GameObject sceneryContainerGOHighDetail;

	public Color ambientLight = Color.gray;
	public float intensityAmbientLight = 1f;
	public bool usesDefaultLight = true;
	public float nightTimeBallLightRange = 10f;
	public Color nightTimeBallLightColor = Color.white;
	public float nightTimeBallLightIntensity = 1f;
	public Vector3 physicsGravity = new Vector3 (0, -9.81f, 0);
	public bool usesStadiumBg = true;
	// Off: the ball leaving the field is not called out (no throw-ins, corners, goal kicks).
	public bool triggerOutOnBallOut = true;
	// The goalkeepers wear their space helmets on this field.
	public bool keepersWearSpaceHelmets;
}
