/*
 * Tracks mission completion from game events and stores it through SaveWrapper. Awake subscribes
 * to NotificationCenter events for blue creation, yellow gathering, red defeats, best and total
 * score changes and turn changes, and Start reads the mission list from the master tables. Each
 * handler turns its event into a mission key and a value. Only while the game state is PLAYING
 * does it mark each not-yet-done mission of that key whose threshold the value reaches as done,
 * unlocking it and its follow-up. versionUpCheck runs the same pass on stored high values outside
 * play and also unlocks default missions.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionManager : MonoBehaviour {

	private CommonClasses common;
	private BlockClasses bc;

	private List<MissionMaster> missionMaster;

	//--------------------------------------------------

	void Awake () {
		common = GameObject.Find("CommonClasses").transform.GetComponent<CommonClasses>();
		bc = GameObject.Find("BlockClasses").transform.GetComponent<BlockClasses>();



		//ブロック生成時（赤、青、黄）
		NotificationCenter.DefaultCenter.AddObserver(this, "onMakeBlue");
		NotificationCenter.DefaultCenter.AddObserver(this, "onGetYellow");
		NotificationCenter.DefaultCenter.AddObserver(this, "onDefeatRed");

		//ハイスコア
		NotificationCenter.DefaultCenter.AddObserver(this, "onBestScoreChange");


		//累計スコア変化
		NotificationCenter.DefaultCenter.AddObserver(this, "onTotalScoreChange");


		//ターンの変化
		NotificationCenter.DefaultCenter.AddObserver(this, "onTurnChange");

	}

	void Start () {
		// missionMaster is only filled here, so versionUpCheck and resetForDebug must run after
		// Start.
		missionMaster = common.master.mission.getList();
	}

	// for DEBUG
	private void resetForDebug() {
		// Id 0 is cleared on its own, in addition to every row's lock_id.
		SaveWrapper.setBool( KeyDefine.MISSION_UNLOCKED_ID_ + "0", false );
		SaveWrapper.setBool( KeyDefine.MISSION_DONE_ID_ + "0", false );

		foreach( MissionMaster row in missionMaster )
		{
			Debug.Log (row.lock_id + "reset");
			SaveWrapper.setBool( KeyDefine.MISSION_UNLOCKED_ID_ + row.lock_id.ToString(), false );
			SaveWrapper.setBool( KeyDefine.MISSION_DONE_ID_ + row.lock_id.ToString(), false );
		}
	}

	//直近のバージョンアップ前のステータスを見て、履歴化
	//バージョンアップ後にはゲームサービス内でター毎の判定を行うようになるためデータを履歴化
	//NG:直近でバージョンアップ毎に増やすと溜まる前にアップしてしまったらデータを履歴化できない
	public void versionUpCheck() {
		//追加バージョンに追加されたミッションを解禁
		_refreshDefaultUnlockStatus();
		//ミッション【青作成数】
		_execCompleteMission( "make_blue", SaveWrapper.getInt( KeyDefine.HIGH_BLUE_CREATE_LEVEL ), false );
		//ミッション【赤撃破数】
		_execCompleteMission( "defeat_red", SaveWrapper.getInt( KeyDefine.HIGH_DEFEAT_LEVEL ), false );
		//ミッション【黄色取得数】
		_execCompleteMission( "get_yellow", SaveWrapper.getInt( KeyDefine.HIGH_GET_LEVEL ), false );

		//ミッション【スコア】
		_execCompleteMission( "totalscore", SaveWrapper.getInt( KeyDefine.TOTAL_ALL_SCORE ), false );
		//ミッション【最高得点】 
		_execCompleteMission( "bestscore", SaveWrapper.getInt( KeyDefine.HIGH_SCORE ), false );
		//ミッション【最高経過ターン数】
		_execCompleteMission( "max_turn", SaveWrapper.getInt( KeyDefine.HIGH_TURN ), false );
	}


	/// <summary>
	/// ミッション：達成処理
	/// </summary>
	/// <param name="key">Key.</param>
	void _refreshCompleteStatus( string key, int value ) {

		//ゲーム中でないなら処理スルー
		if( GameService.state != GameService.STATE.PLAYING ) return;

		// Events in any other state, tutorial included, never count toward missions.
		_execCompleteMission( key, value );

	}

	//デフォルトならば解放
	void _refreshDefaultUnlockStatus() {
		foreach( MissionMaster row in missionMaster )
		{
			if( row.is_default == 1 ) {
				SaveWrapper.setBool( KeyDefine.MISSION_UNLOCKED_ID_ + row.lock_id.ToString(), true );
			}
		}
	}

	/// <summary>
	/// A row completes when value is at least row.value and its done flag is still unset. For
	/// example, with thresholds 10, 50 and 100 and a value of 60, the 10 and 50 rows are newly
	/// marked if not already done, and 100 is skipped. Returns true only when this call completed
	/// at least one row.
	/// </summary>
	bool _execCompleteMission( string key, int value, bool show_ticker = true ) {

		bool result = false;

		string work = string.Empty;
		int count = 0;

		List<MissionMaster> masterList = common.master.mission.getKeyList( key );

		foreach( MissionMaster row in masterList ) {

			//値未満ならスルー
			if( value < row.value ) continue;

			//ミッション完了済み
			if( SaveWrapper.getBool( KeyDefine.MISSION_DONE_ID_ + row.lock_id.ToString() ) ) continue;

			Debug.Log( value + " - " + row.value + " - " + key );

			//ここに来たら達成アリ
			SaveWrapper.setBool( KeyDefine.MISSION_DONE_ID_ + row.lock_id.ToString(), true );
			SaveWrapper.setBool( KeyDefine.MISSION_UNLOCKED_ID_ + row.lock_id.ToString(), true );
			// Completing a mission also unlocks the mission named by unlock_id, so the chain opens
			// one step at a time.
			SaveWrapper.setBool( KeyDefine.MISSION_UNLOCKED_ID_ + row.unlock_id.ToString(), true );



			//その他
			work = row.word;
			//功績カウント
			count++;
			//完了分がある
			result = true;
		}

		//完了した分がないならスルー
		if( !result ) return false;

		return true;

	}

//---------------------------------------------------------------
//  通知を受け止める
//---------------------------------------------------------------


	/// <summary>
	/// 青ブロック生成時
	/// </summary>
	/// <param name="note">Note.</param>
	void onMakeBlue( NotificationCenter.Notification note ) {

		// The level arrives as a string in the notification data and is converted to int before
		// the threshold check.
		object level = note.data[ "level" ];

		//strでアクセス
		int val = GameUtil.Instance.convertStrToInt( (string)level );
		_refreshCompleteStatus( "make_blue", val );

	}

	void onDefeatRed( NotificationCenter.Notification note ) {

		object level = note.data[ "level" ];

		//strでアクセス
		int val = GameUtil.Instance.convertStrToInt( (string)level );
		_refreshCompleteStatus( "defeat_red", val );

	}

	void onGetYellow( NotificationCenter.Notification note ) {

		object level = note.data[ "level" ];

		//strでアクセス
		int val = GameUtil.Instance.convertStrToInt( (string)level );
		_refreshCompleteStatus( "get_yellow", val );

	}

	//ハイスコア
	void onBestScoreChange() {

		// The value comes from the shared score object rather than the notification, which is why
		// this handler takes no parameter.
		int val = common.score.high_score;

		_refreshCompleteStatus( "bestscore", val );

	}

	//累計スコア
	void onTotalScoreChange() {

		int val = common.score.total_all_score;

		_refreshCompleteStatus( "totalscore", val );

	}

	void onTurnChange() {
		// The current turn count is checked against the max_turn thresholds.
		int val = GameService.current_turn;
		_refreshCompleteStatus( "max_turn", val );
	}
}
