using UnityEngine;
using System.Collections;
using System;
using Tack;

public class GameUtil : SingletonMonoBehaviour<GameUtil> {

    public void info(object message) {
        Debug.Log(message);
    }

    public void error(object message) {
        Debug.LogError(message);
    }

    public int convertStrToInt(string str) {
        return int.Parse(str);
     }

    public void wait(float time, Action callback)
    {
        StartCoroutine(_wait(time, callback));
    }

    private IEnumerator _wait(float time, Action callback)
    {
        yield return new WaitForSeconds(time);
        callback();
    }

    public static bool isIOS()
    {
        #if UNITY_IOS
        return true;
        #else
        return false;
        #endif
    }

    public static bool isAndroid()
    {
        #if UNITY_ANDROID
        return true;
        #else
        return false;
        #endif

    }

    public static bool isEditor()
    {
        #if UNITY_EDITOR
        return true;
        #else
        return false;
        #endif

    }

    public static string getLang()
    {
        string code = "en";

        switch(Application.systemLanguage) {
        case SystemLanguage.Japanese:
            code = "ja";
            break;

        case SystemLanguage.Chinese:
        case SystemLanguage.ChineseTraditional:
            code = "zh_Hant";
            break;

        case SystemLanguage.ChineseSimplified:
            code = "zh_Hans";
            break;

        case SystemLanguage.Korean:
            code = "kr";
            break;
            
        case SystemLanguage.German:
            code = "de";
            break;
        
        default:
            code = "en";
            break;
        }

        return code;
    }

    public static string getRandString(int length = 12)
    {
        string str = System.Guid.NewGuid().ToString("N").Substring(0, length);
        return str;
    }

    public static bool isNetworkOnline() {

        bool status = false;
        NetworkReachability internetReachability = Application.internetReachability;
        switch (internetReachability)
        {
        case NetworkReachability.NotReachable:
            Debug.Log("オフライン：ネットワークには到達不可");
            status = false;
            break;

        case NetworkReachability.ReachableViaCarrierDataNetwork:
            Debug.Log("オンライン：キャリアデータネットワーク経由で到達可能");
            status = true;
            break;

        case NetworkReachability.ReachableViaLocalAreaNetwork:
            Debug.Log("オンライン：Wifiまたはケーブル経由で到達可能");
            status = true;
            break;

        }
        return status;

    }

}
