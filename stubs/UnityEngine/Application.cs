// Stand-in for the Unity engine: the device and the frame clock (Application, Screen, Time, QualitySettings, Debug, GUI) on an Android phone.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXPlayer = 1, IPhonePlayer = 8, Android = 11 }

	public enum SystemLanguage { Chinese = 6, English = 10, French = 14, German = 15, Japanese = 22, Korean = 23, ChineseSimplified = 40, ChineseTraditional = 41 }

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static string persistentDataPath {
			get {
				string path = Host.DataPath;
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static SystemLanguage systemLanguage => Host.Language;
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static bool isShowingSplashScreen => false;
		public static int targetFrameRate { get; set; } = -1;
		public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;

		/// <summary>The device's browser (or mail app) opens the URL.</summary>
		public static void OpenURL(string url) { Engine.Print("OpenURL: " + url); }

		/// <summary>Asks the player to quit: Host.Quit runs at the end of the frame.</summary>
		public static void Quit() { Engine.quitRequested = true; }

		/// <summary>Writes a blank placeholder file at the end of the frame (nothing is drawn); a relative name goes under persistentDataPath, as on a phone.</summary>
		public static void CaptureScreenshot(string filename)
		{
			Engine.screenshots.Add(Path.IsPathRooted(filename) ? filename : Path.Combine(persistentDataPath, filename));
		}

		internal static void _writeScreenshot(string path)
		{
			string dir = Path.GetDirectoryName(path);
			if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
			File.WriteAllBytes(path, Array.Empty<byte>());
		}
	}

	public static class Screen
	{
		public static int width => Host.ScreenWidth;
		public static int height => Host.ScreenHeight;
	}

	/// <summary>Frames of 1/60 s; time is game time.</summary>
	public static class Time
	{
		public static float timeScale { get; set; } = 1f;
		public static float deltaTime => Engine.FrameTime * timeScale;
		public static float time => (float)Engine.time;
	}

	public static class QualitySettings
	{
		public static int vSyncCount { get; set; } = 1;
	}

	/// <summary>Prints through Host.Print; warnings and errors are marked.</summary>
	public static class Debug
	{
		static string _text(object message) =>
			message is null ? "Null" : message is Object o && o.m_Destroyed ? "null" : message.ToString();

		public static void Log(object message) { Engine.Print(_text(message)); }
		public static void LogWarning(object message) { Engine.Print("Warning: " + _text(message)); }
		public static void LogError(object message) { Engine.Print("Error: " + _text(message)); }

		/// <summary>Shown and counted as the engine does with an exception from a script.</summary>
		public static void LogException(Exception exception) { Engine.Report(exception); }
	}

	/// <summary>Immediate-mode GUI: nothing is drawn and no button is ever pressed.</summary>
	public static class GUI
	{
		public static void Label(Rect position, string text) { }
		public static void Box(Rect position, string text) { }
		public static bool Button(Rect position, string text) => false;
	}
}
