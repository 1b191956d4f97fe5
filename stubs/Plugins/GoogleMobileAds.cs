// Stand-in for the AdMob ad service (GoogleMobileAds.Api): banners and interstitials that load at once; an interstitial closes as soon as it shows.
using System;

namespace GoogleMobileAds.Api {
	public enum AdPosition { Bottom }

	public class AdSize {
		public static readonly AdSize Banner = new AdSize();
	}

	public class AdRequest {
		AdRequest() { }
		public class Builder {
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class BannerView {
		readonly string adUnitId;
		readonly AdPosition position;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position) {
			this.adUnitId = adUnitId; this.position = position;
		}

		public void LoadAd(AdRequest request) { ServiceLog.Say("[AdMob] banner " + adUnitId + " loaded and shown at the " + position.ToString().ToLowerInvariant()); }
		public void Show() { ServiceLog.Say("[AdMob] banner " + adUnitId + " shown"); }
	}

	public class InterstitialAd {
		readonly string adUnitId;
		bool loaded, destroyed;

		public event EventHandler<EventArgs> AdClosed;

		public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

		public void LoadAd(AdRequest request) {
			if (destroyed) return;
			loaded = true;
			ServiceLog.Say("[AdMob] interstitial " + adUnitId + " loaded");
		}

		/// <summary>Shows the ad, which the player closes at once: AdClosed is raised before Show returns.</summary>
		public void Show() {
			if (!loaded) { ServiceLog.Say("[AdMob] interstitial " + adUnitId + " not loaded: nothing shown"); return; }
			loaded = false;
			ServiceLog.Say("[AdMob] interstitial " + adUnitId + " shown and closed");
			AdClosed?.Invoke(this, EventArgs.Empty);
		}

		public void Destroy() { destroyed = true; loaded = false; }
	}
}
