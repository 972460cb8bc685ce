using UnityEngine;
using Xunit;
using static Session;

// Job 17: UnityExtensions.Search, depth-first through a scene object's hierarchy
public class SearchTests {
	[Fact]
	public void SearchFindsByNameDepthFirstItselfFirst () {
		Game ();
		Transform player = Obj<Transform> ("Player1");
		Assert.Same (player, player.Search ("Player1"));
		Assert.Same (Obj<Transform> ("Player1ShieldHit"), player.Search ("Player1ShieldHit"));
		Assert.Equal ("Keeper1", Obj<Transform> ("Keeper1").Search ("Bip001 R Hand").parent.name);
		Assert.Null (player.Search ("Keeper1"));
		// a deep match in an earlier branch wins over a shallow one in a later branch
		Run ("set Player1Sweat GameObject name Player1ShortsSprite");
		Assert.Equal ("Player1Shorts", player.Search ("Player1ShortsSprite").parent.name);
		Assert.Equal ("Player1", Obj<Transform> ("Player1Sweat").Search ("Player1ShortsSprite").parent.name);
	}
}
