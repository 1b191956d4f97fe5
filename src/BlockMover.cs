/*
 * Decides which moves between grid blocks are legal, classifies a merge's outcome and animates the
 * board's response. Legality has two steps. isMovablePosition requires two different blocks that
 * are orthogonal neighbours, then isMovablePositionDetail applies the colour and level rules.
 * execMerge reads the FromBlock and ToBlock fields, so callers set both first. At turn end,
 * followMoveBlocks clears every block's flags and slides the blocks behind the mover one cell
 * forward. movableCheck then marks again which blocks can move and reports a stuck board to
 * GameService.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BlockMover : MonoBehaviour {
	/// <summary>
	/// getMoveDir maps a target one column higher to RIGHT and one row higher to UP. Non-neighbours
	/// give NONE.
	/// </summary>
	public enum Dir { UP, LEFT, RIGHT, DOWN, NONE }
	public enum MergeResult { WIN, LEVEL_UP, OPEN, CANT_MERGE, DELETE }

	/// <summary>
	/// movableCheck reads this assigned field, while followMoveBlocks looks the list up by the name
	/// "BlockList".
	/// </summary>
	public GameObject blockList;
	public GameObject FromBlock;
	public GameObject ToBlock;
	public MergeResult mergeResult;
	public Dir dir;
	private CommonClasses common;
	private BlockClasses bc;
	void Start() {
		common = GameObject.Find("CommonClasses").transform.GetComponent<CommonClasses>();
		bc = GameObject.Find("BlockClasses").transform.GetComponent<BlockClasses>();
	}

	public bool isMovablePosition(Block FromBlockClass, Block ToBlockClass, bool is_play_move = false) {
		// Equal ids are rejected, so in movableCheck's nested loop a block is never paired with
		// itself.
		if (FromBlockClass.info.id == ToBlockClass.info.id) {
			return false; //同じブロック
		}

		//移動先が斜め&離れていたら移動できない
		float col_dif = Mathf.Abs(FromBlockClass.info.col_pos - ToBlockClass.info.col_pos);
		float row_dif = Mathf.Abs(FromBlockClass.info.row_pos - ToBlockClass.info.row_pos);

		return ((col_dif == 0 && row_dif == 1) || (col_dif == 1 && row_dif == 0)) && isMovablePositionDetail(FromBlockClass, ToBlockClass, is_play_move);
	}

	public bool isMovablePositionDetail(Block FromBlockClass, Block ToBlockClass, bool is_play_move) {
		
		// from:緑 to:赤～緑
		if (FromBlockClass.info.type == ToBlockClass.info.type) {
			switch (FromBlockClass.info.type) {
			case Block.Type.RED:
				return false;
			case Block.Type.BLUE:
				if (FromBlockClass.info.level == ToBlockClass.info.level) {
					return true;
				} else {
					// Advice appears only during OJT and only for a player's move. movableCheck
					// passes is_play_move false, so its scan stays silent.
					if (common.tuto.isOJT()) {
						if (is_play_move) {
							common.tuto.showInstantAdvice(StringManager.Instance.get("ADVICE_UNITE_SAME_BLUE"));
						}
					}
					return false;
				}
			case Block.Type.YELLOW:
				if (FromBlockClass.info.level == ToBlockClass.info.level) {
					return true;
				} else {
					if (common.tuto.isOJT()) {
						if (is_play_move) {
							common.tuto.showInstantAdvice(StringManager.Instance.get("ADVICE_UNITE_SAME_YELLOW"));
						}
					}
					return false;
				}
			}
		}

		if (FromBlockClass.info.type == Block.Type.BLUE && ToBlockClass.info.type == Block.Type.RED) {
			// A blue block may enter a red one of the same or lower level. Blue level 3 onto red
			// level 3 passes, onto red level 4 fails.
			if (FromBlockClass.info.level >= ToBlockClass.info.level) {
				return true;
			} else {
				if (common.tuto.isOJT()) {
					if (is_play_move) {
						common.tuto.showInstantAdvice(StringManager.Instance.get("ADVICE_SHORTAGE_BLUE_LEVEL"));
					}
				}
				return false;
			}
		}

		if (FromBlockClass.info.type == Block.Type.BLUE && ToBlockClass.info.type == Block.Type.YELLOW) {
			if (FromBlockClass.info.level >= ToBlockClass.info.level) {
				return true;
			} else {
				if (common.tuto.isOJT()) {
					if (is_play_move) {
						common.tuto.showInstantAdvice(StringManager.Instance.get("ADVICE_SHORTAGE_BLUE_LEVEL"));
					}
				}
				return false;
			}
		}
		// Yellow may only join yellow, so yellow onto blue or red is refused.
		if (FromBlockClass.info.type == Block.Type.YELLOW) {
			if (ToBlockClass.info.type == Block.Type.BLUE || ToBlockClass.info.type == Block.Type.RED) {
				if (common.tuto.isOJT()) {
					if (is_play_move) {
						common.tuto.showInstantAdvice(StringManager.Instance.get("ADVICE_UNITE_SAME_YELLOW"));
					}
				}
				return false;
			}
		}





		// Every other pairing falls through to false, including red moving onto blue or yellow.
		return false;
	}


	public MergeResult execMerge() {
		Block FromBlockClass = FromBlock.GetComponent<Block>();
		Block ToBlockClass = ToBlock.GetComponent<Block>();

		//移動できない
		if (!isMovablePosition(FromBlockClass, ToBlockClass, true)) {
			return MergeResult.CANT_MERGE;
		}

		// 赤 & 赤
		if (FromBlockClass.info.type == ToBlockClass.info.type) {

			switch (FromBlockClass.info.type) {
			case Block.Type.RED:
				return MergeResult.CANT_MERGE;
			case Block.Type.BLUE:
				if (FromBlockClass.info.level == ToBlockClass.info.level) {
					//レベルアップ
					return MergeResult.LEVEL_UP;
				} else {
					return MergeResult.DELETE; // 削除
				}
			case Block.Type.YELLOW:
				if (FromBlockClass.info.level == ToBlockClass.info.level) {
					//レベルアップ
					return MergeResult.LEVEL_UP;
				}
				break;
			default:
				Debug.LogError("例外発生");
				break;
			}
		}

		// 青 & 赤
		if (FromBlockClass.info.type == Block.Type.BLUE && ToBlockClass.info.type == Block.Type.RED) {
			// Blue onto red ends in WIN, blue onto yellow in OPEN, and both require the blue level
			// to be at least the target's.
			if (FromBlockClass.info.level >= ToBlockClass.info.level) {
				return MergeResult.WIN;  //勝敗が決まる
			}
		}

		// 青 & 黄
		if (FromBlockClass.info.type == Block.Type.BLUE && ToBlockClass.info.type == Block.Type.YELLOW) {
			if (FromBlockClass.info.level >= ToBlockClass.info.level) {
				return MergeResult.OPEN;
			}
		}



		// そのほか
		return MergeResult.CANT_MERGE;
	}

	public Dir getMoveDir(Block fromBlockClass, Block toBlockClass) {
		// From (2,2) to (3,2): col_dif is -1 and row_dif 0, so the result is RIGHT. To (2,3):
		// row_dif is -1, so the result is UP.
		int col_dif = fromBlockClass.info.col_pos - toBlockClass.info.col_pos;
		int row_dif = fromBlockClass.info.row_pos - toBlockClass.info.row_pos;
		if (col_dif == -1 && row_dif == 0) {
			return Dir.RIGHT;
		} else if (col_dif == 0 && row_dif == -1) {
			return Dir.UP;
		} else if (col_dif == 0 && row_dif == 1) {
			return Dir.DOWN;
		} else if (col_dif == 1 && row_dif == 0) {
			return Dir.LEFT;
		}
		return Dir.NONE;
	}

	//タッチされたブロックから伝搬して位置を変更する
	public IEnumerator followMoveBlocks(Block fromBlockClass, Dir dir) {
		GameObject blockList = GameObject.Find("BlockList");
		// Reorders the children first, so the loop below visits blocks in the order the direction
		// needs.
		_sortBlockForFollowMoveOrder(blockList, dir);

		foreach (Transform t in blockList.transform) {
			Block blockClass = t.GetComponent<Block>();
			// Every block's flags are cleared here, including blocks that do not move.
			// movableCheck sets them again later.
			blockClass.info.is_movable = false; //一旦リセット
			blockClass.info.is_touchable = false; //一旦リセット
			switch (dir) {
			case Dir.UP: //↑合体はダウン
				// For UP, blocks in the mover's column with a lower row each rise one row into the
				// space behind it. The sort visits the nearest one first.
				if (blockClass.info.col_pos == fromBlockClass.info.col_pos && blockClass.info.row_pos < fromBlockClass.info.row_pos) {
					blockClass.info.row_pos++;
					bc.animator.moveBlock(t.gameObject, t.position, bc.generator.convertPosition(blockClass.info.col_pos, blockClass.info.row_pos));
				}
				break;
			case Dir.DOWN: //↓合体はアップ
				if (blockClass.info.col_pos == fromBlockClass.info.col_pos && blockClass.info.row_pos > fromBlockClass.info.row_pos) {
					blockClass.info.row_pos--;
					bc.animator.moveBlock(t.gameObject, t.position, bc.generator.convertPosition(blockClass.info.col_pos, blockClass.info.row_pos));
				}
				break;
			case Dir.RIGHT: //→合体はレフト
				if (blockClass.info.row_pos == fromBlockClass.info.row_pos && blockClass.info.col_pos < fromBlockClass.info.col_pos) {
					blockClass.info.col_pos++;
					bc.animator.moveBlock(t.gameObject, t.position, bc.generator.convertPosition(blockClass.info.col_pos, blockClass.info.row_pos));
				}
				break;
			case Dir.LEFT: //←合体は右
				if (blockClass.info.row_pos == fromBlockClass.info.row_pos && blockClass.info.col_pos > fromBlockClass.info.col_pos) {
					blockClass.info.col_pos--;
					bc.animator.moveBlock(t.gameObject, t.position, bc.generator.convertPosition(blockClass.info.col_pos, blockClass.info.row_pos));
				}
				break;
			}
		}
		yield return null;
	}

	/// <summary>
	/// For UP and RIGHT the lambda parameters are swapped, so rows or columns sort descending; DOWN
	/// and LEFT sort ascending. Positions are compared as decimal strings.
	/// </summary>
	private void _sortBlockForFollowMoveOrder(GameObject parentObj, Dir dir) {
		List<Transform> sortList = new List<Transform>();

		int parentChildCount = parentObj.transform.childCount;
		for (int i = 0; i < parentChildCount; i++) {
			sortList.Add(parentObj.transform.GetChild(i));
		}
		switch (dir) {
		case Dir.UP:
			sortList.Sort((Transform obj2, Transform obj1) => {
				return string.Compare(obj1.transform.GetComponent<Block>().info.row_pos.ToString(), obj2.transform.GetComponent<Block>().info.row_pos.ToString());
			});
			break;
		case Dir.DOWN:
			sortList.Sort((Transform obj1, Transform obj2) => {
				return string.Compare(obj1.transform.GetComponent<Block>().info.row_pos.ToString(), obj2.transform.GetComponent<Block>().info.row_pos.ToString());
			});
			break;
		case Dir.RIGHT:
			sortList.Sort((Transform obj2, Transform obj1) => {
				return string.Compare(obj1.transform.GetComponent<Block>().info.col_pos.ToString(), obj2.transform.GetComponent<Block>().info.col_pos.ToString());
			});
			break;
		case Dir.LEFT:
			sortList.Sort((Transform obj1, Transform obj2) => {
				return string.Compare(obj1.transform.GetComponent<Block>().info.col_pos.ToString(), obj2.transform.GetComponent<Block>().info.col_pos.ToString());
			});
			break;
		}
		// Moving each transform to the last sibling slot, in sorted order, leaves the children in
		// exactly the sortList order.
		foreach (Transform t in sortList) {
			t.SetSiblingIndex(parentChildCount - 1);
		}
	}

	/// <summary>
	/// Gives a refused move a bump: the block nudges toward dir, then returns to its cell.
	/// </summary>
	public IEnumerator cantMergeMove(Transform t, Dir dir) {
		Block block = t.GetComponent<Block>();

		//移動不可アニメーション
		Vector3 oldPos = bc.generator.convertPosition(block.info.col_pos, block.info.row_pos);
		Vector3 newPos = getHarfMovePosition(t, dir);
		bc.animator.moveBlock(t.gameObject, t.position, newPos);

		// The nudge lasts 0.1 s before the move back starts.
		yield return new WaitForSeconds(0.10f);
		bc.animator.moveBlock(t.gameObject, t.position, oldPos);
		yield break;
	}

	public Vector3 getHarfMovePosition(Transform t, Dir dir) {
		Vector3 newPos = t.position;
		// The nudge is 0.3 world units along the direction, which is short of a full cell move.
		float diff = 0.3f;
		switch (dir) {
		case Dir.UP:
			newPos = new Vector3(t.position.x, t.position.y + diff, t.position.z);
			break;
		case Dir.DOWN:
			newPos = new Vector3(t.position.x, t.position.y - diff, t.position.z);
			break;
		case Dir.RIGHT:
			newPos = new Vector3(t.position.x + diff, t.position.y, t.position.z);
			break;
		case Dir.LEFT:
			newPos = new Vector3(t.position.x - diff, t.position.y, t.position.z);
			break;
		}
		return newPos;
	}

	public IEnumerator movableCheck() {
		int total_find_count = 0;

		foreach (Transform t in blockList.transform) {
			Block checkBlockClass = t.GetComponent<Block>();
			// Every block is made touchable, red ones included, before red ones are skipped for
			// movement.
			checkBlockClass.info.is_touchable = true;

			if (checkBlockClass.info.type == Block.Type.RED) {
				continue; //赤は移動できないスルー
			}

			foreach (Transform t2 in blockList.transform) {
				Block aroundBlockClass = t2.GetComponent<Block>();
				if (isMovablePosition(checkBlockClass, aroundBlockClass)) {
					checkBlockClass.info.is_movable = true;
					// This counts pairs, not blocks: a blue block with two legal neighbours adds
					// 2.
					total_find_count++;
				}
			}
		}

		// With no legal pair anywhere, the game is told the player cannot move.
		if (total_find_count <= 0) {
			common.game.cantMove();
		}
		yield return null;
	}
}
