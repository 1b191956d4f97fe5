using System;
using System.IO;
using UnityEngine;

namespace Levels.Example
{
	/// <summary>
	/// dotnet run --project example [-- --data DIR --lang ja|en|de|kr|zh_Hans|zh_Hant --seed N --scene main|adtest|debugtest]
	/// Starts the game and reads a player's commands from standard input, one a line; end of input
	/// closes the app.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			string data = "save", lang = "en", scene = "main";
			int seed = Environment.TickCount;
			for (int i = 0; i < args.Length; i += 2) {
				if (i + 1 == args.Length) return Usage("option " + args[i] + " needs a value");
				switch (args[i]) {
					case "--data": data = args[i + 1]; break;
					case "--lang": lang = args[i + 1]; break;
					case "--seed":
						if (!int.TryParse(args[i + 1], out seed)) return Usage("--seed needs a number");
						break;
					case "--scene":
						scene = args[i + 1];
						if (!Game.IsScene(scene)) return Usage("unknown scene " + scene);
						break;
					default: return Usage("unknown option " + args[i]);
				}
			}
			Directory.CreateDirectory(data);
			Game.Start(Path.GetFullPath(data), Language(lang), seed, scene);
			string line;
			while (!Host.HasQuit && (line = Console.ReadLine()) != null) {
				try {
					Game.Do(line);
				} catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException) {
					Host.Print("(can't read \"" + line + "\": " + e.Message + ")");
					Game.Do("help");
				}
			}
			if (!Host.HasQuit) Host.Quit();
			return 0;
		}

		static int Usage(string problem)
		{
			Console.Error.WriteLine(problem);
			Console.Error.WriteLine("usage: dotnet run --project example [-- --data DIR --lang ja|en|de|kr|zh_Hans|zh_Hant --seed N --scene main|adtest|debugtest]");
			return 2;
		}

		/// <summary>The device language that gives each of the game's text columns.</summary>
		public static SystemLanguage Language(string code)
		{
			switch (code) {
				case "ja": return SystemLanguage.Japanese;
				case "de": return SystemLanguage.German;
				case "kr": return SystemLanguage.Korean;
				case "zh_Hans": return SystemLanguage.ChineseSimplified;
				case "zh_Hant": return SystemLanguage.ChineseTraditional;
				default: return SystemLanguage.English;
			}
		}
	}
}
