// Stand-in for the phone's local notification service (Area730.Notifications): notifications are kept and printed, none is shown.
using System;
using UnityEngine;

namespace Area730.Notifications {
	[Serializable]
	public class NotificationInstance {
		public int id;
		public string title;
		public string body;
		public long delay;   // milliseconds from when it is scheduled

		/// <summary>Prints the notification in one line.</summary>
		public void Print() {
			Host.Print("[Notifications] #" + id + " in " + FormatDelay(delay) + ": " + title + " - " + body);
		}

		internal static string FormatDelay(long ms) {
			var t = TimeSpan.FromMilliseconds(ms);
			if (t.TotalHours >= 1) return (long)t.TotalHours + " h" + (t.Minutes > 0 ? " " + t.Minutes + " min" : "");
			if (t.TotalMinutes >= 1) return (long)t.TotalMinutes + " min";
			return (long)t.TotalSeconds + " s";
		}
	}

	/// <summary>
	/// The device's local notifications. They belong to the phone, not to the game's process, so their count is
	/// kept across Host.Reset (as PlayerPrefs are); CancelAll empties them.
	/// </summary>
	public static class DeviceNotifications {
		static int scheduled;

		public static void Schedule(NotificationInstance n) {
			if (n == null) return;
			scheduled++;
			Host.Print("[Notifications] scheduled #" + n.id + " in " + NotificationInstance.FormatDelay(n.delay) + ": " + n.title + " - " + n.body);
		}

		public static void CancelAll() {
			Host.Print("[Notifications] cancelled all scheduled notifications (" + scheduled + ")");
			scheduled = 0;
		}
	}
}
