/*
 * Plays named sound effects for game events when the saved SOUND_ON setting allows it. Every
 * public method writes a sound key into the shared name field and then calls _play. _play does
 * nothing when the key is empty or sound is off; otherwise it passes the key to AudioManager.
 * Several methods choose the key from a level or score through a switch, and when no case matches,
 * name keeps the key left by the previous call. common is looked up in Start, so clap and
 * bossAlert, which read it, need Start to have run first.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Sick {
  public class SoundManager : MonoBehaviour {
    private CommonClasses common;
    
    /// <summary>
    /// Last requested sound key, shared by all methods; an empty string means silence.
    /// </summary>
    private string name = string.Empty;

    void Start() {
      common = GameObject.Find("CommonClasses").transform.GetComponent<CommonClasses>();
    }

    /// <summary>
    /// 指定した名前の音を流す
    /// </summary>
    public void play(string str) {
      name = str;
      _play();
    }
  /// <summary>
  /// 音を流す
  /// </summary>
    private void _play() {
      // An empty key skips playback, and the sound setting is read on every call, so changing it
      // takes effect at once.
      if (name == string.Empty) return;
      // 設定変更
      if (SaveWrapper.getBool(KeyDefine.SOUND_ON)) AudioManager.Instance.PlaySe(name);
  }

    // ゲーム系

        /// <summary>
        /// ブロックの上下移動時の音
        /// </summary>
        /// <param name="is_down">上に移動する際は false</param>
        public void thunderMove(bool is_down = true) {
            if (is_down) name = "status01";
            else name = "status01";
            _play();
        }

        /// <summary>
        /// 写真を撮影する際の音
        /// </summary>
        public void tutorial() {
            name = "button51";
            _play();
        }

        /// <summary>
        /// スペシャルブロック出現
        /// </summary>
        public void rare() {
            name = "old_open";
            _play();
        }

        /// <summary>
        /// レベルアップ時の音（１０無理やり）
        /// </summary>
        public void levelup(int level = 1) {
            name = "levelup01";
            _play();
        }
        public void maxLevelup(int level) {
            // Levels 4 and below use one track-change sound, and 5 and above use the other;
            // ThunderManager passes 5.
            if (level <= 4) {
                name = "music_change01";
            } else {
                name = "music_change02";
            }
            _play();
        }

        public void win(int level) {
            // Levels 0 and 1 share a sound, and 10 or more reuses the level 8 sound; a negative
            // level matches no case and replays the previous key.
            switch (level) {
                case 0: case 1: name = "hit01"; break;
                case 2: name = "hit02"; break;
                case 3: name = "hit03"; break;
                case 4: name = "hit04"; break;
                case 5: name = "hit05"; break;
                case 6: name = "horse_tuckle"; break;
                case 7: name = "hit07"; break;
                case 8: name = "thunder-bolt01"; break;
                case 9: name = "hit09"; break;
                default: 
                    if (10 <= level) {
                        name = "thunder-bolt01";
                    }
                    break;
              }
      _play();
  }


        /// <summary>
        /// コインが飛び跳ねる時に合わせる
        /// </summary>
        public void coin(int level = 1) {
            // Levels 0 and 1 set an empty key, so no coin sound plays; 5 and above, and negative
            // levels, fall to coin05.
            switch (level) {
                case 0:
                case 1: name = string.Empty; break;
                case 2: name = "coin02"; break;
                case 3: name = "coin03"; break;
                case 4: name = "coin04"; break;
                default: name = "coin05"; break;
            }
            _play();
        }

        /// <summary>
        /// メダルリザルトの各メダルの出現時の音 タッチ音
        /// </summary>
        public void open(int level = 1) {
            // Any level outside 0 to 5, including negative ones, falls to open05.
            switch (level) {
                case 0: case 1: name = "coin01"; break;
                case 2: name = "open01"; break;
                case 3: name = "open02"; break;
                case 4: name = "open03"; break;
                case 5: name = "open04"; break;
                case 6: default: name = "open05"; break;
            }
            _play();
        }

        /// <summary>
        /// 結合できない時
        /// </summary>
        public void cantMerge() {
            name= "button23";
            _play();
        }
        /// <summary>
  /// 移動できない時
  /// </summary>
        public void cantMove() {
            name = "button50";
            _play();
        }

        /// <summary>
  /// 移動できない時
  /// </summary>
        public void cantMoveAnymore() {
            name = "cowbell1_big";
            _play();
        }
        /// <summary>
        /// リザルトでスコアによって拍手の音 荒いので上位を上げてる
        /// </summary>
        public void clap(int score) {
            // The rank comes from the score module; ranks 5 and 6 share the top sound, and a rank
            // outside 1 to 6 leaves name unchanged.
            int rank = common.score.getScoreLevel(score); 
            switch (rank) {
                case 5: case 6: name = "gong_shot01-customed"; break;
                case 4: name = "people-performance-cheer1"; break;
                case 3: name = "clapping-hands1"; break;
                case 2: name = "clapping-hands-small"; break;
                case 1: name = "chicken"; break;
            }
            _play();
        }
        /// <summary>
        /// Maps button names to one of two sounds; it is built on first use and shared by all
        /// instances.
        /// </summary>
        private static Dictionary<string, int> buttonSoundIndex;

  public void button(string button_name) {
        if(buttonSoundIndex == null)
            buttonSoundIndex = new Dictionary<string, int>(5) { { "retry", 0 }, { "sound_on", 0 }, { "menu_open", 0 }, { "share", 0 }, { "menu_close", 1 } };

        // Cleared first, so a null or unknown button name plays nothing instead of the previous
        // sound.
        name = string.Empty;
        int sound_index;
        if (button_name != null && buttonSoundIndex.TryGetValue(button_name, out sound_index))
        {
            switch (sound_index)
            {
                case 0:
                    name = "select01";
                    break;
                case 1:
                    name = "button01";
                    break;
            }

        }
		_play();
        
}

/// <summary>
/// ボスアラート（５の倍数の時）
/// </summary>
public void bossAlert( int next_level ){
	int rank_num = 5;
	// Fires for any next_level of 5 or more, so 7 triggers it as well as 10; levels below 5 do
	// nothing.
	if( next_level >= rank_num){ 
		common.ticker.add( StringManager.Instance.get("TICKER_BOSS_ALERT", next_level.ToString() ) ); 
		name = "boss01";
		_play();
	}
}

    /// <summary>
    /// ブロック出現音
    /// </summary>
    public void blockAppear() {
      name = "shaker7";
      _play();
    }
  }
}
