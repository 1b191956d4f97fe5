/*
 * Plays the DOTween animations for block GameObjects: a gray flash when a move is refused, slides
 * that end with the block kept or destroyed, and grow-then-shrink effects for win, open and
 * level-up. Slides and growth effects put the sprite on the "Moving" sorting layer.
 * _endMovingLayer puts it back on "Default" one second after the animation ends. win, open and
 * levelUp all end in _commonComplete, which shrinks the block back to BLOCK_SCALE.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class BlockAnimator : MonoBehaviour {
  // — [constants] キャラクター画像の倍率 —
  private float BLOCK_SCALE = 2.2f;

  public void cantMove(GameObject go) {
    SpriteRenderer sr = go.transform.GetComponent<SpriteRenderer>();
    // A duration of 0 snaps the sprite to white first, so the flash always starts from white; the
    // yoyo loop of 2 then goes to gray and back, 0.4 seconds in all.
    sr.DOColor(ColorUtils.ToRGB(0xffffff), 0);
    sr.DOColor(ColorUtils.ToRGB(0x999999), 0.2f).SetLoops(2, LoopType.Yoyo);
  }

  public void moveBlock(GameObject go, Vector3 from_pos, Vector3 to_pos) {
    go.transform.position = from_pos;
    // The Moving layer draws the sliding block above resting ones until _endMovingLayer restores
    // Default.
    go.transform.GetComponent<SpriteRenderer>().sortingLayerName = "Moving";
    go.transform.DOMove(to_pos, 0.3f).SetEase(Ease.OutQuart).OnComplete(() => {
      StartCoroutine(_endMovingLayer(go));
    });  
  }

  IEnumerator _endMovingLayer(GameObject go) {
    yield return new WaitForSeconds(1f);
    // Skips the layer reset if the block was destroyed during the one-second wait.
    if (!go) {
      yield break;
    }
    go.transform.GetComponent<SpriteRenderer>().sortingLayerName = "Default";
  }

  public void moveAndDeleteBlock(GameObject go, Vector3 from_pos, Vector3 to_pos) {
    go.transform.position = from_pos;
    go.transform.GetComponent<SpriteRenderer>().sortingLayerName = "Moving";
    go.transform.DOMove(to_pos, 0.1f).SetEase(Ease.OutQuart).OnComplete(() => {
      Destroy(go);
    });
  }

  /*
   * 勝利処理
   */
  public void win(GameObject go, int level) {
    float max_scale = 0.7f;
    go.transform.DOScale(max_scale, 0.1f).SetEase(Ease.InOutBack).OnComplete(() => {
      _commonComplete(go);
    });    

  }

  public void open(GameObject go, int level) {
     go.transform.GetComponent<SpriteRenderer>().sortingLayerName = "Moving";
    // Peak scale grows with level, e.g. level 3 peaks at 5 before _commonComplete shrinks it to
    // 2.2.
    float max_scale = level + 2f;
    Sequence seq  = DOTween.Sequence();
    seq.Append(go.transform.DOScale(max_scale, 0.2f).OnComplete(() => {
      _commonComplete(go);
    }));
    seq.Join(go.transform.DORotate(new Vector3(0, 0, 360f), 0.2f, RotateMode.FastBeyond360));
  }

  private void _commonComplete(GameObject go) {
    go.transform.DOScale(BLOCK_SCALE, 0.3f).SetEase(Ease.InOutBack).OnComplete(() => {
      StartCoroutine(_endMovingLayer(go));
    });
  }

  private int _getRotateCount(int level) {
    int rotate_count = 1;
    if (level >= 6) {
      rotate_count = 4;
    } else if (level >= 5) {
      rotate_count = 3;
    } else if (level >= 3) {
      rotate_count = 2;
    }
    return rotate_count;
  }
  public void levelUp(GameObject go, int level) {
    go.transform.GetComponent<SpriteRenderer>().sortingLayerName = "Moving";
    GameObject iconObj = go.transform.FindChild("Icon").gameObject;
    float max_scale = level + 2f;
    int rotate_count = _getRotateCount(level);
    Sequence seq  = DOTween.Sequence();
    seq.Append(go.transform.DOScale(max_scale, 0.2f).OnComplete(() => {
      _commonComplete(go);
    }));
    // The icon's Y spin lasts 0.5 seconds, longer than the 0.2-second growth, so it keeps turning
    // while _commonComplete shrinks the block; level 5 gives 3 turns, 1080 degrees.
    seq.Join(iconObj.transform.DORotate(new Vector3(0, 360f * rotate_count, 0), 0.5f, RotateMode.FastBeyond360));
  }
}
