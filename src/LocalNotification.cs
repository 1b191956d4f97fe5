using UnityEngine;
using Area730.Notifications;

/// <summary>
/// The game's local notifications: a reminder to come back a day after the game is left.
/// </summary>
public class LocalNotification {

	private static LocalNotification _instance;

	public static LocalNotification Instance {
		get {
			if (_instance == null) {
				_instance = new LocalNotification();
			}
			return _instance;
		}
	}

	private static readonly long REMIND_DELAY_MSEC = 24L * 60 * 60 * 1000;

	/// <summary>
	/// Runs on pause and on quit. The earlier ones are cancelled first, so a pause followed by a
	/// quit leaves one reminder.
	/// </summary>
	public void commonExec() {
		Sick.Notification.ResetAllLocalNotifications();

		NotificationInstance remind = new NotificationInstance();
		remind.id = 1;
		remind.title = "Levels";
		remind.body = StringManager.Instance.get("LOCAL_NOTIFICATION_MESSAGE01");
		remind.delay = REMIND_DELAY_MSEC;
		DeviceNotifications.Schedule(remind);
	}

	/// <summary>
	/// Android shows local notifications without asking, so there is no dialog to open.
	/// </summary>
	public void showPermissionDialog() {
		Debug.Log("LocalNotification: no permission needed on " + Define.OS_NAME);
	}
}
