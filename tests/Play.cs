using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Levels.Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Levels.Tests
{
	/// <summary>
	/// One player's phone: a fresh data folder, the game started on it as the example starts it, the
	/// player's commands, and what the game printed.
	/// </summary>
	public sealed class Play : IDisposable
	{
		public readonly string DataPath = Path.Combine(Path.GetTempPath(), "levels-test-" + Guid.NewGuid().ToString("N"));
		public readonly List<string> Output = new List<string>();
		readonly SystemLanguage _language;
		readonly int _seed;

		/// <summary>The demo tutorial's moves, each after the wait its messages take.</summary>
		public static readonly string[] TutorialMoves = {
			"wait 10", "swipe 0 1 right", "wait 8", "swipe 0 1 right", "wait 8", "swipe 0 0 up", "wait 8",
			"swipe 0 1 right", "wait 10", "swipe 1 0 up", "wait 8", "swipe 1 1 left", "wait 10",
		};

		/// <summary>The exceptions from the game's callbacks that the engine printed since the last start.</summary>
		public static int ExceptionCount { get; private set; }

		/// <summary>The scene's shared lookup points, once the game has started.</summary>
		public static CommonClasses Common => GameObject.Find("CommonClasses").GetComponent<CommonClasses>();
		public static BlockClasses Classes => GameObject.Find("BlockClasses").GetComponent<BlockClasses>();

		public Play(SystemLanguage language = SystemLanguage.English, int seed = 1, string scene = "main")
		{
			_language = language;
			_seed = seed;
			Directory.CreateDirectory(DataPath);
			Start(scene);
		}

		/// <summary>Starts the app (again) on this phone's data, as a new process.</summary>
		public void Start(string scene = "main")
		{
			ExceptionCount = 0;
			Host.Print = line => {
				Output.Add(line);
				if (line.StartsWith("Exception: ")) ExceptionCount++;
			};
			Game.Start(DataPath, _language, _seed, scene);
		}

		/// <summary>Runs the player's commands, one a line.</summary>
		public Play Do(params string[] commands)
		{
			foreach (var c in commands) Game.Do(c);
			return this;
		}

		/// <summary>Plays the demo tutorial through to the new game that follows it.</summary>
		public Play FinishTutorial()
		{
			return Do(TutorialMoves);
		}

		public string Screen()
		{
			return Game.Screen();
		}

		/// <summary>The printed lines that contain the text.</summary>
		public IEnumerable<string> Printed(string text)
		{
			return Output.Where(l => l.Contains(text));
		}

		/// <summary>The blocks on the board as (col, row) -> "R3", "B1", "Y2".</summary>
		public Dictionary<(int, int), string> Board()
		{
			var board = new Dictionary<(int, int), string>();
			foreach (var b in Game.Blocks()) {
				string type = b.info.type == global::Block.Type.RED ? "R" : b.info.type == global::Block.Type.BLUE ? "B" : "Y";
				board[(b.info.col_pos, b.info.row_pos)] = type + b.info.level;
			}
			return board;
		}

		public void Dispose()
		{
			if (!Host.HasQuit) Host.Quit();
			Host.Print = Console.WriteLine;
			try { Directory.Delete(DataPath, true); } catch (IOException) { }
		}
	}
}
