using UnityEngine;

/// <summary>
/// Game-wide settings and flags.
/// </summary>
public static class Blackbox {
	public static bool isInuseAsJoypadMode;
	public static bool isInVRMode;
	public static bool inShowTeamsAndSceneriesDemoMode;
	public static bool shouldShowVoxel3DCharacters;
	public static bool userGotIAPNoAds;
	public static bool userGotIAPAllSceneries;
	public static bool userSettingOnScreenTouchControlsEnabled;
	public static bool userSettingDebugLogAndFPSLabelEnabled;
	public static bool userUsedJoypadOrKeyboardInput;
	public static bool uiAlreadyTriggeredShowingRemoteHoldSidewaysInstruction;
	public static float timeLastTriggeredAdDisplayEnded;

	// The playing field; the ball is out beyond it.
	public static float fieldBoundsXMin = -20f;
	public static float fieldBoundsXMax = 20f;
	public static float fieldBoundsZMin = 0f;
	public static float fieldBoundsZMax = 14.6f;
	// The stadium walls, for sceneries that don't call the ball out at the field lines.
	public static float stadiumBoundsXMin = -25f;
	public static float stadiumBoundsXMax = 25f;
	public static float stadiumBoundsZMin = -5f;
	public static float stadiumBoundsZMax = 19.6f;

	public static bool isPlatformWithKeyboard {
		get { return !CoreGame.IsRuntimePlatformTouchDevice; }
	}
}
