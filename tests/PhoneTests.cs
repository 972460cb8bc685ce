using UnityEngine;
using Xunit;
using static Session;

// Phones as controllers (TCKInputWifiTouchController, StringServerBackchannelSendControllerId)
public class PhoneTests {
	const string pad = "Phone1 TCKInputWifiTouchController";

	static string Ask (string method, string arg) {
		return Run ("call " + pad + " " + method + " " + arg).Trim ();
	}

	[Fact]
	public void PhoneConnectsReadsItsControlsPausesAndDisconnects () {
		Game ();
		Run ("frames 60");
		Assert.Equal ("false", Get ("Phone1", "TCKInputWifiTouchController", "isConnected"));
		Run ("wifi connect 1", "frames 1");
		Assert.Equal ("true", Get ("Phone1", "TCKInputWifiTouchController", "isConnected"));
		Assert.Equal ("false", Get ("Phone2", "TCKInputWifiTouchController", "isConnected"));

		Run ("wifi joystick 1 0.5 -1", "frames 1");
		Assert.Equal ("0.5", Ask ("GetAxis", "pad Horizontal"));
		Assert.Equal ("-1", Ask ("GetAxis", "pad Vertical"));

		// a press reads down for one frame, held while pressed, up for one frame on release
		Run ("wifi button 1 shootBtn 1", "frames 1");
		Assert.Equal ("true", Ask ("GetButtonDown", "shootBtn"));
		Assert.Equal ("true", Ask ("GetButton", "shootBtn"));
		Assert.Equal ("false", Ask ("GetButton", "passBtn"));
		Run ("frames 1");
		Assert.Equal ("false", Ask ("GetButtonDown", "shootBtn"));
		Assert.Equal ("true", Ask ("GetButton", "shootBtn"));
		Run ("wifi button 1 shootBtn 0", "frames 1");
		Assert.Equal ("true", Ask ("GetButtonUp", "shootBtn"));
		Assert.Equal ("false", Ask ("GetButton", "shootBtn"));
		Run ("wifi button 1 sprintBtn 1", "wifi button 1 passBtn 1", "frames 1");
		Assert.Equal ("true", Ask ("GetButtonDown", "sprintBtn"));
		Assert.Equal ("true", Ask ("GetButton", "passBtn"));

		// each phone is told the human player index of its controller
		Run ("wifi connect 2", "frames 1");
		Assert.Equal ("0", Run ("wifi get 1 jId").Trim ());
		Assert.Equal ("1", Run ("wifi get 2 jId").Trim ());

		// its pause button pauses the match and resumes it
		Run ("wifi button 1 pauseBtn 1", "frames 1");
		Assert.Equal (0f, Time.timeScale);
		Assert.Equal ("true", Get ("PausePanel", "GameObject", "activeSelf"));
		Run ("wifi button 1 pauseBtn 0", "frames 60", "wifi button 1 pauseBtn 1", "frames 1");
		Assert.Equal (1f, Time.timeScale);
		Assert.Equal ("false", Get ("PausePanel", "GameObject", "activeSelf"));

		Run ("wifi disconnect 1", "frames 1");
		Assert.Equal ("false", Get ("Phone1", "TCKInputWifiTouchController", "isConnected"));
		Assert.Equal ("0", Ask ("GetAxis", "pad Horizontal"));
		Assert.Equal ("false", Ask ("GetButton", "passBtn"));
		Assert.Equal ("true", Get ("Phone2", "TCKInputWifiTouchController", "isConnected"));
	}

	[Fact]
	public void PauseButtonReactsAtMostOnceASecond () {
		Game ();
		// in the program's first second a press is not taken
		Run ("wifi connect 1", "frames 20", "wifi button 1 pauseBtn 1", "frames 1", "wifi button 1 pauseBtn 0", "frames 1");
		Assert.Equal ("false", Get ("IngameUI", "MenuControllerIngameUI", "isPaused"));
		Run ("frames 40", "wifi button 1 pauseBtn 1", "frames 1", "wifi button 1 pauseBtn 0", "frames 1");
		Assert.Equal ("true", Get ("IngameUI", "MenuControllerIngameUI", "isPaused"));
		// a second press within the second is dropped (time is stopped, the real clock is not)
		Run ("frames 20", "wifi button 1 pauseBtn 1", "frames 1", "wifi button 1 pauseBtn 0", "frames 1");
		Assert.Equal ("true", Get ("IngameUI", "MenuControllerIngameUI", "isPaused"));
		// holding it does not repeat either
		Run ("frames 30", "wifi button 1 pauseBtn 1", "frames 80");
		Assert.Equal ("false", Get ("IngameUI", "MenuControllerIngameUI", "isPaused"));
		Assert.Equal (1f, Time.timeScale);
	}
}
