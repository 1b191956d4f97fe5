using UnityEngine;
using GoogleMobileAds.Api;

public class AdMobManager : MonoBehaviour {

	public static BannerView bannerView;
	public static InterstitialAd interstitial;

	private string Android_Banner = "ca-app-pub-3940256099942544/2934735716";
	private string Android_Interstitial = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";

	private string ios_Banner = "ca-app-pub-3940256099942544/2934735716";
	private string ios_Interstitial = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";

	private AdRequest request;
	private bool is_close_interstitial = false;


	// Use this for initialization
	void Awake () {
		LoadInterstitial();
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void LoadBanner(AdPosition pos = AdPosition.Bottom ) {
		string id = Android_Banner;

		#if UNITY_ANDROID
			id = Android_Banner;
		#else
			id = ios_Banner;
		#endif

		bannerView = new BannerView(id, AdSize.Banner, pos);
		request = new AdRequest.Builder().Build();

		bannerView.LoadAd(request);
	}

	public void LoadInterstitial() {
		string id = Android_Interstitial;

#if UNITY_ANDROID
		id = Android_Interstitial;
#else
		id = ios_Interstitial;
#endif

		interstitial = new InterstitialAd(id);
		request = new AdRequest.Builder().Build();

		interstitial.LoadAd(request);
		interstitial.AdClosed += HandleInterstitalClosed;

	}

	private void HandleInterstitalClosed(object sender, System.EventArgs e) {
		HideInterstitial();
	}

	public void HideInterstitial() {
		interstitial.Destroy();
		LoadInterstitial();
	}
	public void ShowInterstital() {
		interstitial.Show();
	}
	public void ShowBanner() {
		bannerView.Show();
	}
	
}
