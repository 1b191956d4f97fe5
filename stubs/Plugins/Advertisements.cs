// Stand-in for the Unity Ads video service (UnityEngine.Advertisements): ready once initialized, every video plays to the end.
using System;

namespace UnityEngine.Advertisements {
	public enum ShowResult { Failed, Finished }

	public class ShowOptions {
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement {
		static string gameId;

		static Advertisement() { Host.Resetting += () => gameId = null; }

		public static bool isSupported => true;
		public static bool isInitialized => gameId != null;

		public static void Initialize(string appId, bool testMode = false) {
			gameId = appId ?? string.Empty;
			ServiceLog.Say("[UnityAds] initialize game " + appId + (testMode ? " (test mode)" : ""));
		}

		public static bool IsReady(string placementId = null) { return isInitialized; }

		/// <summary>Plays the video and reports Finished to the options' callback (Failed before Initialize).</summary>
		public static void Show(string placementId, ShowOptions options) {
			string where = placementId ?? "default placement";
			ShowResult result = isInitialized ? ShowResult.Finished : ShowResult.Failed;
			ServiceLog.Say("[UnityAds] show video (" + where + "): " + result);
			options?.resultCallback?.Invoke(result);
		}
	}
}
