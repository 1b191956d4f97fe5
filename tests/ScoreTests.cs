/*
 * Checks scoring, the rank and level bands, clamping and the stone counter on a simulated phone.
 * GameTest prepares a game already past the demo: it quits once, writes the tutorial flags and any
 * caller values, saves the preferences and starts again, then clears the output so assertions see
 * only what the test does. Set, Pair and Incoming edit the live board and the generator's queue so
 * that a single swipe has a known outcome. The expected gains fit a yellow of level L paying 3 ×
 * 3.33^(L−1), rounded, giving 3, 10, 33 and 111.
 */
using System;
using System.Linq;
using Levels.Example;
using UnityEngine;
using Xunit;
using static Levels.Tests.Play;
using B = global::Block;

namespace Levels.Tests
{
	/// <summary>Set-up shared by ScoreTests, ProgressTests and GameOverTests.</summary>
	public abstract class GameTest
	{
		/// <summary>A phone past the demo (and the beginner goals unless goalsDone is false), in a new game; before sets saved values.</summary>
		protected static Play Playing(Action before = null, bool goalsDone = true)
		{
			var play = new Play();
			// The quit comes before the writes, so the Start below is what loads them.
			play.Do("quit");
			SaveWrapper.setBool(KeyDefine.TUTORIAL_IS_COMPLETE_ON_FIRST_DEMO, true);
			SaveWrapper.setBool(KeyDefine.TUTORIAL_IS_COMPLETE_ALL_ACHIVEMENTS, goalsDone);
			// Runs after the tutorial flags are written, so a caller can override them.
			before?.Invoke();
			PlayerPrefs.Save();
			play.Start();
			// The server notice appears only with the goals done, so only then is there a Close to
			// press.
			if (goalsDone) play.Do("press Close"); // the server notice
			play.Output.Clear();
			return play;
		}

		protected static void Set(int col, int row, B.Type type, int level)
		{
			var block = Game.Blocks().First(b => b.info.col_pos == col && b.info.row_pos == row);
			// Only type and level are given; the other fields of the new info keep their defaults.
			Classes.manager.updateBlockInfo(block.gameObject, new B.BlockInfo { type = type, level = level });
		}

		/// <summary>Puts the two blocks at (0,0) and (1,0), for "swipe 0 0 right".</summary>
		protected static void Pair(B.Type from, int fromLevel, B.Type to, int toLevel)
		{
			Set(0, 0, from, fromLevel);
			Set(1, 0, to, toLevel);
		}

		/// <summary>The next block to come in from the edge.</summary>
		protected static void Incoming(B.Type type, int level)
		{
			// Index 0 is the front of the queue, so this block is the next to enter.
			Classes.generator.waitBlockInfoList.Insert(0, new B.BlockInfo { id = 900, type = type, level = level });
		}
	}

	public class ScoreTests : GameTest
	{
		[Fact]
		public void OpeningAYellowScoresOnTheCurrentTotalAndBestCounters()
		{
			using var play = Playing(() => {
				SaveWrapper.setInt(KeyDefine.TOTAL_CURRENT_SCORE, 100);
				SaveWrapper.setInt(KeyDefine.HIGH_SCORE, 20);
			});
			Pair(B.Type.BLUE, 3, B.Type.YELLOW, 3);
			// Blue 3 onto yellow 3 opens a level 3 yellow worth 33. The current score goes from 0
			// to 33, total current from 100 to 133, best from 20 to 33, and the unset all-time
			// total from 0 to 33.
			play.Do("swipe 0 0 right");

			var screen = play.Screen();
			Assert.Contains("Scores/CurrentScore: 33", screen);
			Assert.Contains("Scores/TotalScore: 133", screen);
			Assert.Contains("Records/HighScore/Text: 33", screen);
			Assert.Single(play.Printed("[sound] play coin03"));
			Assert.Equal(33, SaveWrapper.getInt(KeyDefine.HIGH_SCORE));
			Assert.Equal(33, SaveWrapper.getInt(KeyDefine.TOTAL_ALL_SCORE));
			Assert.Equal(0, ExceptionCount);
		}

		[Theory]
		[InlineData(200, true)]
		[InlineData(199, false)]
		public void PassingTheBestShowsATickerWhenTheBestWasAtLeast200(int best, bool ticker)
		{
			using var play = Playing(() => SaveWrapper.setInt(KeyDefine.HIGH_SCORE, best));
			// 180 plus the 33 from the swipe gives 213, which is above both bests tried.
			Common.score.setCurrentScore(180);
			Pair(B.Type.BLUE, 3, B.Type.YELLOW, 3);
			play.Do("swipe 0 0 right");

			// 213 beats either best, but the ticker shows only for 200, not 199.
			Assert.Equal(ticker, play.Screen().Contains("You beat your best score of " + best + "!"));
			Assert.Equal(213, SaveWrapper.getInt(KeyDefine.HIGH_SCORE));
			Assert.Equal(0, ExceptionCount);
		}

		[Fact]
		public void TheBestScoreTickerShowsOnceAGame()
		{
			using var play = Playing(() => SaveWrapper.setInt(KeyDefine.HIGH_SCORE, 200));
			Common.score.setCurrentScore(180);
			Pair(B.Type.BLUE, 3, B.Type.YELLOW, 3);
			// The 6 s wait lets the first ticker leave. The second gain takes the score from 213
			// to 246 and brings no new ticker.
			play.Do("swipe 0 0 right", "wait 6");
			Pair(B.Type.BLUE, 3, B.Type.YELLOW, 3);
			play.Do("swipe 0 0 right");

			Assert.DoesNotContain("You beat your best score", play.Screen());
			Assert.Equal(246, SaveWrapper.getInt(KeyDefine.HIGH_SCORE));
			Assert.Equal(0, ExceptionCount);
		}

		[Fact]
		public void TheTotalsThatAreSetAreWhatTheNextGainAddsTo()
		{
			using var play = Playing(() => {
				SaveWrapper.setInt(KeyDefine.TOTAL_CURRENT_SCORE, 100);
				SaveWrapper.setInt(KeyDefine.TOTAL_ALL_SCORE, 500);
			});
			// The setters replace the totals loaded from the saves, so the level 2 yellow's 10
			// points go onto 0 and 40, giving 10 and 50.
			Common.score.setTotalCurrentScore(0);
			Common.score.setTotalAllScore(40);
			Pair(B.Type.BLUE, 2, B.Type.YELLOW, 2);
			play.Do("swipe 0 0 right");

			Assert.Equal((10, 50), (SaveWrapper.getInt(KeyDefine.TOTAL_CURRENT_SCORE), SaveWrapper.getInt(KeyDefine.TOTAL_ALL_SCORE)));
		}

		[Fact]
		public void OpeningAYellowLv1RingsOneCoin()
		{
			using var play = Playing();
			Pair(B.Type.BLUE, 1, B.Type.YELLOW, 1);
			play.Do("swipe 0 0 right", "wait 1");

			Assert.Equal(new[] { "[sound] play coin01", "[sound] play shaker7" }, play.Printed("[sound]"));
		}

		[Fact]
		public void AYellowOfLevelLGivesThreeTimes3Point33ToTheLMinus1()
		{
			using var play = new Play();
			// 111 is 3 × 3.33³ ≈ 110.8, rounded.
			Assert.Equal(111, Common.score.calcGainScore(4));
		}

		[Theory]
		[InlineData(299, "E")]
		[InlineData(300, "D")]
		[InlineData(700, "C")]
		[InlineData(1000, "B")]
		[InlineData(1400, "B+")]
		[InlineData(1700, "B++")]
		[InlineData(10000, "SUPER C")]
		[InlineData(99999, "MAGIC GOD++")]
		public void RankTextByScore(int score, string rank)
		{
			using var play = new Play();
			// Each row sits on a band edge: 299 is still E, while 300 starts D.
			Assert.Equal("Rank: " + rank, Common.score.getScoreRank(score));
		}

		[Theory]
		[InlineData(499, 1)]
		[InlineData(500, 2)]
		[InlineData(1000, 3)]
		[InlineData(2000, 4)]
		[InlineData(3000, 5)]
		[InlineData(4000, 6)]
		public void ScoreLevelBands(int score, int level)
		{
			using var play = new Play();
			// 499 is level 1 and 500 starts level 2; each later row gives the lower edge of a
			// band, up to 4000.
			Assert.Equal(level, Common.score.getScoreLevel(score));
		}

		[Theory]
		[InlineData(999999990, 20, 999999999)]
		[InlineData(5, -10, 0)]
		public void ScoresStayBetweenZeroAndMax(int start, int add, int expected)
		{
			using var play = new Play();
			var score = Common.score;
			score.attachCurrentScore(start);
			// attachCurrentScore adds to the current counter and both total counters and clamps
			// each. 999999990 + 20 stops at 999999999, and 5 − 10 stops at 0.
			score.attachCurrentScore(add);

			Assert.Equal(new[] { expected, expected, expected }, new[] { score.current_score, score.total_current_score, score.total_all_score });
			Assert.Equal(expected, SaveWrapper.getInt(KeyDefine.CURRENT_SCORE));
		}

		[Theory]
		[InlineData(99990, 20, 99999)]
		[InlineData(3, -5, 0)]
		public void StonesStayBetweenZeroAndMax(int start, int change, int expected)
		{
			using var play = Playing(() => SaveWrapper.setInt(KeyDefine.CURRENT_STONE_COUNT, start));
			// A negative change is passed to use as a positive amount. 99990 + 20 stops at 99999,
			// and 3 − 5 stops at 0.
			if (change > 0) Common.stone.gain(change); else Common.stone.use(-change);
			play.Do("wait 1");

			Assert.Contains("Scores/Stone/Text: " + expected, play.Screen());
			Assert.Equal(expected, SaveWrapper.getInt(KeyDefine.CURRENT_STONE_COUNT));
			Assert.Equal(0, ExceptionCount);
		}
	}
}
