/*
 * Holds the current, running-total, all-time and high scores, each clamped to MIN_VAL..MAX_VAL.
 * GameService calls init when a game is set up and save with the boot mode, which decides whether
 * the current score is kept for resuming. gainScore and attachCurrentScore add points to all three
 * running values and flag a high-score game, which updateBestScore later reads and clears. Every
 * change posts onScoreChange. getScoreRank and getScoreLevel turn a score into a label or a level
 * from 1 to 6.
 */
using UnityEngine;
using Tack;

public class ScoreModel : SingletonMonoBehaviour<ScoreModel> {

  public readonly int MIN_VAL = 0;
  public readonly int MAX_VAL = 999999999;

  public int current_score;
  public int total_current_score;
  public int total_all_score;
  /**
   * 毎ターンセーブされる
   */
  public int high_score;
  
  private CommonClasses	common;

  void Awake() {
  }

  void Start() {
    this.common = GameObject.Find("CommonClasses").transform.GetComponent<CommonClasses>();
  }

  /**
   * boot時のスコアをセットする
   * LOADかINITの処理
   */
  public void init() {
    // setCurrentScore clamps the saved value, so an out-of-range stored score comes back within
    // MIN_VAL..MAX_VAL.
    this.setCurrentScore(SaveWrapper.getInt(KeyDefine.LAST_CURRENT_SCORE, 0));
    this.total_current_score = SaveWrapper.getInt(KeyDefine.TOTAL_CURRENT_SCORE, 0);
    this.total_all_score = SaveWrapper.getInt(KeyDefine.TOTAL_ALL_SCORE, 0);
    this.high_score = SaveWrapper.getInt(KeyDefine.HIGH_SCORE, 0);
    this._scoreNotification();
  }

	public void save(GameService.BOOT boot) {
    if(boot == GameService.BOOT.INIT) {
      // INIT stores 0 so the next init starts a fresh score; LOAD keeps the live score for
      // resuming.
      SaveWrapper.setInt(KeyDefine.LAST_CURRENT_SCORE, 0);
    } else {
		  SaveWrapper.setInt(KeyDefine.LAST_CURRENT_SCORE, this.current_score);
    }
	}

	public void gainScore(int level) {
		this.attachCurrentScore(this.calcGainScore(level));
	}

  /// <summary>
  /// Returns 3 × 3.33^(level−1), rounded: level 1 gives 3, level 2 gives 9.99 → 10, level 3 gives
  /// 33.27 → 33, and any level at or below 1 gives 3.
  /// </summary>
  public int calcGainScore(int level) {
    float gain_rate = 3.33f;
    float gain = 3f;
    for (int i = 1; i < level; i++) {
      gain *= gain_rate;
    }
    return Mathf.RoundToInt(gain);
  }

  public void updateRanking() {
    RankingUtility.totalscore();
    RankingUtility.bestscore();
  }

  /**
   * スコア更新が発生するか
   */
  public bool updateBestScore() {
    // The flag is set by attachCurrentScore when this game passes the old high score, and clearing
    // it here makes the write happen once per game.
    if(SaveWrapper.getBool(KeyDefine.IS_HIGH_SCORE_GAME)) {
      this.setBestScore(this.current_score);
      SaveWrapper.setBool(KeyDefine.IS_HIGH_SCORE_GAME, false);
      return true;
    }
    return false;
  }

  public void setCurrentScore(int val) {
    this.current_score = Mathf.Min(val, MAX_VAL);
    this.current_score = Mathf.Max(this.current_score, MIN_VAL);
    this._scoreNotification();
  }
  public void setTotalCurrentScore (int total_current_score) {
    total_current_score = Mathf.Min(total_current_score, MAX_VAL);
    total_current_score = Mathf.Max(total_current_score, MIN_VAL);
    this.total_current_score = total_current_score;
    SaveWrapper.setInt(KeyDefine.TOTAL_CURRENT_SCORE, total_current_score);
    this._scoreNotification();
  }
  public void setTotalAllScore (int total_all_score) {
    total_all_score = Mathf.Min(total_all_score, MAX_VAL);
    total_all_score = Mathf.Max(total_all_score, MIN_VAL);
    this.total_all_score = total_all_score;
    SaveWrapper.setInt(KeyDefine.TOTAL_ALL_SCORE, total_all_score);
    this._scoreNotification();
  }
  public void setBestScore (int high_score) {
    high_score = Mathf.Min(high_score, MAX_VAL);
    high_score = Mathf.Max(high_score, MIN_VAL);
    this.high_score = high_score;
    SaveWrapper.setInt(KeyDefine.HIGH_SCORE, high_score);
    NotificationCenter.DefaultCenter.PostNotification(this, "onBestScoreChange");
    this._scoreNotification();
  }

  /// <summary>
  /// Totals grow first, and the clamped current score is then compared with high_score.
  /// </summary>
  public void attachCurrentScore(int val) {
    this.attachTotalCurrentScore(val);
    this.attachTotalAllScore(val);
    int calc_score = this.current_score + val;
    calc_score = Mathf.Min(calc_score, MAX_VAL);
    calc_score = Mathf.Max(calc_score, MIN_VAL);
    this.current_score = calc_score;
    SaveWrapper.setInt(KeyDefine.CURRENT_SCORE, this.current_score);
    if(this.current_score > this.high_score) {

      //記録更新した時点でアップデートフラグを操作
      if(!SaveWrapper.getBool(KeyDefine.IS_HIGH_SCORE_GAME, false)) {
        SaveWrapper.setBool(KeyDefine.IS_HIGH_SCORE_GAME, true);

        //記録更新中、まだ更新していないときしか表示しない
        //なにがしかのフラグのセットが重複して２回呼ばれることもありえるのでその防止でもある
        if(this._isHighScoreUpdateTickerShowable(this.high_score)) {
          common.ticker.add( StringManager.Instance.get("TICKER_UPDATE_HIGHSCORE", this.high_score.ToString()) );
        }
      }

      // After the first overtake, every further gain keeps raising the saved best score.
      this.high_score = this.current_score;
      this.setBestScore(this.high_score);
    }
    this._scoreNotification();
  }

  private bool _isHighScoreUpdateTickerShowable(int score) {
    int SCORE_MIN = 200;
    return(score >= SCORE_MIN);
  }

  public void attachTotalCurrentScore(int val) {
    int calc_score = this.total_current_score + val;
    calc_score = Mathf.Min(calc_score, MAX_VAL);
    calc_score = Mathf.Max(calc_score, MIN_VAL);
    this.total_current_score = calc_score;
    SaveWrapper.setInt(KeyDefine.TOTAL_CURRENT_SCORE, this.total_current_score);
    this._scoreNotification();
  }
  public void attachTotalAllScore(int val) {
    int calc_score = this.total_all_score + val;
    calc_score = Mathf.Min(calc_score, MAX_VAL);
    calc_score = Mathf.Max(calc_score, MIN_VAL);
    this.total_all_score = calc_score;
    SaveWrapper.setInt(KeyDefine.TOTAL_ALL_SCORE, this.total_all_score);
    NotificationCenter.DefaultCenter.PostNotification(this, "onTotalScoreChange");
    this._scoreNotification();
  }

  /**
   * スコアの表記
   */
  public string getScoreRank(int score) {

    int current_score = score;

    //0 1 2 3 4 の5桁のスコア表記
    //たまる記録はMAX_VAL（999,999,999)に留める
    //超えても次のスコアのために可算はしていく

    int[] score_ar = new int[5];
    // Splits the score into digits, ones first; for 56789, index 4 is 5, index 3 is 6 and index 2
    // is 7.
    score_ar[0] = (current_score % 10);
    current_score = (current_score / 10);
    score_ar[1] = (current_score % 10);
    current_score = (current_score / 10);
    score_ar[2] = (current_score % 10);
    current_score = (current_score / 10);
    score_ar[3] = (current_score % 10);
    current_score = (current_score / 10);
    score_ar[4] = (current_score % 10);
    current_score = (current_score / 10);

    string s = string.Empty;
    // 56789 gives "SILVER " + "DX" + "++" = "SILVER DX++"; digits above the ten-thousands place
    // are ignored, so 156789 gets the same label.
    s = _get10000Score(score_ar[4]) + _get1000Score(score_ar[3]) + _get100Score(score_ar[2]);

    //1000点未満なら1000点未満に特化した扱いにする
    if(score < 1000) {
      // Scores under 1000, negatives included, use the letter scale instead: 800 → C, 500 → D, 100
      // → E.
      s = _getLowScoreRank(score);
    }

    return StringManager.Instance.get("WORD_RANK") + ": " + s;
  }

  private string _getLowScoreRank(int score) {
    string s = string.Empty;

    if(score >= 700) {
      s = "C";
    } else if(score >= 300) {
      s = "D";
    } else {
      s = "E";
    }

    return s;
  }

  private string _get10000Score(int i) {

    string s = string.Empty;

    switch(i) {
    case 9:
      s = "MAGIC ";
      break;
    case 8:
      s = "DIAMOND ";
      break;
    case 7:
      s = "PLATINUM ";
      break;
    case 6:
      s = "GOLD ";
      break;
    case 5:
      s = "SILVER ";
      break;
    case 4:
      s = "BRONZE ";
      break;
    case 3:
      s = "ULTRA ";
      break;
    case 2:
      s = "HYPER ";
      break;
    case 1:
      s = "SUPER ";
      break;
    case 0:
    default:
      s = string.Empty;
      break;
    }

    return s;
  }

  private string _get1000Score(int i) {

    string s = string.Empty;

    switch(i) {
    case 9:
      s = "GOD";
      break;
    case 8:
      s = "MASTER";
      break;
    case 7:
      s = "PRO";
      break;
    case 6:
      s = "DX";
      break;
    case 5:
      s = "SSS";
      break;
    case 4:
      s = "SS";
      break;
    case 3:
      s = "S";
      break;
    case 2:
      s = "A";
      break;
    case 1:
      s = "B";
      break;
    case 0:
    default:
      s = "C";
      break;
    }

    return s;
  }

  private string _get100Score(int i) {

    string s = string.Empty;

    // Hundreds digits 1 to 3 fall to the default and add nothing.
    switch(i) {
    case 7:
    case 8:
    case 9:
      s = "++";
      break;
    case 4:
    case 5:
    case 6:
      s = "+";
      break;
    case 0:
    default:
      s = string.Empty;
      break;
    }

    return s;
  }

  /// <summary>
  /// Thresholds are checked from the top down, for example 2500 → 4 and 499 → 1.
  /// </summary>
  public int getScoreLevel(int score) {
    int rank = 1;

    if(score >= 4000) {
      rank = 6;
    } else if(score >= 3000) {
      rank = 5;
    } else if(score >= 2000) {
      rank = 4;
    } else if(score >= 1000) {
      rank = 3;
    } else if(score >= 500) {
      rank = 2;
    } else {
      rank = 1;
    }

    return rank;

  }

  private void _scoreNotification() {
    NotificationCenter.DefaultCenter.PostNotification(this, "onScoreChange");
  }

}
