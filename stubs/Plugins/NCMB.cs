// Stand-in for the NIFTY Cloud mBaaS push service (NCMB): the NCMBManager component registers the device when it starts.
using UnityEngine;

namespace NCMB {
	/// <summary>A received push notification (none arrives here; the game reads nothing of it).</summary>
	public class NCMBPushPayload { }

	/// <summary>The component of the game's NCMB prefab: on Start it registers for push and reports onRegistration(null) (success).</summary>
	public class NCMBManager : MonoBehaviour {
		public delegate void OnRegistrationDelegate(string errorMessage);
		public delegate void OnNotificationReceivedDelegate(NCMBPushPayload payload);

		public static event OnRegistrationDelegate onRegistration;
#pragma warning disable 67, 414 // never raised: no notification arrives on this machine
		public static event OnNotificationReceivedDelegate onNotificationReceived;
#pragma warning restore 67, 414

		static NCMBManager() {
			// A fresh "process" starts with no listeners.
			Host.Resetting += () => { onRegistration = null; onNotificationReceived = null; };
		}

		void Start() {
			ServiceLog.Say("[NCMB] push registration: registered");
			onRegistration?.Invoke(null);
		}
	}
}
