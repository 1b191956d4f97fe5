using Area730.Notifications;

namespace Sick {
    public static class Notification {

        /// <summary>
        /// Cancels every local notification still waiting (on start and resume).
        /// </summary>
        public static void ResetAllLocalNotifications() {
            DeviceNotifications.CancelAll();
        }
    }
}
