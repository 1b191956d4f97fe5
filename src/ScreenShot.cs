using UnityEngine;
using System;
using System.Collections;
using System.IO;
using Tack;

/// <summary>
/// Captures the screen to screenshot.png under persistentDataPath (where Unity writes a relative
/// name on a phone) and hands back its path once the file is there.
/// </summary>
public class ScreenShot : SingletonMonoBehaviour<ScreenShot> {

	private static readonly string FILE_NAME = "screenshot.png";

	public void Take(Action<string> callback) {
		StartCoroutine(_take(callback));
	}

	/// <summary>
	/// The last shot is deleted first, so the wait is for the new one.
	/// </summary>
	private IEnumerator _take(Action<string> callback) {
		string path = Path.Combine(Application.persistentDataPath, FILE_NAME);
		if (File.Exists(path)) {
			File.Delete(path);
		}
		Application.CaptureScreenshot(FILE_NAME);
		while (!File.Exists(path)) {
			yield return null;
		}
		callback(path);
	}
}
