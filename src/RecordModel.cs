//ゲーム内の記録用
//ゲーム全体のことなので、このファイルに
using UnityEngine;
using Tack;

public class RecordModel : SingletonMonoBehaviour<RecordModel> {

  public readonly int MIN_VAL = 0;
  public readonly int MAX_VAL = 99999999;

  /// <summary>
  /// Writes only when current_val is strictly greater than the saved value, and returns whether it
  /// wrote.
  /// </summary>
  public bool updateMaxLevelRecord(string key, int current_val) {
    int old_val = SaveWrapper.getInt(key);
    if(current_val > old_val) {
      SaveWrapper.setInt(key, current_val);
      return true;
    }
    return false;
  }
  public void incrementCollectionCount(Transform t) {
    // The counter key is the prefix plus the sprite name on the child named Icon.
    string n = t.FindChild("Icon").transform.GetComponent<SpriteRenderer>().sprite.name;
    SaveWrapper.incrementInt(KeyDefine.COLLECTION_COUNT_ID_ + n);
  }
}
