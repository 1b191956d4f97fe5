/*
 * Drives one block on the board: it finds the shared CommonClasses and BlockClasses objects on
 * Start, pulses its sprite while the player is idle, and carries out the result of a touch.
 * setToBlock picks ToBlock from grid coordinates. Each touch method then rewrites this block
 * through bc.manager.updateBlockInfo and pushes records, tickers, notifications, sounds and
 * effects. It ends with touchClear, so the next touch starts with no selection. The trigger
 * collider is added only after 0.3 s, so the block has no trigger contacts before then.
 */
using UnityEngine;
using System.Collections;
using System;
using DG.Tweening;
using Sick;

/***
 * ブロッククラス
 ***/
[RequireComponent(typeof(Rigidbody2D))]
public class Block : MonoBehaviour {
	public BlockInfo info = new BlockInfo();
	private CommonClasses common;
	private BlockClasses bc;
	SpriteRenderer spriteRenderer;
	Rigidbody2D rigid;
	GameObject icon;

	/***
	 * ブロック情報取得インスタンス
	 ***/
	public class BlockInfo {
		public int id;
		public int level = 1;
		public int col_pos;
		public int row_pos;
		public int rarity;
		public int value;
		public Type type;
		public bool is_movable;
		public bool is_loaded;
		public bool is_touchable = true;
	}
	public enum Type{
		RED,
		BLUE,
		YELLOW,
		ITEM
	}

	// Use this for initialization
	void Start () {
		common = GameObject.Find("CommonClasses").transform.GetComponent<CommonClasses>();
		bc = GameObject.Find("BlockClasses").transform.GetComponent<BlockClasses>();
		spriteRenderer = GetComponent<SpriteRenderer>();
		rigid = transform.GetComponent<Rigidbody2D> ();
		icon = transform.FindChild("Icon").gameObject;

		StartCoroutine( attachBoxCollider2D());
	}

	// Update is called once per frame
	void Update () {
		_movableAppeal();
	}

	/// <summary>
	/// Records whether the idle pulse is running, so each start and end tween is issued once per
	/// change rather than every frame. The start test (&gt;= 3) and end test (&lt;= 2) leave a gap:
	/// a value above 2 but below 3 changes nothing.
	/// </summary>
	private bool is_appeal;
	private void _movableAppeal() {
		if (info.is_movable && GameService.thingking_time >= 3 && !is_appeal) {
			is_appeal = true;
			_startMovableAppeal();
		}
		if (GameService.thingking_time <= 2 && is_appeal) {
			is_appeal = false;
			_endMovableAppeal();
		}
	}

	// 発光アニメーション
	public void rareShine() {
		// Starts the same pulse but leaves is_appeal false, so the end branch of _movableAppeal
		// does not stop it while is_appeal stays false.
		_startMovableAppeal();
	}

	private void _startMovableAppeal() {
		spriteRenderer.DOColor(ColorUtils.ToRGB(0xffffff), 0f);
		// Snaps to white, then tweens to grey over 0.6 s. A loop count of -1 repeats forever and
		// Yoyo plays each loop back the other way, giving a steady white-grey pulse.
		spriteRenderer.DOColor(ColorUtils.ToRGB(0xbbbbbb), 0.6f).SetLoops (-1, LoopType.Yoyo);
	}

	private void _endMovableAppeal() {
		spriteRenderer.DOPause();
		spriteRenderer.DOColor(ColorUtils.ToRGB(0xffffff),0.3f);
	}

	IEnumerator attachBoxCollider2D () {
		yield return new WaitForSeconds(0.3f);
		BoxCollider2D boxCollider2D = gameObject.AddComponent<BoxCollider2D>();
		boxCollider2D.isTrigger = true;
	}

	// タッチアクション解除
	public void touchClear() {
		bc.mover.FromBlock = null;
		bc.mover.ToBlock = null;
	}

	// タッチアクション::削除
	public void touchDelete(BlockMover.Dir dir) {
		common.game.incrementCurrentTurn();
		Vector3 target_position = bc.mover.getHarfMovePosition(gameObject.transform, dir);
		bc.animator.moveAndDeleteBlock(gameObject, gameObject.transform.position, target_position);
	}

	// タッチアクション::レベルアップ
	public void touchLevelup(Block fromBlockClass) {
		int old_level = bc.mover.ToBlock.transform.GetComponent<Block> ().info.level;
		// The new level comes from the dragged block, so merging a level 2 block here yields level
		// 3 whatever this block held.
		int new_level = fromBlockClass.info.level + 1;

		// 情報：ブロック　石ブロック　位置変更ブロック こう考えると幅が広くなる！！この方式問題無し！！
		Block.BlockInfo updateInfo = new Block.BlockInfo();
		updateInfo.type = fromBlockClass.info.type;
		updateInfo.level = new_level;
		// From here on, the switch and the record calls read info as updateBlockInfo left it.
		bc.manager.updateBlockInfo(gameObject, updateInfo);//updInfo

		switch (info.type) {
		case Block.Type.RED:
			Debug.LogError ("例外発生");
			break;
		case Block.Type.BLUE:
			bc.leveler.updateMaxLevel (BlockLeveler.LevelType.BLUE_CREATE, new_level);
			// The ticker appears only when the saved record was beaten and the manager allows a
			// ticker for the source level.
			if (common.record.updateMaxLevelRecord (KeyDefine.HIGH_BLUE_CREATE_LEVEL, info.level) && bc.manager.isUpdateTickerShowable(fromBlockClass.info.level)) {
				FindObjectOfType<TickerManager>().add (StringManager.Instance.get ("TICKER_MAX_BLUE_UPDATE", info.level.ToString ()));
			}
			_makeBlueNotification (info.level);
			break;
		case Block.Type.YELLOW:
			bc.leveler.updateMaxLevel (BlockLeveler.LevelType.YELLOW_CREATE, new_level);
			if (common.record.updateMaxLevelRecord (KeyDefine.HIGH_YELLOW_CREATE_LEVEL, info.level)) {
			}
			_makeYellowNotification (info.level);
			break;
		}
		bc.animator.levelUp(gameObject, old_level);
		touchClear();
	}

	// タッチアクション::勝敗（赤を倒す）
	public void touchWin(Block fromBlockClass, GameObject fromBlock) {
		Block toBlock = bc.mover.ToBlock.transform.GetComponent<Block>();

		// 図鑑石カウント
		common.record.incrementCollectionCount(bc.mover.ToBlock.transform);

		// 保持情報取得
		int old_level = toBlock.info.level;
		int rarity = toBlock.info.rarity;
		int value = toBlock.info.value;

		// 情報：ブロック　石ブロック　位置変更ブロック こう考えると幅が広くなる！！この方式問題無し！！
		Block.BlockInfo updateInfo = new Block.BlockInfo();
		// The defeated red block becomes blue, keeps its own id and takes the attacker's level.
		updateInfo.type = Block.Type.BLUE;
		updateInfo.id = info.id;
		updateInfo.level = fromBlockClass.info.level;
		bc.manager.updateBlockInfo(gameObject, updateInfo);//updInfo

		bc.leveler.updateMaxLevel (BlockLeveler.LevelType.DEFEAT, old_level);
		if (common.record.updateMaxLevelRecord (KeyDefine.HIGH_DEFEAT_LEVEL, old_level) && bc.manager.isUpdateTickerShowable(old_level) ) {
			FindObjectOfType<TickerManager>().add (StringManager.Instance.get ("TICKER_MAX_DEFEAT_UPDATE", old_level.ToString ()));
		}
		_defeatRedNotification (old_level);

		execRedParticle(old_level);

		// グラフィック
		common.sound.win(updateInfo.level);
		bc.animator.win(gameObject, old_level);
		common.stone.rareDefeat (transform.position, rarity, value);
		touchClear();
	}

	// 赤ブロック専用
	public void execRedParticle(int level) {
		GameObject obj = (GameObject)Instantiate (Resources.Load ("Prefab/effect/RedSquare"), transform.position, Quaternion.identity);
		ParticleSystem effect = obj.transform.GetComponent<ParticleSystem>();
		var emission = effect.emission;
		emission.enabled = true;
		var emissionRate = emission.rate;
		// The emission rate scales with level: level 4 gives a maximum of 120 particles per
		// second, on top of two fixed bursts of 100 at 2 s and 4 s.
		emissionRate.constantMax = 30 * level;
		emission.rate = emissionRate;
		emission.type = ParticleSystemEmissionType.Time;
		emission.SetBursts(new ParticleSystem.Burst[] {
		    new ParticleSystem.Burst(2.0f, 100),
		    new ParticleSystem.Burst(4.0f, 100),
		});

	}

	// タッチアクション::開封（黄色を開封する）
	public void touchOpen(Block fromBlockClass, GameObject fromBlock) {
		int old_level = bc.mover.ToBlock.transform.GetComponent<Block>().info.level;

		// 図鑑石カウント
		common.record.incrementCollectionCount(bc.mover.ToBlock.transform);

		common.sound.open(old_level);

		// 情報：ブロック　石ブロック　位置変更ブロック こう考えると幅が広くなる！！この方式問題無し！！
		Block.BlockInfo updateInfo = new Block.BlockInfo();
		updateInfo.type = Block.Type.BLUE;
		updateInfo.id = info.id;
		updateInfo.level = fromBlockClass.info.level;
		bc.manager.updateBlockInfo(gameObject, updateInfo);//updInfo

		// グラフィック
		bc.animator.open(gameObject, old_level);

		bc.leveler.updateMaxLevel (BlockLeveler.LevelType.GET, old_level);
		if (common.record.updateMaxLevelRecord (KeyDefine.HIGH_GET_LEVEL, old_level) && bc.manager.isUpdateTickerShowable(old_level)) {
			FindObjectOfType<TickerManager>().add (StringManager.Instance.get ("TICKER_MAX_GET_UPDATE", old_level.ToString ()));
		}

		_getYellowNotification (old_level);
		// The coin sound and score wait 0.3 s in a coroutine. They and the particles run on this
		// block after touchClear has already returned.
		StartCoroutine (_waitAndScore (old_level));

		StartCoroutine (_yellowPartcle(old_level));

		touchClear();
	}

	// 黄色ブロック開封演出
	IEnumerator _waitAndScore (int level) {
		yield return new WaitForSeconds(0.3f);
		common.sound.coin(level);
		common.score.gainScore(level);
	}

	IEnumerator _yellowPartcle(int level) {
		int coef=3;
		// Three squares per level, plus 3 at level 2 or 6 at level 3 and above: level 3 gives 9 +
		// 6 = 15.
		int create_num = level*coef;
		float wait_time = 0.1f;
		
		if (level >= 3) {
			create_num += 6;
		} else if (level >= 2) {
			create_num += 3;
		}
		// Spreads the spawns over about 0.3 s, so 15 squares wait 0.02 s each. At level 0 or below
		// the count is not positive and the loop does not run.
		wait_time = 0.3f / create_num;
		for (int i = 0; i < create_num; i++) {
			GameObject obj = (GameObject)Instantiate (Resources.Load ("Prefab/effect/YellowSquare"), transform.position, Quaternion.identity);
			// Higher levels spawn larger squares, from 0.07 at level 1 or below up to 0.2 at level
			// 7 and above.
			if (level >= 7) {
				obj.transform.localScale = new Vector3 (0.2f, 0.2f, 0.2f);
			} else if (level >= 6) {
				obj.transform.localScale = new Vector3 (0.15f, 0.15f, 0.15f);
			} else if (level >= 5) {
				obj.transform.localScale = new Vector3 (0.12f, 0.12f, 0.12f);
			} else if (level >= 4) {
				obj.transform.localScale = new Vector3 (0.1f, 0.1f, 0.1f);
			} else if (level >= 3) {
				obj.transform.localScale = new Vector3 (0.09f, 0.09f, 0.09f);
			}else if (level >= 2) {
				obj.transform.localScale = new Vector3 (0.08f, 0.08f, 0.08f);
			} else {
				obj.transform.localScale = new Vector3 (0.07f, 0.07f, 0.07f);
			}

			yield return new WaitForSeconds(wait_time);
		}
	}


	// 遷移先ブロック指定
	public void setToBlock (BlockMover.Dir dir){
		// Works on copies, so this block's own coordinates stay unchanged. UP adds one to the row
		// and DOWN subtracts one.
		int col_pos = info.col_pos;
		int row_pos = info.row_pos;

		switch (dir) {
		case BlockMover.Dir.UP:
			row_pos += 1;
			break;
		case BlockMover.Dir.DOWN:
			row_pos -= 1;
			break;
		case BlockMover.Dir.LEFT:
			col_pos -= 1;
			break;
		case BlockMover.Dir.RIGHT:
			col_pos+= 1;
			break;
		}
		// Scans every block under blockList. If several match, the last one wins; if none does,
		// ToBlock keeps its previous value. The local info hides the field inside the loop.
		foreach (Transform child in bc.mover.blockList.transform) {
			BlockInfo info = child.GetComponent<Block>().info;
			if( col_pos == info.col_pos && row_pos == info.row_pos ){
				bc.mover.ToBlock = child.gameObject;
			}
		}
	}


	// 落下アニメーション
	public void fallout () {
		rigid.gravityScale = 5f;
	}

// ここからNotification系の処理

	private void _makeBlueNotification(int level) {
		// Each notification sends the level as a string under the key "level". Listeners subscribe
		// by the notification name.
		System.Collections.Hashtable ht = new System.Collections.Hashtable();
		ht.Add("level", level.ToString());
		NotificationCenter.DefaultCenter.PostNotification(this, "onMakeBlue", ht);
	}

	private void _makeYellowNotification(int level) {
		System.Collections.Hashtable ht = new System.Collections.Hashtable();
		ht.Add("level", level.ToString());
		NotificationCenter.DefaultCenter.PostNotification(this, "onMakeYellow", ht);
	}

	private void _getYellowNotification(int level) {
		System.Collections.Hashtable ht = new System.Collections.Hashtable();
		ht.Add("level", level.ToString());
		NotificationCenter.DefaultCenter.PostNotification(this, "onGetYellow", ht);
	}

	private void _defeatRedNotification(int level) {
		System.Collections.Hashtable ht = new System.Collections.Hashtable();
		ht.Add("level", level.ToString());
		NotificationCenter.DefaultCenter.PostNotification(this, "onDefeatRed", ht);
	}
	
}
