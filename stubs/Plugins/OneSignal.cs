// Stand-in for the OneSignal push notification service: records and prints the set-up; no notification ever arrives here.
using System.Collections.Generic;

public static class OneSignal {
	public delegate void NotificationReceived(string message, Dictionary<string, object> additionalData, bool isActive);

	public static void Init(string appId, string googleProjectNumber, NotificationReceived inNotificationDelegate) {
		ServiceLog.Say("[OneSignal] init app " + appId + " (Google project " + googleProjectNumber + "): registered for push");
	}
}
