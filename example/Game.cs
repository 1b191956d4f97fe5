using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Levels.Example
{
	/// <summary>
	/// Starts the game as the device does and plays it with a player's commands, one a line.
	/// </summary>
	public static class Game
	{
		/// <summary>Seconds of frames run after a start, a swipe, a tap or a press, for the game to settle.</summary>
		public const float StartSeconds = 3f, SwipeSeconds = 1.5f, TapSeconds = 1f;

		static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action> {
			["main"] = Scenes.MainScene, ["adtest"] = Scenes.AdTest, ["debugtest"] = Scenes.DebugTest,
		};

		/// <summary>Whether Start can load a scene of this name.</summary>
		public static bool IsScene(string name) => _scenes.ContainsKey(name);

		/// <summary>Starts a fresh process on the data folder: loads the scene and runs its first seconds.</summary>
		public static void Start(string dataPath, SystemLanguage language = SystemLanguage.English, int seed = 1, string scene = "main")
		{
			Host.Reset();
			_freshStatics();
			Host.DataPath = dataPath;
			Host.Language = language;
			Host.Seed(seed);
			Prefabs.Register();
			if (!IsScene(scene)) throw new ArgumentException("unknown scene: " + scene);
			Host.LoadScene(_scenes[scene]);
			Host.Run(StartSeconds);
		}

		/// <summary>
		/// A start is a new process: the game's static fields begin again from their initializers, as
		/// they do when the phone launches the app (the tests start it many times in one process).
		/// The first start records each field's value after its type initializer; later starts put those
		/// values back. That is a fresh start while no static field begins with an object that the game
		/// then changes (none does: they hold strings, numbers and lazily made instances); the generic
		/// singletons' instances are left, and are found destroyed.
		/// </summary>
		static void _freshStatics()
		{
			if (_initialStatics == null) {
				_initialStatics = new Dictionary<FieldInfo, object>();
				foreach (var type in typeof(GameService).Assembly.GetTypes()) {
					if (type.ContainsGenericParameters) continue;
					RuntimeHelpers.RunClassConstructor(type.TypeHandle);
					foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (!field.IsLiteral && !field.IsInitOnly) _initialStatics[field] = field.GetValue(null);
					}
				}
				return;
			}
			foreach (var initial in _initialStatics) initial.Key.SetValue(null, initial.Value);
		}

		static Dictionary<FieldInfo, object> _initialStatics;

		/// <summary>Runs one command; false once the game has quit.</summary>
		public static bool Do(string line)
		{
			var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#")) return !Host.HasQuit;
			string rest = line.Trim().Substring(words[0].Length).Trim();
			switch (words[0]) {
				case "wait":
					Host.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
					break;
				case "swipe":
					Swipe(int.Parse(words[1]), int.Parse(words[2]), words[3]);
					break;
				case "tap":
					_common().GetComponent<Sick.UIManager>().onButtonClick(rest);
					Host.Run(TapSeconds);
					break;
				case "toggle":
					Toggle(rest);
					break;
				case "tab":
					_common().GetComponent<Sick.BasicRowManager>().createRowsFromMaster(rest);
					Host.Run(TapSeconds);
					break;
				case "press":
					if (!Press(rest)) Host.Print("(no button \"" + rest + "\" on screen)");
					Host.Run(TapSeconds);
					break;
				case "back":
					Host.KeyDown(KeyCode.Escape);
					Host.Step();
					Host.KeyUp(KeyCode.Escape);
					Host.Run(TapSeconds);
					break;
				case "pause":
					Host.Pause();
					break;
				case "resume":
					Host.Resume();
					Host.Run(TapSeconds);
					break;
				case "quit":
					Host.Quit();
					break;
				case "screen":
					Host.Print(Screen());
					break;
				default:
					Host.Print("commands: wait S | swipe COL ROW up|down|left|right | tap NAME | toggle bgm|sound | tab NAME | press LABEL|N | back | pause | resume | quit | screen");
					break;
			}
			return !Host.HasQuit;
		}

		/// <summary>A drag over the block at (col, row): pressed on it, moved 150 px that way, released.</summary>
		public static void Swipe(int col, int row, string dir)
		{
			var block = Blocks().FirstOrDefault(b => b.info.col_pos == col && b.info.row_pos == row);
			if (block == null) {
				Host.Print("(no block at " + col + "," + row + ")");
				return;
			}
			Vector3 from = Camera.main.WorldToScreenPoint(block.transform.position);
			Vector2 step = dir switch {
				"up" => new Vector2(0, 30), "down" => new Vector2(0, -30),
				"left" => new Vector2(-30, 0), "right" => new Vector2(30, 0),
				_ => throw new ArgumentException("direction: up, down, left or right"),
			};
			Vector2 p = new Vector2(from.x, from.y);
			Host.PointerDown(p);
			Host.Step();
			for (int i = 0; i < 5; i++) {
				p += step;
				Host.PointerMove(p);
				Host.Step();
			}
			Host.PointerUp(p);
			Host.Run(SwipeSeconds);
		}

		/// <summary>The settings switches: flips the toggle and calls its handler, as the switch does when touched.</summary>
		public static void Toggle(string which)
		{
			var ui = _common().GetComponent<Sick.UIManager>();
			string path = which == "bgm" ? "BgmSwitch" : "SoundSwitch";
			var toggle = GameObject.Find("Canvases/MenuListCanvas").transform.Find("View/ConfigView/" + path + "/Toggle").GetComponent<UnityEngine.UI.Toggle>();
			toggle.isOn = !toggle.isOn;
			if (which == "bgm") ui.onBgmToggleClick(true); else ui.onSoundToggleClick(true);
			Host.Run(TapSeconds);
		}

		/// <summary>
		/// Clicks a button by its label or its number (from 1): of the open dialog if there is one,
		/// else of the item list's rows, else of the menu's rows.
		/// </summary>
		public static bool Press(string label)
		{
			foreach (var buttons in new[] { DialogButtons(), _rows("Canvases/ItemListCanvas"), _rows("Canvases/MenuListCanvas") }) {
				if (buttons.Count == 0) continue;
				Button hit = int.TryParse(label, out int n) && n >= 1 && n <= buttons.Count
					? buttons[n - 1]
					: buttons.FirstOrDefault(b => _label(b) == label || b.name == label);
				if (hit == null) continue;
				if (!hit.interactable) {
					Host.Print("(\"" + label + "\" can't be pressed)");
					return true;
				}
				hit.onClick.Invoke();
				return true;
			}
			return false;
		}

		/// <summary>The buttons of the dialog on screen, in order.</summary>
		public static List<Button> DialogButtons()
		{
			var dialog = UnityEngine.Object.FindObjectOfType<DialogUI>();
			if (dialog == null) return new List<Button>();
			var container = dialog.transform.Find("Container");
			var list = new List<Button>();
			foreach (Transform t in container) {
				var b = t.GetComponent<Button>();
				if (b != null && t.gameObject.activeSelf && b.enabled) list.Add(b);
			}
			return list;
		}

		static List<Button> _rows(string canvas)
		{
			var list = new List<Button>();
			var view = GameObject.Find(canvas)?.transform.Find("View");
			if (view == null || !_onScreen(view)) return list;
			foreach (Transform t in view.Find("ScrollView/List")) {
				var b = t.GetComponent<Button>();
				if (b != null && t.gameObject.activeInHierarchy) list.Add(b);
			}
			return list;
		}

		static string _label(Button b)
		{
			var name = b.transform.Find("Name") ?? b.transform.Find("Text");
			return name?.GetComponent<Text>()?.text;
		}

		public static List<Block> Blocks()
		{
			var list = new List<Block>();
			var blockList = GameObject.Find("BlockList");
			if (blockList == null) return list;
			foreach (Transform t in blockList.transform) {
				var b = t.GetComponent<Block>();
				if (b != null) list.Add(b);
			}
			return list;
		}

		/// <summary>The board as a 5 x 5 grid of type and level (row 4 on top), then every text on screen.</summary>
		public static string Screen()
		{
			var sb = new StringBuilder();
			sb.AppendLine("board (col 0-4 left to right, row 4 on top):");
			var blocks = Blocks();
			for (int row = 4; row >= 0; row--) {
				sb.Append("  ").Append(row).Append(" |");
				for (int col = 0; col < 5; col++) {
					var b = blocks.FirstOrDefault(x => x.info.col_pos == col && x.info.row_pos == row);
					sb.Append(' ').Append(b == null ? " .." : _cell(b.info));
				}
				sb.AppendLine();
			}
			sb.AppendLine("texts:");
			foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>()) {
				if (!text.enabled || string.IsNullOrEmpty(text.text) || text.color.a < 0.01f || !_onScreen(text.transform)) continue;
				if (Build.PathOf(text.transform).StartsWith("BlockList/")) continue; // the board shows the blocks' levels
				sb.Append("  ").Append(Build.PathOf(text.transform)).Append(": ").AppendLine(text.text.Replace("\n", " / "));
			}
			return sb.ToString().TrimEnd();
		}

		static string _cell(Block.BlockInfo info)
		{
			string type = info.type switch { Block.Type.RED => "R", Block.Type.BLUE => "B", Block.Type.YELLOW => "Y", _ => "?" };
			return (type + info.level).PadLeft(3);
		}

		/// <summary>Off screen: under a view that the game slid away (the closed menu, the hidden records).</summary>
		static bool _onScreen(Transform t)
		{
			for (; t != null; t = t.parent) {
				if (t is RectTransform rt && (Mathf.Abs(rt.anchoredPosition.x) >= Host.ScreenWidth || Mathf.Abs(rt.anchoredPosition.y) >= Host.ScreenHeight)) return false;
			}
			return true;
		}

		static GameObject _common()
		{
			return GameObject.Find("CommonClasses");
		}
	}
}
