using UnityEngine;

/// <summary>
/// Puts the sprites of the player's current team on its renderer and its sub-skinners
/// (team 1 players are on layer 13, team 2 players on layer 14)
/// </summary>
public class Spriteskinner : MonoBehaviour {
	public SpriteRenderer spriteRenderer;
	public Spriteskinner[] subSkinners;
	public bool imASubSkinner;
	public TeamUIHeadSkinController teamUIHeadSkinController;

	public void InitSkinning () {
		Spriteskinner teamSkinner = null;
		if (gameObject.layer == 13)
			teamSkinner = TeamColorsStore.instance.team1Skinner;
		else if (gameObject.layer == 14)
			teamSkinner = TeamColorsStore.instance.team2Skinner;

		if (teamSkinner == null)
			return;

		CopySpritesFrom(teamSkinner);

		if (teamUIHeadSkinController) {
			teamUIHeadSkinController.targetPlayerSkinner = this;
			teamUIHeadSkinController.UpdateSkin();
		}
	}

	void CopySpritesFrom (Spriteskinner source) {
		spriteRenderer.sprite = source.spriteRenderer.sprite;
		for (int i = 0; i < subSkinners.Length; i++) {
			subSkinners[i].CopySpritesFrom(source.subSkinners[i]);
		}
	}
}
