/*
 * Holds serializable data classes for a network config: shared ids and date strings, plus one
 * per-platform block each for iOS and Android with dialog messages in Japanese and English, a URL
 * and ad settings.
 */
using System;
using System.Security.Cryptography;
using UnityEngine;

namespace Sick
{
	[Serializable]
	public class SaveData
	{

        [Serializable]
        public class NetworkConfigClass
        {
            public string connection_id;
            public string dialog_id;
            public NetworkConfigOSClass ios;
            public NetworkConfigOSClass android;
            public string current_date;
            public string modified;
        }

        [Serializable]
        public class NetworkConfigOSClass
        {
            public string dialog_message_ja;
            public string dialog_message_en;
            public string dialog_url;
            public string ad_type_banner;
            public string ad_type_interstitial;
            /// <summary>
            /// Kept as a string, so callers must parse it before using it as a number.
            /// </summary>
            public string ad_interstitial_percent;
        }
    }
}
