/*
 * Drives the game through Play sessions to check what follows a board with no move left: the
 * thunder dialog and its stone costs, the video and shop routes, giving up, and the game-over
 * dialog with its rank, stones, advice and ask dialog. Each test starts a session through Playing
 * with saved ints set in a callback, arranges cells with Set, Pair and Incoming, issues text
 * commands through Do, then reads Screen, Board, Printed and SaveWrapper values. The game's state
 * is static and shared, so Play's assembly attribute runs tests one at a time. ExceptionCount must
 * stay 0, which catches exceptions printed from the game's callbacks.
 */
using System.Collections.Generic;
using System.Linq;
using Levels.Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Levels.Tests.Play;
using B = global::Block;

namespace Levels.Tests
{
	/// <summary>No move left, thunder, and the game-over dialog.</summary>
	public class GameOverTests : GameTest
	{
		/// <summary>
		/// A board where "swipe 0 0 right" is the last move: the blue Lv1 takes (1,0) and then faces
		/// red Lv9s (or, without reds, yellows of levels 2 and 3 in a checkerboard).
		/// </summary>
		static void LastMove(bool reds = true)
		{
			// Fills all 25 cells so no merge is left. Without reds the level is 2 + (c + r) % 2, a
			// checkerboard: (0,0) gets 2, (1,0) gets 3, (1,1) gets 2, so no two side-by-side
			// yellows share a level.
			for (int c = 0; c < 5; c++)
				for (int r = 0; r < 5; r++) Set(c, r, reds ? B.Type.RED : B.Type.YELLOW, reds ? 9 : 2 + (c + r) % 2);
			// Overwrites the swipe's cells with the one pair that can still merge, making that
			// swipe the only move.
			Pair(B.Type.BLUE, 1, reds ? B.Type.RED : B.Type.YELLOW, 1);
			Incoming(reds ? B.Type.RED : B.Type.YELLOW, reds ? 9 : 2);
		}

		/// <summary>
		/// Counts cells by their Board code, e.g. "Y1" gives 7 after one thunder.
		/// </summary>
		static int Count(Play play, string cell) => play.Board().Values.Count(v => v == cell);
		static List<Button> Buttons() => Game.DialogButtons();
		/// <summary>
		/// Reads the Text component of the button's child named "Text"; a button without that child
		/// makes Find return null and the lookup throw.
		/// </summary>
		static string Label(Button b) => b.transform.Find("Text").GetComponent<Text>().text;

		[Fact]
		public void StuckWithThunderUnlockedOffersThunderThatTurnsSevenRedsYellow()
		{
			using var play = Playing(() => {
				SaveWrapper.setInt(KeyDefine.THUNDER_UNLOCK_LEVEL, 1);
				SaveWrapper.setInt(KeyDefine.CURRENT_STONE_COUNT, 3);
			});
			LastMove();
			// "wait 3" gives the game time to find the board stuck and open the dialog.
			play.Do("swipe 0 0 right", "wait 3");
			Assert.Contains("TitleText: No moves left!", play.Screen());
			// The video button shows here because no thunder has been used yet (the third theory
			// below shows it only at three uses left).
			Assert.Equal(new[] { "Use Thunder", "Watch a video to use it", "Give up" }, Buttons().Select(Label));

			// "wait 25" covers the thunder's whole run before the board is read.
			play.Do("press Use Thunder", "wait 25");
			// After the swipe 24 cells hold reds and one the blue; 7 reds turn to Y1 and the other
			// 17 stay R9, 7 + 17 = 24.
			Assert.Equal(7, Count(play, "Y1"));
			Assert.Equal(17, Count(play, "R9"));
			// Three stones minus the first thunder's cost of 3 leaves 0.
			Assert.Contains("Scores/Stone/Text: 0", play.Screen());
			Assert.Equal(2, SaveWrapper.getInt(KeyDefine.LAST_THUNDER_COUNT));
			// The thunder let play go on, so no game over was counted.
			Assert.Equal(0, SaveWrapper.getInt(KeyDefine.GAMEOVER_COUNT));
			Assert.Equal(0, ExceptionCount);
		}

		/// <summary>
		/// Each row removes one condition: thunder locked (unlock 0), no uses left (0), or a
		/// yellow-only board with no red to hit.
		/// </summary>
		[Theory]
		[InlineData(0, 3, true)]
		[InlineData(1, 0, true)]
		[InlineData(1, 3, false)]
		public void StuckEndsTheGameWhenThunderIsLockedUsedUpOrHasNoRedToHit(int unlock, int usesLeft, bool reds)
		{
			using var play = Playing(() => SaveWrapper.setInt(KeyDefine.THUNDER_UNLOCK_LEVEL, unlock));
			// Written after the start, so the test relies on the count being read when the board
			// gets stuck.
			SaveWrapper.setInt(KeyDefine.LAST_THUNDER_COUNT, usesLeft);
			LastMove(reds);
			play.Do("swipe 0 0 right", "wait 3");

			Assert.DoesNotContain("No moves left!", play.Screen());
			Assert.Contains("TitleText: Rank: E", play.Screen());
			// The game went straight to its end, counting one game over from 0.
			Assert.Equal(1, SaveWrapper.getInt(KeyDefine.GAMEOVER_COUNT));
			Assert.Equal(0, ExceptionCount);
		}

		/// <summary>
		/// Cost rises with use: 3 uses left costs 3, 2 costs 7, 1 costs 20. With fewer stones than
		/// the cost the first button is Buy Stones, e.g. 2 stones against 3. The video is offered
		/// only at 3 uses left, which also changes the short-of-stones text.
		/// </summary>
		[Theory]
		[InlineData(3, 3, "Use Thunder", "Stones needed: 3 (you have 3)", true)]
		[InlineData(3, 2, "Buy Stones", "You need 3 Stones to use Thunder", true)]
		[InlineData(2, 7, "Use Thunder", "Stones needed: 7 (you have 7)", false)]
		[InlineData(2, 6, "Buy Stones", "You need 7 Stones", false)]
		[InlineData(1, 20, "Use Thunder", "Stones needed: 20 (you have 20)", false)]
		public void ThunderCosts3Then7Then20StonesAndOffersAVideoOnlyFirst(int usesLeft, int stones, string first, string text, bool video)
		{
			using var play = Playing(() => {
				SaveWrapper.setInt(KeyDefine.THUNDER_UNLOCK_LEVEL, 1);
				SaveWrapper.setInt(KeyDefine.CURRENT_STONE_COUNT, stones);
			});
			SaveWrapper.setInt(KeyDefine.LAST_THUNDER_COUNT, usesLeft);
			// Opens the dialog directly, with no stuck board; "wait 1" lets it appear.
			Common.ui.thunderDialog();
			play.Do("wait 1");

			Assert.Contains(text, play.Screen());
			var labels = Buttons().Select(Label).ToList();
			// Only the first and last positions are fixed; whether the video button sits between
			// them varies by row.
			Assert.Equal(first, labels[0]);
			Assert.Equal(video, labels.Contains("Watch a video to use it"));
			Assert.Equal("Give up", labels.Last());
		}

		[Fact]
		public void AVideoPaysForTheFirstThunder()
		{
			using var play = Playing(() => SaveWrapper.setInt(KeyDefine.THUNDER_UNLOCK_LEVEL, 1));
			LastMove();
			// No stones are set here, so only the video can pay; it then spends a use like a paid
			// thunder.
			play.Do("swipe 0 0 right", "wait 3", "press Watch a video to use it", "wait 25");

			Assert.Single(play.Printed("[UnityAds] show"));
			Assert.Equal(7, Count(play, "Y1"));
			Assert.Equal(2, SaveWrapper.getInt(KeyDefine.LAST_THUNDER_COUNT));
			Assert.Equal(0, ExceptionCount);
		}

		[Fact]
		public void BuyingStonesOpensTheShopAndClosingItComesBackToTheDialog()
		{
			using var play = Playing(() => SaveWrapper.setInt(KeyDefine.THUNDER_UNLOCK_LEVEL, 1));
			LastMove();
			// With no stones the first button is Buy Stones; pressing it opens the shop in
			// purchase mode.
			play.Do("swipe 0 0 right", "wait 3", "press Buy Stones", "wait 1");
			Assert.Contains("Stone 01", play.Screen());
			Assert.True(GameService.is_purchase_mode);

			// Closing the shop must clear purchase mode and return to the same stuck dialog.
			play.Do("tap item_close", "wait 1");
			Assert.Contains("TitleText: No moves left!", play.Screen());
			Assert.False(GameService.is_purchase_mode);
			Assert.Equal(0, ExceptionCount);
		}

		[Fact]
		public void GivingUpEndsTheGame()
		{
			using var play = Playing(() => SaveWrapper.setInt(KeyDefine.THUNDER_UNLOCK_LEVEL, 1));
			LastMove();
			play.Do("swipe 0 0 right", "wait 3", "press Give up", "wait 1");

			Assert.Contains("TitleText: Rank: E", play.Screen());
			// Giving up spends no use, so the count stays at 3.
			Assert.Equal(3, SaveWrapper.getInt(KeyDefine.LAST_THUNDER_COUNT));
		}

		[Fact]
		public void GameOverShowsRankStonesOnceAndAdviceThenRetryStartsANewGame()
		{
			using var play = Playing(() => SaveWrapper.setInt(KeyDefine.THUNDER_UNLOCK_LEVEL, 1));
			// A score of 1000 gives rank B and, by the stones theory below, 3 stones.
			Common.score.setCurrentScore(1000);
			// Retry from the menu, confirmed with OK, ends the game at once.
			play.Do("tap menu_open", "tap retry", "press OK", "wait 1");
			var screen = play.Screen();
			Assert.Contains("TitleText: Rank: B", screen);
			Assert.Contains("MessageText: Bonus: Stones +3 /  / Tip: Let yellow blocks grow", screen);
			Assert.Contains("Scores/Stone/Text: 3", screen);
			Assert.Single(play.Printed("[sound] play clapping-hands1"));

			// After Share the advice line shows another tip, yet the stones stay at 3: the
			// game-over stones are given once per game over.
			play.Do("press Share", "wait 1");
			Assert.Single(play.Printed("[Share] share sheet: \"I scored 1000 (Rank: B) in Levels!"));
			Assert.Contains("MessageText: Tip: Keep your blue blocks strong", play.Screen());
			Assert.Equal(3, SaveWrapper.getInt(KeyDefine.CURRENT_STONE_COUNT));

			play.Do("press Play again");
			// Right after Play again at least one block falls with gravity scale 5; "wait 9" lets
			// the new board settle.
			Assert.Contains(Game.Blocks(), b => b.GetComponent<Rigidbody2D>().gravityScale == 5f);
			play.Do("wait 9");
			Assert.Single(play.Printed("[sound] play tinkle2"));
			Assert.Single(play.Printed("[AdMob] interstitial ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX shown"));
			Assert.Single(play.Printed("[NCMB] push registration: registered"));
			// A fresh game fills all 25 cells and resets the score and the once-per-game-over
			// stone flag.
			Assert.Equal(25, play.Board().Count);
			Assert.Contains("Scores/CurrentScore: 0", play.Screen());
			Assert.False(SaveWrapper.getBool(KeyDefine.IS_GOT_GAMEOVER_STONE));
			Assert.Equal(1, SaveWrapper.getInt(KeyDefine.GAMEOVER_COUNT));
			Assert.Equal(0, ExceptionCount);
		}

		[Theory]
		[InlineData(0, 4000, 0)]
		[InlineData(1, 499, 0)]
		[InlineData(1, 500, 1)]
		[InlineData(1, 1000, 3)]
		[InlineData(1, 2000, 4)]
		[InlineData(1, 3000, 5)]
		[InlineData(1, 4000, 6)]
		public void GameOverStonesByScoreLevelOnceThunderIsUnlocked(int unlock, int score, int stones)
		{
			// A plain Play is enough here, since getGameoverStone is called directly and reads the
			// unlock level when called.
			using var play = new Play();
			SaveWrapper.setInt(KeyDefine.THUNDER_UNLOCK_LEVEL, unlock);
			Assert.Equal(stones, Common.stone.getGameoverStone(score));
		}

		/// <summary>
		/// Locked thunder gives its unlock hint and leaves the index alone. Low scores show the tip
		/// at the saved index and advance it, 1 to 2, while 5 wraps to 1, so five tips cycle.
		/// Scores of 2000 and up praise instead and leave the index at 3.
		/// </summary>
		[Theory]
		[InlineData(0, 0, 1, "Open a yellow Lv5 block to unlock Thunder.", 1)]
		[InlineData(1, 0, 1, "Tip: Let yellow blocks grow", 2)]
		[InlineData(1, 999, 5, "Tip: Gather blocks of the same colour", 1)]
		[InlineData(1, 2000, 3, "Nice play!", 3)]
		[InlineData(1, 3000, 3, "Great score!", 3)]
		[InlineData(1, 4000, 3, "Incredible!", 3)]
		public void TheAdviceLineNamesThunderPraisesOrCyclesFiveTips(int unlock, int score, int index, string advice, int next)
		{
			using var play = Playing(() => {
				SaveWrapper.setInt(KeyDefine.THUNDER_UNLOCK_LEVEL, unlock);
				SaveWrapper.setInt(KeyDefine.ADVICE_INDEX, index);
			});
			Common.score.setCurrentScore(score);
			Common.ui.gameOver();
			play.Do("wait 1");

			Assert.Contains(advice, play.Screen());
			Assert.Equal(next, SaveWrapper.getInt(KeyDefine.ADVICE_INDEX));
		}

		/// <summary>
		/// gameOver adds one to the saved count, so 3 saved makes this the fourth game over (no
		/// ask) and 4 makes it the fifth (ask), unless a review was already done.
		/// </summary>
		[Theory]
		[InlineData(3, false, false)]
		[InlineData(4, false, true)]
		[InlineData(4, true, false)]
		public void AskShowsFromTheFifthGameOverUntilReviewed(int gameOvers, bool reviewed, bool ask)
		{
			using var play = Playing(() => {
				SaveWrapper.setInt(KeyDefine.GAMEOVER_COUNT, gameOvers);
				SaveWrapper.setBool(KeyDefine.REVIEW_DONE, reviewed);
			});
			Common.game.gameOver();
			play.Do("wait 1");

			var expected = ask ? new[] { "Share", "Rate us", "Play again" } : new[] { "Share", "Play again" };
			Assert.Equal(expected, Buttons().Select(Label));
		}

		[Theory]
		[InlineData("Write a review", "OpenURL: https://play.google.com/store/apps/details?id=", true)]
		[InlineData("Contact us", "OpenURL: mailto:", false)]
		public void AskOpensTheReviewOrTheMailThenTheGameOverDialogAgain(string button, string opened, bool reviewed)
		{
			using var play = Playing(() => SaveWrapper.setInt(KeyDefine.GAMEOVER_COUNT, 4));
			Common.game.gameOver();
			// "Rate us" opens the ask dialog; either choice opens its page and then brings back
			// the game-over dialog.
			play.Do("wait 1", "press Rate us", "press " + button, "wait 1");

			Assert.Single(play.Printed(opened));
			Assert.Equal(reviewed, SaveWrapper.getBool(KeyDefine.REVIEW_DONE));
			Assert.Contains("TitleText: Rank: E", play.Screen());
			// After a review the ask button is no longer offered, leaving 2 buttons instead of 3.
			Assert.Equal(reviewed ? 2 : 3, Buttons().Count);
		}
	}
}
