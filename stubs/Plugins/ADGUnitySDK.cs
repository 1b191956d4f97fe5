// Stand-in for the ADG (AdGeneration) ad service SDK: records and prints the banner and interstitial requests.
/// <summary>Settings are set on the static fields first, then the init/load/show calls read them (Android ids in this build).</summary>
public static class ADGUnitySDK {
	public static string IOSLocationID, AndroidLocationID, AdType, Horizontal, Vertical, MessageObjName;
	public static int X, Y;
	public static bool IsIOSEasyPosition;

	public static string IOSInterLocationID, AndroidInterLocationID;
	public static int BackgroundType, CloseButtonType, Span;
	public static bool IsPercentage, IsPreventAccidentClick;

	static bool interLoaded;

	static ADGUnitySDK() { UnityEngine.Host.Resetting += () => interLoaded = false; }

	public static void initADG() {
		ServiceLog.Say("[ADG] banner " + AndroidLocationID + " (" + AdType + ") shown at " + Vertical + " " + Horizontal);
	}

	public static void initInterADG() {
		ServiceLog.Say("[ADG] interstitial " + AndroidInterLocationID + " set up (background " + BackgroundType + ", close button " + CloseButtonType
			+ ", span " + Span + (IsPercentage ? "%" : "") + ")");
	}

	public static void loadInterADG() {
		interLoaded = true;
		ServiceLog.Say("[ADG] interstitial " + AndroidInterLocationID + " loaded");
	}

	/// <summary>Shows the loaded interstitial, which the player closes at once; without a load nothing shows.</summary>
	public static void showInterADG() {
		if (!interLoaded) { ServiceLog.Say("[ADG] interstitial " + AndroidInterLocationID + " not loaded: nothing shown"); return; }
		interLoaded = false;
		ServiceLog.Say("[ADG] interstitial " + AndroidInterLocationID + " shown and closed");
	}
}
