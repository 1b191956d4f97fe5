/*
 * Registers the device for push notifications once per install. The first instance survives scene
 * loads and later instances destroy themselves. Start instantiates a prefab from Resources until a
 * successful registration has set a PlayerPrefs flag; after that the object removes itself.
 * Handlers are attached to static manager events only while the object is enabled.
 */
using UnityEngine;
using NCMB;

namespace Sick {
    public class PushNotificationManager : MonoBehaviour {
        private string register_key = "register_prefs_key";
    
        private static bool _isInitialized = false;
    
        public virtual void Awake ()
        {
            if (!_isInitialized) {
                _isInitialized = true;
                DontDestroyOnLoad (this.gameObject);      
            } else {
                Destroy (this.gameObject);
            }
        }

        // Use this for initialization
        void Start () {

            // GetInt returns 0 for a missing key, so a fresh install always loads the prefab.
            if (PlayerPrefs.GetInt (register_key) != 1) {
                GameObject ncmb = (GameObject)Resources.Load ("Prefab/NCMB/NCMB");
                Instantiate (ncmb);
            } else {
                Destroy (this.gameObject);
            }
        }
    
        void OnEnable ()
        {
            NCMBManager.onRegistration += OnRegistration;   
            NCMBManager.onNotificationReceived += OnNotificationReceived;
        }
    
        void OnDisable ()
        {
            NCMBManager.onRegistration -= OnRegistration;   
            NCMBManager.onNotificationReceived -= OnNotificationReceived; 
        }
    
        private void OnRegistration (string errorMessage)
        {
            // A null message means success; only then is the flag saved, so a failed registration
            // is tried again on the next launch.
            if (errorMessage == null) {
                PlayerPrefs.SetInt (register_key, 1);
                PlayerPrefs.Save ();
                Debug.Log ("OnRegistrationSucceeded");
            } else {
                Debug.Log ("OnRegistrationFailed:" + errorMessage);
            }
        }
    
        private void OnNotificationReceived (NCMBPushPayload payload)
        {
            Debug.Log ("OnNotificationReceived");
        }
    }
}
