/*
 * Opens the device mail client through a mailto URL. claim passes a subject to _send, which fills
 * in defaults, appends the version, system language and platform to the body, percent-escapes the
 * subject and body, then hands the URL to Application.OpenURL.
 */
using System;
using UnityEngine;

namespace Sick {
    /// <summary>
    /// メール
    /// </summary>
    public class MailService : MonoBehaviour {
        private static MailService _instance;
        public static MailService Instance
        {
            get
            {
                if (_instance == null)
                {
                    // Created lazily on first access and kept across scene loads, so later callers
                    // share one component.
                    _instance = new GameObject("MailService").AddComponent<MailService>();
                    DontDestroyOnLoad(_instance.gameObject);
                }
                return _instance;
            }
        }

        public void claim(string subject) {
            this._send(null, subject);
        }

        private void _send(string email = null, string subject = null, string body = null)
        {
            if (email == null) email = Define.MAIL_ADDRESS;
            if (subject == null) subject = "(No Title)";
            if (body == null) body = string.Empty;

            body += "\n\n";
            body += "version: " + Define.BUNDLE_VERSION + "\n";
            body += "lang: " + Application.systemLanguage + "\n";
            body += "platform: " + Application.platform + "\n";

            // Escaping turns the appended newlines and spaces into percent codes so they survive
            // inside the URL query.
            body = Uri.EscapeDataString(body);
            subject = Uri.EscapeDataString(subject);

            Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
        }
    }
}
