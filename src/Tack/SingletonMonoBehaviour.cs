/*
 * Gives each subclass one static instance, created on first Instance access unless Awake
 * registered one; types whose full name contains "Service" after its first character persist
 * across scene loads.
 */
using System;
using UnityEngine;

namespace Tack
{
	public class SingletonMonoBehaviour<T> : MonoBehaviour
		where T : SingletonMonoBehaviour<T>
	{
		protected static T instance;
		public static T Instance {
			get {
				if (instance == null) {
					var instanceObject = new GameObject (typeof(T).ToString ());
					instance = instanceObject.AddComponent<T> ();
					if (typeof(T).ToString().IndexOf("Service") > 0) {
						DontDestroyOnLoad (instance);
					}
				}
				return instance;
			}
		}

		protected virtual void Awake ()
		{
			if (instance == null) {
				instance = (T)this;
				if (typeof(T).ToString().IndexOf("Service") > 0) {
					DontDestroyOnLoad (instance);
				}
			}
		}
	}
}
