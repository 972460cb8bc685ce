using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

// The program as the example joins it: the scenes built fresh, host lines run, what it prints captured.
static class Session {
	// A new start on the title scene (nothing has run yet), on the platform and device model given
	public static void Start (string platform = null, string model = null) {
		Environment.SetEnvironmentVariable ("UNITY_PLATFORM", platform);
		Environment.SetEnvironmentVariable ("UNITY_DEVICE_MODEL", model);
		Host.Reset ();
		EasyWiFi.Core.Phones.Reset ();
		UnityEngine.Purchasing.UnityPurchasing.AnswerPaidForTests (false);
		// the game's flags are statics, which a new program starts with cleared
		Blackbox.isInuseAsJoypadMode = Blackbox.isInVRMode = Blackbox.inShowTeamsAndSceneriesDemoMode = false;
		Blackbox.shouldShowVoxel3DCharacters = Blackbox.userGotIAPNoAds = Blackbox.userGotIAPAllSceneries = false;
		Blackbox.userSettingOnScreenTouchControlsEnabled = Blackbox.userSettingDebugLogAndFPSLabelEnabled = false;
		Blackbox.userUsedJoypadOrKeyboardInput = Blackbox.uiAlreadyTriggeredShowingRemoteHoldSidewaysInstruction = false;
		Blackbox.timeLastTriggeredAdDisplayEnded = 0;
		Scenes.Register ();
		Host.LoadScene (0);
	}

	// Straight into the game scene, as the title hands over; setup runs before it loads (saved prefs)
	public static string Game (string platform = null, string model = null, Action setup = null) {
		Start (platform, model);
		if (setup != null) setup ();
		return Capture (() => Host.LoadScene (1));
	}

	// The game scene, team and field confirmed (the first ones shown): the match is running
	public static string Match () {
		return Game () + Run ("frames 30", "press Return", "frames 30", "press Return", "frames 2");
	}

	// Host lines as the example reads them; the output they print (no crash or host error allowed)
	public static string Run (params string[] lines) {
		return Capture (() => {
			foreach (string line in lines) Commands.Run (line);
		});
	}

	// What a line that the start must refuse prints
	public static string Refused (string line) {
		return Capture (() => Commands.Run (line), true);
	}

	// The value a get line prints
	public static string Get (string obj, string comp, string member) {
		string line = Run ("get " + obj + " " + comp + " " + member).TrimEnd ('\n', '\r');
		return line.Substring (line.IndexOf (" = ") + 3);
	}

	// What a call line prints (its answer)
	public static string Call (string obj, string comp, string method, string args = "") {
		return Run ("call " + obj + " " + comp + " " + method + " " + args).Trim ();
	}

	// A component of a scene object, for what no host line reads (materials, meshes)
	public static T Obj<T> (string name) where T : Component {
		return Scenes.Find (name).GetComponent<T> ();
	}

	static string Capture (Action run, bool refused = false) {
		TextWriter was = Console.Out;
		StringWriter w = new StringWriter ();
		Console.SetOut (w);
		try { run (); } finally { Console.SetOut (was); }
		string s = w.ToString ();
		Assert.DoesNotContain ("Exception", s);
		if (!refused) Assert.DoesNotContain ("error: ", s);
		return s;
	}
}
