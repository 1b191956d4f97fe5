using System;
using UnityEngine;
using UnityEngine.UI;

namespace Levels.Example
{
	/// <summary>
	/// Small helpers that make scene objects the way the editor would: a name, a parent and components.
	/// </summary>
	public static class Build
	{
		public static GameObject Obj(string name, Transform parent, params Type[] components)
		{
			var obj = new GameObject(name);
			if (parent != null) obj.transform.SetParent(parent, false);
			foreach (var type in components) obj.AddComponent(type);
			return obj;
		}

		/// <summary>A UI object: it has a RectTransform in place of the Transform.</summary>
		public static GameObject UI(string name, Transform parent, params Type[] components)
		{
			var obj = new GameObject(name, typeof(RectTransform));
			if (parent != null) obj.transform.SetParent(parent, false);
			foreach (var type in components) obj.AddComponent(type);
			return obj;
		}

		/// <summary>A Text in the editor's default font; with a key, TextStringReplacer fills it from the string table at Start.</summary>
		public static Text Label(string name, Transform parent, string key = null)
		{
			var text = UI(name, parent, typeof(Text)).GetComponent<Text>();
			text.font = Resources.Load<Font>("Font/Arial");
			if (key != null) text.gameObject.AddComponent<TextStringReplacer>().string_key = key;
			return text;
		}

		public static Image Picture(string name, Transform parent, string sprite = null)
		{
			var image = UI(name, parent, typeof(Image)).GetComponent<Image>();
			if (sprite != null) image.sprite = Resources.Load<Sprite>(sprite);
			return image;
		}

		public static SpriteRenderer Sprite(string name, Transform parent, string sprite = null)
		{
			var renderer = Obj(name, parent, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
			if (sprite != null) renderer.sprite = Resources.Load<Sprite>(sprite);
			return renderer;
		}

		/// <summary>A button with a label and a click action, as the editor wires the scene's buttons.</summary>
		public static Button Button(string name, Transform parent, string key, Action onClick)
		{
			var button = UI(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>();
			Label("Text", button.transform, key);
			if (onClick != null) button.onClick.AddListener(() => onClick());
			return button;
		}

		/// <summary>The full path of an object in the hierarchy, as "Canvases/UICanvas/Scores/CurrentScore".</summary>
		public static string PathOf(Transform t)
		{
			string path = t.name;
			for (var p = t.parent; p != null; p = p.parent) path = p.name + "/" + path;
			return path;
		}
	}
}
