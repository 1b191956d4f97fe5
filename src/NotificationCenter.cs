using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Posts by name. A post calls the method of that name on each observer of the name, passing the
/// Notification when the method takes one. Destroyed observers are passed over and dropped.
/// </summary>
public class NotificationCenter {

	private static NotificationCenter _defaultCenter;

	public static NotificationCenter DefaultCenter {
		get {
			if (_defaultCenter == null) {
				_defaultCenter = new NotificationCenter();
			}
			return _defaultCenter;
		}
	}

	private Dictionary<string, List<Component>> observers = new Dictionary<string, List<Component>>();

	/// <summary>
	/// An observer added twice for the same name is called once.
	/// </summary>
	public void AddObserver(Component observer, string name) {
		if (!observers.ContainsKey(name)) {
			observers[name] = new List<Component>();
		}
		if (!observers[name].Contains(observer)) {
			observers[name].Add(observer);
		}
	}

	public void PostNotification(Component sender, string name, Hashtable data = null) {
		if (!observers.ContainsKey(name)) {
			return;
		}
		observers[name].RemoveAll(observer => observer == null);
		Notification notification = new Notification(sender, name, data);
		// A copy, so observers added while posting do not break the loop.
		foreach (Component observer in observers[name].ToArray()) {
			MethodInfo method = observer.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method == null) {
				continue;
			}
			object[] args = (method.GetParameters().Length == 1) ? new object[] { notification } : null;
			method.Invoke(observer, BindingFlags.DoNotWrapExceptions, null, args, null);
		}
	}

	public class Notification {
		public Component sender;
		public string name;
		public Hashtable data;

		public Notification(Component sender, string name, Hashtable data) {
			this.sender = sender;
			this.name = name;
			this.data = data;
		}
	}
}
