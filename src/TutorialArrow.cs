/*
 * Places a tutorial arrow at one of four fixed world positions, rotates it to point one of four
 * ways and fades it in over 0.3 s. delete fades it out and then destroys it.
 */
using UnityEngine;
using DG.Tweening;

public class TutorialArrow : MonoBehaviour {
  public enum DIRECTION { TOP = 0, RIGHT, LEFT, DOWN };
  public enum POSITION { TOP = 0, RIGHT, LEFT, DOWN };
  // Use this for initialization

  void Start() {
    this.transform.localScale = new Vector3(1f, 1f, 1f);
  }

  public void set(POSITION pos, DIRECTION dir) {
    this.transform.position = this._convertPosToVec(pos);
    this._setDirection(dir);
  }

  private void _setDirection(DIRECTION dir) {
    float angle = 0f;
    switch(dir) {
    case DIRECTION.TOP:
      angle = 90f;
      break;
    case DIRECTION.LEFT:
      angle = 180f;
      break;
    case DIRECTION.DOWN:
      angle = 270f;
      break;
    // RIGHT takes this default, so an angle of 0 points the arrow right and the other directions
    // turn it counterclockwise.
    default:
      angle = 0f;
      break;
    }
    this.transform.rotation = Quaternion.Euler(0, 0, angle);
    this.transform.GetComponent<SpriteRenderer>().DOFade(1f, 0.3f);
  }

  private Vector3 _convertPosToVec(POSITION pos) {
    Vector3 vec = new Vector3(0, 0, 0);
    // Any value outside the four cases leaves the arrow at the origin.
    switch(pos) {
    case POSITION.TOP:
      vec = new Vector3(0.0f, 0.6f, 0f);
      break;
    case POSITION.RIGHT:
      vec = new Vector3(1.1f, -0.65f, 0f);
      break;
    case POSITION.LEFT:
      vec = new Vector3(-1.1f, -0.65f, 0f);
      break;
    case POSITION.DOWN:
      vec = new Vector3(0.0f, -0.6f, 0f);
      break;
    }
    return vec;
  }

  public void delete() {
    //フェードアウトさせるように修正
    this.transform.GetComponent<SpriteRenderer>().DOFade(0f, 0.3f).OnComplete(() => Destroy(this.gameObject));
  }
}
