using UnityEngine;
using System;

/// <summary>
/// A team's custom look for one of its players
/// </summary>
[Serializable]
public class PlayerSkin {
	public Sprite headSprite;
}
