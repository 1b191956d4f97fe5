/*
 * Scene test that shows an ADG banner at once, sets up the interstitial, and displays it five
 * seconds later through ADService.
 */
using UnityEngine;
using System.Collections;
using ObroLin;

namespace ObroLin{
	public class ADTest : MonoBehaviour {
		
		void Start () {
			ADService.Instance.useBanner( ADService.TYPE.ADG );
			ADService.Instance.showBanner();
			ADService.Instance.useInterstitial( ADService.TYPE.ADG );
			StartCoroutine( interstitial() );
		}
		
		IEnumerator interstitial(){
			yield return new WaitForSeconds(5.0f);
			ADService.Instance.showInterstitial();
		}
		
	}
}
