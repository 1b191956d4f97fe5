/*
 * Drives the game's on-screen interface by finding its canvases, texts, icons, toggles and buttons
 * by hierarchy path in Awake and then reacting to button names sent to onButtonClick, to score,
 * turn and stone notifications, and to the end-of-game flow. Menu and item panels open and close
 * by tweening their anchored positions on and off screen. GameService's static is_avalable flag
 * and state gate most buttons. Confirmations are DialogManager.Param objects whose callbacks
 * compare the pressed button's text to choose the next step, so the thunder, game-over, share and
 * review flows chain into one another through these callbacks.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using Tack;
using ObroLin;

namespace Sick{
	/// <summary>
	/// Needs a scene with objects named CommonClasses and BlockClasses and the Canvases hierarchy,
	/// because Awake dereferences the result of each GameObject.Find and FindChild and throws if a
	/// path is absent.
	/// </summary>
	public class UIManager : MonoBehaviour {
		Transform				uiCanvas;
		Transform				menuListCanvas;
		RectTransform			menuListCanvasView;
		Transform				itemListCanvas;
		/// <summary>
		/// Public because the purchase case reaches the item panel through common.ui to slide it
		/// into view.
		/// </summary>
		public RectTransform	itemListCanvasView;
		RectTransform			recordsRectTransform;
		public Text			 	currentScoreText;
        Text					totalScoreText;
		Transform				stone;
		Text					stoneText;
		Image					maxLevelRedIcon;
		Image					maxLevelBlueIcon;
		Image					maxLevelYellowIcon;
		Text					highScoreText;
		Text					maxLevelRedText;
		Text					maxLevelBlueText;
		Text					maxLevelYellowText;
		Text					maxLevelDefeatText;
		Text					maxLevelGetText;
		Text					maxTurnText;
		Text					shareCreditText;
		Toggle					bgmToggle;
		Toggle					soundToggle;
        CommonClasses           common;
        BlockClasses            bc;
	    public GameObject       menuButtonObj;
		public GameObject       shareButtonObj;
		GameObject				menuButtonIconObj;
		GameObject				shareButtonIconObj;
		GameObject				retryButtonObj;
		GameObject				retryButtonIconObj;
		/// <summary>
		/// True while the item panel is on screen, and windowCloser reads it to choose which panel
		/// the back action closes. The item_open and purchase cases set it, and only _itemClose
		/// clears it.
		/// </summary>
		bool					is_item_open;

		void Awake () {
			// The three notification names match the handler methods onScoreChange, onTurnChange
			// and onStoneChange defined further down.
			NotificationCenter.DefaultCenter.AddObserver(this, "onScoreChange");
			NotificationCenter.DefaultCenter.AddObserver(this, "onTurnChange");
			NotificationCenter.DefaultCenter.AddObserver(this, "onStoneChange");
			common					= GameObject.Find("CommonClasses").transform.GetComponent<CommonClasses>();
            bc                      = GameObject.Find("BlockClasses").transform.GetComponent<BlockClasses>();
            uiCanvas				= GameObject.Find("Canvases/UICanvas").gameObject.transform;
			recordsRectTransform	= uiCanvas.FindChild("Records").transform.GetComponent<RectTransform>();
			currentScoreText 	    = uiCanvas.FindChild("Scores/CurrentScore").gameObject.transform.GetComponent<Text>();
            totalScoreText 	        = uiCanvas.FindChild("Scores/TotalScore").gameObject.transform.GetComponent<Text>();
			stone					= uiCanvas.FindChild("Scores/Stone").gameObject.transform;
			stoneText				= stone.FindChild("Text").gameObject.transform.GetComponent<Text>();
			Transform recordChild	= uiCanvas.FindChild ("Records").gameObject.transform;
			maxLevelRedIcon			= recordChild.FindChild ("Red/Icon").gameObject.transform.GetComponent<Image> ();
			maxLevelBlueIcon		= recordChild.FindChild ("Blue/Icon").gameObject.transform.GetComponent<Image> ();
			maxLevelYellowIcon		= recordChild.FindChild ("Yellow/Icon").gameObject.transform.GetComponent<Image> ();
			highScoreText			= recordChild.FindChild ("HighScore/Text").gameObject.transform.GetComponent<Text> ();
			maxLevelRedText 	    = recordChild.FindChild ("Red/Text").gameObject.transform.GetComponent<Text>();
			maxLevelBlueText 	    = recordChild.FindChild ("Blue/Text").gameObject.transform.GetComponent<Text>();
			maxLevelYellowText 	    = recordChild.FindChild ("Yellow/Text").gameObject.transform.GetComponent<Text>();
			maxLevelDefeatText 	    = recordChild.FindChild ("Defeat/Text").gameObject.transform.GetComponent<Text>();
			maxLevelGetText 	    = recordChild.FindChild ("Get/Text").gameObject.transform.GetComponent<Text>();
			maxTurnText 	        = recordChild.FindChild ("Turn/Text").gameObject.transform.GetComponent<Text>();
            menuButtonObj           = uiCanvas.FindChild ("Buttons/MenuButton").gameObject;
            menuButtonIconObj		= uiCanvas.FindChild("Buttons/MenuButton/Icon").gameObject;
            shareButtonObj		    = uiCanvas.FindChild("Buttons/ShareButton").gameObject;
            shareButtonIconObj      = uiCanvas.FindChild("Buttons/ShareButton/Icon").gameObject;
            menuListCanvas          = GameObject.Find("Canvases/MenuListCanvas").gameObject.transform;
			menuListCanvasView      = menuListCanvas.FindChild("View/").transform.GetComponent<RectTransform> ();
			itemListCanvas          = GameObject.Find("Canvases/ItemListCanvas").gameObject.transform;
			itemListCanvasView      = itemListCanvas.FindChild("View/").transform.GetComponent<RectTransform> ();
			retryButtonObj          = menuListCanvas.FindChild("View/ConfigView/RetryButton").gameObject;
			retryButtonIconObj      = menuListCanvas.FindChild("View/ConfigView/RetryButton/Icon").gameObject;
			bgmToggle               = menuListCanvas.FindChild("View/ConfigView/BgmSwitch/Toggle").transform.GetComponent<Toggle>();
			soundToggle             = menuListCanvas.FindChild("View/ConfigView/SoundSwitch/Toggle").transform.GetComponent<Toggle>();
			shareCreditText			= GameObject.Find ("Canvases/DialogCanvas/ShareCredit").gameObject.transform.GetComponent<Text> ();
		}
    	
		/// <summary>
		/// Single entry point for UI buttons, dispatched on a string name. A name with no matching
		/// case does nothing. Some cases re-enter this method: purchase runs menu_open, and
		/// item_close in purchase mode runs menu_close.
		/// </summary>
		public void onButtonClick(string button_name){
			switch (button_name){
				case "menu_open":
					// Opening the menu slides its view to (0,0) over 0.3 s, tells the game it is
					// in the menu, turns the icon 90 degrees, lowers music to 0.5 and refreshes
					// the ranking.
					if (_isButtonPushable()){
						menuListCanvasView.DOAnchorPos(new Vector3(0,0,0), 0.3f);
						common.game.gameMenu();
						common.sound.button(button_name);
						menuButtonIconObj.transform.DORotate(new Vector3(0, 0, 90), 0.2f);
						common.music.changeVolume(0.5f);
						common.score.updateRanking();
					}
					break;
				case "menu_close":
					// Unlike menu_open, closing has no availability check, so the menu can always
					// be dismissed.
					common.game.gameMenuEnd();
					_menuClose();
                    break;
				case "item_open":
					is_item_open	 = true;
					common.sound.button ("menu_open");
					// A zero duration makes the item panel jump into place instead of sliding.
					itemListCanvasView.DOAnchorPos(new Vector3(0,0,0), 0f);
                    break;
				case "item_close":
					// In purchase mode the shop was reached from the thunder dialog's buy button.
					// Closing it therefore also closes the menu, re-enables input and shows the
					// thunder dialog again.
					if(GameService.is_purchase_mode){
						GameService.is_purchase_mode	= false;
						GameService.is_avalable			= true;
						_itemClose();
						onButtonClick ("menu_close");
						thunderDialog ();
					}else{
						common.sound.play ("clear01");
						_itemClose();
					}
                    break;
				case "share":
					if (_isButtonPushable()){
						common.sound.button(button_name);
						_share();
					}
                    break;
				case "restore":
					common.purchase.restorePurchases();
                    break;
				case "retry":
					// This checks only is_avalable and not _isButtonPushable, so retry still works
					// while the game state is MENU, which is where its button sits.
					if (! GameService.is_avalable){
						common.sound.cantMove();
                        return;
					}
					// Clearing the flag before the half-second spin blocks a second tap from
					// starting another retry.
					GameService.is_avalable = false;
					common.sound.button(button_name);
					// A -360 degree target with FastBeyond360 makes the icon spin one full turn.
					// Shortest-path rotation would see no change and would not move the icon.
					// _retry runs only when the tween completes.
					retryButtonIconObj.transform.DORotate(new Vector3(0, 0, (-360)), 0.5f, RotateMode.FastBeyond360).SetEase(Ease.OutBack).OnComplete(() => {
						_retry();
					});
					break;
				case "tutorial":
                    _menuClose();
					_tutorial();
					break;
				case "purchase":
					if (_isButtonPushable()){
						// Purchase mode is what makes the later item_close take the path that
						// returns to the thunder dialog.
						GameService.is_purchase_mode = true;
						common.row.createRowsFromMaster("purchase");
						onButtonClick("menu_open");
						// This repeats the item_open move and marks the shop open, so the back key
						// closes this shop view and brings the stuck dialog back.
						is_item_open = true;
						common.ui.itemListCanvasView.DOAnchorPos(new Vector3(0,0,0), 0f).SetEase(Ease.InOutExpo);
					}
					break;
				case "iap":
					_iap();
					break;
				case "review":
					_reviewFromMenu();
					break;
				case "interruption":
					// The menu is closed first so the quit confirmation is not hidden behind it.
					_menuClose();
					appQuit ();
					break;
                case "mail":
                    MailService.Instance.claim(StringManager.Instance.get("WORD_CLAIM"));
                    break;
			}
		}

		/// <summary>
		/// Review prompt reached from the menu. The callback compares the pressed text with
		/// localized names captured in locals. cancel_index 2 points at the third button, CANCEL.
		/// Choosing review opens the store page and, one second later, saves REVIEW_DONE, which
		/// hides the asking button in _gameOver, and then shows a thank-you dialog.
		/// </summary>
		void _reviewFromMenu(){
			string review_button_name	= StringManager.Instance.get("WORD_REVIEW");
			string mail_button_name		= StringManager.Instance.get("WORD_CLAIM");
			DialogManager.Param param	= DialogManager.createParam ();
			param.title					= "Version : " + Define.BUNDLE_VERSION;
			param.message				= StringManager.Instance.get("MESSAGE_REVIEW_ASK");
			param.cancel_index			= 2;
			param.buttonNames			= new string[]{review_button_name, mail_button_name, DialogManager.CANCEL};
			param.callback				+= (string s) => {
				if (s == review_button_name){
					Application.OpenURL (Define.REVIEW_URL);
					GameUtil.Instance.wait (1f, () => {
						SaveWrapper.setBool (KeyDefine.REVIEW_DONE, true);
						DialogManager.Param param2	= DialogManager.createParam ();
						param2.message				= StringManager.Instance.get("MESSAGE_REVIEW_FINISH");
	        			param2.cancel_index			= DialogManager.CANCEL_INDEX;
		        		param2.buttonNames			= new string[]{DialogManager.OK};
						GameObject.FindObjectOfType<DialogManager>().add(param2);
					});
				}else if (s == mail_button_name){
					MailService.Instance.claim(StringManager.Instance.get("WORD_CLAIM"));
				}
			};
			GameObject.FindObjectOfType<DialogManager>().add(param);
		}

		/// <summary>
		/// Returns false and plays the cant-move sound when input is disabled or the game is in the
		/// MENU state. Because of this, menu_open, share and purchase do nothing while the menu is
		/// showing.
		/// </summary>
		bool _isButtonPushable(){
			if (! GameService.is_avalable){
				common.sound.cantMove ();
				return	false;
			}
			if (GameService.state == GameService.STATE.MENU) {
				common.sound.cantMove ();
				return	false;
			}
			return	true;
		}

		/// <summary>
		/// Same review prompt as the menu version, but used from the game-over dialog. Every
		/// branch, including cancel, ends in _gameOver, so the player lands back on the result
		/// dialog. After a review that happens one second later, once REVIEW_DONE is saved.
		/// </summary>
		void _review(int add_point = 10){
			string review_button_name	= StringManager.Instance.get("WORD_REVIEW");
			string mail_button_name		= StringManager.Instance.get("WORD_CLAIM");
			DialogManager.Param param	= DialogManager.createParam ();
			param.title					= "Version : " + Define.BUNDLE_VERSION;
			param.message				= StringManager.Instance.get("MESSAGE_REVIEW_ASK");
			param.cancel_index			= 2;
			param.buttonNames			= new string[]{review_button_name, mail_button_name, DialogManager.CANCEL};
			param.callback				+= (string s) => {
				if (s == review_button_name){
					Application.OpenURL (Define.REVIEW_URL);
					GameUtil.Instance.wait (1f, () => {
						SaveWrapper.setBool (KeyDefine.REVIEW_DONE, true);
						_gameOver();
					});
				}else if (s == mail_button_name){
					MailService.Instance.claim(StringManager.Instance.get("WORD_CLAIM"));
					_gameOver();
				}else{
					_gameOver();
				}
			};
			GameObject.FindObjectOfType<DialogManager>().add(param);
		}

		/// <summary>
		/// Back-key handler. The item panel takes priority over the menu, and
		/// GameService.is_escape_clickable is set back to true half a second later through
		/// escapeButtonWait.
		/// </summary>
		public void windowCloser(){
			if (is_item_open){
				onButtonClick ("item_close");
			}else{
				onButtonClick ("menu_close");
			}
			StartCoroutine (escapeButtonWait());
		}

		IEnumerator escapeButtonWait(){
			yield return	new WaitForSeconds(0.5f);
			GameService.is_escape_clickable	= true;
		}

   		/// <summary>
   		/// Slides the menu to y = -1300, off screen, turns the icon back to 0 degrees with an
   		/// OutBack overshoot and restores full music volume. The game state is not changed here.
   		/// menu_close calls gameMenuEnd itself, and the retry, tutorial and interruption flows
   		/// leave the state to their dialogs.
   		/// </summary>
   		void _menuClose(){
			common.sound.button ("menu_close");
            menuListCanvasView.DOAnchorPos(new Vector3(0, -1300, 0), 0.3f);
			menuButtonIconObj.transform.DORotate(new Vector3(0, 0, 0), 0.5f).SetEase(Ease.OutBack);
			common.music.changeVolume(AudioManager.Instance.MAX_VOLUME);
		}

		void _itemClose(){
			is_item_open	= false;
			// x = 2000 parks the panel off screen to the right, instantly.
			itemListCanvasView.DOAnchorPos(new Vector3(2000,0,0), 0f);
		}

		/// <summary>
		/// Asks whether to stop play. OK ends the game through common.game.gameOver. Any other
		/// answer returns the state to PLAYING.
		/// </summary>
		void _retry(){
			_menuClose();
			DialogManager.Param param	= DialogManager.createParam ();
			param.title					= StringManager.Instance.get("DIALOG_PLAY_STOP_TITLE");
			param.message				= StringManager.Instance.get("DIALOG_PLAY_STOP_MESSAGE");
			param.cancel_index			= DialogManager.CANCEL_INDEX;
			param.buttonNames			= new string[]{DialogManager.OK, DialogManager.CANCEL};
			param.callback				+= (string s) => {
				switch (s){
					case "OK":
						common.game.gameOver();
						break;
					default:
						common.game.changeState (GameService.STATE.PLAYING);
						break;
				}
			};
			GameObject.FindObjectOfType<DialogManager>().add(param);
		}

		/// <summary>
		/// Adds each product's localized title to the ticker, then starts buying the first product
		/// in the list.
		/// </summary>
		void _iap(){
			List<UnityEngine.Purchasing.Product> purchase_list	= common.purchase.getList ();
			foreach (UnityEngine.Purchasing.Product p in purchase_list) {
				common.ticker.add(p.metadata.localizedTitle);
			}
			common.purchase.purchase (purchase_list[0]);
		}

        /// <summary>
        /// Debug-only button dispatcher, separate from onButtonClick.
        /// </summary>
        public void onButtonClickForDebug (string button_name){
            DialogManager.Param  param;
            switch (button_name){
                case "adshow":
                    param                       = DialogManager.createParam();
                    param.title                 = "debug";
                    param.cancel_index          = DialogManager.CANCEL_INDEX;
                    param.buttonNames           = new string[]{"show", "hide"};
                    // The banner and interstitial flags are always written together, both true for
                    // show and both false for any other answer.
                    param.callback              += (string s) => {
                        switch (s) {
                            case "show":
                                SaveWrapper.setBool(KeyDefine.SHOW_BANNER_AD		, true);
                                SaveWrapper.setBool(KeyDefine.SHOW_INTERSTITIAL_AD	, true);
                                break;
                            default:
                                SaveWrapper.setBool(KeyDefine.SHOW_BANNER_AD		, false);
                                SaveWrapper.setBool(KeyDefine.SHOW_INTERSTITIAL_AD	, false);
                                break;
                        }
                    };
                    GameObject.FindObjectOfType<DialogManager>().add(param);
                    break;
                case "adtype":
                    param                       = DialogManager.createParam();
                    param.title                 = "debug";
                    param.cancel_index          = DialogManager.CANCEL_INDEX;
                    param.buttonNames           = new string[]{"nend", "adg"};
                    // Stores the first button's name for both ad types when it is chosen. Any
                    // other answer stores the second name.
                    param.callback              += (string s) => {
                        switch (s) {
                            case "nend":
                                SaveWrapper.setString(KeyDefine.AD_BANNER_TYPE, "nend");
                                SaveWrapper.setString(KeyDefine.AD_INTERSTITIAL_TYPE, "nend");
                                break;
                            default:
                                SaveWrapper.setString(KeyDefine.AD_BANNER_TYPE, "adg");
                                SaveWrapper.setString(KeyDefine.AD_INTERSTITIAL_TYPE, "adg");
                                break;
                        }
                    };
                    GameObject.FindObjectOfType<DialogManager>().add(param);
                    break;
                case "thunder":
                    _menuClose();
                    // Closes the menu and calls the game's cant-move routine directly, without
                    // needing a real stuck board.
                    common.game.cantMove();
                    break;
                case "debug":
                    break;
            }

        }

		/// <summary>
		/// Reuses the play-stop title and message. OK starts the tutorial coroutine on this
		/// MonoBehaviour, and any other answer resumes play.
		/// </summary>
		void _tutorial(){
			DialogManager.Param param	= DialogManager.createParam ();
			param.title					= StringManager.Instance.get("DIALOG_PLAY_STOP_TITLE");
			param.message				= StringManager.Instance.get("DIALOG_PLAY_STOP_MESSAGE");
			param.cancel_index			= DialogManager.CANCEL_INDEX;
			param.buttonNames			= new string[]{DialogManager.OK, DialogManager.CANCEL};
			param.callback				+= (string s) => {
				switch (s){
					case "OK":
						StartCoroutine (common.game.tutorial());
						break;
					default:
						common.game.changeState (GameService.STATE.PLAYING);
						break;
				}
			};
			GameObject.FindObjectOfType<DialogManager>().add(param);
		}

		public void appQuit(){
			// Input is disabled before the dialog appears, so taps behind it are ignored until an
			// answer is chosen.
			GameService.is_avalable			= false;
			DialogManager.Param param		= DialogManager.createParam();
			param.title						= StringManager.Instance.get("DIALOG_PLAY_INTERRUPTION_TITLE");
			param.message					= StringManager.Instance.get("DIALOG_PLAY_INTERRUPTION_MESSAGE");
			param.cancel_index				= DialogManager.CANCEL_INDEX;
			param.buttonNames				= new string[]{DialogManager.OK, DialogManager.CANCEL};
			param.callback					+= (string s) => {
				switch (s){
					case "OK":
						common.game.quit();
						break;
					// CANCEL shares the default branch, so any answer except OK restores escape
					// handling and input and resumes PLAYING.
					case "CANCEL":
					default:
						GameService.is_escape_clickable	= true;
						GameService.is_avalable			= true;
						common.game.changeState(GameService.STATE.PLAYING);
						break;
				}
			};
			GameObject.FindObjectOfType<DialogManager>().add(param);
		}

		/// <summary>
		/// AD is accepted but changes nothing. RECORD and TUTORIAL are mirror images that show or
		/// hide the record panel, the menu and share buttons and the stone counter.
		/// </summary>
		public enum UNDER_UI{AD, RECORD, TUTORIAL};
		public void underUISwitch(UIManager.UNDER_UI type){
			switch (type){
				case UIManager.UNDER_UI.AD:
					break;
				case UIManager.UNDER_UI.RECORD:
					showRecordUI(true);
					menuButtonObj.SetActive (true);
					shareButtonObj.SetActive (true);
					stone.gameObject.SetActive (true);
					break;
				case UIManager.UNDER_UI.TUTORIAL:
					showRecordUI (false);
					menuButtonObj.SetActive (false);
					shareButtonObj.SetActive (false);
					stone.gameObject.SetActive (false);
					break;
			}
		}

		/// <summary>
		/// Shown position is y = -485, reached over 1 s. Hidden is y = -1455, 970 units lower,
		/// reached over 0.5 s.
		/// </summary>
		void showRecordUI(bool is_show){
			Vector2	to;
			if (is_show){
				to			= new Vector2 (0f, -485f);
				recordsRectTransform.DOAnchorPos(to, 1f);
			}else{
				to			= new Vector2 (0f, -1455f);
				recordsRectTransform.DOAnchorPos(to, 0.5f);
			}
		}


		/// <summary>
		/// Waits 0.3 s after the dialog button before sharing, then runs the game-over variant of
		/// _share.
		/// </summary>
		IEnumerator _shareFromDialog(){
			yield return new WaitForSeconds (0.3f);
			_share(true);
		}

		/// <summary>
		/// The credit text is filled in only for the screenshot and cleared in the capture
		/// callback. Input stays disabled and thingking_time is reset during the capture. The 0.2 s
		/// wait matches the button shake's 0.2 s duration. From the game-over dialog, the flow
		/// returns to _gameOver instead of re-enabling input.
		/// </summary>
		void _share(bool is_gameover = false){
			shareCreditText.text		= StringManager.Instance.get("SHARE_CREDIT");
			GameService.is_avalable		= false;
			shareButtonObj.transform.DOShakeScale(0.2f, 1, 10, 90);
			GameService.thingking_time	= 0;
			GameUtil.Instance.wait (0.2f, ()=>{
				ScreenShot.Instance.Take(imagePath =>{
					shareCreditText.text= string.Empty;
					string message		= _getShareText ();
			        SocialConnector.Share(message, string.Empty, imagePath);
					if (is_gameover){
						_gameOver ();
					}else{
						GameService.is_avalable	= true;
					}
				});
			});
		}

		/// <summary>
		/// Fills SHARE_MESSAGE01 with score, URL and hashtag in that order, each piece carrying its
		/// own line breaks. For example, a score of 1200 becomes "1200 (" plus its rank name plus
		/// ")".
		/// </summary>
		string _getShareText(){
			string hashtag	= "\n" + StringManager.Instance.get ("HASHTAG");
			string score	= common.score.current_score.ToString() + " (" + common.score.getScoreRank(common.score.current_score) + ")";
			string url		= "\nDL:" + Define.SHARE_URL_TEXT + "\n";
			return   StringManager.Instance.get ("SHARE_MESSAGE01", new string[]{score, url, hashtag});
		}

		/// <summary>
		/// is_pushed is true only for a real tap, so setSoundConfig can apply saved settings
		/// without playing a click. Turning music on sets volume 0.5, the level menu_open uses,
		/// because the toggle lives in the open menu.
		/// </summary>
		public void onBgmToggleClick(bool is_pushed = false){
			if (bgmToggle.isOn){
				SaveWrapper.setBool(KeyDefine.BGM_ON, true);
				common.music.play();
				common.music.changeVolume(0.5f);
				if (is_pushed){
					common.sound.button ("bgm_on");
				}
			}else{
				SaveWrapper.setBool(KeyDefine.BGM_ON, false);
				common.music.stop();
			}
		}

		/// <summary>
		/// The sound toggle only saves SOUND_ON. Playing the confirmation click is the only audible
		/// effect here.
		/// </summary>
		public void onSoundToggleClick(bool is_pushed = false){
			if (soundToggle.isOn){
				SaveWrapper.setBool(KeyDefine.SOUND_ON, true);
				if (is_pushed){
					common.sound.button ("sound_on");
				}
			}else{
				SaveWrapper.setBool(KeyDefine.SOUND_ON, false);
			}
		}

		/// <summary>
		/// Restores each saved flag onto its toggle and then runs the matching handler with
		/// is_pushed false, so music starts or stops silently to match the save.
		/// </summary>
		public void setSoundConfig(){
			bgmToggle.isOn		= SaveWrapper.getBool(KeyDefine.BGM_ON);
			onBgmToggleClick();
			soundToggle.isOn	= SaveWrapper.getBool(KeyDefine.SOUND_ON);
			onSoundToggleClick();
		}

		/// <summary>
		/// Refreshes all five record entries from the leveler's current maximum levels.
		/// </summary>
		public void updateMaxLevelUI(){
			changeMaxLevelText (BlockLeveler.LevelType.RED_APPEAR	, bc.leveler.currentMaxLevel[BlockLeveler.LevelType.RED_APPEAR]);
			changeMaxLevelText (BlockLeveler.LevelType.BLUE_CREATE	, bc.leveler.currentMaxLevel[BlockLeveler.LevelType.BLUE_CREATE]);
			changeMaxLevelText (BlockLeveler.LevelType.YELLOW_CREATE, bc.leveler.currentMaxLevel[BlockLeveler.LevelType.YELLOW_CREATE]);
			changeMaxLevelText (BlockLeveler.LevelType.DEFEAT		, bc.leveler.currentMaxLevel[BlockLeveler.LevelType.DEFEAT]);
			changeMaxLevelText (BlockLeveler.LevelType.GET			, bc.leveler.currentMaxLevel[BlockLeveler.LevelType.GET]);
		}

		/// <summary>
		/// The icon name is looked up for every type, but only the red, blue and yellow entries
		/// have an icon image. DEFEAT and GET update text alone. Resources.Load returns null when
		/// no sprite exists at GAMEICONS_PATH plus the name.
		/// </summary>
		public void changeMaxLevelText(BlockLeveler.LevelType type, int level){
			string		icon_name	= bc.designer.getIconName(level, BlockManager.convertBlockTypeFromLevelType(type));
			switch (type){
				case BlockLeveler.LevelType.RED_APPEAR:
					maxLevelRedText.text			= level.ToString ();
					maxLevelRedIcon.sprite			= Resources.Load<Sprite>( Define.GAMEICONS_PATH + icon_name );
					break;
				case BlockLeveler.LevelType.BLUE_CREATE:
					maxLevelBlueText.text			= level.ToString ();
					maxLevelBlueIcon.sprite			= Resources.Load<Sprite>( Define.GAMEICONS_PATH + icon_name );
					break;
				case BlockLeveler.LevelType.YELLOW_CREATE:
					maxLevelYellowText.text			= level.ToString ();
					maxLevelYellowIcon.sprite		= Resources.Load<Sprite>( Define.GAMEICONS_PATH + icon_name );
					break;
				case BlockLeveler.LevelType.DEFEAT:
					maxLevelDefeatText.text			= level.ToString ();
					break;
				case BlockLeveler.LevelType.GET:
					maxLevelGetText.text			= level.ToString ();
					break;
			}
		}

		/// <summary>
		/// Hands the current, total and high scores to each text's ShowCountCycle component instead
		/// of writing the text directly.
		/// </summary>
		void onScoreChange(){
			currentScoreText.transform.GetComponent<ShowCountCycle>().GetNext(common.score.current_score);
			totalScoreText.transform.GetComponent<ShowCountCycle>().GetNext(common.score.total_current_score);
			highScoreText.transform.GetComponent<ShowCountCycle>().GetNext(common.score.high_score);
		}

		void onTurnChange(){
			maxTurnText.text			= GameService.current_turn.ToString();
		}

		void onStoneChange(){
			stoneText.transform.GetComponent<ShowCountCycle>().GetNext(common.stone.have_count);
		}

		/// <summary>
		/// Public wrapper so callers can yield on it and continue only after the camera colour has
		/// finished changing.
		/// </summary>
		public IEnumerator changeCameraColor (Color color, float time = 1f) {
			yield return StartCoroutine (_changeColor (color, time));
		}

		/// <summary>
		/// Linear blend of the camera background's RGB, adding deltaTime / duration of the total
		/// difference each frame. For example, black to white over 1 s at 60 fps adds about 0.0167
		/// per channel per frame. With a zero duration the loop never runs. The final assignment
		/// snaps to the exact target, including its alpha, absorbing rounding and the last frame's
		/// overshoot.
		/// </summary>
		IEnumerator _changeColor(Color toColor, float duration){
			Color fromColor = Camera.main.GetComponent<Camera>().backgroundColor;
			float startTime = Time.time;
			float endTime	= Time.time + duration;
			float	marginR	= toColor.r - fromColor.r;
			float	marginG	= toColor.g - fromColor.g;
			float	marginB	= toColor.b - fromColor.b;
			while (Time.time < endTime){
				fromColor.r	= fromColor.r + (Time.deltaTime / duration * marginR);
				fromColor.g	= fromColor.g + (Time.deltaTime / duration * marginG);
				fromColor.b	= fromColor.b + (Time.deltaTime / duration * marginB);
				Camera.main.GetComponent<Camera>().backgroundColor = fromColor;
				yield return 0;	
			}
			Camera.main.GetComponent<Camera>().backgroundColor = toColor;
		}

		public void thunderDialog(){
			// The stone cost comes from the saved thunder count through
			// bc.thunder.getNeedStoneCount.
			int			last_thunder_count	= SaveWrapper.getInt (KeyDefine.LAST_THUNDER_COUNT);
			int			need_stone_count	= bc.thunder.getNeedStoneCount (last_thunder_count);
			string		thunder				= StringManager.Instance.get ("WORD_THUNDER");
			string		stone				= StringManager.Instance.get ("WORD_STONE");
			string		use_button_name		= string.Empty;
			string		thunder_count		= bc.thunder.TARGET_MAX_NUM.ToString();
			string		message				= StringManager.Instance.get("USE_THUNDER_MESSAGE01", new string[]{thunder, thunder_count}) + "\n\n";
			string		buy_message			= StringManager.Instance.get("WORD_BUY", StringManager.Instance.get ("WORD_STONE"));
			string		video_button_name	= StringManager.Instance.get ("USE_THUNDER_VIDEO_BUTTON");
			int			cancel_index		= DialogManager.CANCEL_INDEX;

			// With enough stones the dialog shows the remaining count and the cost and offers the
			// exec button. Otherwise the first button becomes the buy text. For example, a cost of
			// 3 with 5 stones offers exec, and with 2 stones offers buy.
			if (common.stone.have_count >= need_stone_count){
				message			+= StringManager.Instance.get("USE_THUNDER_REMAIN", last_thunder_count.ToString());
				message			+= "\n";
				message			+= StringManager.Instance.get("USE_THUNDER_NEED_STONE", new string[]{stone, need_stone_count.ToString(), common.stone.have_count.ToString()});
				message			+= "\n";
				use_button_name	= StringManager.Instance.get("USE_THUNDER_EXEC_BUTTON");
			}else{
				message			+= StringManager.Instance.get("USE_THUNDER_MESSAGE01_NG", new string[]{thunder, stone, need_stone_count.ToString ()});
				use_button_name	= buy_message;
			}

			string[]	buttons;
			// The video button is offered only while the saved count is still USABLE_MAX_NUM, that is
			// before the first thunder of the game. The cancel index moves with it so Give up stays
			// the cancel choice.
			if (last_thunder_count == bc.thunder.USABLE_MAX_NUM){
				buttons			= new string[]{use_button_name, video_button_name, StringManager.Instance.get ("WORD_GIVEUP")};
				cancel_index	= 2;
			}else{
				buttons			= new string[]{use_button_name, StringManager.Instance.get ("WORD_GIVEUP")};
				cancel_index	= DialogManager.CANCEL_INDEX;
			}

			DialogManager.Param param	= DialogManager.createParam ();
			param						= DialogManager.createParam ();
			param.title					= StringManager.Instance.get ("WORD_CANT_MOVE");
			param.message				= message;
			param.cancel_index			= cancel_index;
			param.buttonNames			= buttons;
			// The first check matches whichever text the first button carries. The inner
			// comparison with buy_message then separates buying from using, because in the
			// short-of-stones case both strings are the same.
			param.callback				+= (string s) => {
				if (s == use_button_name){
					if (s == buy_message){
						// After 0.5 s, input and PLAYING are restored and the shop opens in
						// purchase mode. Closing that shop calls this dialog again, so the player
						// returns here after buying.
						GameUtil.Instance.wait (0.5f, ()=> {
							GameService.is_avalable = true;
							common.game.changeState (GameService.STATE.PLAYING);
							common.ui.onButtonClick("purchase");
						});
					}else{
						// 石消費
						common.stone.use(need_stone_count);
						// Stones are deducted before the thunder coroutine starts.
						StartCoroutine(bc.thunder.exec ());
					}
				}else if (s == video_button_name){
					// A finished video runs the thunder without spending stones. A failed or
					// skipped video reopens this same dialog.
					ADService.Instance.playMovie (res =>{
						if (res){
							StartCoroutine(bc.thunder.exec ());
						}else{
							thunderDialog ();
						}
					});
				}else if (s == StringManager.Instance.get ("WORD_GIVEUP")){
					common.game.gameOver();
				}
			};
			GameObject.FindObjectOfType<DialogManager>().add(param);
		}

		//ゲームオーバー
		public void gameOver(){
			// Plays a clap sound chosen from the final score, then shows the result dialog.
			common.sound.clap(common.score.current_score);
			_gameOver();
		}

		/// <summary>
		/// Result dialog titled with the score's rank name. It is also re-entered from the review
		/// and share flows.
		/// </summary>
		void _gameOver(){
			DialogManager.Param param	= DialogManager.createParam ();
			param						= DialogManager.createParam ();
			param.title					= common.score.getScoreRank(common.score.current_score);
			int gain_stone				= common.stone.getGameoverStone (common.score.current_score);
			bool is_got_stone			= SaveWrapper.getBool (KeyDefine.IS_GOT_GAMEOVER_STONE, false);
			// The stone bonus is granted once per game. IS_GOT_GAMEOVER_STONE is set here and
			// cleared only when Retry is chosen, so returning to this dialog from review or share
			// cannot pay out again.
			if (gain_stone > 0 && ! is_got_stone){
				common.stone.gain (gain_stone);
				param.message			= _getScoreMessages (gain_stone) + "\n\n";
				SaveWrapper.setBool (KeyDefine.IS_GOT_GAMEOVER_STONE, true);
			}
			param.message				+= _getAdviceMessages() + "\n";
			string[]	buttons;
			// The asking button appears only after at least 5 saved game-overs and while no review
			// has been done. It adds a middle button, so cancel_index 2 points at Retry.
			if (SaveWrapper.getInt (KeyDefine.GAMEOVER_COUNT, 0) >= 5 && ! SaveWrapper.getBool (KeyDefine.REVIEW_DONE)){
				param.cancel_index			= 2;
				buttons						= new string[]{StringManager.Instance.get("WORD_SHARE"), StringManager.Instance.get("WORD_ASKING"), StringManager.Instance.get("WORD_RETRY")};
			}else{
				param.cancel_index			= DialogManager.CANCEL_INDEX;
				buttons						= new string[]{StringManager.Instance.get("WORD_SHARE"), StringManager.Instance.get("WORD_RETRY")};
			}
			param.buttonNames			= buttons;
			param.callback				+= (string s) => {
				// Each branch compares the pressed text with the localized word. Share goes
				// through _shareFromDialog and comes back here, asking goes through _review and
				// comes back here, and only Retry leaves the dialog for good.
				if (s == StringManager.Instance.get("WORD_SHARE")){
					StartCoroutine (_shareFromDialog());
				}else if (s == StringManager.Instance.get("WORD_ASKING")){
					_review();
				}else if (s == StringManager.Instance.get("WORD_RETRY")){
					SaveWrapper.setBool (KeyDefine.IS_GOT_GAMEOVER_STONE, false);
					StartCoroutine(_gameOverEnd());
				}
			};
			GameObject.FindObjectOfType<DialogManager>().add(param);
		}

		/// <summary>
		/// Runs the reset with the indicator showing. It waits 0.5 s, drops each block 0.1 s apart,
		/// asks for notification permission, shows interstitials, creates a push notification
		/// manager and then restarts the game. With 20 blocks, the waits add up to 0.5 + 2 + 1 + 1
		/// + 2 = 6.5 s.
		/// </summary>
		IEnumerator _gameOverEnd(){
            common.indicator.start ();
            yield return new WaitForSeconds(0.5f);
			common.sound.play ("tinkle2");
			GameObject blockList = GameObject.Find("BlockList");
			foreach(Transform t in blockList.transform){
				yield return new WaitForSeconds(0.1f);
				t.GetComponent<Block>().fallout();
			}
			LocalNotification.Instance.showPermissionDialog ();
			yield return	new WaitForSeconds (1f);
			common.admob.ShowInterstital ();
			yield return	new WaitForSeconds (1f);
			// The second interstitial call, with argument 100, happens only when the language is
			// "ja".
			if (GameUtil.getLang() == "ja") {
				ADService.Instance.showInterstitial (100);
			}
			Instantiate		(Resources.Load ("Prefab/NCMB/PushNotificationManager"));
			yield return	new WaitForSeconds (2f);
			common.indicator.stop ();
			StartCoroutine (common.game.gameRetry());
        }

		/// <summary>
		/// Builds the bonus line from the localized stone word and the number of stones gained.
		/// </summary>
		string _getScoreMessages(int gain_stone){
			string result	= StringManager.Instance.get("TICKER_BONUS", new string[]{StringManager.Instance.get("WORD_STONE"), gain_stone.ToString()});
			return	result;
		}

		/// <summary>
		/// Until THUNDER_UNLOCK_LEVEL is saved as non-zero, the advice is always the thunder hint.
		/// After that, score levels 4 to 6 pick a praise message. Levels 1 to 3 cycle through
		/// ADVICE_MESSAGE01 to ADVICE_MESSAGE05. Any other level returns an empty string.
		/// </summary>
		string _getAdviceMessages(){
			if (SaveWrapper.getInt (KeyDefine.THUNDER_UNLOCK_LEVEL, 0) == 0){
				return	StringManager.Instance.get ("ADVICE_MESSAGE_THUNDER", StringManager.Instance.get ("WORD_THUNDER"));
			}
			int score_level				= common.score.getScoreLevel(common.score.current_score);
			string result				= string.Empty;
			int advice_index;
			switch (score_level){
				case 6:
					result				= StringManager.Instance.get ("ADVICE_MESSAGE_GOOD03");
					break;
				case 5:
					result				= StringManager.Instance.get ("ADVICE_MESSAGE_GOOD02");
					break;
				case 4:
					result				= StringManager.Instance.get ("ADVICE_MESSAGE_GOOD01");
					break;
				case 3:
				case 2:
				case 1:
					advice_index		= SaveWrapper.getInt (KeyDefine.ADVICE_INDEX, 1);
					result				= StringManager.Instance.get ("ADVICE_MESSAGE0" + advice_index);
					// The index wraps from 6 back to 1 and is saved, so the next game shows the
					// next tip. For example, a saved 5 shows ADVICE_MESSAGE05 and stores 1.
					advice_index++;
					if (advice_index >= 6){
						advice_index	= 1;
					}
					SaveWrapper.setInt (KeyDefine.ADVICE_INDEX, advice_index);
					break;
			}
			return	result;
		}
	}
}
