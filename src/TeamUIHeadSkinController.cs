using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a player's skin in the UI: copies the sprites of targetPlayerSkinner to the images
/// </summary>
public class TeamUIHeadSkinController : MonoBehaviour {
	public Image targetImage;
	public TeamUIHeadSkinController[] subSkinners;
	public Spriteskinner targetPlayerSkinner;

	public void UpdateSkin () {
		targetImage.sprite = targetPlayerSkinner.spriteRenderer.sprite;
		for (int i = 0; i < subSkinners.Length; i++) {
			subSkinners[i].targetPlayerSkinner = targetPlayerSkinner.subSkinners[i];
			subSkinners[i].UpdateSkin();
		}
	}
}
