// Stand-in for the Unity engine: the device and the frame clock (Application, Screen, Time, QualitySettings, Debug, GUI) on an Android phone.
using System;
using System.IO;
using System.IO.Compression;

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

		/// <summary>Writes a blank screen-sized PNG at the end of the frame; a relative name goes under persistentDataPath, as on a phone.</summary>
		public static void CaptureScreenshot(string filename, int superSize = 0)
		{
			Engine.screenshots.Add(Path.IsPathRooted(filename) ? filename : Path.Combine(persistentDataPath, filename));
		}

		internal static void _writeScreenshot(string path)
		{
			string dir = Path.GetDirectoryName(path);
			if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
			File.WriteAllBytes(path, Png.Blank(Screen.width, Screen.height));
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

	/// <summary>Blank PNG images (there is no renderer).</summary>
	internal static class Png
	{
		static uint[] _table;

		internal static byte[] Blank(int width, int height)
		{
			width = Math.Max(width, 1);
			height = Math.Max(height, 1);
			var raw = new byte[(width * 3 + 1) * height];
			for (int i = 0; i < raw.Length; i++) raw[i] = (i % (width * 3 + 1)) == 0 ? (byte)0 : (byte)255;
			byte[] packed;
			using (var ms = new MemoryStream()) {
				using (var z = new ZLibStream(ms, CompressionLevel.Optimal, true)) z.Write(raw, 0, raw.Length);
				packed = ms.ToArray();
			}
			using var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			var header = new byte[13];
			_be(header, 0, (uint)width);
			_be(header, 4, (uint)height);
			header[8] = 8;  // bit depth
			header[9] = 2;  // RGB
			_chunk(png, "IHDR", header);
			_chunk(png, "IDAT", packed);
			_chunk(png, "IEND", Array.Empty<byte>());
			return png.ToArray();
		}

		static void _be(byte[] b, int at, uint v)
		{
			b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
		}

		static void _chunk(Stream s, string type, byte[] data)
		{
			var head = new byte[8];
			_be(head, 0, (uint)data.Length);
			for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
			s.Write(head, 0, 8);
			s.Write(data, 0, data.Length);
			uint crc = _crc(_crc(0xFFFFFFFFu, head, 4, 4), data, 0, data.Length) ^ 0xFFFFFFFFu;
			var tail = new byte[4];
			_be(tail, 0, crc);
			s.Write(tail, 0, 4);
		}

		static uint _crc(uint c, byte[] b, int at, int n)
		{
			if (_table == null) {
				var t = new uint[256];
				for (uint i = 0; i < 256; i++) {
					uint v = i;
					for (int k = 0; k < 8; k++) v = (v & 1) != 0 ? 0xEDB88320u ^ (v >> 1) : v >> 1;
					t[i] = v;
				}
				_table = t;
			}
			for (int i = at; i < at + n; i++) c = _table[(c ^ b[i]) & 0xFF] ^ (c >> 8);
			return c;
		}
	}
}
