/*
 * Runs a scripted first-play demo and then an advice mode that guides the player through eight
 * saved achievements. execFirstTutorial resets state in init, then runs the stage coroutines
 * _first001, _first010, _first020 and _first999 in turn, and finishes with _end. Each stage spawns
 * blocks from tutorial master data, shows messages and polls tutorial_progress, which the merge
 * notification handlers advance one step at a time. After the demo, the colour notification
 * handlers record achievements through completeAchivement, which shows the next unfinished one,
 * until all eight are set and advice mode ends. Awake must run first because every other method
 * uses the objects it finds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using DG.Tweening;
using DG.Tweening.CustomPlugins;

using UnityEngine.Assertions;
/** @file
 *  @brief チュートリアルを管理するクラスを実装しています。
 */


/**
 * @class チュートリアルマネージャークラス
 */
public class TutorialManager : MonoBehaviour
{
	// ---------------------- 定数定義

	/** @brief セリフの待ち時間の定数 */
	private const float MESSAGE_INTERVAL	= 1.20f;
	/** @brief セリフの待ち時間の定数 */
	private const float SHORT_INTERVAL		= 0.30f;
	/// <summary>
	/// Number of achievement flags, keyed by appending 1 through this value inclusive to the
	/// achievement key prefix; both the reset loop and the search loop use this range.
	/// </summary>
	private const int MAX_ACHIVE_NUM		= 8;

	// ---------------- インナークラス

	/** @brief メッセージの表示位置 */
	public enum MESSAGE_TYPE {
		/// <summary>
		/// MIDDLE writes to tutorialText and UNDER_BIG to underTutorialTextBig in _displayMessage.
		/// </summary>
		MIDDLE,
		UNDER_BIG,
		UNDER_SMALL,
	}

	// ---------------- 変数定義

	bool is_demo;
	/** @brief チュートリアルの進捗度 */
	private int tutorial_progress;
			
	/// <summary>
	/// Shared hub found in Awake, used for game state, sound, UI, master data, unlocks, indicator
	/// and ticker.
	/// </summary>
	private CommonClasses common;
	private BlockClasses  bc;

	/// <summary>
	/// Scratch block data refilled by _setNextBlockInfo and read straight after by _postBlock, so
	/// each post overwrites it.
	/// </summary>
	private Block.BlockInfo info;

	/** @brief ブロックを生成するためのプレハブオブジェクト */
	public GameObject BlockPrefab;

	/** @brief 生成したブロックを配下に収めておくためのゲームオブジェクト */
	private GameObject blockList;
	private GameObject handPrefab;
	private GameObject arrowPrefab;
	/// <summary>
	/// Parent for hand and arrow guides; init destroys all of its children.
	/// </summary>
	private GameObject tutorialObjects;
	private UnityEngine.UI.Text tutorialText;
	private UnityEngine.UI.Text underTutorialTextBig;
	private UnityEngine.UI.Text underTutorialTextSmall;

	/// <summary>
	/// Achievement currently on screen; completeAchivement shows the next guide only when the
	/// completed id equals this, starting from 1.
	/// </summary>
	int display_problem_index = 1;

	/// <summary>
	/// Step counter shared by the stage coroutines, which poll it, and the notification handlers,
	/// which advance it: 1 to 3 in the first stage, 10, 11, 12, 15 and 16 in the second, 20, 21, 22
	/// and 25 in the third, then 999.
	/// </summary>
	public int tutorialProgress 	{ 
		get { return tutorial_progress; } 
		set { tutorial_progress = value; }
	}

	// ---------------- メソッド
	
	/** @brief 初期化処理 */
	void Awake()
	{
		// Scene objects are looked up by name, so the scene must contain CommonClasses,
		// BlockClasses, TutorialObjects and UICanvas/Tutorial with its three text children, or
		// these lines fail.
		this.common	= GameObject.Find("CommonClasses").transform.GetComponent<CommonClasses> ();
		this.bc		= GameObject.Find("BlockClasses").transform.GetComponent<BlockClasses> ();

		this.handPrefab		= (GameObject) Resources.Load ("Prefab/Tutorial/Hand");
		this.arrowPrefab 	= (GameObject) Resources.Load ("Prefab/Tutorial/Arrow");
		this.tutorialObjects 	= GameObject.Find ("TutorialObjects");

		var ui = GameObject.Find("UICanvas/Tutorial").gameObject.transform;
		this.tutorialText = ui.FindChild("TutorialText").gameObject.transform.GetComponent<UnityEngine.UI.Text>();
		this.underTutorialTextBig = ui.FindChild("UnderTutorialTextBig").gameObject.transform.GetComponent<UnityEngine.UI.Text>();
		this.underTutorialTextSmall = ui.FindChild("UnderTutorialTextSmall").gameObject.transform.GetComponent<UnityEngine.UI.Text>();

		// NotificationCenterの登録
		NotificationCenter defaultCenter = NotificationCenter.DefaultCenter;
		// These registered names match the private handler methods at the end of the class.
		defaultCenter.AddObserver(this, "onMergeSuccess");
		defaultCenter.AddObserver(this, "onMergeFailure");
		defaultCenter.AddObserver(this, "onMakeBlue");
		defaultCenter.AddObserver(this, "onMakeYellow");
		defaultCenter.AddObserver(this, "onGetYellow");
		defaultCenter.AddObserver(this, "onDefeatRed");
	}

	/// <summary>
	/// Each yield of a stage waits for that nested coroutine to finish, so the stages run strictly
	/// in order; the caller must start this with StartCoroutine.
	/// </summary>
	public IEnumerator execFirstTutorial ()
	{
		this.init ();
		this.common.game.changeState(GameService.STATE.TUTORIAL);
		this.bc.generator.resetWaitBlockList();
		yield return this._first001();
		yield return this._first010();
		yield return this._first020();
		yield return this._first999();
		yield return this._end();
	}

	/// <summary>
	/// Clears is_demo before updateAdviceMode, so the mode follows only the saved all-achievements
	/// flag; init cleared that flag, so advice mode turns on. After 0.2 s it starts gameRetry as a
	/// separate coroutine.
	/// </summary>
	private IEnumerator _end()
	{
		this.is_demo = false;
		SaveWrapper.setBool(KeyDefine.TUTORIAL_IS_COMPLETE_ON_FIRST_DEMO, true);
		updateAdviceMode();
		this.deleteMessages();
		RankingUtility.Auth();
		yield return new WaitForSeconds(0.2f);
		StartCoroutine(this.common.game.gameRetry());
	}



	/// <summary>
	/// Block 1 appears with a level-up effect and locked while messages play; then block 2 appears
	/// locked, the hand and arrow are shown, and only block 1 is unlocked. Progress is 1 during the
	/// messages, so merges made then do not advance the stage.
	/// </summary>
	private IEnumerator _first001()
	{
		this.tutorialProgress = 1;
		yield return new WaitForSeconds(MESSAGE_INTERVAL);

		this.common.sound.tutorial();
		yield return StartCoroutine(_displayMessage("TUTORIAL_SIMPLE", MESSAGE_INTERVAL));

		// _postBlock must come before _changeTouchableStatus, because blockList is assigned inside
		// _postBlock.
		_postBlock(1, is_appeal:true);
		_changeTouchableStatus(1, false);

		yield return StartCoroutine(_displayMessage("TUTORIAL_YELLOW01", MESSAGE_INTERVAL));
		yield return StartCoroutine(_displayMessage("TUTORIAL_YELLOW02", MESSAGE_INTERVAL));
		yield return StartCoroutine(_displayMessage("TUTORIAL_YELLOW03", MESSAGE_INTERVAL));
		yield return StartCoroutine(_displayMessage("TUTORIAL_SLIDE", 0f));

		_postBlock(2);
		_changeTouchableStatus(2, false);

		yield return new WaitForSeconds(SHORT_INTERVAL);

		GameObject hand = (GameObject)Instantiate(handPrefab);
		hand.transform.parent = tutorialObjects.transform;
		hand.transform.GetComponent<TutorialHand>().set(TutorialHand.POSITION.LEFT_TOP, TutorialHand.POSITION.RIGHT_TOP,true, false);
		GameObject arrow = (GameObject)Instantiate(arrowPrefab);
		arrow.transform.parent = tutorialObjects.transform;
		arrow.transform.GetComponent<TutorialArrow>().set(TutorialArrow.POSITION.TOP, TutorialArrow.DIRECTION.RIGHT);

		yield return new WaitForSeconds(SHORT_INTERVAL);
		// Progress changes to 2 only here, so only a merge after this point moves it to 3 in
		// onMergeSuccess.
		this.tutorialProgress = 2;
		_changeTouchableStatus(1, true);

		// Polls every SHORT_INTERVAL, 0.3 s, until onMergeSuccess sets progress to 3.
		while(true)
		{
			if (this.tutorialProgress == 3)
			{
				hand.transform.GetComponent<TutorialHand>().delete();
				arrow.transform.GetComponent<TutorialArrow>().delete();

				yield return StartCoroutine(_displayMessage("TUTORIAL_LEVELUP", MESSAGE_INTERVAL));
				yield return StartCoroutine(_displayMessage("TUTORIAL_LEVELUP_AFTER01", MESSAGE_INTERVAL));
				yield return StartCoroutine(_displayMessage("TUTORIAL_LEVELUP_AFTER02", MESSAGE_INTERVAL));

				break;
			}
			yield return new WaitForSeconds(SHORT_INTERVAL);
		}
	}

	/// <summary>
	/// Expects a failed merge first (onMergeFailure moves 10 to 11), then a successful one (11 to
	/// 12), then sets 15 itself and waits for another success (15 to 16).
	/// </summary>
	private IEnumerator _first010()
	{
		this.tutorialProgress = 10;
		yield return new WaitForSeconds(SHORT_INTERVAL);

		_postBlock(3, true);
		_changeTouchableStatus(3, false);

		yield return StartCoroutine(_displayMessage("TUTORIAL_BLUE01", MESSAGE_INTERVAL));
		yield return StartCoroutine(_displayMessage("TUTORIAL_BLUE02", MESSAGE_INTERVAL));

		GameObject hand = (GameObject)Instantiate(handPrefab);
		hand.transform.GetComponent<TutorialHand>().set(TutorialHand.POSITION.LEFT_TOP, TutorialHand.POSITION.RIGHT_TOP, true, false);

		GameObject arrow = (GameObject)Instantiate(arrowPrefab);
		arrow.transform.GetComponent<TutorialArrow>().set(TutorialArrow.POSITION.TOP, TutorialArrow.DIRECTION.RIGHT);

		_changeTouchableStatus(3, true);

		yield return new WaitForSeconds(MESSAGE_INTERVAL);

		while(true)
		{
			if (this.tutorialProgress == 11)
			{
				hand.transform.GetComponent<TutorialHand>().delete();
				arrow.transform.GetComponent<TutorialArrow>().delete();

				// Block 3 is locked again while block 4 is introduced, then unlocked after the
				// next level-up.
				_changeTouchableStatus(3, false);
				yield return StartCoroutine(_displayMessage("TUTORIAL_LETS_LEVELUP01",MESSAGE_INTERVAL));


				_postBlock(4);
				_changeTouchableStatus(4, true);

				yield return StartCoroutine(_displayMessage("TUTORIAL_LETS_LEVELUP02",SHORT_INTERVAL));


				// その時、ハンド・Lv.Up反転矢印を表示
				hand = (GameObject)Instantiate(handPrefab);
				hand.transform.GetComponent<TutorialHand>().set(TutorialHand.POSITION.LEFT_DOWN, TutorialHand.POSITION.LEFT_TOP, false, true);
				arrow = (GameObject)Instantiate(arrowPrefab);
				arrow.transform.GetComponent<TutorialArrow>().set(TutorialArrow.POSITION.LEFT, TutorialArrow.DIRECTION.TOP);

				while(true)
				{
					if (this.tutorialProgress == 12)
					{
						// Set to 15 right away so this branch is not entered again, and the next
						// successful merge is accepted as the 15-to-16 step.
						this.tutorial_progress = 15;
						hand.transform.GetComponent<TutorialHand>().delete();
						arrow.transform.GetComponent<TutorialArrow>().delete();

						yield return StartCoroutine(_displayMessage("TUTORIAL_LEVELUP", MESSAGE_INTERVAL));		// アクティブブロック（3つになる)
						yield return StartCoroutine(_displayMessage("TUTORIAL_GET_BEFORE01", SHORT_INTERVAL));	// 青色を合体させるとスコアが増える。


						// ブロック3をタッチ可能にする。
						_changeTouchableStatus(3, true);

						hand = (GameObject)Instantiate(handPrefab);
						hand.transform.GetComponent<TutorialHand>().set(TutorialHand.POSITION.LEFT_TOP, TutorialHand.POSITION.RIGHT_TOP, true, false);

						arrow = (GameObject)Instantiate(arrowPrefab);
						arrow.transform.GetComponent<TutorialArrow>().set(TutorialArrow.POSITION.TOP, TutorialArrow.DIRECTION.RIGHT);
						while(true)
						{
							if (this.tutorialProgress == 16)
							{
								hand.transform.GetComponent<TutorialHand>().delete();
								arrow.transform.GetComponent<TutorialArrow>().delete();

								// 現在スコアテキスト表示
								this.common.ui.currentScoreText.gameObject.SetActive(true);

								yield return StartCoroutine(_displayMessage("TUTORIAL_GET_AFTER01", MESSAGE_INTERVAL));		// 青色を合体させるとスコアが増える。
								yield return StartCoroutine(_displayMessage("TUTORIAL_GET_AFTER02", MESSAGE_INTERVAL));		// 画面上部の得点は、黄色のブロックに吸収される。
								yield return StartCoroutine(_displayMessage("TUTORIAL_GET_AFTER03", MESSAGE_INTERVAL));		// 一度得た得点は元に戻せないので気をつけよう。 

								// Leaves all nested loops at once and returns control to
								// execFirstTutorial.
								yield break;
							}
							yield return new WaitForSeconds(SHORT_INTERVAL);
						}
					}
					yield return new WaitForSeconds(SHORT_INTERVAL);
				}
			}
			yield return new WaitForSeconds(SHORT_INTERVAL);
		}
	}

	/// <summary>
	/// Sets 20 directly, so the first successful merge moves it to 21; on seeing 21 the code sets
	/// 22 itself, and the next success moves it to 25. This stage polls every 0.5 s.
	/// </summary>
	private IEnumerator _first020()
	{
		this.tutorial_progress = 20;	// 20->21
		yield return StartCoroutine(_displayMessage("TUTORIAL_RED01", MESSAGE_INTERVAL));

		_postBlock(5, true);
		_changeTouchableStatus(5, false);

		yield return StartCoroutine(_displayMessage("TUTORIAL_RED02", MESSAGE_INTERVAL));
		yield return StartCoroutine(_displayMessage("TUTORIAL_LETS_LEVELUP03", MESSAGE_INTERVAL));

		_postBlock(6);
		_changeTouchableStatus(6, false);

		yield return StartCoroutine(_displayMessage("TUTORIAL_LETS_LEVELUP02", SHORT_INTERVAL));

		_changeTouchableStatus(6, true);

		GameObject hand = (GameObject)Instantiate(handPrefab);
		hand.transform.GetComponent<TutorialHand>().set(TutorialHand.POSITION.RIGHT_DOWN, TutorialHand.POSITION.RIGHT_TOP, false, true);
		GameObject arrow = (GameObject)Instantiate(arrowPrefab);
		arrow.transform.GetComponent<TutorialArrow>().set(TutorialArrow.POSITION.RIGHT, TutorialArrow.DIRECTION.TOP);

		yield return new WaitForSeconds(MESSAGE_INTERVAL);

		while(true)
		{
			if (this.tutorialProgress == 21)
			{
				this.tutorialProgress = 22;
				hand.transform.GetComponent<TutorialHand>().delete();
				arrow.transform.GetComponent<TutorialArrow>().delete();

				yield return StartCoroutine(_displayMessage("TUTORIAL_LEVELUP", MESSAGE_INTERVAL));

				yield return StartCoroutine(_displayMessage("TUTORIAL_ATTACK01", SHORT_INTERVAL));

				// Block 2, posted and locked in the first stage, becomes touchable only now.
				_changeTouchableStatus(2, true);

				// Hand-Right-TopからHand-Left-Topへ移動
				hand = (GameObject)Instantiate(handPrefab);
				hand.transform.GetComponent<TutorialHand>().set(TutorialHand.POSITION.RIGHT_TOP, TutorialHand.POSITION.LEFT_TOP, true, true);
				arrow = (GameObject)Instantiate(arrowPrefab);
				arrow.transform.GetComponent<TutorialArrow>().set(TutorialArrow.POSITION.TOP, TutorialArrow.DIRECTION.LEFT);


				while(true)
				{
					if (this.tutorialProgress == 25)
					{
						hand.transform.GetComponent<TutorialHand>().delete();
						arrow.transform.GetComponent<TutorialArrow>().delete();

						common.sound.play("clapping-hands1");

						yield return StartCoroutine(_displayMessage("TUTORIAL_ATTACK02", MESSAGE_INTERVAL));

						yield break;
					}
					yield return new WaitForSeconds(0.5f);
				}
			}
			yield return new WaitForSeconds(0.5f);
		}
	}

	/// <summary>
	/// Sets progress to 999, which no handler matches, so merges no longer change it.
	/// </summary>
	private IEnumerator _first999()
	{
		this.tutorialProgress = 999;

		yield return StartCoroutine(_displayMessage("TUTORIAL_LAST01", MESSAGE_INTERVAL));
		yield return StartCoroutine(_displayMessage("TUTORIAL_LAST02", MESSAGE_INTERVAL));
		yield break;
	}


	/// <summary>
	/// Looks up the text for the key and shows the key itself when the lookup returns an empty
	/// string. For MIDDLE and UNDER_BIG it hides the text at once, swaps the text at once, fades it
	/// in over 0.1 s, then waits the given interval.
	/// </summary>
	private IEnumerator _displayMessage(string str, float interval = 0, MESSAGE_TYPE type = MESSAGE_TYPE.MIDDLE)
	{
		string master_data = StringManager.Instance.get(str);
		string message = (master_data != string.Empty) ? master_data : str;
		switch (type) {
		case MESSAGE_TYPE.MIDDLE:
			// messageの表示
			this.tutorialText.DOFade(0f, 0f );
			this.tutorialText.DOText (message, 0f);
			this.tutorialText.DOFade (1f, 0.1f);
			break;
		case MESSAGE_TYPE.UNDER_BIG:
			// messageの表示
			this.underTutorialTextBig.DOFade(0f, 0f );
			this.underTutorialTextBig.DOText (message, 0f);
			this.underTutorialTextBig.DOFade (1f, 0.1f);
			break;
		case MESSAGE_TYPE.UNDER_SMALL:
			break;
		}


		yield return new WaitForSeconds(interval);
	}


	/// <summary>
	/// Sets the three texts directly rather than through tweens.
	/// </summary>
	public void deleteMessages()
	{
		this.tutorialText.text = string.Empty;
		this.underTutorialTextBig.text = string.Empty;
		this.underTutorialTextSmall.text = string.Empty;
	}


	/** @brief 新しいブロックを生成する関数 */
	private void _postBlock(int id, bool is_appeal = false)
	{
		// Fills info from master data, converts its grid column and row to a world position, fades
		// the new block in over 0.5 s, applies info and puts it under BlockList. With is_appeal it
		// also plays the level-up animation at the block's level.
		this._setNextBlockInfo (id);
		Vector3 pos = new Vector3();
		pos = bc.generator.convertPosition (info.col_pos, info.row_pos);
		GameObject tmpObj = Instantiate (this.BlockPrefab, pos , this.transform.rotation) as GameObject;

		// sprit set
		tmpObj.transform.GetComponent<SpriteRenderer>().DOFade( 1 , 0.5f );

		// ブロック情報の設定
		bc.manager.updateBlockInfo (tmpObj, info);
		// Looked up on every post; this is the only place blockList is assigned.
		blockList = GameObject.Find("BlockList");
		tmpObj.transform.parent = blockList.transform;

		if (is_appeal)
		{
			bc.animator.levelUp(tmpObj, info.level);
		}		
	}


	/// <summary>
	/// Builds a new info each call; every posted block starts movable and touchable, and callers
	/// lock it afterwards when needed.
	/// </summary>
	void _setNextBlockInfo(int id)
	{
		// マスターデータを参照してブロック情報を生成する
		this.info			= new Block.BlockInfo ();
		TutorialMaster data	= common.master.tutorial.getData (id);
		info.id				= data.id;
		info.col_pos			= data.col;
		info.row_pos			= data.row;
		info.level			= data.level;
		info.is_movable		= true;
		info.is_touchable	= true;
		info.type			= BlockManager.convertBlockTypeFromString(data.type);
	}


	/// <summary>
	/// Goes through every child of BlockList, each of which must carry a Block, and changes all
	/// blocks with the matching id.
	/// </summary>
	void _changeTouchableStatus(int id, bool is_touchable)
	{
		foreach (Transform n in blockList.transform) {
			Block s	= n.GetComponent<Block>();
			if (id == s.info.id) {
				s.info.is_touchable = is_touchable;
			}
		}
	}

	/// <summary>
	/// is_demo is set first so that updateAdviceMode turns advice mode off. Resets every saved
	/// tutorial flag, so a rerun also restarts the achievements, and it hides the score, menu and
	/// share buttons.
	/// </summary>
	private void init()
	{
		this.is_demo = true;
		updateAdviceMode();
		GameService.is_avalable = true;
		common.ui.underUISwitch(Sick.UIManager.UNDER_UI.TUTORIAL);
		_resetTutorialPrefs();
		common.indicator.stop();
		this.tutorialProgress = 1;
		this.deleteMessages ();

		// チュートリアルオブジェクトを全て削除
		foreach (Transform n in tutorialObjects.transform) {
			Destroy (n.gameObject);
		}
		this.common.ui.currentScoreText.gameObject.SetActive(false);			// 現在スコアテキストオフ
		this.common.ui.menuButtonObj.SetActive(false);
		this.common.ui.shareButtonObj.SetActive(false);
	}

	/// <summary>
	/// Advice mode is on only outside the demo while the all-achievements flag is false; for
	/// example, is_demo false with the flag false gives turn_on false and is_advice_mode true.
	/// </summary>
	public void updateAdviceMode()
	{
		bool turn_on = false;

		turn_on = SaveWrapper.getBool (KeyDefine.TUTORIAL_IS_COMPLETE_ALL_ACHIVEMENTS);

		if (this.is_demo) {
			turn_on = true;
		}
		GameService.is_advice_mode = !turn_on;
	}

	/// <summary>
	/// Shows the score and menu again, and after the dialog button starts the guide with is_first
	/// true, which skips the clear fanfare.
	/// </summary>
	public void ojtStart(){		
		
		this.common.ui.currentScoreText.gameObject.SetActive(true);			// 現在スコアテキストオン
		this.common.ui.menuButtonObj.SetActive(true);
		DialogManager.Param param = DialogManager.createParam ();
		param.title = StringManager.Instance.get ("DIALOG_OJT_START_TITLE01");
		param.message = StringManager.Instance.get ("DIALOG_OJT_START_MESSAGE01");
		param.buttonNames = new string[] {
			DialogManager.OK
		};
		param.callback = delegate (string s)
		{
			this.deleteMessages();
			StartCoroutine(this._showNextAchivement(true));
		};
		GameObject.FindObjectOfType<DialogManager>().add(param);		
	}

	/// <summary>
	/// All achievement handlers act only when this is true, so nothing is recorded during the demo.
	/// </summary>
	public bool isOJT()
	{		
		return this.is_demo == false && GameService.is_advice_mode == true;
	}

	/// <summary>
	/// The flag is saved first, so the updateAdviceMode call in the dialog callback turns advice
	/// mode off.
	/// </summary>
	public void completeAllAchivement()
	{
		// 全実績達成のフラグを立てる
		SaveWrapper.setBool (KeyDefine.TUTORIAL_IS_COMPLETE_ALL_ACHIVEMENTS, true);

		this._endAdvice ();
	}

	private void _endAdvice(){

		this.deleteMessages ();
		DialogManager.Param param = DialogManager.createParam();
		param.title = StringManager.Instance.get("ADVICE_CLEAR_ALL_ACHIVEMENT01");
		param.message = StringManager.Instance.get("ADVICE_CLEAR_ALL_ACHIVEMENT02") + "\n\n" + StringManager.Instance.get("ADVICE_CLEAR_ALL_ACHIVEMENT03");
		param.buttonNames = new string[] {
			DialogManager.OK
		};
		// Only the OK button applies the effects: sound, switching to the RECORD UI, refreshing
		// advice mode and unlocking the rare panel.
		param.callback = delegate (string s)
		{
			switch (s)
			{
			case DialogManager.OK:
				// OK音
				common.sound.play ("clapping-hands1");
				this.common.ui.underUISwitch(Sick.UIManager.UNDER_UI.RECORD);

				// アドバイスモードの状態を更新
				this.updateAdviceMode ();

				// レア回収パネルを解放
				this.common.unlock.exec(Sick.UnlockManager.TYPE.RARE_PANEL, 1);
				break;
			}
		};
		GameObject.FindObjectOfType<DialogManager>().add(param);              
	}


	/// <summary>
	/// Only the first completion of each id does anything. Completing an id other than the one on
	/// screen just saves it, and the search later skips it. For example, while 2 is shown,
	/// completing 5 saves flag 5 quietly; completing 2 then leads the search to 3.
	/// </summary>
	public void completeAchivement(int i)
	{ 
		// デモが終わった後の実績判定
		if (!SaveWrapper.getBool (KeyDefine.TUTORIAL_IS_COMPLETE_ACHIVEMENT_ID_ + i.ToString()))
		{
			// 達成フラグを必ず立てる。
			SaveWrapper.setBool (KeyDefine.TUTORIAL_IS_COMPLETE_ACHIVEMENT_ID_ + i.ToString(), true);

			// 判定を行う実績と現在のIDが同じだったら、次の実績のガイドを出す
			if (this.display_problem_index == i) {
				StartCoroutine(this._showNextAchivement());
			}
		}
	}

	/// <summary>
	/// Passes the text to the ticker unchanged.
	/// </summary>
	public void showInstantAdvice(string advice)
	{
		this.common.ticker.add (advice);
	}

	/// <summary>
	/// Unless is_first is set, it clears the texts, waits 1 s and shows the clear message for 1.2
	/// s. Then after 0.6 s it searches ids 1 to 8 for the first unset flag, shows it and records it
	/// as displayed.
	/// </summary>
	private IEnumerator _showNextAchivement(bool is_first = false)
	{
		if (!is_first) 
		{
			// okを押した後なので1.0秒待つ
			deleteMessages ();
			
			yield return new WaitForSeconds(1.0f);
			this.common.sound.play ("Item2B");
			yield return StartCoroutine (_displayMessage ("ADVICE_CLEAR_ACHIVEMENT01", MESSAGE_INTERVAL, MESSAGE_TYPE.UNDER_BIG));
			deleteMessages ();
		}

		/* デモが終わった後の実績判定 */

		yield return new WaitForSeconds(0.6f);
		
		bool is_complete_achivement = false;
		for (int i = 1; i <= MAX_ACHIVE_NUM; i++) {
			is_complete_achivement = SaveWrapper.getBool (KeyDefine.TUTORIAL_IS_COMPLETE_ACHIVEMENT_ID_ + i.ToString ());
			if (!is_complete_achivement) {
				StartCoroutine (_showAchivementMessage (i));
				this.display_problem_index = i;
				yield break;
			}
		}

		// アドバイスモードを終了する
		if (is_complete_achivement)
		{
			this.completeAllAchivement ();
			yield break;
		}
	}



	// 次の実績説明
	private IEnumerator _showAchivementMessage(int i)
	{
		// Types the big and small guide texts over 0.5 s, using keys built by appending the id.
		common.sound.play("Item1A");
		this.underTutorialTextBig.transform.GetComponent<UnityEngine.UI.Text>().DOText( StringManager.Instance.get ("ADVICE_BIG_ACHIVEMENT" + i.ToString()),0.5f );
		this.underTutorialTextSmall.transform.GetComponent<UnityEngine.UI.Text>().DOText( StringManager.Instance.get ("ADVICE_SMALL_ACHIVEMENT" + i.ToString()),0.5f );
		yield break;
	}



	/// <summary>
	/// Clears the first-demo flag, the all-achievements flag and flags 1 through MAX_ACHIVE_NUM.
	/// </summary>
	private void _resetTutorialPrefs()
	{
		SaveWrapper.setBool (KeyDefine.TUTORIAL_IS_COMPLETE_ON_FIRST_DEMO, false);
		SaveWrapper.setBool (KeyDefine.TUTORIAL_IS_COMPLETE_ALL_ACHIVEMENTS, false);
		for (int i = 1; i <= MAX_ACHIVE_NUM; i++) 
		{
			SaveWrapper.setBool (KeyDefine.TUTORIAL_IS_COMPLETE_ACHIVEMENT_ID_ + i.ToString(), false);
		}
	}


	/**
	 * @brief onMergeSuccess通知を受け取った時の動作
	 */
	private void onMergeSuccess()
	{
		// 1回目の緑のブロックを貼りつけた時のフラグ処理
		if(tutorialProgress == 2)
		{
			// These checks run in order with no else, so a value set by one is tested by the ones
			// after it; no target (3, 12, 16, 21, 25) is a later source, so each notification
			// moves progress at most one step.
			tutorialProgress = 3;
		}

		// 2回目の合体時のフラグ処理
		if(tutorialProgress == 11)
		{
			tutorialProgress = 12;
		}

		// 3回目の合体時のフラグ処理
		if(tutorialProgress == 15)
		{
			tutorialProgress = 16;
		}

		// 4回目の合体時のフラグ処理
		if(tutorialProgress == 20)
		{
			tutorialProgress = 21;
		}
		if(tutorialProgress == 22)
		{
			tutorialProgress = 25;
		}

	}

	/**
	 * @brief onMergeFailure通知を受け取った時の動作
	 */
	private void onMergeFailure()
	{
		// 赤いブロックが出た時のフラグ処理
		if(tutorialProgress == 10)
		{
			// A failed merge matters only at step 10, in the second stage.
			tutorialProgress = 11;
		}
	}

	/**
	 * @brief 青色ブロックへの成長を行ったときの実績判定
	 */
	private void onMakeBlue(NotificationCenter.Notification note)
	{
		// Each handler reads "level" from the notification data as a string and converts it to an
		// int; other levels are ignored. Across the four handlers the levels map to ids 1 through
		// 8 once each: here 3, 4 and 5 give 2, 4 and 5.
		if (this.isOJT ()) {
			var level = note.data ["level"];
			int n = GameUtil.Instance.convertStrToInt((string)level);
			switch (n) {
			case 3:					// 「青」3個分で成長  
				this.completeAchivement (2);
				break;
			case 4:					// 「青」4個分で成長
				this.completeAchivement (4);
				break;
			case 5:					// 「青」5個分で成長
				this.completeAchivement (5);
				break;
			}
		}
	}

	/**
	 * @brief 黄色ブロックへの成長を行ったときの実績判定
	 */
	private void onMakeYellow(NotificationCenter.Notification note)
	{
		// Levels 2 and 4 give ids 1 and 7.
		if (this.isOJT ()) {
			var level = note.data ["level"];
			int n = GameUtil.Instance.convertStrToInt((string)level);
			switch (n) {
			case 2:					// 「青」2個分で成長  
				this.completeAchivement (1);
				break;
			case 4:					// 「青」4個分で成長
				this.completeAchivement (7);
				break;
			}
		}
	}

	/** @brief 黄色ブロックでスコア取得したときの実績判定 */
	private void onGetYellow(NotificationCenter.Notification note)
	{
		// Levels 3 and 4 give ids 3 and 8.
		if (this.isOJT ()) {
			var level = note.data ["level"];
			int n = GameUtil.Instance.convertStrToInt((string)level);
			switch (n) {
			case 3:					// 「黄」2個分で得点獲得 
				this.completeAchivement (3);
				break;
			case 4:					// 「黄」4個分で得点獲得 
				this.completeAchivement (8);
				break;
			}
		}
	}

	/** @brief 赤色ブロックを倒した時の実績判定 */
	private void onDefeatRed(NotificationCenter.Notification note)
	{
		// Only level 5 counts, giving id 6.
		if (this.isOJT ()) {
			var level = note.data ["level"];
			int n = GameUtil.Instance.convertStrToInt((string)level);
			switch (n) {
			case 5:					// 「赤」を倒す 
				this.completeAchivement (6);
				break;
			}
		}
	}
	
}
