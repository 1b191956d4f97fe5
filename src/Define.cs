/*
 * Holds app-wide settings as static strings: identifiers, store, share and support links, an
 * analytics id, a sprite folder and the target OS name.
 */
using UnityEngine;

public class Define : MonoBehaviour {
    public static bool DEBUG_MODE = false;

    public static string BUNDLE_VERSION = "1.5.0";
    public static string URL_SCHEME = "levels"; 
    public static string MAIL_ADDRESS = "support@levels.example";
    public static string IOS_APP_ID = "YOUR_IOS_APP_ID";
    public static string AN_APP_ID = "YOUR_ANDROID_APP_ID";
    /// <summary>
    /// Static initializers run in declaration order, so the app id fields must stay above the URLs
    /// built from them.
    /// </summary>
    public static string IOS_STORE_URL = "https://itunes.apple.com/jp/app/id" + IOS_APP_ID;
    public static string AN_STORE_URL = "https://play.google.com/store/apps/details?id=" + AN_APP_ID;
    public static string IOS_STORE_URL_SHORT = "https://levels.example/ios";
    public static string AN_STORE_URL_SHORT = "https://levels.example/android";
    public static string TRANSFER_APP_URL = "https://levels.example/app";

    public static string SHARE_URL_TEXT = TRANSFER_APP_URL;
    public static string GOOGLE_ANALYTICS_ID = "YOUR_GOOGLE_ANALYTICS_ID"; 
    public static string GAMEICONS_PATH = "Sprite/gameicons/";

    public static string OS_NAME = "android";

    /// <summary>
    /// Both fields point at the Android store link, matching OS_NAME.
    /// </summary>
    public static string STORE_URL = AN_STORE_URL;
    public static string REVIEW_URL = AN_STORE_URL;

    public static string LEADERBOARD_ID_BEST = string.Empty;
    public static string LEADERBOARD_ID_TOTAL = string.Empty;

}
