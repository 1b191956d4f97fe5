/*
 * Drives a simulated phone through play, idle waits, pause and quit, and checks what lands in the
 * saved preferences and that a restart rebuilds the same game. Each test builds its own Play,
 * finishes the tutorial and issues scripted commands. Snapshot turns the board, queue, turn,
 * score, max levels and music track into one string, so a before and after pair can be compared
 * with a single equality. The three tests cover the idle save's timing, the saved layout of cells
 * and queued blocks, and a resume with an empty queue.
 */
using System.Collections.Generic;
using System.Linq;
using Levels.Example;
using UnityEngine;
using Xunit;
using static Levels.Tests.Play;

namespace Levels.Tests
{
	/// <summary>The idle, pause and quit saves, what they write, and the resumed game.</summary>
	public class SaveTests
	{
		[Fact]
		public void SaveAndResume_AnIdleSave_ThenPauseAndQuitResumeTheGame()
		{
			using var play = new Play();
			play.FinishTutorial().Do("press OK", "swipe 3 4 right", "swipe 2 1 up"); // a new blue max (next track), a yellow opened
			// 22 s of idle time is not yet enough for the idle save; the next 4 s cross the 25 s
			// mark.
			play.Do("wait 22");
			Assert.False(SaveWrapper.getBool(KeyDefine.IS_LAST_BLOCK_SAVED));
			play.Do("wait 4"); // 25 s of thinking
			Assert.True(SaveWrapper.getBool(KeyDefine.IS_LAST_BLOCK_SAVED));
			// Turn 3 and score 3 follow from the tutorial finish plus two swipes, with the yellow
			// opened at level 1 giving 3 points.
			Assert.Equal(3, SaveWrapper.getInt(KeyDefine.LAST_CURRENT_TURN));
			Assert.Equal(3, SaveWrapper.getInt(KeyDefine.LAST_CURRENT_SCORE));

			var seen = Snapshot(play);
			play.Do("pause");
			// Restarting without a quit, the resumed snapshot must equal the one taken right after
			// the idle save.
			play.Start(); // the phone ended the app in the background
			Assert.Equal(seen, Snapshot(play));

			// The first queued block's saved ints start with id, level and type, and the block
			// entering the board must match them.
			var next = SaveWrapper.getList<int>(KeyDefine.SAVE_WAIT_BLOCK_ID_ + 0);
			play.Do("press OK", "swipe 2 2 left"); // yellow onto yellow: the new block comes in at (4, 2)
			var entered = Game.Blocks().Single(b => b.info.col_pos == 4 && b.info.row_pos == 2).info;
			Assert.Equal(new[] { next[0], next[1], next[2] }, new[] { entered.id, entered.level, (int)entered.type });

			play.Do("quit");
			seen = Snapshot(play);
			play.Start();
			Assert.Equal(seen, Snapshot(play));
			// The swipe made before quitting advanced the turn from 3 to 4, and the quit save
			// carries it.
			Assert.Contains("turn 4", seen);
			Assert.Equal(0, ExceptionCount);
		}

		[Fact]
		public void Quit_SavesEachCellAs7IntsAndEachQueuedBlockAs5()
		{
			using var play = new Play();
			play.FinishTutorial().Do("press OK", "swipe 3 4 right", "quit");
			foreach (var info in Game.Blocks().Select(b => b.info)) {
				// Cell keys append column and row as separate digits, so (3, 4) is stored under
				// the key ending in 34, not 7.
				Assert.Equal(new[] { info.id, info.col_pos, info.row_pos, info.level, (int)info.type, info.rarity, info.value },
					SaveWrapper.getList<int>(KeyDefine.SAVE_BLOCK_ID_ + info.col_pos + info.row_pos));
			}
			var queue = Classes.generator.waitBlockInfoList;
			// After the one swipe, 24 blocks remain queued, and each is saved under its index in
			// the queue.
			Assert.Equal(24, SaveWrapper.getInt(KeyDefine.SAVE_WAIT_BLOCK_COUNT));
			for (int i = 0; i < queue.Count; i++) {
				var info = queue[i];
				Assert.Equal(new[] { info.id, info.level, (int)info.type, info.rarity, info.value },
					SaveWrapper.getList<int>(KeyDefine.SAVE_WAIT_BLOCK_ID_ + i));
			}
			Assert.Equal(0, ExceptionCount);
		}

		[Fact]
		public void Resume_WithNoQueueSaved_TheNextQueueDealsRedsByTheSavedRedCount()
		{
			using var play = new Play();
			play.FinishTutorial().Do("press OK", "quit"); // the first 25 all dealt: no queue, 6 reds so far
			Assert.Equal(0, SaveWrapper.getInt(KeyDefine.SAVE_WAIT_BLOCK_COUNT));
			var board = play.Board();
			play.Start();
			Assert.Equal(board, play.Board());
			play.Do("press OK", "swipe 3 4 right");
			var generator = Classes.generator;
			// The block that entered at (0, 4), plus the queue built after the resume, hold the
			// reds that follow the 6 dealt before the quit.
			var dealt = generator.waitBlockInfoList.Append(Game.Blocks().Single(b => b.info.col_pos == 0 && b.info.row_pos == 4).info);
			var ids = Game.Blocks().Select(b => b.info.id).Concat(generator.waitBlockInfoList.Select(i => i.id)).ToList();
			Assert.Equal(ids.Count, ids.Distinct().Count()); // the id counter resumed too
			Assert.Equal(new[] { 1, 1, 1, 2, 2, 2 }, dealt.Where(i => i.type == global::Block.Type.RED).Select(i => i.level).OrderBy(l => l)); // counts 7-12
			Assert.Equal(0, ExceptionCount);
		}

		/// <summary>What a resume must bring back: board, queue, turn, score, max levels and the music track.</summary>
		static string Snapshot(Play play)
		{
			var bc = Classes;
			// Sorting by column then row makes the string independent of the order in which the
			// scene returns blocks.
			var board = Game.Blocks().Select(b => b.info).OrderBy(i => i.col_pos).ThenBy(i => i.row_pos)
				.Select(i => i.col_pos + "," + i.row_pos + "=" + i.id + ":" + i.type + i.level + "/" + i.rarity);
			var queue = bc.generator.waitBlockInfoList.Select(i => i.id + ":" + i.type + i.level + "/" + i.rarity);
			var levels = bc.leveler.currentMaxLevel.OrderBy(p => p.Key).Select(p => p.Key + "=" + p.Value);
			var score = GameObject.Find("Scores/CurrentScore").GetComponent<UnityEngine.UI.Text>().text;
			// Splitting "[bgm] play name ..." on spaces puts the track name at index 2.
			var music = play.Printed("[bgm] play ").Last().Split(' ')[2];
			return "board " + string.Join(" ", board) + "\nqueue " + string.Join(" ", queue) + "\nturn " + GameService.current_turn
				+ "\nscore " + score + "\nlevels " + string.Join(" ", levels) + "\nmusic " + music;
		}
	}
}
