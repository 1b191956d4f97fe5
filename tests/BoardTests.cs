using System.Collections.Generic;
using System.Linq;
using Levels.Example;
using UnityEngine;
using Xunit;
using static Levels.Tests.Play;

namespace Levels.Tests
{
	/// <summary>Boot, the demo tutorial, the new game's deal and the swipe merges on the board.</summary>
	public class BoardTests
	{
		/// <summary>The first new game's board with seed 1, row 4 first.</summary>
		static readonly string[] Seed1Board = {
			"B1 Y1 Y1 B1 B1",
			"B1 Y1 B1 R2 Y1",
			"R1 Y1 Y1 Y1 Y1",
			"R1 R1 B1 Y1 R2",
			"B1 B1 Y1 B1 R1",
		};

		[Fact]
		public void Boot_FirstStartSavesSettingsAndOpensTheDemo_ALaterStartKeepsThem()
		{
			// A fresh Play is a first start, so it writes both version keys, switches music and
			// sound on, sets the boot count to 1 and opens the demo.
			using var play = new Play();
			Assert.Equal(Define.BUNDLE_VERSION, SaveWrapper.getString(KeyDefine.FIRST_VERSION));
			Assert.Equal(Define.BUNDLE_VERSION, SaveWrapper.getString(KeyDefine.CURRENT_VERSION));
			Assert.True(SaveWrapper.getBool(KeyDefine.BGM_ON));
			Assert.True(SaveWrapper.getBool(KeyDefine.SOUND_ON));
			Assert.Equal(1, SaveWrapper.getInt(KeyDefine.BOOT_COUNT));
			Assert.Equal(GameService.STATE.TUTORIAL, GameService.state);
			Assert.Contains("Tutorial/TutorialText: This is a yellow block.", play.Screen());

			// Pressing OK closes the beginner-goals notice before the menu switch is flipped.
			// Quitting saves the board and the settings.
			play.FinishTutorial().Do("press OK", "toggle bgm", "quit");
			var board = play.Board();
			play.Start();
			Assert.Equal(2, SaveWrapper.getInt(KeyDefine.BOOT_COUNT));
			Assert.False(SaveWrapper.getBool(KeyDefine.BGM_ON));
			// Output keeps the lines of both starts, so Single shows that the second start did not
			// print this line again.
			Assert.Single(play.Printed("初回起動"));
			Assert.Equal(GameService.STATE.PLAYING, GameService.state);
			// The second start restores the quit board instead of dealing a new one.
			Assert.Equal(board, play.Board());
			Assert.Equal(0, ExceptionCount);
		}

		[Fact]
		public void Boot_ALaterStartWithNoSavedGameDealsANewGame()
		{
			using var play = new Play();
			SaveWrapper.setBool(KeyDefine.TUTORIAL_IS_COMPLETE_ON_FIRST_DEMO, true); // as after the demo and a game over
			// Quitting during the demo saves no board, so the next start must deal a fresh game.
			play.Do("quit");
			Assert.False(SaveWrapper.getBool(KeyDefine.IS_LAST_BLOCK_SAVED));
			play.Start();
			Assert.Equal(GameService.STATE.PLAYING, GameService.state);
			Assert.Equal(25, play.Board().Count);
			Assert.Contains("TitleText: Beginner goals", play.Screen());
			// The dealt game is the first one counted.
			Assert.Equal(1, SaveWrapper.getInt(KeyDefine.PLAY_COUNT));
			Assert.Equal(0, ExceptionCount);
		}

		[Fact]
		public void Tutorial_ScriptedStepsWaitForThePlayersMergeThenANewGameStarts()
		{
			using var play = new Play();
			// The scripted step only accepts the left block moving right, so this swipe changes
			// nothing.
			play.Do("wait 10", "swipe 1 1 left", "wait 20"); // the right block is locked
			Assert.Equal("(0, 1)=Y1 (1, 1)=Y1", Cells(play));
			Assert.Contains("TutorialText: Slide the left block onto the right one!", play.Screen());
			Assert.Single(Object.FindObjectsOfType<TutorialHand>());
			Assert.Single(Object.FindObjectsOfType<TutorialArrow>());

			// Two yellow Lv1 blocks make a yellow Lv2 on the target cell.
			play.Do("swipe 0 1 right", "wait 1");
			Assert.Equal("(1, 1)=Y2", Cells(play));
			Assert.Empty(Object.FindObjectsOfType<TutorialHand>());

			play.Do("wait 7");
			// The next scripted step drops a blue Lv1 beside the yellow Lv2.
			Assert.Equal("(0, 1)=B1 (1, 1)=Y2", Cells(play));
			play.Do("swipe 0 1 right"); // blue Lv1 onto yellow Lv2: the failed merge the step waits for
			// The failed merge leaves the board as it was, and the step then adds a second blue
			// Lv1 below.
			Assert.Equal("(0, 0)=B1 (0, 1)=B1 (1, 1)=Y2", Cells(play));
			Assert.Contains("TutorialText: Merge two blue blocks of the same level to level up!", play.Screen());

			// Two blue Lv1 blocks make a Lv2, a second pair does the same, and the two Lv2 blocks
			// end as a B3 at (0, 1).
			play.Do("wait 8", "swipe 0 0 up", "wait 8", "swipe 0 1 right", "wait 10", "swipe 1 0 up", "wait 8", "swipe 1 1 left");
			Assert.Equal("(0, 1)=B3", Cells(play));
			Assert.Contains("TutorialText: A new block slides in after every move.", play.Screen());
			// The demo counts as complete only after its last text has run.
			Assert.False(SaveWrapper.getBool(KeyDefine.TUTORIAL_IS_COMPLETE_ON_FIRST_DEMO));

			play.Do("wait 10");
			Assert.True(SaveWrapper.getBool(KeyDefine.TUTORIAL_IS_COMPLETE_ON_FIRST_DEMO));
			Assert.Equal(GameService.STATE.PLAYING, GameService.state);
			Assert.Equal(25, play.Board().Count);
			Assert.Equal(0, ExceptionCount);
		}

		[Fact]
		public void NewGame_DealsAShuffledQueueOf6Red9Blue10YellowIntoTheBoard()
		{
			using var play = new Play();
			play.FinishTutorial();
			var bc = Classes;
			var counts = play.Board().Values.GroupBy(c => c).ToDictionary(g => g.Key, g => g.Count());
			// 4 + 2 + 9 + 10 = 25 cells, so the whole queue of 6 reds, 9 blues and 10 yellows
			// fills the board.
			Assert.Equal(new Dictionary<string, int> { ["R1"] = 4, ["R2"] = 2, ["B1"] = 9, ["Y1"] = 10 }, counts); // reds: LevelMaster counts 1-6
			Assert.Equal(Seed1Board, Rows(play));
			// Nothing is left waiting in the queue after the deal.
			Assert.Empty(bc.generator.waitBlockInfoList);
			Assert.Equal(6, bc.generator.red_block_appear_count);
			foreach (var b in Game.Blocks()) {
				// Each block stands within 0.01 of the world position that convertPosition gives
				// for its cell.
				Assert.True((bc.generator.convertPosition(b.info.col_pos, b.info.row_pos) - b.transform.position).magnitude < 0.01f);
			}
			Assert.Equal(0, ExceptionCount);
		}

		[Fact]
		public void SwipeMerge_LevelsUpClosesTheLineRefillsAndGlows_ElseNudgesWithAdvice()
		{
			using var play = new Play();
			play.FinishTutorial().Do("press OK");
			var before = Ids();
			// Row 4 reads B1 Y1 Y1 B1 B1, so the B1 at column 3 merges into the B1 at column 4.
			play.Do("swipe 3 4 right");
			var board = play.Board();
			Assert.Equal("B2", board[(4, 4)]);
			// The blocks in columns 0 to 2 keep their ids and shift one cell right, closing the
			// gap.
			Assert.Equal(new[] { before[(0, 4)], before[(1, 4)], before[(2, 4)] }, new[] { Ids()[(1, 4)], Ids()[(2, 4)], Ids()[(3, 4)] });
			// The far edge gets a block whose id was not on the board before.
			Assert.DoesNotContain(Ids()[(0, 4)], before.Values);
			// The turn starts at 1, and only a successful merge advances it.
			Assert.Equal(2, GameService.current_turn);
			Assert.Empty(Glowing(seconds: 0.5f)); // under 2 s of thinking

			// Row 3 reads B1 Y1 B1 R2 Y1, so column 2 faces column 3.
			play.Do("swipe 2 3 right"); // blue Lv1 onto red Lv2
			// A refused merge leaves both the board and the turn unchanged.
			Assert.Equal(board, play.Board());
			Assert.Equal(2, GameService.current_turn);
			Assert.Contains("Ticker(Clone)/Panel/Text: The blue block's level is too low.", play.Screen());
			Assert.Equal("[sound] play button23", play.Printed("[sound]").Last()); // the nudge

			var glowing = Glowing(seconds: 3);
			Assert.NotEmpty(glowing);
			// After 3 s without a move, exactly the movable blocks glow.
			Assert.Equal(Game.Blocks().Where(b => b.info.is_movable).Select(b => b.info.id).OrderBy(i => i), glowing);
			Assert.Equal(0, ExceptionCount);
		}

		/// <summary>Each outcome of a swipe onto a neighbour on the seed-1 board, as the cell shows it afterwards.</summary>
		[Theory]
		[InlineData(0, 0, "up", 0, 1, "B1", "")]                 // blue Lv1 defeats red Lv1
		[InlineData(2, 1, "up", 2, 2, "B1", "")]                 // blue Lv1 opens yellow Lv1
		[InlineData(0, 1, "right", 1, 1, "R1", "Red blocks can't be moved.")]
		[InlineData(1, 4, "left", 0, 4, "B1", "Yellow blocks merge only with yellow blocks of the same level.")]
		public void SwipeMerge_Outcomes(int col, int row, string dir, int toCol, int toRow, string after, string advice)
		{
			using var play = new Play();
			play.FinishTutorial().Do("press OK", "swipe " + col + " " + row + " " + dir, "wait 1");
			Assert.Equal(after, play.Board()[(toCol, toRow)]);
			// Only a swipe that gives no advice takes a turn.
			Assert.Equal(advice == "" ? 2 : 1, GameService.current_turn);
			if (advice != "") {
				Assert.Contains("Ticker(Clone)/Panel/Text: " + advice, play.Screen());
				Assert.Contains("[sound] play button50", play.Output); // the shake
			}
			Assert.Equal(0, ExceptionCount);
		}

		/// <summary>BlockMover.execMerge for every type pair and level relation, with the advice shown in advice mode.</summary>
		[Theory]
		[InlineData("B", 2, "B", 2, BlockMover.MergeResult.LEVEL_UP, "")]
		[InlineData("B", 2, "B", 1, BlockMover.MergeResult.CANT_MERGE, "Blue blocks merge only with blue blocks of the same level.")]
		[InlineData("Y", 3, "Y", 3, BlockMover.MergeResult.LEVEL_UP, "")]
		[InlineData("Y", 1, "Y", 2, BlockMover.MergeResult.CANT_MERGE, "Yellow blocks merge only with yellow blocks of the same level.")]
		[InlineData("B", 2, "R", 2, BlockMover.MergeResult.WIN, "")]
		[InlineData("B", 1, "R", 2, BlockMover.MergeResult.CANT_MERGE, "The blue block's level is too low.")]
		[InlineData("B", 3, "Y", 3, BlockMover.MergeResult.OPEN, "")]
		[InlineData("B", 2, "Y", 3, BlockMover.MergeResult.CANT_MERGE, "The blue block's level is too low.")]
		[InlineData("Y", 1, "B", 1, BlockMover.MergeResult.CANT_MERGE, "Yellow blocks merge only with yellow blocks of the same level.")]
		[InlineData("R", 1, "R", 1, BlockMover.MergeResult.CANT_MERGE, "")]
		[InlineData("R", 2, "B", 1, BlockMover.MergeResult.CANT_MERGE, "")]
		public void MergeRules(string fromType, int fromLevel, string toType, int toLevel, BlockMover.MergeResult expected, string advice)
		{
			using var play = new Play();
			play.FinishTutorial().Do("press OK");
			var mover = Classes.mover;
			var from = At(0, 0);
			var to = At(1, 0);
			Set(from, fromType, fromLevel);
			Set(to, toType, toLevel);
			// Setting the pair directly skips the swipe, so only the types and levels decide the
			// result.
			mover.FromBlock = from.gameObject;
			mover.ToBlock = to.gameObject;
			Assert.Equal(expected, mover.execMerge());
			// The ticker appears a frame after execMerge returns.
			play.Do("wait 1");
			if (advice != "") Assert.Contains("Ticker(Clone)/Panel/Text: " + advice, play.Screen());
			else Assert.DoesNotContain("Ticker(Clone)", play.Screen());
			Assert.Equal(0, ExceptionCount);
		}

		/// <summary>Only an orthogonal neighbour is a move, in the direction getMoveDir names; the block itself, diagonals and far blocks are not.</summary>
		[Theory]
		[InlineData(1, 0, BlockMover.Dir.RIGHT)]
		[InlineData(-1, 0, BlockMover.Dir.LEFT)]
		[InlineData(0, 1, BlockMover.Dir.UP)]
		[InlineData(0, -1, BlockMover.Dir.DOWN)]
		[InlineData(0, 0, BlockMover.Dir.NONE)]
		[InlineData(1, 1, BlockMover.Dir.NONE)]
		public void NeighboursAndDirections(int dCol, int dRow, BlockMover.Dir expected)
		{
			using var play = new Play();
			play.FinishTutorial();
			var mover = Classes.mover;
			// The centre cell keeps every tested offset on the 5 by 5 board.
			var from = At(2, 2);
			var to = At(2 + dCol, 2 + dRow);
			// An equal type and level on both sides leaves position as the only thing that
			// decides.
			Set(from, "B", 1);
			Set(to, "B", 1);
			Assert.Equal(expected, mover.getMoveDir(from, to));
			Assert.Equal(expected != BlockMover.Dir.NONE, mover.isMovablePosition(from, to));
			Assert.Equal(0, ExceptionCount);
		}

		/// <summary>
		/// After a merge the merged block's line closes up toward the target and a new block fills the far edge;
		/// every other block stays.
		/// </summary>
		[Theory]
		[InlineData(3, 4, "right", 1, 0)]
		[InlineData(2, 2, "left", -1, 0)]
		[InlineData(2, 1, "up", 0, 1)]
		[InlineData(1, 3, "down", 0, -1)]
		public void FollowMoveAndRefillFromTheEdge(int col, int row, string dir, int dCol, int dRow)
		{
			using var play = new Play();
			play.FinishTutorial().Do("press OK");
			var before = Ids();
			play.Do("swipe " + col + " " + row + " " + dir);
			var after = Ids();
			var expected = new Dictionary<(int, int), int>(before);
			int c = col, r = row;
			// Walks back against the swipe from the moved block. Each cell takes the id from the
			// cell one step further back, and the walk stops at the edge. Example: swiping (3, 4)
			// right gives (3, 4) ← (2, 4), (2, 4) ← (1, 4), (1, 4) ← (0, 4), and the walk stops at
			// (0, 4).
			for (; c - dCol >= 0 && c - dCol < 5 && r - dRow >= 0 && r - dRow < 5; c -= dCol, r -= dRow) {
				expected[(c, r)] = before[(c - dCol, r - dRow)];
			}
			// The last cell reached is the refilled edge cell, and its id must be new.
			expected[(c, r)] = after[(c, r)];
			Assert.DoesNotContain(after[(c, r)], before.Values);
			Assert.Equal(expected.OrderBy(p => p.Key), after.OrderBy(p => p.Key));
			Assert.Equal(0, ExceptionCount);
		}

		static global::Block At(int col, int row)
		{
			// Single throws when no block, or more than one block, holds the cell.
			return Game.Blocks().Single(b => b.info.col_pos == col && b.info.row_pos == row);
		}

		static void Set(global::Block block, string type, int level)
		{
			// Any letter other than R or B gives yellow.
			block.info.type = type == "R" ? global::Block.Type.RED : type == "B" ? global::Block.Type.BLUE : global::Block.Type.YELLOW;
			block.info.level = level;
		}

		static Dictionary<(int, int), int> Ids()
		{
			return Game.Blocks().ToDictionary(b => (b.info.col_pos, b.info.row_pos), b => b.info.id);
		}

		static string Cells(Play play)
		{
			return string.Join(" ", play.Board().OrderBy(p => p.Key).Select(p => p.Key + "=" + p.Value));
		}

		static string[] Rows(Play play)
		{
			var board = play.Board();
			// Counts rows down from 4 so the result matches Seed1Board. An empty cell shows as
			// "..".
			return Enumerable.Range(0, 5).Select(i => 4 - i)
				.Select(row => string.Join(" ", Enumerable.Range(0, 5).Select(col => board.TryGetValue((col, row), out var c) ? c : ".."))).ToArray();
		}

		/// <summary>Runs the seconds and gives the ids of the blocks whose sprite dimmed from white at some frame.</summary>
		static IEnumerable<int> Glowing(float seconds)
		{
			var dimmed = new HashSet<int>();
			// One step per frame at 60 frames a second, so 0.5 s is 30 frames.
			for (int frame = 0; frame < seconds * 60; frame++) {
				Host.Step();
				foreach (var b in Game.Blocks()) {
					// A block is counted once, however many frames it stays dimmed.
					if (b.GetComponent<SpriteRenderer>().color.r < 0.99f) dimmed.Add(b.info.id);
				}
			}
			return dimmed.OrderBy(i => i);
		}
	}
}
