/*
 * Holds per-platform Unity Ads IDs from the Inspector; getId returns the one for the current
 * platform, or null on any other platform.
 */
using UnityEngine;

namespace ObroLin{
	public class UnityAdsSetting : MonoBehaviour {

		[System.Serializable]
		public class MovieAccount{
			public string IOS_ID;
			public string AN_ID;
		};
		
		public MovieAccount movieAccount;
		
		public string getId(){
			if( GameUtil.isIOS() ){
				return movieAccount.IOS_ID;
			}else if( GameUtil.isAndroid() ){
				return movieAccount.AN_ID;
			}
			return null;
		}

	}
}
