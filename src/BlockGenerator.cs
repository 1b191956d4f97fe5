/*
 * Creates blocks and slides them onto the grid. generateBlock fills the gap between
 * MAX_STAGE_BLOCK_COUNT and the current block count. _prepareWaitBlockList builds a shuffled queue
 * when the queue is empty. _postBlock takes blocks from the front of the queue, sets each one's
 * cell and start point, and passes it to _commonSuffixLoadedBlock to spawn and animate. On the
 * first fill blocks are laid out column by column; later ones enter at the grid edge given by the
 * last delete direction. loadBlock rebuilds the grid and the queue from saved lists and then tops
 * up.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class BlockGenerator : MonoBehaviour {
	private BlockClasses bc;
	private CommonClasses common;
	public GameObject BlockPrefab;
	/// <summary>
	/// Queue of block infos waiting to appear; it carries over between fills and its length is
	/// saved.
	/// </summary>
	public List<Block.BlockInfo> waitBlockInfoList = new List<Block.BlockInfo>();
	/// <summary>
	/// Cursor for the initial column-by-column layout, reset in init.
	/// </summary>
	public int tmp_col = 0;
	public int tmp_row = 0;
	private int LIST_BLOCK_RED = 6;
	private int LIST_BLOCK_BLUE = 9;
	private int LIST_BLOCK_YELLOW = 10;
	/// <summary>
	/// Running count of RED blocks created; it picks each RED block's level from the level master.
	/// </summary>
	public int red_block_appear_count;
	public Dir dir;
	public bool is_init = true;

	public enum Dir {
		UP,
		LEFT,
		RIGHT,
		DOWN,
	}

  void Awake() {
  	common = GameObject.Find("CommonClasses").transform.GetComponent<CommonClasses>();
  	bc = GameObject.Find("BlockClasses").transform.GetComponent<BlockClasses>();
  }

  public void init(GameService.BOOT boot) {
  	// Only a fresh start uses the initial layout; other boots place new blocks by delete
  	// direction.
  	is_init = (boot == GameService.BOOT.INIT) ? true : false;
  	tmp_col = 0;
  	tmp_row = 0;
  	red_block_appear_count = SaveWrapper.getInt(KeyDefine.LAST_RED_BLOCK_APPEAR_COUNT);
  }

  public void save(GameService.BOOT boot) {
  	if (boot == GameService.BOOT.INIT) {
  		SaveWrapper.setInt(KeyDefine.SAVE_WAIT_BLOCK_COUNT, waitBlockInfoList.Count);
  		// A fresh start resets the RED count, so RED levels start over.
  		SaveWrapper.setInt(KeyDefine.LAST_RED_BLOCK_APPEAR_COUNT, 0);
  	} else {
  		SaveWrapper.setInt(KeyDefine.SAVE_WAIT_BLOCK_COUNT, waitBlockInfoList.Count);
  		SaveWrapper.setInt(KeyDefine.LAST_RED_BLOCK_APPEAR_COUNT, red_block_appear_count);
  	}
  }

  /*
   * ブロック生成
   */
  public IEnumerator generateBlock() {
		yield return new WaitForSeconds(0.03f);

		// ステージ上のブロック取得
		int stage_exist_block_count = bc.manager.current_block_count;

		// 生成個数となる絶対数
		int shortage_block_count = bc.manager.MAX_STAGE_BLOCK_COUNT - stage_exist_block_count;
		// Nothing to add when the grid is already full.
		if (shortage_block_count <= 0) { yield break; }

		yield return StartCoroutine(_prepareWaitBlockList());

		// ブロック生成&移動
		yield return StartCoroutine(_postBlock(shortage_block_count));

		// 生成ロック解除
		is_init = false;
	}

	/*
	 * 既存ブロックのロード
	 */
	public IEnumerator loadBlock() {
		List<List<int>> postedList = new List<List<int>>();
		List<List<int>> waitList = new List<List<int>>();
		for (int col = 0; col < bc.manager.MAX_COL; col++) {
			for (int row = 0; row < bc.manager.MAX_ROW; row++) {
				// Each saved cell list holds id, col, row, level, type, rarity and value in that
				// order.
				postedList.Add(SaveWrapper.getList<int>(KeyDefine.SAVE_BLOCK_ID_ + col + row));
			}
		}
		int save_wait_block_count = SaveWrapper.getInt(KeyDefine.SAVE_WAIT_BLOCK_COUNT);
		for (int i = 0; i < save_wait_block_count; i++) {
			// Each saved waiting list holds id, level, type, rarity and value.
			waitList.Add(SaveWrapper.getList<int>(KeyDefine.SAVE_WAIT_BLOCK_ID_ + i));
		}
		yield return StartCoroutine(_loadWaitBlockList(waitList));
		// The queue is loaded first so that the closing generateBlock reuses it instead of
		// building a new one.
		yield return StartCoroutine(_postLoadedBlock(postedList));
		yield return StartCoroutine(generateBlock());

	}

	/*
	 * waitListのリセット
	 */
	public void resetWaitBlockList() {
		bc.generator.waitBlockInfoList.Clear();
	}

	private IEnumerator _loadWaitBlockList(List<List<int>> waitList) {
		List<Block.BlockInfo> lastWaitList = new List<Block.BlockInfo>();
		foreach (List<int> waitData in waitList) {
			var info = new Block.BlockInfo();
			info.id = waitData[0];
			info.level = waitData[1];
			info.type = (Block.Type)waitData[2];
			info.rarity = waitData[3];
			info.value = waitData[4];
			info.is_loaded = true;
			lastWaitList.Add(info);
		}		
		Debug.Log("既存ブロックリスト読込開始...");
		resetWaitBlockList();
		waitBlockInfoList = lastWaitList;
		yield return null;
	}

	private IEnumerator _postLoadedBlock(List<List<int>> postedList) {
		foreach (List<int> postedData in postedList) {
			var info = new Block.BlockInfo();
			info.id = postedData[0];
			info.col_pos = postedData[1];
			info.row_pos = postedData[2];
			info.level = postedData[3];
			info.type = (Block.Type)postedData[4];
			info.rarity = postedData[5];
			info.value = postedData[6];
			info.is_loaded = true;
			Vector3 from_pos = new Vector3();
			// Loaded blocks start two rows above their cell and slide down.
			from_pos = convertPosition(info.col_pos, info.row_pos + 2);
			yield return StartCoroutine(_commonSuffixLoadedBlock(info, from_pos));
		}
		yield return null;
	}



  /*
   * 当たり判定範囲の取得
   */
	private float _getBlockHeight() {
		float ret;
		if (GameService.state == GameService.STATE.TUTORIAL) {
			ret = 2.65f;
		} else {
			ret = 1.65f;
		}
		return ret;
	}

	private float _getBlockWidth() {
		float ret;
		if (GameService.state == GameService.STATE.TUTORIAL) {
			ret = 2.22f;
		} else {
			ret = 1.22f;
		}
		return ret;
	}

	private float _getBlockMostLeftX() {
		float ret;
		if (GameService.state == GameService.STATE.TUTORIAL) {
			ret = -1.1f;
		} else {
			ret = -2.45f;
		}
		return ret;
	}

	private float _getBlockMostBottomY() {
		float ret;
		if (GameService.state == GameService.STATE.TUTORIAL) {
			ret = -2f;
		} else {
			ret = -3.3f;
		}
		return ret;
	}

  /*
   * ブロック生成準備
   */
	private IEnumerator _prepareWaitBlockList() {

		// まだ出現（生成）待ちのキャラが存在スル場合スルーする
		if (waitBlockInfoList.Count >= 1) { yield break;}

		Debug.Log("新規ブロックリスト作成開始...");
		resetWaitBlockList();
		var make_red_count = 0;
		var make_blue_count = 0;
		var make_yellow_count = 0;
		for (int i = 0; i < bc.manager.MAX_STAGE_BLOCK_COUNT; i++) {
			var info = new Block.BlockInfo();
			info.id = bc.manager.last_block_id++;

			// Fills 6 RED, then 9 BLUE, then 10 YELLOW in order; entries past the 25th keep the
			// default enum type. The shuffle below then mixes the order.
			if (make_red_count != LIST_BLOCK_RED) {
				info.type = Block.Type.RED;
				make_red_count += 1;
			} else if (make_blue_count != LIST_BLOCK_BLUE) {
				info.type = Block.Type.BLUE;
				make_blue_count += 1;
			} else if (make_yellow_count != LIST_BLOCK_YELLOW) {
				info.type = Block.Type.YELLOW;
				make_yellow_count += 1;
			}
			info.level = _getGenerateBlockLevel(info);

			waitBlockInfoList.Add(info);
		}

		for (int i = 0; i < waitBlockInfoList.Count; i++) {  
			Block.BlockInfo temp = waitBlockInfoList[i];  
			// Random.Range with ints excludes the upper bound, so each slot swaps with itself or a
			// later slot, a Fisher-Yates shuffle.
			int randomIndex = Random.Range(i, waitBlockInfoList.Count);  
			waitBlockInfoList[i] = waitBlockInfoList[randomIndex];  
			waitBlockInfoList[randomIndex] = temp;
		}
		yield return null;
	}

	/*
	 * ブロック生成＆移動処理
	 */
	private IEnumerator _postBlock(int generate_count) {
		for (int i = 0; i < generate_count; i++) {
			// Removing the taken item and stepping both i and generate_count back makes each pass
			// read index 0; for a count of 3 the loop takes the first three queued blocks and
			// stops.
			var info = waitBlockInfoList[i];

			waitBlockInfoList.RemoveAt(i);
			i--;
			generate_count--;
			Vector3 from_pos = new Vector3();

			if (is_init) {
				// Column must be read before the row call, which may advance tmp_col.
				info.col_pos = _getInitColPosition();
				info.row_pos = _getInitRowPosition(info.col_pos);
				from_pos = convertPosition(info.col_pos, info.row_pos + 2);
			} else {
				// 直前の消した方向により、生成したブロックの配置場所を設定する
				switch (bc.manager.prevDeleteDir) {
					case BlockMover.Dir.UP:
						info.col_pos = bc.manager.prevDeleteInfo.col_pos;
						info.row_pos = 0;
						from_pos = convertPosition(info.col_pos, info.row_pos - 2);
						break;
					case BlockMover.Dir.DOWN:
						info.col_pos = bc.manager.prevDeleteInfo.col_pos;
						info.row_pos = bc.manager.MAX_ROW - 1;
						from_pos = convertPosition(info.col_pos, info.row_pos + 2);
						break;
					case BlockMover.Dir.RIGHT:
						info.col_pos = 0;
						info.row_pos = bc.manager.prevDeleteInfo.row_pos;
						from_pos = convertPosition(info.col_pos - 2, info.row_pos);
						break;
					case BlockMover.Dir.LEFT:
						info.col_pos = bc.manager.MAX_COL - 1;
						info.row_pos = bc.manager.prevDeleteInfo.row_pos;
						from_pos = convertPosition(info.col_pos + 2, info.row_pos);
						break;
				}
			}
			yield return StartCoroutine(_commonSuffixLoadedBlock(info, from_pos));
		}
	yield return null;
	}

	private IEnumerator _commonSuffixLoadedBlock(Block.BlockInfo info, Vector3 from_pos) {
			// 指定位置へ移動
			Vector3 to_pos = convertPosition(info.col_pos, info.row_pos);

			// オブジェクト生成＆初期化処理
			var blockObj = Instantiate(BlockPrefab, from_pos, transform.rotation) as GameObject;
			blockObj.transform.GetComponent<SpriteRenderer>().DOFade(1f, 0.1f);
			common.sound.blockAppear();

			// ボス到達レベルアップ処理
			_bossAlert(info);

			bc.animator.moveBlock(blockObj, from_pos, to_pos);
			// The count rises as soon as the block spawns, before its slide ends.
			bc.manager.current_block_count += 1;
			blockObj.transform.parent = bc.mover.blockList.transform;

			info.is_touchable = true;
			bc.manager.updateBlockInfo(blockObj, info);

			// The short wait staggers appearances when several blocks spawn in a row.
			yield return new WaitForSeconds(0.05f);

	}

  /*
   * ボス到達レベルアップ：アラート音
   */
  private void _bossAlert(Block.BlockInfo info) {
  	if (info.type == Block.Type.RED) {
  		// Only RED blocks can raise the RED_APPEAR maximum, and only when their level is higher.
  		bc.leveler.updateMaxLevel(BlockLeveler.LevelType.RED_APPEAR, info.level);
	  }
  }

  /*
   * 初期化時の配置決め
   */
	private int _getInitColPosition() {
		return tmp_col;
	}

	private int _getInitRowPosition(int col_pos) {
		int row = 0;
		for (int i = tmp_row; i < bc.manager.MAX_ROW; i++) {
			if (i == tmp_row) {
				// Returns the current row and advances the cursor; after the last row it moves to
				// the next column, so successive calls give rows 0 to MAX_ROW-1 in column 0, then
				// row 0 of column 1.
				row = tmp_row++;
				if (tmp_row == bc.manager.MAX_ROW) {
					tmp_col++;
					tmp_row = 0;
				}
				return row;
			}
		}
		Debug.LogError("例外発生");
		return row;
	}


  /*
   * 開始位置の取得
   */
  private Vector3 _getStartPos(Dir direction, int col_pos, int row_pos) {
		return convertPosition(col_pos, row_pos);
	}

	public Vector3 convertPosition(int col_pos, int row_pos) {
		return new Vector3(_convertPositionX(col_pos), _convertPositionY(row_pos), 0);
	}

	private float _convertPositionX(int col_pos) {
		// In normal mode column 2 gives 2 * 1.22 - 2.45 = -0.01; tutorial mode uses larger cells
		// and a different origin.
		return col_pos * _getBlockWidth() + _getBlockMostLeftX();
	}

	private float _convertPositionY(int row_pos) {
		// In normal mode row 3 gives 3 * 1.65 - 3.3 = 1.65.
		return row_pos * _getBlockHeight() + _getBlockMostBottomY();
	}

  /*
   * 色ごとのレベル決定処理
   */
	private int _getGenerateBlockLevel(Block.BlockInfo info) {
		int generate_level = 1;
		switch (info.type) {
			case Block.Type.RED:
				// The count rises when the queue is built, not when the block appears, so RED
				// levels follow creation order.
				red_block_appear_count += 1;
				generate_level = common.master.level.getLevel(red_block_appear_count).level;
				break;
			case Block.Type.BLUE:
				// BLUE and YELLOW blocks start at level 1.
				break;
			case Block.Type.YELLOW:
				break;
		}
		return generate_level;
	}

}
