/*
 * Shows queued short messages as ticker objects on the dialog canvas, at most two at a time. add
 * enqueues text. Update runs once more than half a second has passed: it spawns the next ticker
 * through _execTicker, or, when the queue is empty or the screen is full, slides the existing
 * tickers to account for delete_count. showing_count tracks the tickers on screen, and
 * attachShowingCount keeps it between 0 and MAX_QUEUE.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Tack;
using Sick;

namespace Sick{
public class TickerManager : MonoBehaviour {
  public GameObject tickerPrefab;

    private Queue<string> queue = new Queue<string>();
    private readonly int MAX_QUEUE = 2;
    private readonly float UPDATE_INTERVAL_SEC = 0.5f;
    private Transform canvas;

    public int showing_count = 0;
    public int delete_count = 0;
    private float update_interval_count;
  
  void Start () {
    this.canvas = GameObject.Find ("DialogCanvas").transform;
  }

  void Update () {
    update_interval_count += Time.deltaTime;
    // When nothing can be spawned, the interval is not reset, so this branch runs again every
    // frame until a ticker can be shown.
    if (update_interval_count > UPDATE_INTERVAL_SEC) {
      if (queue.Count <= 0 || showing_count >= MAX_QUEUE) {
        if (delete_count > 0) StartCoroutine(_slideTickers());
        return;

      }
      StartCoroutine(_execTicker());
      update_interval_count = 0;
    }

  }

  private IEnumerator _execTicker() {
      yield return StartCoroutine(_slideTickers());
      yield return StartCoroutine(_checkQue());
  }

  private IEnumerator _slideTickers() {
    if (delete_count <= 0) yield break;

    GameObject[] objs = GameObject.FindGameObjectsWithTag("Ticker");
    // While a ticker is still sliding in or up it could not move, so the count is kept for a later frame.
    if (System.Array.Exists(objs, o => o.GetComponent<Ticker>().state == Ticker.STATE.BIGINING || o.GetComponent<Ticker>().state == Ticker.STATE.SLIDING)) yield break;
    foreach (GameObject obj in objs) {
      Ticker ticker = obj.transform.GetComponent<Ticker>();
      ticker.slide();
    }
    // Slid tickers are taken off the count; for example, 2 showing and 1 deleted leaves 1.
    attachShowingCount(delete_count * -1);
    delete_count = 0;
    yield return null;
  }

  private IEnumerator _checkQue() {
    // The new ticker is placed using the count from before it is incremented.
    Vector3 pos = new Vector3(tickerPrefab.transform.position.x, convertYPosition(showing_count), 0);
    GameObject tickerObj = Instantiate(tickerPrefab, pos, tickerPrefab.transform.rotation) as GameObject;
    attachShowingCount(1);
    tickerObj.transform.SetParent(canvas.transform, false);
    Text text = tickerObj.transform.FindChild("Panel/Text").transform.GetComponent<Text>();
    text.text = queue.Dequeue();
    yield return null;
  }

  public void add(string message) {
    // While two tickers are showing, messages are dropped rather than queued; empty strings are
    // ignored.
    if (showing_count >= MAX_QUEUE) { Debug.LogError("Ticker MAX_REQUEST!"); return; }
    if (message != string.Empty) queue.Enqueue(message);
  }

  // キューの個数により初期血位置の座標計算
  public float convertYPosition(int count) {
    int min = 0;
    int max = MAX_QUEUE - 1;
    count = Mathf.Clamp(count, min, max);
    // A count of 0 gives 480 and a count of 1 gives 358; larger counts are clamped to 1.
    return (480 - 122 * count);
  }
  // 表示数を増減させる
  public void attachShowingCount(int attach) {
    int vCount = showing_count + attach;
    int min = 0;
    int max = MAX_QUEUE;
    showing_count = Mathf.Clamp(vCount, min, max);
  }
}
}
