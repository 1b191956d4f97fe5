using UnityEngine;
using UnityEngine.UI;

#if UNITY_IPHONE
using UnityEngine.iOS;
#endif
using System.Collections.Generic;

public class FontReplacer : MonoBehaviour
{
    public Font defaultFont;
    public Font notoFont;
    public Font jaFont;
    public Font enFont;

    private static Dictionary<string, int> langFontIndex;

    void Awake()
    {
        Font font = _getFont();
        Text[] texts = Resources.FindObjectsOfTypeAll(typeof(Text)) as Text[];
        foreach (Text text in texts)
        {
            Debug.Log(text.font);
            if (text.font == null)
            {
                Debug.LogError("font missing!!!" + text.text);
            }

            if (text.font == null ||
                text.font.name != "commonFont")
            {
                text.font = font;
            }
        }
    }

    private Font _getFont()
    {
        string lang = GameUtil.getLang();
        if (lang != null)
        {
            if (langFontIndex == null)
            {
                langFontIndex = new Dictionary<string, int>(6) {
                    { "ja", 0 },
                    { "en", 1 },
                    { "zh_Hans", 2 },
                    { "zh_Hant", 2 },
                    { "kr", 2 },
                    { "de", 2 },
                };
            }
            int num;
            if (langFontIndex.TryGetValue(lang, out num))
            {
                switch (num)
                {
                    case 0:
                        return jaFont;

                    case 1:
                        return enFont;

                    case 2:
                        return notoFont;
                }
            }
        }
        return defaultFont;
    }

}
