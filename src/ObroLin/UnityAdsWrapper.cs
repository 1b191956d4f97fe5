/*
 * Static wrapper over Unity Ads: UNITY_ADS_ID must be set before init, and play reports true to
 * its callback only for a finished view.
 */
using UnityEngine;
using UnityEngine.Advertisements;

namespace ObroLin{
	public class UnityAdsWrapper : MonoBehaviour {
		
		public static string UNITY_ADS_ID;
		
		public static void init(){
			if( Advertisement.isSupported ){
				Advertisement.Initialize( UNITY_ADS_ID );
			}
		}
		
		public static bool canPlay(){
			if( Advertisement.isSupported && Advertisement.IsReady() ){
				return true;
			}
			return false;
		}
		
		public static void play( System.Action<bool> callback ){
			ShowOptions options = new ShowOptions();
			// Skipped and Failed results both map to false.
			options.resultCallback = (ShowResult res)=>{
				switch(res){
				  case ShowResult.Finished:
					callback(true); break;
				  default:
				  	callback(false); break;
				}
			};
			Advertisement.Show( null , options );
		}
	}
}
