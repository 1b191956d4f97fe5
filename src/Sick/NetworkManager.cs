/*
 * Fetches a JSON config from a fixed URL when the scene starts, stores it through the shared file
 * helper on CommonClasses, and hands the iOS or Android section to ADService to set up ads. The
 * get and post coroutines both wrap a WWW request and wait on checkTimeOut, which polls each frame
 * until the request finishes or timeoutsec elapses. Only get reports the response body, through a
 * callback that runs when the request finished without an error. getQuery builds the URL for a GET
 * from a parameter dictionary.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ObroLin;

namespace Sick{
    /// <summary>
    /// リクエストの種別
    /// </summary>
    public enum ConnectionType{
        POST,
        GET
    };

    /// <summary>
    /// ネットワーク管理クラス
    /// </summary>
public class NetworkManager : MonoBehaviour {

  /// <summary>
  /// 各種ネットワーク上のデータをここから保持する
  /// </summary>
  /// <remarks>
  /// （石の課金とか、ハイスコアの改竄検知とか、ランキングとか）
  /// </remarks>
  private CommonClasses common;
  
  /// <summary>
  /// Seconds checkTimeOut waits; it is compared against Time.time, so it counts scaled game time.
  /// </summary>
  private float timeoutsec = 5.0f; // 通信のタイムアウト

	void Awake(){
		// Awake runs before Start, so common is set before refreshConfig's callback writes through
		// it.
		this.common = GameObject.Find ("CommonClasses").transform.GetComponent<CommonClasses> ();
	}
	// Use this for initialization
	void Start() {
    refreshConfig();
  }
	/// <summary>
	/// サバ管からconfig情報をロードし保存する	
	/// </summary>
  public void refreshConfig() {
    string connection_url = "https://api.example/levels/config.php";
    StartCoroutine(get(connection_url,
                           (string www_text) => {
                             // An empty or null body returns early, leaving any previously saved
                             // config in place.
                             if (www_text == null || www_text == string.Empty) {
                               return;
                             }
                             SaveData.NetworkConfigClass json = LitJson.JsonMapper.ToObject<SaveData.NetworkConfigClass>(www_text);
                             // The config is saved before connection_id is checked, so only the ad
                             // setup depends on connection_id being "config".
                             common.file.save<SaveData.NetworkConfigClass>(json, KeyDefine.NETWORK_CONFIG);
                             if (json.connection_id != null && json.connection_id == "config") {
                                 // iOS settings are the default and are replaced only when
                                 // GameUtil reports Android.
                                 SaveData.NetworkConfigOSClass os_info = json.ios;
                                                  		if (GameUtil.isAndroid()) {
                                                    			os_info = json.android;
                                                  		}
                                                  		ADService.Instance.initAD (os_info);
                                           }
                           }));
  }

  /// <summary>
  /// ローカルに保存していたサバ管のconfig情報をロードする
  /// </summary>
  public SaveData.NetworkConfigClass getSavedConfig() {
    return common.file.load<SaveData.NetworkConfigClass>(KeyDefine.NETWORK_CONFIG);
  }

  /// <summary>
  /// GETリクエスト用のクエリ文字列を作成する。（&が目印）
  /// </summary>
  public string getQuery(string url_root, Dictionary<string,string> param_dic) {
    // For root "u" and the pairs a=1 and b=2, the loop builds "u?a=1&b=2"; an empty dictionary
    // leaves "u?".
    string url_query = url_root + "?";
    int count = 0;
    foreach (KeyValuePair<string, string> item in param_dic) {
      // The post-increment makes this true from the second pair on, so no & comes before the first
      // pair.
      if (count++ > 0) {
        url_query += "&";
      }
      url_query = url_query + item.Key + "=" + item.Value;
    }
    return url_query;
  }
  /// <summary>
  /// Getメソッドを使って情報を取得する
  /// </summary>
  public IEnumerator get(string url, System.Action<string> callback){
    WWW www = new WWW(url);
    yield return StartCoroutine(checkTimeOut(www, timeoutsec));
    // After a timeout the request has no error and is not done, so neither branch runs and
    // callback is not called.
    if (www.error != null) {
      Debug.Log("HttpGet NG: " + www.error);
      yield return null; // EASの呼び出し時にここを通る事があるので修正
    } else if (www.isDone) {
      callback(www.text);
      yield return www.text;
    }
  }

  /// <summary>
  /// Postメソッドを使って情報を送信する
  /// </summary>
  public IEnumerator post(string url, Dictionary<string,string> post){
    WWWForm form = new WWWForm();
    foreach (KeyValuePair<string, string> post_arg in post) {
      form.AddField( post_arg.Key, post_arg.Value);
    }
    WWW www = new WWW(url, form);
    // The response is only logged, so callers get no result back from a post.
    yield return StartCoroutine( checkTimeOut(www, timeoutsec) );
    if( www.error != null){
      Debug.Log("HttpPost NG: " + www.error);
    } else if( www.isDone ){
      Debug.Log( "HttpPost OK: " + www.text );
    }
  }
	/// <summary>
	/// 通信先がタイムアウトするかのチェックルーティーン
	/// </summary>
  IEnumerator checkTimeOut(WWW www, float timeout ){
    float requestTime = Time.time;       
    while(!www.isDone ){          
      // Polls once per frame; on timeout the loop breaks, but the WWW request is not stopped here.
      if( Time.time - requestTime < timeout ){              
        yield return null;
      }else{                
        Debug.Log("TimeOut");              
        break;          
      }
    }        
    yield return null;  
  }
}  // end class
}
