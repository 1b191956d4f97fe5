/*
 * Runs the game session as a small state machine over STATE, and shares its status with other code
 * through static fields. Start looks up the CommonClasses and BlockClasses objects that later
 * steps use. Update waits for the splash screen to end, then calls _afterSplashStart once to
 * choose the tutorial, a resumed game or a new one. Game setup runs as coroutines that save,
 * initialise the components, build the board and switch to PLAYING. _save passes BOOT.INIT to each
 * component for a fresh start, or BOOT.LOAD to resume.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Sick;
using Tack;
using ObroLin;

public class GameService : SingletonMonoBehaviour<GameService> {

  /// <summary>
  /// Turn number of the game in progress; _init restores it from LAST_CURRENT_TURN and
  /// incrementCurrentTurn raises it.
  /// </summary>
  public static int current_turn;
  public static int thingking_time;

  private CommonClasses common;
  private BlockClasses bc;

  /// <summary>
  /// Input gate during play: changeState sets it true for PLAYING and false for SERVING, and
  /// cantMove and gameOver clear it.
  /// </summary>
  public static bool is_avalable;
  public static bool is_escape_clickable;
  public static bool is_advice_mode;
  public static bool is_purchase_mode;

  private readonly float UPDATE_INTERVAL_SEC = 1f;
  private float update_interval_count;

  private bool is_started = false;
  private bool is_tutorial_done = false;
  public int boot_count = 0;

  void Awake() {

    Debug.Log("awake start");

    // Unity ignores targetFrameRate while vSync is on, so vSync is switched off first.
    QualitySettings.vSyncCount = 0; //垂直同期
    Application.targetFrameRate = 60; //fps 60に戻す

    is_avalable = false;

    GoogleAnalyticsService.Instance.init();

    is_tutorial_done = SaveWrapper.getBool(KeyDefine.TUTORIAL_IS_COMPLETE_ON_FIRST_DEMO);
    if(is_tutorial_done) {
      RankingUtility.Auth();
    }

    var audioManager = AudioManager.Instance;

    Sick.Notification.ResetAllLocalNotifications();

    Debug.Log("awake end");
  }

  private void _debug() {
    if(Define.DEBUG_MODE) {
    }
  }

  public static GameService.STATE state { get; private set; }

  public GameService.BOOT boot { get; private set; }

  /// <summary>
  /// The getter always reads the saved launch count, so boot_counter++ reads storage and then
  /// writes that value plus one.
  /// </summary>
  public int boot_counter {
    get {
      return SaveWrapper.getInt(KeyDefine.BOOT_COUNT, 0);
    }
    set {
      boot_count = value;
      SaveWrapper.setInt(KeyDefine.BOOT_COUNT, value);
    }
  }

  void Start() {

    this.common = GameObject.Find("CommonClasses").transform.GetComponent<CommonClasses>();
    this.bc = GameObject.Find("BlockClasses").transform.GetComponent<BlockClasses>();

    _debug();

    //カメラの背景を変更
    StartCoroutine(common.ui.changeCameraColor(Pallete.LIGHTGRAY, 1f));
    common.indicator.start();

    if(SaveWrapper.getBool(KeyDefine.TUTORIAL_IS_COMPLETE_ALL_ACHIVEMENTS)) {
      common.ui.underUISwitch(UIManager.UNDER_UI.RECORD);
      _serverNotice();
    } else {
      common.ui.underUISwitch(UIManager.UNDER_UI.TUTORIAL);
    }

  }

  /// <summary>
  /// Runs once, from the first Update after the splash screen; setting is_started first keeps later
  /// frames from repeating it.
  /// </summary>
  private void _afterSplashStart() {
    is_started = true;

    // Must run before boot_counter++ so that the first launch still reads a count of 0.
    _firstBootSetting();

    _versionCheck();

    common.ui.setSoundConfig();

    boot_counter++;

    ObroLin.ADService.Instance.initAD();

    if(!is_tutorial_done) {
      StartCoroutine(tutorial());
    } else {
      // A saved board is resumed only when __save last ran with BOOT.LOAD, which sets
      // IS_LAST_BLOCK_SAVED.
      if(SaveWrapper.getBool(KeyDefine.IS_LAST_BLOCK_SAVED)) {
        StartCoroutine(gameLoad());
      } else {
        StartCoroutine(gameStart());
      }
    }

    if(is_tutorial_done) {
      this.common.score.updateRanking();
    }

  }

  private void _firstBootSetting() {
    if(boot_counter == 0) {
      Debug.Log("初回起動");
      SaveWrapper.setString(KeyDefine.FIRST_VERSION, Define.BUNDLE_VERSION);
      SaveWrapper.setString(KeyDefine.CURRENT_VERSION, Define.BUNDLE_VERSION);
      SaveWrapper.setBool(KeyDefine.BGM_ON, true);
      SaveWrapper.setBool(KeyDefine.SOUND_ON, true);
    }
  }

  private void _versionCheck() {
    // Any mismatch between the bundle version and the stored current version clears the review
    // flag once; the stored version then follows the bundle.
    if(Define.BUNDLE_VERSION != SaveWrapper.getString(KeyDefine.CURRENT_VERSION)) {
      SaveWrapper.setBool(KeyDefine.REVIEW_DONE, false);
      SaveWrapper.setString(KeyDefine.CURRENT_VERSION, Define.BUNDLE_VERSION);
    }
  }

  void Update() {

    if(Application.isShowingSplashScreen) {
      return;
    }

    if(!is_started) {
      _afterSplashStart();
    }

    switch(state) {
    case STATE.PLAYING:
      _updatePlaying();
      break;
    case STATE.MENU:
      _updateMenu();
      break;
    }

  }

  private void _updatePlaying() {

    if(!is_avalable) {
      return;
    }

    //考え中秒数
    update_interval_count += Time.deltaTime;
    // The counter is reset to 0 rather than reduced by one second, so each tick takes slightly
    // over a second and the extra time is dropped.
    if(update_interval_count > UPDATE_INTERVAL_SEC) {
      thingking_time++;
      update_interval_count = 0f;
    }

    //考え中秒数で待機時保存をトリガーで発生
    if(thingking_time == 25 && !is_thinking_saved) {
      is_thinking_saved = true;
      _save(BOOT.LOAD);
      Debug.Log("wait save OK");
    }
    // The one-time save at 25 seconds is re-armed only once thingking_time reads 0 again, as it
    // does after gameOver.
    if(thingking_time == 0 && is_thinking_saved) {
      is_thinking_saved = false;
    }

    //エスケープ対象
    if(!is_escape_clickable) {
      return;
    }
    if(GameUtil.isAndroid()) {
      // GetKey is true on every frame the key is held, so both flags are cleared at once to act on
      // the first frame only.
      if(is_avalable && Input.GetKey(KeyCode.Escape)) {
        is_avalable = false;
        is_escape_clickable = false;
        common.ui.appQuit();
      }
    }
  }

  private void _updateMenu() {

    //エスケープ対象
    if(!is_escape_clickable) {
      return;
    }
    if(GameUtil.isAndroid()) {
      if(Input.GetKey(KeyCode.Escape)) {
        is_escape_clickable = false;
        common.ui.windowCloser();
      }
    }

  }

  public void quit() {
    Application.Quit();
  }

  //バックグラウンド復帰時にstart相当
  //バックグラウンド繰入時にstop相当
  private void OnApplicationPause(bool pauseStatus) {

    if(pauseStatus) {
      Debug.Log("一時停止");
      _saveOnQuit();
    } else {
      Debug.Log("再開");

      //ローカル通知
      Sick.Notification.ResetAllLocalNotifications();

    }
  }

  //終了時
  private void OnApplicationQuit() {
    Debug.Log("終了");
    _saveOnQuit();
  }

  /**
   * 終了時の処理
   * PLAYINGは再開対象
   * GAMEOVER はコンティニューなどの考慮から再開対象外
   */
  private void _saveOnQuit() {
    // SERVING matches neither branch, so no save is written while the board is being built, but
    // commonExec still runs.
    if(state == STATE.PLAYING || state == STATE.MENU) {
      _save(BOOT.LOAD);
    } else if(state == STATE.NONE || state == STATE.GAMEOVER || state == STATE.TUTORIAL) {
      _save(BOOT.INIT);
    }

    LocalNotification localNotification = LocalNotification.Instance;
    localNotification.commonExec();

  }

  public void changeState (GameService.STATE to_state) {
    state = to_state;

    //変更後のステートに追従して通過したい処理
    switch(to_state) {
    case STATE.PLAYING:
      is_avalable = true;
      break;
    case STATE.SERVING:
      is_avalable = false;
      break;
    }
  }

  public IEnumerator gameStart() {

    StartCoroutine(_commonBeforeServeStart());

    //ステート変更 その他フラグなどの初期化
    changeState(GameService.STATE.SERVING);

    // The INIT save writes LAST_CURRENT_TURN as 1 before _init reads it back, so a new game starts
    // at turn 1.
    _save(BOOT.INIT);

    yield return StartCoroutine(_init(BOOT.INIT));
    yield return StartCoroutine(bc.generator.generateBlock());

    yield return StartCoroutine(_commonPlayStart());

    this.changeState(GameService.STATE.PLAYING);

    SaveWrapper.incrementInt(KeyDefine.PLAY_COUNT);

  }

  //再開
  public IEnumerator gameLoad() {

    StartCoroutine(_commonBeforeServeStart());

    //変更後のステートに追従して通過したい処理
    changeState(GameService.STATE.SERVING);

    // No save happens first, because _init must read the turn, score and board left by the last
    // LOAD save.
    yield return StartCoroutine(_init(BOOT.LOAD));
    yield return StartCoroutine(bc.generator.loadBlock());

    this.changeState(GameService.STATE.PLAYING);

    yield return StartCoroutine(_commonPlayStart());
  }

  private IEnumerator _commonBeforeServeStart() {

    common.indicator.stop();

    yield return null;
  }

  private IEnumerator _commonPlayStart() {

    common.tuto.updateAdviceMode();

    if(is_advice_mode) {
      common.tuto.ojtStart();
    }

    is_escape_clickable = true;

    yield return StartCoroutine(bc.mover.movableCheck());

    common.mission.versionUpCheck();

  }

  //リトライ時
  public IEnumerator gameRetry() {

    //カメラの背景を変更
    StartCoroutine(common.ui.changeCameraColor(Pallete.LIGHTGRAY, 1f));

    //最高スコア更新時の記録
    if(common.score.updateBestScore()) {
    }

    bc.generator.resetWaitBlockList();

    yield return StartCoroutine(gameStart());
  }

  public IEnumerator tutorial() {
    this.changeState(GameService.STATE.TUTORIAL);

    //カメラの背景を変更
    StartCoroutine(common.ui.changeCameraColor(Pallete.LIGHTGRAY, 1f));

    bc.generator.resetWaitBlockList();

    _save(BOOT.INIT);

    yield return StartCoroutine(_init(BOOT.INIT));

    StartCoroutine(common.tuto.execFirstTutorial());
  }

  /// <summary>
  /// Blocks input at once, then waits two seconds. With thunder still locked (level 0) the game
  /// ends. With thunder unlocked and bc.thunder.check() above 0, the thunder dialog is shown.
  /// Otherwise the game ends.
  /// </summary>
  public void cantMove() {

    is_avalable = false;

    //全盛りで地割れ撃つか
    GameUtil.Instance.wait(2f, () => {
        int thunderUnlockLevel = SaveWrapper.getInt(KeyDefine.THUNDER_UNLOCK_LEVEL, 0);
        if(thunderUnlockLevel == 0) {
          common.tuto.deleteMessages();
          gameOver();
          return;
        }

        int count = bc.thunder.check();
        if(count > 0) {
          common.ui.thunderDialog();
          return;
        }

        gameOver();
      });
  }

  public void gameOver() {

    SaveWrapper.incrementInt(KeyDefine.GAMEOVER_COUNT);

    this.changeState(GameService.STATE.GAMEOVER);
    is_avalable = false;
    common.music.gameOver();

    thingking_time = 0;
    is_advice_mode = false;

    GameUtil.Instance.wait(0.5f, () => {
        //最高スコア更新時の記録
        if(common.score.updateBestScore()) {
        }

        //広告
        ObroLin.ADService.Instance.loadInterstitial();
        common.ui.gameOver();
        // The INIT save clears the resume flag, so the next launch starts a new game instead of
        // loading this one.
        _save(BOOT.INIT);

      });

  }

  public void gameMenu() {
    this.changeState(GameService.STATE.MENU);
  }

  public void gameMenuEnd() {
    this.changeState(GameService.STATE.PLAYING);
  }

  /// <summary>
  /// __save runs last and writes the turn and the resume flag that _afterSplashStart checks.
  /// </summary>
  private void _save(BOOT boot) {
    bc.manager.save(boot);
    bc.leveler.save(boot);
    bc.generator.save(boot);
    common.score.save(boot);
    common.music.save(boot);
    __save(boot);
  }

  private void __save(BOOT boot) {
    if(boot == BOOT.INIT) {
      SaveWrapper.setInt(KeyDefine.LAST_CURRENT_TURN, 1);
      //リトライ用の処理
      //初期登場ブロックが常に同じになるテクニックみたいなことになっちゃう
      SaveWrapper.setBool(KeyDefine.IS_LAST_BLOCK_SAVED, false);
    } else {
      SaveWrapper.setInt(KeyDefine.LAST_CURRENT_TURN, current_turn);
      SaveWrapper.setBool(KeyDefine.IS_LAST_BLOCK_SAVED, true);
    }
  }

  private IEnumerator _init(GameService.BOOT boot) {

    // Reads back what _save stored: the turn first, then each component, with the block manager
    // last and awaited.
    current_turn = SaveWrapper.getInt(KeyDefine.LAST_CURRENT_TURN);
    _turnNotification();

    bc.leveler.init();
    bc.generator.init(boot);
    bc.thunder.init(boot);
    common.score.init();
    common.stone.init();
    common.music.init();

    yield return StartCoroutine(bc.manager.init(boot));
  }

  /************************************************
   * サーバー連携系
   ************************************************/

  private void _serverNotice() {
    var serverNotify = FindObjectOfType<ServerNotifyModel>();
    ServerNotifyModel.Request req = new ServerNotifyModel.Request();
    req.app_id = "levels";
    req.api_url = "https://ssl.notice-server.example/levels/config.json";
    serverNotify.request(req);

    NotificationCenter.DefaultCenter.AddObserver(this, "onServerNotifyModel");
  }

  /// <summary>
  /// Each notice id keeps its own saved display count, raised before the dialog opens. With
  /// show_count 2, the first two replies show the dialog and later ones return early.
  /// </summary>
  void onServerNotifyModel(NotificationCenter.Notification n) {
    var res = (ServerNotifyModel.Response)n.data["response"];

    string id = KeyDefine.SERVER_NOTICE_ID_ + res.id;

    int showCountMax = res.show_count;
    int showCount = SaveWrapper.getInt(id, 0);

    if(showCount >= showCountMax) {
      return;
    }

    showCount++;
    SaveWrapper.setInt(id, showCount);

    if(res != null) {
      DialogManager.Param p = DialogManager.createParam();
      p.title = res.title;
      p.message = res.message;
      p.buttonNames = new string[] { res.ok_button, res.cancel_button };
      p.cancel_index = DialogManager.CANCEL_INDEX;
      p.callback = delegate(string btn_title) {
        if(btn_title == res.ok_button) {
          Application.OpenURL(res.url);
        }
      };
      common.dialog.add(p);
    }
  }
  /*********
   * 
   * ターン系
   * 
   ********/

  public void incrementCurrentTurn() {
    // The turn is recorded before it is raised, so finishing turn 5 stores 5 as the high turn and
    // moves play to turn 6.
    common.record.updateMaxLevelRecord(KeyDefine.HIGH_TURN, current_turn);
    current_turn++;
    _turnNotification();
  }

  private void _turnNotification() {
    NotificationCenter.DefaultCenter.PostNotification(this, "onTurnChange");
  }

  /**
   * 待機時の一時保存をするためのフラグ
   */
  private bool is_thinking_saved = false;

  //***********************************
  // enum
  //***********************************

  public enum STATE {
    NONE = 0, //初期状態
    MENU,
    SERVING,
    PLAYING,
    TUTORIAL,
    GAMEOVER
  };

  public enum BOOT {
    INIT = 0,
    LOAD,
  };

}
