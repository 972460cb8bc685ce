using UnityEngine;
using System.Reflection;

/// <summary>
/// Skins the voxel model: its SkinViaMeshColors takes the output colours of the current team's
/// skinner (the SkinViaMeshColors on the team's Spriteskinner object; layer 13 team 1, 14 team 2)
/// </summary>
public class VoxelPlayerSkinner : MonoBehaviour {
	public SkinViaMeshColors skinViaMeshColors;

	public void InitSkinning () {
		Spriteskinner teamSkinner = Spriteskinner.TeamSkinnerFor(gameObject);
		if (teamSkinner == null)
			return;

		SkinViaMeshColors teamColors = teamSkinner.GetComponent<SkinViaMeshColors>();

		// _Color1out .. _Color19out
		foreach (FieldInfo f in typeof(SkinViaMeshColors).GetFields()) {
			if (f.FieldType == typeof(Color32) && f.Name.EndsWith("out"))
				f.SetValue(skinViaMeshColors, f.GetValue(teamColors));
		}
	}
}
