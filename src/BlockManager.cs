/*
 * Keeps the board bookkeeping for the block grid: the next block id, the count of blocks on the
 * board and the grid size. It stores the board and the waiting queue through SaveWrapper. init
 * reloads last_block_id and clears the BlockList children. save writes a reset id on an INIT boot,
 * and otherwise writes the id plus every board block and queued block. After each move,
 * turnEndMethods runs the turn in a fixed order through BlockClasses: shift the blocks behind the
 * mover, spawn a block, then recompute which blocks can move. It also listens for "onGetYellow" to
 * trigger unlocks and offers static conversions between block types, strings and level types.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class BlockManager : MonoBehaviour {
	public Block.BlockInfo prevDeleteInfo;
	public BlockMover.Dir prevDeleteDir;
	/// <summary>
	/// Start overwrites any Inspector value with MAX_COL * MAX_ROW, so the default 5 x 5 grid gives
	/// 25.
	/// </summary>
	public int MAX_STAGE_BLOCK_COUNT;
	public int MAX_COL = 5; //ブロックを設置できる最大列
	public int MAX_ROW = 5; //ブロックを設置できる最大行
	/// <summary>
	/// init resets this to 0, and it drops by one at each turn end outside the tutorial.
	/// </summary>
	public int current_block_count = 0;
	public int last_block_id = 1;
	private CommonClasses common;
	private BlockClasses bc;
	/// <summary>
	/// Both holders are found by scene object name, so objects named "CommonClasses" and
	/// "BlockClasses" must exist when this component wakes.
	/// </summary>
	private void Awake() {
		common = GameObject.Find("CommonClasses").transform.GetComponent<CommonClasses>();
		bc = GameObject.Find("BlockClasses").transform.GetComponent<BlockClasses>();
	}

	private void Start() {
		MAX_STAGE_BLOCK_COUNT = (MAX_COL * MAX_ROW);
		// Registers this component for the "onGetYellow" notification, whose payload onGetYellow
		// below reads.
		NotificationCenter.DefaultCenter.AddObserver(this, "onGetYellow");
	}

	public IEnumerator init(GameService.BOOT boot) {
		last_block_id = SaveWrapper.getInt(KeyDefine.LAST_BLOCK_ID);
		current_block_count = 0;

		// The board clear finishes in the same frame. The extra null yield lets a frame pass, so
		// Unity's deferred Destroy calls have removed the old blocks before the caller goes on.
		yield return StartCoroutine(_deleteAllBlocks());
		yield return null;
	}


	public void save(GameService.BOOT boot) {
		// An INIT boot only resets the stored id to 1 and writes neither block list.
		if (boot == GameService.BOOT.INIT) {
			SaveWrapper.setInt(KeyDefine.LAST_BLOCK_ID, 1);
		} else {
			SaveWrapper.setInt(KeyDefine.LAST_BLOCK_ID, last_block_id);
			this._saveBlockList();
			this._saveWaitList();
		}

	}

	/// <summary>
	/// ターン終了時処理
	/// </summary>
	public IEnumerator turnEndMethods(Block fromBlockClass, BlockMover.Dir dir) {
		// In the tutorial state the turn end does nothing: no move is recorded, nothing is shifted
		// or spawned, and thinking time is not reset.
		if (GameService.state == GameService.STATE.TUTORIAL) {
			yield break;
		}

		prevDeleteInfo = fromBlockClass.info;
		prevDeleteDir = dir;
		// The order matters. followMoveBlocks clears every block's is_movable and is_touchable and
		// shifts positions. generateBlock then adds a block. movableCheck runs last, so the flags
		// describe the final layout.
		yield return StartCoroutine(bc.mover.followMoveBlocks(fromBlockClass, dir));

		current_block_count--;

		yield return StartCoroutine(bc.generator.generateBlock());
		
		//移動可能判定
		yield return StartCoroutine(bc.mover.movableCheck());
		
		//思考時間リセット
		GameService.thingking_time = 0;
	}



	/// <summary>
	/// A zero id, col_pos or row_pos in newInfo keeps the block's current value, while type and
	/// level are always applied. For example, newInfo with id 0 and col_pos 3 keeps the old id and
	/// moves the block to column 3.
	/// </summary>
	public void updateBlockInfo(GameObject blockObj, Block.BlockInfo newInfo) {
		Block block = blockObj.transform.GetComponent<Block>();

		blockObj.name = _getBlockName(newInfo);
		block.info.id = ((newInfo.id != 0) ? newInfo.id : block.info.id);
		block.info.type = newInfo.type;
		bc.leveler.setBlockLevel(blockObj, newInfo.level);
		bc.designer.setBlockImage(blockObj, newInfo);
		block.info.col_pos = ((newInfo.col_pos != 0) ? newInfo.col_pos : block.info.col_pos);
		block.info.row_pos = ((newInfo.row_pos != 0) ? newInfo.row_pos : block.info.row_pos);
	}

	/// <summary>
	/// Any other string falls back to RED, so "green" yields Block.Type.RED.
	/// </summary>
	public static Block.Type convertBlockTypeFromString(string type) {
		switch (type) {
		case "blue":
			return Block.Type.BLUE;
		case "red":
			return Block.Type.RED;
		case "yellow":
			return Block.Type.YELLOW;
		default:
			return Block.Type.RED;
		}
	}

	/// <summary>
	/// Level types other than the three listed map to RED.
	/// </summary>
	public static Block.Type convertBlockTypeFromLevelType(BlockLeveler.LevelType type) {
		switch (type) {
		case BlockLeveler.LevelType.BLUE_CREATE:
			return Block.Type.BLUE;
		case BlockLeveler.LevelType.RED_APPEAR:
			return Block.Type.RED;
		case BlockLeveler.LevelType.YELLOW_CREATE:
			return Block.Type.YELLOW;
		default:
			return Block.Type.RED;
		}
	}

	/// <summary>
	/// A type outside BLUE, RED and YELLOW returns an empty string.
	/// </summary>
	public static string getBlockTypeString(Block.Type type) {
		switch (type) {
		case Block.Type.BLUE:
			return "blue";
		case Block.Type.RED:
			return "red";
		case Block.Type.YELLOW:
			return "yellow";
		default:
			return string.Empty;
		}
	}


	private void _saveBlockList() {
		GameObject blockList = GameObject.Find("BlockList");
		foreach (Transform t in blockList.transform) {
			Block.BlockInfo info = t.GetComponent<Block>().info;
			// The order of this list is the record layout: id, col, row, level, type as int,
			// rarity, value.
			var data = new System.Collections.Generic.List<int>() {
				info.id,
				info.col_pos,
				info.row_pos,
				info.level,
				(int)info.type,
				info.rarity,
				info.value,
			};
			// The key is the prefix followed by column and row digits, so a block at col 2, row 4
			// is stored under the prefix plus "24".
			string key = KeyDefine.SAVE_BLOCK_ID_ + info.col_pos + info.row_pos;
			SaveWrapper.setList(key, data);
		}
	}

	private void _saveWaitList() {
		int index = 0;
		foreach (Block.BlockInfo info in bc.generator.waitBlockInfoList) {
			var data = new System.Collections.Generic.List<int>() {
				info.id,
				info.level,
				(int)info.type,
				info.rarity,
				info.value,
			};
			// Queue entries are keyed by their position in waitBlockInfoList, starting at 0. Only
			// five fields are kept, because queued blocks have no board position.
			string key = KeyDefine.SAVE_WAIT_BLOCK_ID_ + index++;
			SaveWrapper.setList(key, data);
		}
		// Written after the loop, so it equals the number of entries saved; an empty queue stores
		// 0.
		SaveWrapper.setInt(KeyDefine.SAVE_WAIT_BLOCK_COUNT, index);
	}

	private string _getBlockName(Block.BlockInfo info) {
		string typeStr = string.Empty;
		switch (info.type) {
		case Block.Type.RED:
			typeStr = "Red";
			break;
		case Block.Type.BLUE:
			typeStr = "Blue";
			break;
		case Block.Type.YELLOW:
			typeStr = "Yellow";
			break;
		}
		// A level 2 red block at col 1, row 3 is named "Red (Lv2, col: 1, row: 3)". Unlisted types
		// get no colour prefix.
		return typeStr + " (Lv" + info.level + ", col: " + info.col_pos + ", row: " + info.row_pos + ")";
	}

	private IEnumerator _deleteAllBlocks() {
		GameObject blockList = GameObject.Find("BlockList");
		// Unity defers Destroy until the end of the frame, so the children stay in place while
		// this loop walks them.
		foreach (Transform t in blockList.transform) {
			Destroy(t.gameObject);
		}
		yield break;
	}

	/// <summary>
	/// Returns true from level 6 upward, so level 5 gives false and level 6 gives true.
	/// </summary>
	public bool isUpdateTickerShowable(int level) {
		int line = 6;
		return level >= line;
	}

	public void debugBlock(Block block, Block block2 = null, string caption = null) {
		string msg = string.Empty;
		var info = block.info;
		if (caption != null) {
			msg += caption + " ";
		}
		// The labels 横 and 縦 carry col_pos and row_pos. A second block, when given, is appended
		// after " & ".
		msg += "id:" + info.id + ", type: " + info.type + "Lv: " + info.level + ", 横: " + info.col_pos + ", 縦: " + info.row_pos;
		if (block2 != null) {
			info = block2.info;
			msg += " & id:" + info.id + ", type: " + info.type + "Lv: " + info.level + ", 横: " + info.col_pos + ", 縦: " + info.row_pos;
		}
		Debug.Log(msg);
	}

	void onGetYellow(NotificationCenter.Notification note) {
		// The payload's "level" entry arrives as a string and is converted to an int before the
		// switch.
		var level = (string)note.data["level"];
		int iLevel = GameUtil.Instance.convertStrToInt(level);

		int panel_type = 0;
		// Only levels 5 and 6 trigger an unlock, with panel types 1 and 3; any other level does
		// nothing.
		switch(iLevel) {
		case 5:
			panel_type = 1;
			common.unlock.exec(Sick.UnlockManager.TYPE.THUNDER, panel_type);

			break;
		case 6:
			panel_type = 3;
			common.unlock.exec(Sick.UnlockManager.TYPE.RARE_PANEL, panel_type);
			break;
		}
	}



}
