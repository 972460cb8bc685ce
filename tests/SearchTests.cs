using UnityEngine;
using Xunit;
using static Session;

// UnityExtensions.Search, depth-first through a scene object's hierarchy
public class SearchTests {
	[Fact]
	public void SearchFindsByNameDepthFirstItselfFirst () {
		Game ();
		Transform player = Obj<Transform> ("Player1");
		Assert.Same (player, player.Search ("Player1"));
		// as the example's call line reaches it
		Assert.Equal ("Player1ShieldHit", Call ("Player1", "Transform", "Search", "Player1ShieldHit"));
		Assert.Equal ("null", Call ("Player1", "Transform", "Search", "Keeper1"));
		Assert.Equal ("Keeper1", Obj<Transform> ("Keeper1").Search ("Bip001 R Hand").parent.name);
		// a deep match in an earlier branch wins over a shallow one in a later branch
		Run ("set Player1Sweat GameObject name Player1ShortsSprite");
		Assert.Equal ("Player1Shorts", player.Search ("Player1ShortsSprite").parent.name);
		Assert.Equal ("Player1", Obj<Transform> ("Player1Sweat").Search ("Player1ShortsSprite").parent.name);
	}
}
