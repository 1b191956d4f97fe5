// Stand-in for the Google Analytics tracker (GoogleAnalyticsForApps): records and prints each hit, sends nothing.
using UnityEngine;

/// <summary>
/// Each call only writes one line through ServiceLog.Say, and the constructor stores none of its
/// arguments.
/// </summary>
public class GoogleAnalyticsForApps {
	public GoogleAnalyticsForApps(string profileId, string appName, string appVersion, MonoBehaviour owner) {
		ServiceLog.Say("[Analytics] tracker " + profileId + " for " + appName + " " + appVersion);
	}

	public void TrackSession(bool start) { ServiceLog.Say("[Analytics] session " + (start ? "start" : "end")); }
	public void TrackAppview(string screenName) { ServiceLog.Say("[Analytics] screen view " + screenName); }
	public void TrackEvent(string category, string action, string label, int value) {
		ServiceLog.Say("[Analytics] event " + category + " / " + action + " / " + label + " = " + value);
	}
}
