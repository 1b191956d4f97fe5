/*
 * Checks the menu, the item lists and the stone shop by restarting the app on saved ints and
 * driving it with commands. PhoneTests gives every such test the same start: Ready builds a new
 * Play, quits it, writes the tutorial flags, the seen notice and any caller ints, then starts it
 * again on the same data folder. Tests then read screen text, printed lines, the audio volume,
 * GameService state and SaveWrapper values; StoreStandIn decides whether a purchase is paid.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using static Levels.Tests.Play;

namespace Levels.Tests
{
	/// <summary>The set-ups shared by MenuTests, ServiceTests, TextTests and UtilityTests.</summary>
	public abstract class PhoneTests
	{
		/// <summary>
		/// Ready's caller ints are appended after the three defaults, and Restart writes pairs in
		/// order, so a caller pair with a default's key wins.
		/// </summary>
		protected static Play Ready(params (string key, int value)[] prefs) => Ready(SystemLanguage.English, prefs);

		/// <summary>A phone past the demo and the beginner goals (the notice seen), in a new game, with the saved ints given.</summary>
		protected static Play Ready(SystemLanguage language, params (string key, int value)[] prefs) =>
			Restart(new Play(language), new[] { (KeyDefine.TUTORIAL_IS_COMPLETE_ON_FIRST_DEMO, 1), (KeyDefine.TUTORIAL_IS_COMPLETE_ALL_ACHIVEMENTS, 1),
				(KeyDefine.SERVER_NOTICE_ID_ + "welcome-1", 1) }.Concat(prefs).ToArray());

		/// <summary>Quits, saves the ints and starts the app again (the output from the start on).</summary>
		protected static Play Restart(Play play, params (string key, int value)[] prefs)
		{
			// Quitting first means the start below reads the ints as saved data, not as values
			// written into a running game.
			play.Do("quit");
			foreach (var (key, value) in prefs) PlayerPrefs.SetInt(key, value);
			PlayerPrefs.Save();
			// Cleared so Printed sees only lines from the new start on.
			play.Output.Clear();
			// Start also sets ExceptionCount to 0 and hooks Host.Print again, so both count from
			// this start.
			play.Start();
			return play;
		}
	}

	/// <summary>The menu, the item lists and the stone shop.</summary>
	public class MenuTests : PhoneTests
	{
		/// <summary>The item list's rows: name text and icon sprite.</summary>
		static List<(string name, string icon)> Rows() =>
			GameObject.Find("Canvases/ItemListCanvas/View/ScrollView/List").transform.Cast<Transform>()
				.Select(t => (t.Find("Name").GetComponent<Text>().text, t.Find("Icon").GetComponent<Image>().sprite?.name)).ToList();

		// The menu
		[Fact]
		public void MenuOpensLowersTheMusicAndTheBackKeyClosesIt()
		{
			using var play = Ready();
			// Drops the start's output so only the menu's sounds are compared below.
			play.Output.Clear();
			play.Do("tap menu_open");
			Assert.Contains("List/interruption/Text: Quit", play.Screen());
			// An open menu halves the music volume; closing it with back sets it to 1 again.
			Assert.Equal(0.5f, AudioManager.Instance.CurrentAudioSource.volume);
			play.Do("back");
			Assert.DoesNotContain("Start over", play.Screen());
			Assert.Equal(GameService.STATE.PLAYING, GameService.state);
			Assert.Equal(1f, AudioManager.Instance.CurrentAudioSource.volume);
			// select01 comes from opening the menu, button01 from the back key closing it.
			Assert.Equal(new[] { "[sound] play select01", "[sound] play button01" }, play.Printed("[sound]"));
			Assert.Equal(0, ExceptionCount);
		}

		[Fact]
		public void SwitchesSilenceMusicAndSoundUntilSwitchedOnAgain()
		{
			using var play = Ready();
			// Keeps only the music and sound lines, in printed order.
			string[] Heard() => play.Output.Where(l => l.StartsWith("[bgm]") || l.StartsWith("[sound]")).ToArray();
			play.Output.Clear();
			play.Do("tap menu_open", "toggle bgm", "toggle sound", "back", "tap menu_open");
			Assert.Equal((false, false), (SaveWrapper.getBool(KeyDefine.BGM_ON), SaveWrapper.getBool(KeyDefine.SOUND_ON)));
			// Trace: opening plays select01, switching music off prints the stop, and with sound
			// off, neither the sound switch, back nor the reopened menu plays anything.
			Assert.Equal(new[] { "[sound] play select01", "[bgm] stop blip_intro" }, Heard());
			play.Output.Clear();
			play.Do("toggle bgm", "toggle sound");
			Assert.Equal((true, true), (SaveWrapper.getBool(KeyDefine.BGM_ON), SaveWrapper.getBool(KeyDefine.SOUND_ON)));
			// Music starts again on its switch, and the sound switch's own click is heard once
			// sound is back on.
			Assert.Equal(new[] { "[bgm] play blip_intro (loop, vol 1)", "[sound] play select01" }, Heard());
		}

		[Theory]
		[InlineData("OK", GameService.STATE.GAMEOVER)]
		[InlineData("CANCEL", GameService.STATE.PLAYING)]
		public void RetryEndsTheGameOnlyAfterOk(string answer, GameService.STATE state)
		{
			using var play = Ready();
			play.Do("tap menu_open", "tap retry");
			// Retry first asks for confirmation; only OK moves the state to GAMEOVER and shows
			// Play again.
			Assert.Contains("TitleText: End this game", play.Screen());
			play.Do("press " + answer, "wait 1");
			Assert.Equal(state, GameService.state);
			Assert.Equal(answer == "OK", play.Screen().Contains("Button(Clone)/Text: Play again"));
			Assert.Equal(0, ExceptionCount);
		}

		[Fact]
		public void HowToPlayReplaysTheDemoAfterOk()
		{
			using var play = Ready();
			play.Do("tap menu_open", "press How to play");
			Assert.Contains("TitleText: End this game", play.Screen());
			// After OK the demo starts over on two Y1 blocks and its completion flag is cleared.
			play.Do("press OK", "wait 8");
			Assert.Equal(new[] { "Y1", "Y1" }, play.Board().Values);
			Assert.Contains("TutorialText: Slide the left block onto the right one!", play.Screen());
			Assert.False(SaveWrapper.getBool(KeyDefine.TUTORIAL_IS_COMPLETE_ON_FIRST_DEMO));
			Assert.Equal(0, ExceptionCount);
		}

		[Theory]
		[InlineData("tap menu_open|press Quit", "OK", true)]
		[InlineData("tap menu_open|press Quit", "CANCEL", false)]
		[InlineData("back", "OK", true)]
		public void QuitFromTheMenuOrTheBackKeyClosesTheAppOnlyAfterOk(string commands, string answer, bool quits)
		{
			using var play = Ready();
			// InlineData holds one string, so several commands are joined with '|' and split here;
			// the back key alone asks to quit.
			play.Do(commands.Split('|'));
			Assert.Contains("TitleText: Quit game", play.Screen());
			play.Do("press " + answer);
			Assert.Equal(quits, Host.HasQuit);
			// After CANCEL the game must be usable and playing again.
			if (!quits) Assert.True(GameService.is_avalable && GameService.state == GameService.STATE.PLAYING);
		}

		[Theory]
		[InlineData("Write a review", "OpenURL: https://play.google.com/store/apps/details?id=YOUR_ANDROID_APP_ID", true)]
		[InlineData("Contact us", "OpenURL: mailto:support@levels.example?subject=Contact%20us", false)]
		public void ReviewDialogOpensTheStoreOrTheMail(string button, string opened, bool reviewed)
		{
			using var play = Ready();
			play.Do("tap menu_open", "press Rate the app");
			Assert.Contains("TitleText: Version : 1.5.0", play.Screen());
			// Write a review sets REVIEW_DONE and thanks the player; Contact us leaves it unset.
			// StartsWith allows extra text after the expected start.
			play.Do("press " + button, "wait 1");
			Assert.StartsWith(opened, play.Printed("OpenURL: ").Single());
			Assert.Equal(reviewed, SaveWrapper.getBool(KeyDefine.REVIEW_DONE));
			Assert.Equal(reviewed, play.Screen().Contains("MessageText: Thank you for your review!"));
		}

		[Fact]
		public void RestoreTellsThatThisPlatformRestoresByItself()
		{
			using var play = Ready();
			play.Do("tap menu_open", "press Restore purchases");
			// Restoring purchases is answered with a fail message on this platform.
			Assert.Contains("Panel/Text: RestorePurchases FAIL. Not supported on this platform.", play.Screen());
		}

		// The item lists
		[Fact]
		public void RecordsTabFillsInTheSavedScoresAndLevels()
		{
			// Saved ints show up in the records tab; the sixth row (index 5) takes its icon from
			// the blue level, 4 giving blue_lv04.
			using var play = Ready((KeyDefine.HIGH_SCORE, 1234), (KeyDefine.TOTAL_ALL_SCORE, 5678), (KeyDefine.HIGH_BLUE_CREATE_LEVEL, 4));
			play.Do("tap item_open", "tab record");
			Assert.All(new[] { "/Name: Best score", "/Description: 1234 (", "/Description: 5678", "/Description: Lv4" }, t => Assert.Contains(t, play.Screen()));
			Assert.Equal(("Highest blue block made", "blue_lv04"), Rows()[5]);
			Assert.Equal(0, ExceptionCount);
		}

		[Fact]
		public void CollectionShowsUnseenRedPanelsAsQuestions()
		{
			// One red panel marked seen; the list has a row per red panel, and only that panel's
			// row, index 2, shows its name, icon and rarity.
			using var play = Ready((KeyDefine.COLLECTION_COUNT_ID_ + "red_lv01_rare2", 1));
			play.Do("tap item_open", "tab collection");
			var rows = Rows();
			Assert.Equal(Common.master.panel.getRedList().Count, rows.Count);
			Assert.Equal(("Lv1", "red_lv01_rare2"), rows[2]);
			Assert.Contains("/Description: Rare : ★★", play.Screen());
			// Every other row shows an empty name and the question icon.
			Assert.All(rows.Where((r, i) => i != 2), r => Assert.Equal((string.Empty, "question"), r));
		}

		[Fact]
		public void MissionsTabListsUnlockedMissionsWithTheDoneOnesCrowned()
		{
			// A blue record of 3 completes the Lv3 mission (crown icon), opens the Lv4 one (plain
			// icon) and leaves Lv5 unlisted as still locked.
			using var play = Ready((KeyDefine.HIGH_BLUE_CREATE_LEVEL, 3));
			play.Do("tap item_open", "tab mission");
			var rows = Rows();
			Assert.Equal(("Make a blue block of Lv3", "laurel-crown"), rows[0]);
			Assert.Equal(("Make a blue block of Lv4", "laurel-crown-normal"), rows[1]);
			Assert.DoesNotContain(rows, r => r.name == "Make a blue block of Lv5");
		}

		[Theory]
		[InlineData("OK", true)]
		[InlineData("CANCEL", false)]
		public void LinkRowOpensItsPageOnlyAfterOk(string answer, bool opens)
		{
			using var play = Ready();
			play.Do("tap item_open", "tab other", "press Privacy policy");
			Assert.Contains("TitleText: Open this page in your browser?", play.Screen());
			// Only OK opens the page; CANCEL prints no OpenURL line.
			play.Do("press " + answer);
			Assert.Equal(opens ? new[] { "OpenURL: https://levels.example/privacy" } : new string[0], play.Printed("OpenURL"));
		}

		// The stone shop
		[Fact]
		public void ShopListsTheProductsAndAnUnpaidPurchaseIsCancelled()
		{
			using var play = Ready();
			// The shop first explains stones; OK leads on to the product list.
			play.Do("tap menu_open", "press Stone shop");
			Assert.Contains("TitleText: What are stones?", play.Screen());
			play.Do("press OK");
			Assert.Equal(new[] { "Stone 01", "Stone 02", "Stone 03", "Stone 04" }, Rows().Select(r => r.name));
			Assert.Contains("/Option01: 1USD", play.Screen());
			// Each press starts its own purchase, two in all; unpaid ones are cancelled and add no
			// stones.
			play.Do("press Stone 01", "press Stone 01");
			Assert.Equal(2, play.Printed("[IAP] purchase Stone01").Count());
			Assert.Contains("Panel/Text: The purchase was cancelled.", play.Screen());
			Assert.Equal(0, SaveWrapper.getInt(KeyDefine.CURRENT_STONE_COUNT));
			Assert.True(GameService.is_avalable);
			// Closing the shop and the menu must return to normal play, with no stuck dialog after
			// "wait 4".
			play.Do("tap item_close", "tap menu_close", "wait 4");
			Assert.DoesNotContain("No moves left!", play.Screen());
			Assert.Equal(GameService.STATE.PLAYING, GameService.state);
		}

		[Fact]
		public void PaidPurchaseAddsItsStonesCountsItAndThanks()
		{
			using var play = Ready((KeyDefine.THUNDER_UNLOCK_LEVEL, 1), (KeyDefine.CURRENT_STONE_COUNT, 10));
			// The paid setting is static, so finally sets it back even if a command throws,
			// keeping later tests on unpaid purchases.
			StoreStandIn.PayForTest(true);
			try {
				play.Do("tap menu_open", "press Stone shop", "press Stone 02", "wait 2");
			} finally {
				StoreStandIn.PayForTest(false);
			}
			// 10 saved stones plus the 500 of Stone 02 gives 510; the product's purchase count
			// becomes 1.
			Assert.Equal(510, SaveWrapper.getInt(KeyDefine.CURRENT_STONE_COUNT));
			Assert.Equal(1, SaveWrapper.getInt(KeyDefine.PURCHASE_COUNT_ID_ + "Stone02"));
			Assert.Contains("Scores/Stone/Text: 510", play.Screen());
			Assert.Contains("TitleText: Thank you for your purchase! Stones +500", play.Screen());
			Assert.Equal(0, ExceptionCount);
		}

		[Fact]
		public void FailedPurchaseShowsTheFailTicker()
		{
			using var play = Ready((KeyDefine.THUNDER_UNLOCK_LEVEL, 1));
			play.Do("tap menu_open", "press Stone shop");
			// Calls the failure callback directly with the first product and a declined payment.
			Common.purchase.OnPurchaseFailed(Common.purchase.getList()[0], PurchaseFailureReason.PaymentDeclined);
			play.Do("wait 1");
			Assert.Contains("Panel/Text: The purchase failed.", play.Screen());
		}

		[Theory]
		[InlineData(97998, true)]
		[InlineData(97999, false)]
		public void BuyingStopsWhenAPurchaseCouldPassTheStoneMaximum(int stones, bool buys)
		{
			// One stone apart flips the result: at 97998 the purchase starts, at 97999 no purchase
			// prints and the plenty message shows.
			using var play = Ready((KeyDefine.THUNDER_UNLOCK_LEVEL, 1), (KeyDefine.CURRENT_STONE_COUNT, stones));
			play.Do("tap menu_open", "press Stone shop", "press Stone 01");
			Assert.Equal(buys, play.Printed("[IAP] purchase Stone01").Any());
			Assert.Equal(!buys, play.Screen().Contains("Panel/Text: You already have plenty of stones."));
		}
	}
}
