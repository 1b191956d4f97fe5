using UnityEngine;
using System.Collections.Generic;  //Needed for the push notification's message handler delegate

public class CrossPlatformPushNotificationController : MonoBehaviour 
{
	public string _IOSOneSignalId;
	public string _androidOneSignalId;
	public string _gmsAppId;
	
	// Use this for initialization
	private void Start () 
	{
		// OneSignal is set up once when this object starts, and received notifications go to
		// HandleNotification.
		OneSignal.Init( _androidOneSignalId, _gmsAppId, HandleNotification);
	}

	/// <summary>
	/// Only writes a log line. The message, the extra data and the isActive flag are not read.
	/// </summary>
	private static void HandleNotification(string message, Dictionary<string, object> additionalData, bool isActive)
	{
		Debug.Log("Handle push notification from One Signal");
	}
}
