// Stand-in for the Unity engine: Resources (data files next to the program, the host's prefab templates, blank art), the asset types and PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] m_Bytes;

		internal TextAsset(string name, byte[] bytes) { m_Name = name; m_Bytes = bytes; }

		/// <summary>UTF-8, without a byte order mark.</summary>
		public string text => new UTF8Encoding(false).GetString(m_Bytes).TrimStart('\uFEFF');

		public override string ToString() => text;
	}

	public class Texture : Object { }

	public class Texture2D : Texture { }

	/// <summary>Blank art: 0.5 x 0.5 world units.</summary>
	public sealed class Sprite : Object
	{
		internal Sprite(string name) { m_Name = name; }
	}

	public sealed class Font : Object
	{
		public Font(string name) { m_Name = name; }
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();
		static readonly Dictionary<(Type, string), Object> _assets = new Dictionary<(Type, string), Object>();
		static readonly string[] _textExtensions = { ".csv", ".txt", ".json", ".bytes", ".xml" };

		internal static void Clear()
		{
			s_Prefabs.Clear();
			_assets.Clear();
		}

		/// <summary>A registered prefab template, else a data file Resources/PATH.csv (.txt, .json, .bytes) as a TextAsset, else null.</summary>
		public static Object Load(string path) => Load(path, typeof(Object));

		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

		public static Object Load(string path, Type systemTypeInstance)
		{
			var type = systemTypeInstance ?? typeof(Object);
			if (type.IsAssignableFrom(typeof(GameObject)) || typeof(Component).IsAssignableFrom(type)) {
				if (s_Prefabs.TryGetValue(path, out var template) && template) {
					if (type.IsInstanceOfType(template)) return template;
					if (typeof(Component).IsAssignableFrom(type)) return template.GetComponent(type);
				}
			}
			if (type.IsAssignableFrom(typeof(TextAsset))) {
				var text = _text(path);
				if (text != null) return text;
			}
			if (type == typeof(Sprite) || type == typeof(AudioClip) || type == typeof(Font) || type == typeof(Texture) || type == typeof(Texture2D)) {
				return _placeholder(type, path);
			}
			return null;
		}

		static TextAsset _text(string path)
		{
			foreach (var ext in _textExtensions) {
				string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
				if (File.Exists(file)) return new TextAsset(Path.GetFileName(path), File.ReadAllBytes(file));
			}
			return null;
		}

		/// <summary>Missing art: a blank asset named after the last path segment, the same one each time.</summary>
		static Object _placeholder(Type type, string path)
		{
			if (_assets.TryGetValue((type, path), out var found)) return found;
			string name = path.Substring(path.LastIndexOf('/') + 1);
			Object asset;
			if (type == typeof(Sprite)) asset = new Sprite(name);
			else if (type == typeof(AudioClip)) asset = new AudioClip(name);
			else if (type == typeof(Font)) asset = new Font(name);
			else asset = new Texture2D { m_Name = name };
			return _assets[(type, path)] = asset;
		}

		/// <summary>Every object of the type, inactive ones and prefab templates included; the array's element type is the asked type.</summary>
		public static Object[] FindObjectsOfTypeAll(Type type) =>
			Engine.ToArray(Engine.FindObjects(type, true).Concat(_assets.Values.Where(type.IsInstanceOfType)), type);
	}

	/// <summary>Kept in a file under Application.persistentDataPath: read on first use, written on Save (and on pause and quit).</summary>
	public static class PlayerPrefs
	{
		const string FileName = "playerprefs.json";
		static Dictionary<string, object> _data;

		internal static void Drop() { _data = null; }

		static Dictionary<string, object> _prefs {
			get {
				if (_data == null) _data = _read();
				return _data;
			}
		}

		static string _path => Path.Combine(Application.persistentDataPath, FileName);

		static Dictionary<string, object> _read()
		{
			var data = new Dictionary<string, object>();
			if (!File.Exists(_path)) return data;
			try {
				var saved = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(_path));
				foreach (var pair in saved) {
					var v = pair.Value;
					if (v.ValueKind == JsonValueKind.String) data[pair.Key] = v.GetString();
					else if (v.ValueKind == JsonValueKind.Number) data[pair.Key] = v.GetInt32();
				}
			} catch (Exception e) when (e is JsonException || e is IOException || e is FormatException || e is InvalidOperationException) {
				Debug.LogWarning("PlayerPrefs: " + _path + " could not be read: " + e.Message);
			}
			return data;
		}

		public static void Save()
		{
			if (_data == null) return;
			var saved = new SortedDictionary<string, object>(_data, StringComparer.Ordinal);
			File.WriteAllText(_path, JsonSerializer.Serialize(saved, new JsonSerializerOptions { WriteIndented = true }));
		}

		public static int GetInt(string key, int defaultValue = 0) => _prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
		public static string GetString(string key, string defaultValue = "") => _prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
		public static void SetInt(string key, int value) { _prefs[key] = value; }
		public static void SetString(string key, string value) { _prefs[key] = value ?? string.Empty; }
	}
}
