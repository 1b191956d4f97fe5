/*
 * Runs a limited-use thunder strike that turns up to TARGET_MAX_NUM red blocks into level 1 yellow
 * blocks. The remaining uses are saved under LAST_THUNDER_COUNT, and init resets them to
 * USABLE_MAX_NUM on a fresh start. check picks random red targets into targetBlockList, and exec
 * spends one use and animates each target in turn. check must run before exec, because exec works
 * on the list that check built.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Tack;
using Sick;

public class ThunderManager : MonoBehaviour {
  private CommonClasses common;
  private BlockClasses bc;
  /// <summary>
  /// Upper limit on the number of blocks struck in one use.
  /// </summary>
  public int TARGET_MAX_NUM = 7;
  public int USABLE_MAX_NUM = 3;
  
  private List<Transform>targetBlockList = new List<Transform>();
  private RectTransform thunderIconObj;

	void Awake() {
		this.common = GameObject.Find ("CommonClasses").transform.GetComponent<CommonClasses>();
		this.bc = GameObject.Find ("BlockClasses").transform.GetComponent<BlockClasses>();
    this.thunderIconObj = GameObject.Find("Canvases/UICanvas/Buttons/ThunderIcon").GetComponent<RectTransform>();
	}

  /// <summary>
  /// 落雷処理を初期化（スタート時に毎度初期化）
  /// </summary>
  public void init(GameService.BOOT boot) {
    // A loaded game keeps its saved remaining count.
    if (boot == GameService.BOOT.LOAD) return;
    SaveWrapper.setInt(KeyDefine.LAST_THUNDER_COUNT, USABLE_MAX_NUM);
  }

  /// <summary>
  /// 落雷できるかを判定する
  /// </summary>
  public int check() {
    // チェック
    if (SaveWrapper.getInt(KeyDefine.LAST_THUNDER_COUNT) <= 0) return -1;
    common.sound.tutorial();
    targetBlockList = new List<Transform>();
    // プログレスはすでに３個持っている
    int target_num = 1;
    // シャッフルする
    GameObject obj = GameObject.Find("BlockList");
    // GetComponentsInChildren also returns BlockList itself and nested transforms, so the loop
    // keeps only direct children.
    Transform[] transform_list = obj.transform.GetComponentsInChildren<Transform>();
    foreach (Transform child in transform_list) {
      if (child.parent != obj.transform) continue;
      // Moving each child to a random sibling index shuffles the order in which the search below
      // walks them.
      int rand = Random.Range(0,obj.transform.childCount);
      child.SetSiblingIndex(rand);
    }

    // ブロック探索
    foreach (Transform child in obj.transform) {
      Block.BlockInfo info = child.GetComponent<Block>().info;
      if (info.type == Block.Type.RED) {
        targetBlockList.Add(child);
        // target_num starts at 1 and is compared before it is incremented, so the seventh match
        // breaks the loop and at most seven blocks are taken.
        if (target_num++ >= TARGET_MAX_NUM) break;
      }
    }
    // -1 means no uses remain; 0 means uses remain but no red block was found.
    return targetBlockList.Count;
  }

  /// <summary>
  /// 落雷処理を実行する
  /// </summary>
  public IEnumerator exec() {

    // The use is spent before any animation, so it counts even if the coroutine stops part way.
    SaveWrapper.decrementInt(KeyDefine.LAST_THUNDER_COUNT);
    yield return StartCoroutine(common.ui.changeCameraColor(Pallete.GRAY, 1.0f));
    common.music.changeVolume(0.5f);

    yield return StartCoroutine(_exec());
    // Play resumes only after every target has been converted.
    common.game.changeState(GameService.STATE.PLAYING);

    thunderIconObj.DOAnchorPosY(500, 1.0f);
    common.sound.thunderMove(false);

		common.music.changeVolume (AudioManager.Instance.MAX_VOLUME);
    yield return StartCoroutine(common.ui.changeCameraColor(Pallete.LIGHTGRAY, 1.0f));

    yield return StartCoroutine (bc.mover.movableCheck ());
  }
  /// <summary>
  /// 実行時
  /// </summary>
  private IEnumerator _exec() {
    thunderIconObj.DOAnchorPosY(0, 1.5f);
    yield return new WaitForSeconds(0.5f);

    common.sound.thunderMove(true);
    yield return new WaitForSeconds(1.5f);

    foreach (Transform t in targetBlockList) {
      common.sound.maxLevelup(5);
      thunderIconObj.DOShakeScale(0.5f, 2, 10, 90);
      yield return StartCoroutine(common.ui.changeCameraColor(Pallete.LIGHTGRAY, 0.1f));
      Block block = t.GetComponent<Block>();
      Block.BlockInfo info = block.info;
      SpriteRenderer sr = t.GetComponent<SpriteRenderer>();
      block.execRedParticle(info.level);
      bc.animator.win(t.gameObject, 1);
      common.record.incrementCollectionCount(t);
			common.stone.rareDefeat (t.position, info.rarity, info.value);
      sr.DOFade(0, 0.1f);
      yield return new WaitForSeconds(0.1f);
      t.gameObject.SetActive(false);
      yield return StartCoroutine(common.ui.changeCameraColor(Pallete.GRAY, 0.3f));
      yield return new WaitForSeconds(0.3f);
      // Each target is reset to a level 1 yellow block and written back through updateBlockInfo
      // while it is hidden.
      info.type = Block.Type.YELLOW;
      info.level = 1;
      t.gameObject.SetActive(true);
      bc.manager.updateBlockInfo(t.gameObject, info);
      sr.DOFade(1f, 0.5f);
      bc.animator.levelUp(t.gameObject, info.level);
      common.sound.play("Item1A");
      yield return new WaitForSeconds(1.0f);
    }
    yield return null;
  }

  /// <summary>
  /// Maps the remaining uses to a stone price: 3 costs 3, 2 costs 7 and 1 costs 20; any other value
  /// logs an error and returns 50.
  /// </summary>
  public int getNeedStoneCount(int remain_count) {
      int own_stone = 50;
      switch (remain_count) {
        case 3: own_stone = 3;   break;
        case 2: own_stone = 7;   break;
        case 1: own_stone = 20;  break;
        default: Debug.LogError("例外発生"); break;
      }
      return own_stone;
  }
}
