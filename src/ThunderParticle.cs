/*
 * Animates a particle from where it spawns to near the stone position, and the animation starts in
 * Awake. It first jumps to a random point within ±0.2 x and ±0.4 y of its start, then glides to
 * within ±0.1 x of StonePosition, then fades out and destroys itself. Each tween starts the next
 * from its OnComplete.
 */
using UnityEngine;
using DG.Tweening;

public class ThunderParticle : YellowParticle {

  protected Vector3 stonePos;
  protected Vector3 startPos;
  protected Vector3 spreadPos;

  void Awake() {
    this.stonePos = GameObject.Find("EndPositions/StonePosition").transform.position;
    this.startPos = this.transform.position;
    this._spread();
  }

  protected void _spread() {
    float xDelta = 0.2f;
    float yDelta = 0.4f;

    //xは±xDelta、yは±yDeltaのランダムな位置に、という制約
    this.spreadPos = new Vector3(
        Random.Range(this.startPos.x - xDelta, this.startPos.x + xDelta),
        Random.Range(this.startPos.y - yDelta, this.startPos.y + yDelta),
        0
    );

    this.transform.DOMove(this.spreadPos, 0.05f).SetEase(Ease.InExpo).OnComplete(this._move);
  }

  protected void _move() {

    float xDelta = 0.1f;

    //xは±Delta、yは0のランダムな位置に、という制約
    var xRand = Random.Range(stonePos.x - xDelta, stonePos.x + xDelta);

    // The 0.2 s delay holds the particle at its spread point before the 0.5 s move.
    this.transform.DOMove(new Vector3(xRand, stonePos.y, 0), 0.5f).SetEase(Ease.InExpo).SetDelay(0.2f).OnComplete(this._fade);
  }

  protected void _fade() {
    var sp = this.transform.GetComponent<SpriteRenderer>();
    sp.DOFade(0, 0.1f).OnComplete(() => Destroy(this.gameObject));
  }
}
