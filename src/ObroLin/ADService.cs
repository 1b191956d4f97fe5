/*
 * Chooses settings prefabs, copies ad IDs from their components into ADGWrapper and
 * UnityAdsWrapper, and initializes each wrapper. The TYPE fields set by the use methods drive the
 * switches in showBanner, loadInterstitial and playMovie, so the matching use method must run
 * first. Interstitial IDs always come from an ADGSetting component.
 */
using UnityEngine;
using ObroLin;

namespace ObroLin{
	public class ADService : Tack.SingletonMonoBehaviour<ADService> {
		
		public enum TYPE{	NEND	= 0, ADG = 1, UNITY_ADS = 2, ADFURIKUN = 3 }
		
		private TYPE					_bannerType;
		private TYPE					_interstitialType;
		private TYPE					_movieType;
		
		private GameObject	bannerObject;
		private GameObject	interstitialObject;
		
		private GameObject	movieObject;
		
		public GameObject 	nend_intersitial_plugin;
		
		public GameObject[]	adsetting_prefabs;

		
		public void useBanner(TYPE type){
			_bannerType = type;
			// The banner prefab is picked at random from all entries, unlike _getUsePrefab, which
			// picks by language; an empty array makes the index below throw.
			int i = Random.Range(0, adsetting_prefabs.Length);
			bannerObject = Instantiate( adsetting_prefabs[i] ) as GameObject;
		}
		
		
		public void initAD(){
			var interstitial = TYPE.ADG;

			useInterstitial( interstitial );
			useMovie( TYPE.UNITY_ADS );
		}
		
		public void initAD( Sick.SaveData.NetworkConfigOSClass osConfig ){
			var banner = "adg";
			var interstitial = "adg";

			banner = osConfig.ad_type_banner;
			interstitial = osConfig.ad_type_interstitial;
		
			Debug.Log( banner );
			Debug.Log( interstitial );
			Debug.Log( osConfig.ad_type_interstitial );

			var interstitial_type = ( SaveWrapper.getString( KeyDefine.AD_INTERSTITIAL_TYPE, "adg" ) == interstitial )
				? TYPE.ADG : TYPE.NEND;


			useInterstitial( ADService.TYPE.ADG );
			useMovie( TYPE.UNITY_ADS );
		}
		
		/// <summary>
		/// Returns a new instance of prefab 0 when the language is "ja" and of prefab 1 otherwise,
		/// so the array needs at least two entries; each call instantiates another object.
		/// </summary>
		private GameObject _getUsePrefab(){
			var lang = GameUtil.getLang();
			if( lang == "ja" ){
				return Instantiate( adsetting_prefabs[0] ) as GameObject;
			}
			return  Instantiate( adsetting_prefabs[1] ) as GameObject;
		}

		public void useInterstitial(TYPE type){
			_interstitialType = type;
			interstitialObject = _getUsePrefab();
			
			// The prefab must carry an ADGSetting component; its interstitial IDs are copied
			// before initInterstitial reads them.
			var ac = interstitialObject.GetComponent<ADGSetting>().getInterstitialAccount();
			ADGWrapper.IOSInterLocationID = ac.IOS_ID;
			ADGWrapper.AndroidInterLocationID = ac.AN_ID;
			ADGWrapper.initInterstitial();
		}
		
		public void useMovie(TYPE type){
			_movieType = type;
			movieObject = _getUsePrefab();

			// For ADFURIKUN and any other type nothing is initialized, and playMovie then never
			// invokes its callback.
			switch( _movieType ){
				case TYPE.ADFURIKUN: 
				  break;
				case TYPE.UNITY_ADS:
				  UnityAdsWrapper.UNITY_ADS_ID = movieObject.GetComponent<UnityAdsSetting>().getId();
				  UnityAdsWrapper.init();
				  break;
			}
		}
		
		public void showBanner(){
			Debug.Log("Show Banner");
			switch( _bannerType ){
			  case TYPE.NEND:
				
			  	var ac = bannerObject.GetComponent<ADGSetting>().getBannerAccount();
			  	ADGWrapper.IOSLocationID = ac.IOS_ID;
			  	ADGWrapper.AndroidLocationID = ac.AN_ID;
			  	ADGWrapper.initBanner();
			  	break;
			  case TYPE.ADG:
			  	ac = bannerObject.GetComponent<ADGSetting>().getBannerAccount();
			  	ADGWrapper.IOSLocationID = ac.IOS_ID;
			  	ADGWrapper.AndroidLocationID = ac.AN_ID;
			  	ADGWrapper.initBanner();
			  	break;
			}
		}
		
		public void showInterstitial(int per=100){
			// Random.Range(1, 101) yields 1 to 100, so per is the percent chance of showing:
			// per=30 shows on rolls 1 to 30, per of 100 or more always shows, and 0 or less never
			// does.
			if( Random.Range(1, 101) <= per ){
				Debug.Log("Show Interstitial");
				ADGWrapper.showInterstitial();
			}
		}
		
		public void loadInterstitial(){
			Debug.Log("Load Interstitial");
			switch( _interstitialType ){
			  
			  case TYPE.NEND:
				ADGWrapper.loadInterstitial();
			    break;
			  case TYPE.ADG:
				ADGWrapper.loadInterstitial();
			    break;
			}
		}
		
		
		public void playMovie(System.Action<bool> callback = null){
			Debug.Log("Play Movie");
			Debug.Log( _movieType );
			switch( _movieType ){
			    case TYPE.UNITY_ADS:
				  Debug.Log( UnityAdsWrapper.canPlay() );
			      if( UnityAdsWrapper.canPlay() ){
					// The callback may be null; the result is forwarded only when it is set.
					UnityAdsWrapper.play( (bool res)=>{
						if( callback != null ){ callback(res); }
					});
				  }else{
					if( callback != null ){ callback(false); }
				  }
				  break;
			}
		}
	}
}
