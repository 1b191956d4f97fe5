/*
 * Checks records, unlocks, missions and the beginner goals, each by setting saved values,
 * arranging a move with Pair and Incoming, swiping, and reading SaveWrapper keys, screen text and
 * printed music and sound lines. Missions come in chains of ids, 101, 201 and so on, with a done
 * flag and an unlocked flag per id; Done and Open read them. Beginner-goal tests pass goalsDone:
 * false to Playing so the goals are in play, and first press OK to dismiss the goals dialog.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Levels.Tests.Play;
using B = global::Block;

namespace Levels.Tests
{
	/// <summary>Records, unlocks, missions and the beginner goals.</summary>
	public class ProgressTests : GameTest
	{
		[Fact]
		public void NewMaxLevelsShowOnTheRecordsAndMoveTheMusic()
		{
			using var play = Playing();
			// Two blue Lv2 merge into Lv3, a new blue record that also moves the music from the
			// intro to the next track.
			Pair(B.Type.BLUE, 2, B.Type.BLUE, 2);
			// The incoming red Lv5 sets the red record and, being level 5, raises the boss warning
			// and sound.
			Incoming(B.Type.RED, 5);
			play.Do("swipe 0 0 right");

			var screen = play.Screen();
			Assert.Contains("Records/Blue/Text: 3", screen);
			Assert.Equal("blue_lv03", GameObject.Find("Canvases/UICanvas/Records/Blue/Icon").GetComponent<Image>().sprite.name);
			Assert.Equal(3, SaveWrapper.getInt(KeyDefine.HIGH_BLUE_CREATE_LEVEL));
			Assert.Equal(new[] { "[bgm] stop blip_intro", "[bgm] play blip_stroll (loop, vol 1)" }, play.Printed("[bgm]"));
			Assert.Contains("Records/Red/Text: 5", screen);
			Assert.Contains("Warning! A red Lv5 block has appeared!", screen);
			Assert.Single(play.Printed("[sound] play boss01"));
			Assert.Equal(5, SaveWrapper.getInt(KeyDefine.HIGH_RED_APPEAR_LEVEL));
			Assert.Equal(0, ExceptionCount);
		}

		[Theory]
		[InlineData(4, false)]
		[InlineData(5, true)]
		public void TheBossAlertIsForRedLevel5AndUp(int level, bool alert)
		{
			using var play = Playing();
			Pair(B.Type.BLUE, 1, B.Type.BLUE, 1);
			Incoming(B.Type.RED, level);
			play.Do("swipe 0 0 right");

			Assert.Contains("Records/Red/Text: " + level, play.Screen());
			Assert.Equal(alert, play.Screen().Contains("Warning!"));
			Assert.Equal(alert, play.Printed("[sound] play boss01").Any());
		}

		[Fact]
		public void OnlyANewYellowMaxMovesTheMusic()
		{
			using var play = Playing();
			Pair(B.Type.YELLOW, 1, B.Type.YELLOW, 1);
			// The first merge makes Y2, a new yellow max that changes the music; the second makes
			// Y2 again, so no further music line prints.
			play.Do("swipe 0 0 right");
			Pair(B.Type.YELLOW, 1, B.Type.YELLOW, 1);
			play.Do("swipe 0 0 right");

			Assert.Contains("Records/Yellow/Text: 2", play.Screen());
			Assert.Equal(new[] { "[bgm] stop blip_intro", "[bgm] play blip_stroll (loop, vol 1)" }, play.Printed("[bgm]"));
		}

		[Fact]
		public void OpeningAYellowLv5UnlocksThunderWithItsDialog()
		{
			using var play = Playing();
			Pair(B.Type.BLUE, 5, B.Type.YELLOW, 5);
			// Blue Lv5 onto yellow Lv5 opens it, setting the thunder unlock level to 1 and showing
			// its dialog.
			play.Do("swipe 0 0 right", "wait 1");

			var screen = play.Screen();
			Assert.Contains("TitleText: Thunder unlocked!", screen);
			Assert.Contains("MessageText: You can now use Thunder!", screen);
			Assert.Single(play.Printed("[sound] play Item5A"));
			Assert.Equal(1, SaveWrapper.getInt(KeyDefine.THUNDER_UNLOCK_LEVEL));
			// "Thunder?" explains the cost and the reach; OK then closes every dialog.
			play.Do("press Thunder?");
			Assert.Contains("Using it costs Stones.", play.Screen());
			Assert.Contains("turn up to 7 red blocks", play.Screen());
			play.Do("press OK");
			Assert.DoesNotContain("DialogView", play.Screen());
			Assert.Equal(0, ExceptionCount);
		}

		[Theory]
		[InlineData(4, 0, null)]
		[InlineData(6, 3, "Rarer red blocks will now appear.")]
		public void OpeningAYellowLv6UnlocksRarerPanelsAndLv4Nothing(int level, int rare, string message)
		{
			using var play = Playing();
			Pair(B.Type.BLUE, level, B.Type.YELLOW, level);
			play.Do("swipe 0 0 right", "wait 1");

			Assert.Equal(rare, SaveWrapper.getInt(KeyDefine.RARE_UNLOCK_LEVEL));
			Assert.Equal(0, SaveWrapper.getInt(KeyDefine.THUNDER_UNLOCK_LEVEL));
			if (message == null) Assert.DoesNotContain("DialogView", play.Screen());
			else Assert.Contains("MessageText: " + message, play.Screen());
		}

		[Theory]
		[InlineData(false, 0, 1, 1, null)]
		[InlineData(false, 2, 3, 3, "Rarer red blocks will now appear.")]
		[InlineData(false, 5, 4, 5, null)]
		[InlineData(true, 1, 1, 1, null)]
		public void UnlockLevelsOnlyRiseAndFromLevel3ShowTheirDialog(bool thunder, int saved, int level, int expected, string message)
		{
			string key = thunder ? KeyDefine.THUNDER_UNLOCK_LEVEL : KeyDefine.RARE_UNLOCK_LEVEL;
			using var play = Playing(() => SaveWrapper.setInt(key, saved));
			Common.unlock.exec(thunder ? Sick.UnlockManager.TYPE.THUNDER : Sick.UnlockManager.TYPE.RARE_PANEL, level);
			play.Do("wait 1");
			// The dialog must not be up after the first wait; it comes only after the second.
			Assert.DoesNotContain("DialogView", play.Screen());
			play.Do("wait 1");

			Assert.Equal(expected, SaveWrapper.getInt(key));
			if (message == null) Assert.DoesNotContain("DialogView", play.Screen());
			else Assert.Contains("MessageText: " + message, play.Screen());
		}

		static bool Done(int id) => SaveWrapper.getBool(KeyDefine.MISSION_DONE_ID_ + id);
		static bool Open(int id) => SaveWrapper.getBool(KeyDefine.MISSION_UNLOCKED_ID_ + id);

		[Fact]
		public void MissionsCompleteAtEachStartAndInPlayAndOpenTheNext()
		{
			using var play = Playing(() => SaveWrapper.setInt(KeyDefine.HIGH_SCORE, 1000));
			// A best score of 1000 saved before the start completes 501 and 502 at the start and
			// opens 503, but no further.
			Assert.True(Done(501) && Done(502) && Open(503));
			Assert.False(Done(503) || Open(504));

			Pair(B.Type.BLUE, 2, B.Type.BLUE, 2);
			play.Do("swipe 0 0 right");
			// Making blue Lv3 completes 101 in play and opens only 102.
			Assert.True(Done(101) && Open(102));
			Assert.False(Done(102) || Open(103));
			Assert.Equal(0, ExceptionCount);
		}

		[Theory]
		[InlineData("high_blue_create_level", 2, 101, 108, 0)]
		[InlineData("high_red_defeat_level", 3, 201, 209, 2)]
		[InlineData("high_yellow_get_level", 10, 301, 309, 9)]
		[InlineData("total_all_score", 4999, 401, 407, 1)]
		[InlineData("high_turn", 30, 601, 607, 1)]
		public void AtStartEachChainIsDoneUpToItsSavedRecordAndOpensOneMore(string key, int value, int first, int last, int done)
		{
			using var play = Playing(() => SaveWrapper.setInt(key, value));

			for (int id = first; id <= last; id++) {
				Assert.Equal(id < first + done, Done(id));
				Assert.Equal(id <= first + done, Open(id));
			}
			// Every chain's first mission is open whatever the saved records.
			Assert.True(new[] { 101, 201, 301, 401, 501, 601 }.All(Open));
		}

		[Theory]
		[InlineData(B.Type.RED, 2, 0, 201)]
		[InlineData(B.Type.YELLOW, 2, 0, 301)]
		[InlineData(B.Type.BLUE, 2, 29, 601)]
		public void EachRecordCompletesItsMissionInPlay(B.Type target, int level, int turn, int mission)
		{
			using var play = Playing();
			// Starting at turn 29 lets this one swipe reach turn 30, the first turn mission's
			// value.
			if (turn > 0) GameService.current_turn = turn;
			Pair(B.Type.BLUE, 2, target, level);
			play.Do("swipe 0 0 right");

			Assert.True(Done(mission) && Open(mission + 1));
			Assert.False(Done(mission + 1));
		}

		[Fact]
		public void TheScoreMissionsCompleteInPlayAsTheScoresPassTheirValue()
		{
			// Saved total 997 and current score 297 sit just under the values the assertion
			// messages name; the move's points carry both past them.
			using var play = Playing(() => SaveWrapper.setInt(KeyDefine.TOTAL_ALL_SCORE, 997));
			Common.score.setCurrentScore(297);
			Assert.False(Done(401) || Done(501));

			Pair(B.Type.BLUE, 1, B.Type.YELLOW, 1);
			play.Do("swipe 0 0 right");

			Assert.True(Done(401) && Open(402), "total score 1000");
			Assert.True(Done(501) && Open(502), "best score 300");
		}

		/// <summary>
		/// Reads the saved flag of beginner goal i, 1 to 8.
		/// </summary>
		static bool Goal(int i) => SaveWrapper.getBool(KeyDefine.TUTORIAL_IS_COMPLETE_ACHIVEMENT_ID_ + i);

		[Fact]
		public void AfterTheDemoEachBeginnerGoalIsShownAndCleared()
		{
			using var play = new Play();
			// A fresh phone starts with the demo; finishing it leads to the goals dialog.
			play.FinishTutorial();
			Assert.Contains("TitleText: Beginner goals", play.Screen());
			play.Do("press OK", "wait 1");
			Assert.Contains("UnderTutorialTextBig: Goal 1: Make a yellow Lv2", play.Screen());

			Pair(B.Type.YELLOW, 1, B.Type.YELLOW, 1);
			play.Do("swipe 0 0 right");
			Assert.Contains("UnderTutorialTextBig: Goal cleared!", play.Screen());
			Assert.Single(play.Printed("[sound] play Item2B"));
			// "wait 3" moves the display from the cleared goal to goal 2.
			play.Do("wait 3");
			Assert.Contains("UnderTutorialTextBig: Goal 2: Make a blue Lv3", play.Screen());
			Assert.Contains("UnderTutorialTextSmall: Merge two blue Lv2 blocks.", play.Screen());
			Assert.True(Goal(1));
			Assert.Equal(0, ExceptionCount);
		}

		[Fact]
		public void TheLastGoalEndsAdviceModeWithADialogThatUnlocksRarePanels()
		{
			using var play = Playing(() => {
				// Goals 1 to 7 saved done, so goal 8 is the current one.
				for (int i = 1; i <= 7; i++) SaveWrapper.setBool(KeyDefine.TUTORIAL_IS_COMPLETE_ACHIVEMENT_ID_ + i, true);
			}, goalsDone: false);
			play.Do("press OK", "wait 1");
			Assert.Contains("Goal 8: Open a yellow Lv4", play.Screen());

			Pair(B.Type.BLUE, 4, B.Type.YELLOW, 4);
			play.Do("swipe 0 0 right", "wait 3");
			Assert.Contains("TitleText: All goals cleared!", play.Screen());
			Assert.True(SaveWrapper.getBool(KeyDefine.TUTORIAL_IS_COMPLETE_ALL_ACHIVEMENTS));
			play.Do("press OK");

			// OK on the last dialog unlocks rare level 1, ends advice mode and shows the red
			// record.
			Assert.Equal(1, SaveWrapper.getInt(KeyDefine.RARE_UNLOCK_LEVEL));
			Assert.False(GameService.is_advice_mode);
			Assert.Single(play.Printed("[sound] play clapping-hands1"));
			Assert.Contains("Records/Red/Text", play.Screen());
			Assert.Equal(0, ExceptionCount);
		}

		[Fact]
		public void AGoalReachedOutOfTurnIsSavedSilentlyAndSkipped()
		{
			using var play = Playing(goalsDone: false);
			play.Do("press OK");
			// Making blue Lv3 meets goal 2 while goal 1 is current: it is saved without the clear
			// sound and goal 1 stays shown.
			Pair(B.Type.BLUE, 2, B.Type.BLUE, 2);
			play.Do("swipe 0 0 right", "wait 2");
			Assert.True(Goal(2));
			Assert.Empty(play.Printed("[sound] play Item2B"));
			Assert.Contains("Goal 1: Make a yellow Lv2", play.Screen());

			Pair(B.Type.YELLOW, 1, B.Type.YELLOW, 1);
			// Clearing goal 1 then skips the already-saved goal 2 and shows goal 3.
			play.Do("swipe 0 0 right", "wait 3");
			Assert.Contains("Goal 3: Open a yellow Lv3", play.Screen());
		}

		[Theory]
		[InlineData(B.Type.YELLOW, 1, B.Type.YELLOW, 1, 1)]
		[InlineData(B.Type.BLUE, 2, B.Type.BLUE, 2, 2)]
		[InlineData(B.Type.BLUE, 3, B.Type.YELLOW, 3, 3)]
		[InlineData(B.Type.BLUE, 3, B.Type.BLUE, 3, 4)]
		[InlineData(B.Type.BLUE, 4, B.Type.BLUE, 4, 5)]
		[InlineData(B.Type.BLUE, 5, B.Type.RED, 5, 6)]
		[InlineData(B.Type.YELLOW, 3, B.Type.YELLOW, 3, 7)]
		[InlineData(B.Type.BLUE, 4, B.Type.YELLOW, 4, 8)]
		[InlineData(B.Type.BLUE, 5, B.Type.RED, 4, 0)]
		[InlineData(B.Type.BLUE, 1, B.Type.BLUE, 1, 0)]
		public void EachBeginnerGoalHasItsMove(B.Type from, int fromLevel, B.Type to, int toLevel, int goal)
		{
			using var play = Playing(goalsDone: false);
			play.Do("press OK");
			Pair(from, fromLevel, to, toLevel);
			play.Do("swipe 0 0 right");

			// Compares all eight flags, so exactly the expected goal, or none for 0, is set.
			Assert.Equal(Enumerable.Range(1, 8).Select(i => i == goal), Enumerable.Range(1, 8).Select(Goal));
		}
	}
}
