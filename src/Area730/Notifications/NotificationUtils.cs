using UnityEngine;

using System;
using System.Collections.Generic;

namespace Area730.Notifications
{
	public class ColorUtils
	{
		/// Gets the hex.
		private static string GetHex(int num)
		{
			string hexStr = "0123456789ABCDEF";
			return string.Empty + hexStr[num];
		}

		/// <summary>
		/// Each channel is scaled to 0–255, truncated, and written as its high then low hex digit,
		/// with alpha left out. Color(1, 0.5, 0) gives 255, 127 (from 127.5), 0, which is "FF7F00".
		/// Channels outside 0..1 give indexes outside 0–15, so GetHex throws.
		/// </summary>
		public static string ToHtmlStringRGB(Color color)
		{
			float rVal = color.r * 255;
			float gVal = color.g * 255;
			float bVal = color.b * 255;

			string firstPairR = GetHex((int)Mathf.Floor(((int)rVal) / 16));
			string secondPairR = GetHex ((int)Mathf.Round(((int)rVal) % 16));
			string firstPairG = GetHex((int)Mathf.Floor(((int)gVal) / 16));
			string secondPairG = GetHex ((int)Mathf.Round(((int)gVal) % 16));
			string firstPairB = GetHex((int)Mathf.Floor(((int)bVal) / 16));
			string secondPairB = GetHex ((int)Mathf.Round(((int)bVal) % 16));

			string returnVal = firstPairR+secondPairR+firstPairG+secondPairG+firstPairB+secondPairB;
			return returnVal;
		}

	}

	[Serializable]
	public class DataHolder : ScriptableObject
	{
		//A list of notifications, each an instance of NotificationInstance
		public List<NotificationInstance> notifications = new List<NotificationInstance> ();

		//For the purposes of assigning the notification to a specific Unity Class
		public string unityClass = "com.unity3d.player.UnityPlayerNativeActivity";

		//Prints out each notification - For debug purposes
		public void print()
		{
			// A null entry in the list throws NullReferenceException.
			foreach( NotificationInstance notification in notifications)
			{
				notification.Print();
			}
		}
	}
}
