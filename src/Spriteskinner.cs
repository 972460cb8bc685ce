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

	/// <summary>
	/// The current team's skinner for a player's layer: 13 team 1, 14 team 2
	/// </summary>
	public static Spriteskinner TeamSkinnerFor (GameObject player) {
		if (player.layer == 13)
			return TeamColorsStore.instance.team1Skinner;
		if (player.layer == 14)
			return TeamColorsStore.instance.team2Skinner;
		return null;
	}

	public void InitSkinning () {
		Spriteskinner teamSkinner = TeamSkinnerFor(gameObject);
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
