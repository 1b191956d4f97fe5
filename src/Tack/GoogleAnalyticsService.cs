/*
 * Lazily creates one GoogleAnalyticsForApps client on init and wraps each screen view or event in
 * its own session start and end.
 */
using UnityEngine;

namespace Tack{
	public class GoogleAnalyticsService : SingletonMonoBehaviour<GoogleAnalyticsService> {
		
		public string profileId = Define.GOOGLE_ANALYTICS_ID;
		public string appname = "Levels";
		private string appversion = Define.BUNDLE_VERSION;
		public bool autoConnect = true;	
		private GoogleAnalyticsForApps m_ga;
		public static GoogleAnalyticsService instance;
		
		public void init(){
			Connect();
		}
		
		public void SendScreenTitle(string screenTitle)
		{
			m_ga.TrackSession( true );
		    m_ga.TrackAppview( screenTitle );
			m_ga.TrackSession( false );
		}
		
		public void SendEvent(string eventName)
		{
		    m_ga.TrackSession( true );
            // Only eventName varies; the other three arguments are fixed.
            m_ga.TrackEvent( eventName, "label", "action", 1 );
			m_ga.TrackSession( false );			
		}
		
		private void Connect()
		{
			Debug.Log("Analytics");
			Debug.Log(m_ga);
      // Repeated init calls reuse the existing client, so the "/boot/" screen view is sent once
      // per client.
      if (m_ga == null)
      {
				m_ga = new GoogleAnalyticsForApps( profileId , appname , appversion  ,this);
				SendScreenTitle("/boot/");
      }
		}	
	}
}
