/*
 * Fetches a URL in a coroutine that polls WWW each frame with a 10-second timeout, and passes
 * parsed JSON or a texture to the caller only on success.
 */
using UnityEngine;
using System.Collections;
using SimpleJSON;

namespace Tack{
	public class NetworkService : SingletonMonoBehaviour<NetworkService> {
		
		private float TIMEOUT = 10.0f;
		
		private class Session{
			public float time = 0;
		};
		
		public void downloadJson(string url, System.Action<SimpleJSON.JSONNode> callback){
			StartCoroutine( _call (url,(WWW www)=>{
				// A null result means timeout; then, as on a failed request, the caller's callback is never invoked.
				if( www != null && string.IsNullOrEmpty(www.error) ){
					JSONNode node = SimpleJSON.JSONNode.Parse(www.text);
					callback( node );
				}
			}));
		}
		
		public void downloadTexture(string url, System.Action<Texture> callback){
			StartCoroutine( _call (url,(WWW www)=>{
				if( www != null && string.IsNullOrEmpty(www.error) ){
					callback( www.texture );
				}
			}));
		}
		
		private IEnumerator _call(string url, System.Action<WWW> callback){
			var www = new WWW(url);
			var s   = new Session();
			while(true){
				// Time.deltaTime is summed each frame, so the timeout counts scaled game time
				// rather than wall-clock time.
				s.time += Time.deltaTime;
				if( www.isDone ){
					break;
				}else{
					if(s.time >= TIMEOUT){
						Debug.Log("timeout");
						break;
					}
				}
				yield return null;
			}
			if( www.isDone){
				callback( www );
			}else{
				callback( null );
			}
			// Dispose runs after the callback, so callbacks must use the response synchronously.
			www.Dispose();
		}
		
		
	}
}
