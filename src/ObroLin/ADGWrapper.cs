/*
 * Static bridge that copies its ID fields onto ADGUnitySDK settings and then calls the SDK's init,
 * load and show entry points, so the ID fields must be assigned before initBanner or
 * initInterstitial runs.
 */
using UnityEngine;

namespace ObroLin{
	public class ADGWrapper : MonoBehaviour {
		
		public static string IOSLocationID = "YOUR_IOS_BANNER_LOCATION_ID";
		public static string AndroidLocationID = "YOUR_ANDROID_BANNER_LOCATION_ID";
		
		public static string IOSInterLocationID = "YOUR_IOS_INTERSTITIAL_LOCATION_ID";
		public static string AndroidInterLocationID = "YOUR_ANDROID_INTERSTITIAL_LOCATION_ID";

		/// <summary>
		/// Places the banner centered at the bottom with zero offsets, then initializes it in the
		/// SDK.
		/// </summary>
		public static void initBanner(){
			ADGUnitySDK.IOSLocationID = IOSLocationID;
			ADGUnitySDK.AndroidLocationID = AndroidLocationID;
			ADGUnitySDK.AdType = "SP";
			ADGUnitySDK.X = 0;
			ADGUnitySDK.Y = 0;
			ADGUnitySDK.IsIOSEasyPosition = true;
			ADGUnitySDK.Horizontal = "CENTER";
			ADGUnitySDK.Vertical = "BOTTOM";
			ADGUnitySDK.MessageObjName = "AppManager";

			ADGUnitySDK.initADG();
		}
		
		public static void initInterstitial(){
			ADGUnitySDK.IOSInterLocationID = IOSInterLocationID;
			ADGUnitySDK.AndroidInterLocationID = AndroidInterLocationID;
			ADGUnitySDK.BackgroundType = 4;
			ADGUnitySDK.CloseButtonType = 4;
			ADGUnitySDK.Span = 100;
			ADGUnitySDK.IsPercentage = true;
			ADGUnitySDK.IsPreventAccidentClick = false;
			ADGUnitySDK.MessageObjName = "AppManager";
			
			ADGUnitySDK.initInterADG();
			// Init is followed directly by a first load, so no separate loadInterstitial call is
			// needed before the first show.
			ADGUnitySDK.loadInterADG();
		}
		
		public static void showInterstitial() {
			ADGUnitySDK.showInterADG();
		}
		
		public static void loadInterstitial() {
			ADGUnitySDK.loadInterADG();
		}
		
	}

}
