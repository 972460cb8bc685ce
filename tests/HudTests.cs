/*
 * Checks the team 1 commands bubble and the coin and top-score HUD labels by driving the game
 * through text commands. Each test starts a game, runs one frame so the objects are set up, then
 * sends "call" commands and reads fields back by object and component name. Bubble is shorthand
 * for calling a method on the bubble's TeamCommandsUIController, and the bubble's parts are found
 * by adding a suffix to its name.
 */
using Prime31;
using Xunit;
using static Session;

// The team commands bubble (TeamCommandsUIController) and the HUDs
public class HudTests {
	/// <summary>
	/// The bubble's parts are named from this value plus a suffix (Label, Icon0, Panel and so on),
	/// so changing it changes every lookup below.
	/// </summary>
	const string ui = "TeamCommandsTeam1";

	/// <summary>
	/// The method and args are joined with spaces into one command, so args is a space-separated
	/// list, such as a command followed by a target player.
	/// </summary>
	static string Bubble (string method, string args = "") {
		return Run ("call " + ui + " TeamCommandsUIController " + method + " " + args);
	}

	[Fact]
	public void CommandsBubbleShowsTheCommandAndTheTargetsHeadThenClears () {
		Game ();
		Run ("frames 1");
		Assert.Equal ("false", Get (ui + "Icon0", "GameObject", "activeSelf"));
		// "Shoot" comes back as "SHOOT!" on the label, and Player2, a teammate who is not the
		// human player, answers "OK!".
		Bubble ("ShowCommand", "Shoot Player2");
		Assert.Equal ("SHOOT!", Get (ui + "Label", "Text", "text"));
		Assert.Equal ("OK!", Get (ui + "LabelNPC", "Text", "text"));
		Assert.Equal ("Shoot", Get (ui, "TeamCommandsUIController", "currentTeamCommand"));
		Assert.Equal ("true", Get (ui + "Icon0", "GameObject", "activeSelf"));
		Assert.Equal ("true", Get (ui + "Panel", "GameObject", "activeSelf"));
		Assert.Equal ("body", Get (ui + "HeadNPC", "Image", "sprite"));
		Assert.Equal ("shorts", Get (ui + "HeadNPCShorts", "Image", "sprite"));

		// the human player's own command has no "OK!"; a new command restarts the 2.5 s
		Run ("frames 100");
		// Three commands sent one after another: only the last one stays on the label, and its
		// timer starts again from this point, not from the first command sent 100 frames earlier.
		foreach (string c in new[] { "Pass", "Slide", "Tackle" }) Bubble ("ShowCommand", c + " Player1");
		Assert.Equal ("TACKLE!", Get (ui + "Label", "Text", "text"));
		Assert.Equal ("", Get (ui + "LabelNPC", "Text", "text"));
		// The label is still there after 100 frames and gone after 130, so the clear happens
		// between those two counts.
		Run ("frames 100");
		Assert.Equal ("TACKLE!", Get (ui + "Label", "Text", "text"));
		Run ("frames 30");
		Assert.Equal ("", Get (ui + "Label", "Text", "text"));
		Assert.Equal ("None", Get (ui, "TeamCommandsUIController", "currentTeamCommand"));
	}

	[Fact]
	public void CommandsBubbleClearsHidesAndShowsStateOutlinesAndPowerups () {
		Game ();
		Run ("frames 1");
		Bubble ("ShowCommand", "Pass Player2");
		// Clearing at once empties the label and also resets the current command to None.
		Bubble ("ClearTextInstantly");
		Assert.Equal ("", Get (ui + "Label", "Text", "text"));
		Assert.Equal ("None", Get (ui, "TeamCommandsUIController", "currentTeamCommand"));
		Bubble ("Hide");
		Assert.Equal ("false", Get (ui + "Panel", "GameObject", "activeSelf"));

		Bubble ("ShowConnectedState", "false");
		Assert.Equal ("false", Get (ui + "DeviceConnected", "GameObject", "activeSelf"));
		Assert.Equal ("true", Get (ui + "DeviceNotConnected", "GameObject", "activeSelf"));
		// hidden, it comes back only when a device connects
		Run ("call " + ui + " GameObject SetActive false");
		// While the bubble is inactive, a "false" state leaves it hidden, and only "true" turns it
		// back on.
		Bubble ("ShowConnectedState", "false");
		Assert.Equal ("false", Get (ui, "GameObject", "activeSelf"));
		Bubble ("ShowConnectedState", "true");
		Assert.Equal ("true", Get (ui, "GameObject", "activeSelf"));
		Assert.Equal ("true", Get (ui + "DeviceConnected", "GameObject", "activeSelf"));

		// The arguments are the flag and the outline index: only that outline is shown and the
		// other one is switched off.
		Bubble ("ShowWithOutline", "true 1");
		Assert.Equal ("true", Get (ui + "BubbleOutline1", "GameObject", "activeSelf"));
		Assert.Equal ("false", Get (ui + "BubbleOutline0", "GameObject", "activeSelf"));
		Bubble ("ShowWithOutline", "true 0");
		Assert.Equal ("true", Get (ui + "BubbleOutline0", "GameObject", "activeSelf"));
		Assert.Equal ("false", Get (ui + "BubbleOutline1", "GameObject", "activeSelf"));
		Bubble ("ShowWithOutline", "false");
		Assert.Equal ("false", Get (ui + "BubbleOutline0", "GameObject", "activeSelf"));
		Assert.Equal ("true", Get (ui + "Bubble", "GameObject", "activeSelf"));

		// a player's powerup is used up: his team's container shows empty
		Assert.Equal ("powerup_full", Get (ui + "Powerup", "Image", "sprite"));
		Run ("call Player2 Player SetPowerupContainerToEmpty");
		Assert.Equal ("powerup_empty", Get (ui + "Powerup", "Image", "sprite"));
		// "null" is sent as text, and the sprite is read back as "null".
		Run ("call " + ui + " TeamCommandsUIController SetPowerupContainerToSprite null");
		Assert.Equal ("null", Get (ui + "Powerup", "Image", "sprite"));
	}

	[Fact]
	public void CoinHudShowsTheSavedCoinsOnEveryLabel () {
		// The third argument saves 350 coins before the game starts, and after one frame both
		// labels show that count.
		Game (null, null, () => P31Prefs.setInt ("coinCount", 350));
		Run ("frames 1");
		Assert.Equal ("350", Get ("CoinLabel", "Text", "text"));
		Assert.Equal ("350", Get ("CoinLabelShop", "Text", "text"));
		// One update sets the in-game label and the shop label together.
		Run ("call CoinHUD TotalScoreHUD UpdateHud 1200");
		Assert.Equal ("1200", Get ("CoinLabel", "Text", "text"));
		Assert.Equal ("1200", Get ("CoinLabelShop", "Text", "text"));
	}

	[Fact]
	public void TopScoreHudHiddenUntilItsFirstUpdate () {
		Game ();
		Run ("frames 1");
		Assert.Equal ("false", Get ("TopScoreLabel", "Text", "enabled"));
		// Run returns the command's output, which includes the HUD's log line with the count.
		string o = Run ("call TopScoreHUD TotalTopScoreHUD UpdateHud 7");
		Assert.Contains ("UpdateTotalTopScoreHUD(),Count:7", o);
		Assert.Equal ("true", Get ("TopScoreLabel", "Text", "enabled"));
		// The expected text uses a backslash followed by n, not a real line break.
		Assert.Equal ("GOAL STREAK\\nTOP 7", Get ("TopScoreLabel", "Text", "text"));
		// With the extra "true" argument the label reads NEW TOP instead of the count.
		Run ("call TopScoreHUD TotalTopScoreHUD UpdateHud 9 true");
		Assert.Equal ("GOAL STREAK\\nNEW TOP", Get ("TopScoreLabel", "Text", "text"));
	}
}
