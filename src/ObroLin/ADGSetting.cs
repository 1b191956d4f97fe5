/*
 * Serializable per-platform ID pairs for banner and interstitial placements, read through the two
 * getters after the prefab holding this component is instantiated.
 */
using UnityEngine;

namespace ObroLin{
	public class ADGSetting : MonoBehaviour {


		[System.Serializable]
		public class BannerAccount{
			public string IOS_ID;
			public string AN_ID;
		};

		[System.Serializable]
		public class InterstitialAccount{
			public string IOS_ID;
			public string AN_ID;
		};

		public BannerAccount BANNER;
		public InterstitialAccount INTERSITIAL;
		
		public BannerAccount getBannerAccount(){
			return BANNER;
		}
		
		public InterstitialAccount getInterstitialAccount(){
			return INTERSITIAL;
		}

	}
}
