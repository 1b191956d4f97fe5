/*
 * Checks the app's dealings with its notice and config servers, ads, push and local notifications,
 * analytics, share and mail, all through the text the simulated phone prints. Tests start from
 * Ready or Restart and assert on printed lines, screen text and saved values. WithServers points
 * the simulated servers at a temporary folder holding only the given files, so a test can choose
 * the server replies or have none at all. GameOverAndRetry ends a game from the menu and picks the
 * second button, so that game-over effects such as ads and push registration fire.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Levels.Tests.Play;

namespace Levels.Tests
{
	/// <summary>The notice and config servers, ads, notifications, analytics, share and mail.</summary>
	public class ServiceTests : PhoneTests
	{
		/// <summary>
		/// These fixed printed lines are reused by several tests, so each assertion matches the
		/// whole prefix.
		/// </summary>
		const string Notice = "server_notice_id_welcome-1", AdgSetUp = "[ADG] interstitial YOUR_ADG_INTERSTITIAL_ANDROID_ID_other set up",
			AdMob = "[AdMob] interstitial ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";

		/// <summary>The game ends through the menu's retry, then the player picks Play again (the second button).</summary>
		static void GameOverAndRetry(Play play) => play.Do("tap menu_open", "tap retry", "press OK", "wait 1", "press 2", "wait 8");

		/// <summary>Runs with the servers' folder holding only the given files (none: offline).</summary>
		static void WithServers(Action run, params (string path, string text)[] files)
		{
			// A new GUID per call keeps repeated or parallel runs from sharing a folder.
			string dir = Path.Combine(Path.GetTempPath(), "levels-servers-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			foreach (var (path, text) in files) {
				// Creates any subfolders that a file path names before writing the file.
				Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(dir, path)));
				File.WriteAllText(Path.Combine(dir, path), text);
			}
			Host.ServersFolder = dir;
			// The folder is unset and deleted even when run throws, so later tests see the normal
			// servers again.
			try { run(); } finally { Host.ServersFolder = null; Directory.Delete(dir, true); }
		}

		// The notice server
		[Theory]
		[InlineData("Read more", true)]
		[InlineData("Close", false)]
		public void NoticeShowsOnceAfterTheGoalsAndReadMoreOpensItsPage(string button, bool opens)
		{
			// The notice's shown count starts at 0 in the saves.
			using var play = Ready((Notice, 0));
			Assert.Contains("TitleText: Welcome to Levels", play.Screen());
			play.Do("press " + button);
			// Only Read more opens the page; Close leaves no OpenURL line.
			Assert.Equal(opens, play.Printed("OpenURL: https://levels.example/news/welcome").Any());
			Restart(play);
			Assert.DoesNotContain("Welcome to Levels", play.Screen());
			// After one showing, the key saved under the notice's id holds 1, and the restart does
			// not show the notice.
			Assert.Equal(1, SaveWrapper.getInt(Notice));
		}

		[Fact]
		public void NoNoticeIsAskedForBeforeTheGoalsAreDone()
		{
			using var play = Ready((Notice, 0), (KeyDefine.TUTORIAL_IS_COMPLETE_ALL_ACHIVEMENTS, 0));
			// With the goals flag at 0, no request to the notice server is printed at all.
			Assert.Empty(play.Printed("notice-server"));
			Assert.DoesNotContain("Welcome to Levels", play.Screen());
		}

		[Fact]
		public void NoticeShowsAsOftenAsItsShowCount() => WithServers(() => {
			using var play = Ready();
			var shown = new List<bool>();
			// The loop's increment restarts the phone after each check, so the three entries are
			// three launches; show_count 2 allows the first two.
			for (int i = 0; i < 3; i++, Restart(play)) shown.Add(play.Screen().Contains("TitleText: Twice"));
			Assert.Equal(new[] { true, true, false }, shown);
		}, ("ssl.notice-server.example/levels/config.json", "{\"id\":\"twice\",\"show_count\":2,\"title\":\"Twice\",\"ok_button\":\"OK\",\"cancel_button\":\"Close\"}"));

		// The config server
		[Fact]
		public void ConfigIsFetchedAtStartSavedAndSetsUpTheAds()
		{
			using var play = new Play();
			Assert.Contains("[www] GET https://api.example/levels/config.php -> ok", play.Output);
			// The fetched config is written as a JSON file, named after KeyDefine.NETWORK_CONFIG,
			// in the data folder.
			Assert.True(File.Exists(Path.Combine(play.DataPath, KeyDefine.NETWORK_CONFIG + ".json")));
			var config = Common.network.getSavedConfig();
			Assert.Equal(("config", "2024-04-01 09:00:00"), (config.connection_id, config.modified));
			Assert.Equal(("https://levels.example/download/android", "adg", "30"), (config.android.dialog_url, config.android.ad_type_interstitial, config.android.ad_interstitial_percent));
			// The boot sets the ads up once, the config's Android part a second time.
			Assert.Equal(3, play.Output.Count(l => l == "adg"));
			Assert.Equal(2, play.Printed(AdgSetUp).Count());
			Assert.Equal(0, ExceptionCount);
		}

		[Fact]
		public void OfflineTheGameStartsWithoutAConfig() => WithServers(() => {
			using var play = Ready();
			// With no files the servers answer nothing, so the GET logs offline, no config is
			// saved and the ads are set up only once.
			Assert.Contains("[www] GET https://api.example/levels/config.php -> offline", play.Output);
			Assert.Null(Common.network.getSavedConfig());
			Assert.Single(play.Printed(AdgSetUp));
			Assert.Equal(25, play.Board().Count);
			Assert.Equal(0, ExceptionCount);
		});

		[Theory]
		[InlineData("", "https://api.example/levels/config.php?")]
		[InlineData("app=levels,v=1.5.0", "https://api.example/levels/config.php?app=levels&v=1.5.0")]
		public void QueryJoinsItsParametersWithAmpersands(string pairs, string url)
		{
			using var play = new Play();
			// "a=b,c=d" becomes a dictionary. The empty row gives an empty dictionary, which still
			// yields the URL ending in a bare "?".
			var parameters = pairs.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split('=')).ToDictionary(p => p[0], p => p[1]);
			Assert.Equal(url, Common.network.getQuery("https://api.example/levels/config.php", parameters));
		}

		[Theory]
		[InlineData("https://api.example/levels/config.php", "HttpPost OK: {")]
		[InlineData("https://api.example/levels/none.php", "HttpPost NG: offline")]
		public void PostLogsTheServersAnswer(string url, string logged)
		{
			using var play = new Play();
			Common.network.StartCoroutine(Common.network.post(url, new Dictionary<string, string> { ["score"] = "10" }));
			// post runs as a coroutine, so a second of simulated time passes before its log lines
			// are checked.
			play.Do("wait 1");
			Assert.Single(play.Printed("[www] POST " + url));
			// A reachable URL logs OK with a reply body starting with "{"; an unknown one logs NG
			// with offline.
			Assert.Single(play.Printed(logged));
		}

		// Ads
		[Theory]
		[InlineData(SystemLanguage.English, false)]
		[InlineData(SystemLanguage.Japanese, true)]
		public void GameOverShowsTheInterstitialsAndJapaneseAlsoTheAdgOne(SystemLanguage language, bool adg)
		{
			using var play = Ready(language);
			GameOverAndRetry(play);
			Assert.Single(play.Printed(AdMob + " shown and closed"));
			// After the interstitial closes, another is loaded, so the last line is a load.
			Assert.Equal(AdMob + " loaded", play.Printed("[AdMob]").Last());
			Assert.Equal(adg, play.Printed("[ADG] interstitial YOUR_ADG_INTERSTITIAL_ANDROID_ID_ja shown and closed").Any());
			// Play again leaves a fresh 25-cell board.
			Assert.Equal(25, play.Board().Count);
			Assert.Equal(0, ExceptionCount);
		}

		[Fact]
		public void AdTestSceneShowsABannerThenAnInterstitialAfterFiveSeconds()
		{
			using var play = new Play(scene: "adtest");
			Assert.Matches(@"^\[ADG\] banner YOUR_ADG_BANNER_ANDROID_ID_\w+ \(SP\) shown at BOTTOM CENTER$", play.Printed("[ADG] banner").Single());
			// 1.9 s in, nothing has been shown; 0.2 s later, the interstitial has shown and
			// closed.
			play.Do("wait 1.9");
			Assert.Empty(play.Printed("shown and closed"));
			play.Do("wait 0.2");
			Assert.Single(play.Printed("[ADG] interstitial YOUR_ADG_INTERSTITIAL_ANDROID_ID_other shown and closed"));
			Assert.Equal(0, ExceptionCount);
		}

		// Push registration and local notifications
		[Fact]
		public void PushRegistrationRunsAfterGameOversUntilItSucceeds()
		{
			using var play = Ready();
			Assert.Single(play.Printed("[OneSignal] init app YOUR_ONESIGNAL_ANDROID_ID (Google project YOUR_GMS_APP_ID)"));
			GameOverAndRetry(play);
			Assert.Single(play.Printed("[NCMB] push registration: registered"));
			Restart(play);
			GameOverAndRetry(play);
			// After a restart, a second game over prints no registration lines, since the first
			// one succeeded.
			Assert.Empty(play.Printed("[NCMB]"));
			Assert.Equal(0, ExceptionCount);
		}

		[Fact]
		public void ReminderIsScheduledOnPauseAndQuitAndClearedOnResumeAndStart()
		{
			using var play = Ready();
			play.Do("pause");
			// Pausing schedules one reminder 24 hours ahead.
			Assert.Equal("[Notifications] scheduled #1 in 24 h: Levels - Your blocks are waiting! Come back and go for a new high score.", play.Output.Last());
			play.Do("resume");
			Assert.Equal("[Notifications] cancelled all scheduled notifications (1)", play.Printed("[Notifications]").Last());
			play.Do("pause", "quit");
			play.Start();
			// A launch after a pause and quit also clears the scheduled reminder.
			Assert.Equal("[Notifications] cancelled all scheduled notifications (1)", play.Printed("[Notifications]").Last());
		}

		// Analytics
		[Fact]
		public void BootScreenViewIsSentOnceAndEventsOnCall()
		{
			using var play = new Play();
			// The "s" prefix picks only the session and screen-view lines, so any event lines are
			// left out.
			Assert.Equal(new[] { "[Analytics] session start", "[Analytics] screen view /boot/", "[Analytics] session end" }, play.Printed("[Analytics] s"));
			play.Output.Clear();
			Tack.GoogleAnalyticsService.Instance.init();
			Tack.GoogleAnalyticsService.Instance.SendEvent("share");
			var sent = play.Printed("[Analytics]").ToList();
			// init and SendEvent together print three lines, with the event second.
			Assert.Equal(3, sent.Count);
			Assert.StartsWith("[Analytics] event share", sent[1]);
		}

		// Share and mail
		[Fact]
		public void ShareSendsAScreenshotAndTheScoreWithRankLinkAndHashtag()
		{
			// 1234 falls in the band from 1000 to 1399, so the shared text names rank B.
			using var play = Restart(Ready(), (KeyDefine.LAST_CURRENT_SCORE, 1234));
			play.Do("tap share");
			string image = Path.Combine(play.DataPath, "screenshot.png");
			Assert.Equal("[Share] share sheet: \"I scored 1234 (Rank: B) in Levels!\nCan you beat it?\nDL:https://levels.example/app\n\n#Levels #puzzle\" image " + image, play.Printed("[Share]").Single());
			Assert.True(File.Exists(image));
			Assert.True(GameService.is_avalable);
		}

		[Fact]
		public void MailGoesToSupportWithVersionLanguageAndPlatform()
		{
			using var play = Ready(SystemLanguage.German);
			play.Do("tap mail");
			// The mailto URL is escaped, so it is unescaped before comparing. The German subject
			// and the lang line follow the system language.
			Assert.Equal("OpenURL: mailto:support@levels.example?subject=Kontakt&body=\n\nversion: 1.5.0\nlang: German\nplatform: Android\n",
				Uri.UnescapeDataString(play.Printed("OpenURL: ").Single()));
		}
	}
}
