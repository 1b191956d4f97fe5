/*
 * Fills the item-list scroll view with rows built from one of several sources, chosen by a button
 * name: in-app products, collection entries for red panels, unlocked missions, or plain master
 * rows. createRowsFromMaster loads the row prefab named after the button, clears the old rows and
 * inserts the new ones. Each row's text passes through localization and record placeholders, and
 * its icon through icon placeholders. A purchase row's id is its position in productList, and
 * _iapPurchase uses that id as the index, so both lists must keep the same order.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing;

namespace Sick{
	public class BasicRowManager : MonoBehaviour {
		Transform scrollViewList;
		GameObject rowPrefab;
		List<BasicRowMaster> rows = new List<BasicRowMaster>();

		private CommonClasses common;
		private BlockClasses bc;
		private List<Product> productList = new List<Product>();

		private string word_level;
		private string word_turn;

		void Awake () {
			scrollViewList = GameObject.Find("Canvases/ItemListCanvas/View/ScrollView/List/").gameObject.transform;
			common = GameObject.Find("CommonClasses").transform.GetComponent<CommonClasses>();
			bc = GameObject.Find("BlockClasses").transform.GetComponent<BlockClasses>();

			word_level = StringManager.Instance.get("WORD_LEVEL");
			word_turn = StringManager.Instance.get("WORD_TURN");
		}

		public void createRowsFromMaster(string button_name){
			// The prefab path is built from button_name, so every button name needs a matching
			// prefab under Prefab/Rows.
			rowPrefab = Resources.Load<GameObject>("Prefab/Rows/"+button_name);
			// Destroy removes the old rows only at the end of the frame, so for that frame the new
			// rows sit after them in the list.
			_deleteList();
			switch(button_name) {
			case "purchase":
				// While the saved thunder unlock level is 0, opening the purchase list shows an
				// advice dialog every time, before the rows are built.
				if (SaveWrapper.getInt(KeyDefine.THUNDER_UNLOCK_LEVEL, 0) == 0) {
					var param = DialogManager.createParam();

			    	param = DialogManager.createParam();
			    	param.title = StringManager.Instance.get("WORD_STONE?");
			    	param.message = StringManager.Instance.get("ADVICE_MESSAGE_THUNDER", StringManager.Instance.get("WORD_THUNDER"));
			        param.cancel_index = DialogManager.CANCEL_INDEX;
			        param.buttonNames = new string[]{DialogManager.OK};

			        UnityEngine.Object.FindObjectOfType<DialogManager> ().add (param);
				}
				rows = _getPurchaseRows();
				break;
			case "collection":
				rows = _getCollectionRows();
				break;
			case "mission":
				rows = _getMissionRows();
				break;
			default:
				rows = common.master.row.getList(button_name);
				break;
			}
			foreach(BasicRowMaster rowData in rows) {
				_insertRow(rowData);
			}
		}

		private List<BasicRowMaster> _getMissionRows() {
			var list =  new List<BasicRowMaster>();
			var masMstList = common.master.mission.getList();
			int count=0;
			int val=0;
			foreach(MissionMaster mission_master in masMstList) {
				// 解除されていないミッションは無視して次へ
				if (!SaveWrapper.getBool(KeyDefine.MISSION_UNLOCKED_ID_ + mission_master.lock_id)) continue;

				var basicRow = new BasicRowMaster();
				basicRow.name = StringManager.Instance.get(mission_master.word, mission_master.value.ToString());
				bool is_done=false;
				if(SaveWrapper.getBool(KeyDefine.MISSION_DONE_ID_ + mission_master.lock_id)){
					is_done = true;
				}
				basicRow.description = string.Empty;
				// Done missions get the laurel-crown icon and the others get the normal crown.
				basicRow.img = (is_done) ? "laurel-crown" : "laurel-crown-normal";
				list.Add(basicRow);
				val ++;
			}
			return list;
		}

		private List<BasicRowMaster> _getCollectionRows() {
			var list =  new List<BasicRowMaster>();
			var masList = common.master.panel.getRedList();
			int count=0;
			int val=0;
			string str_desctription = string.Empty;
			foreach(PanelMaster panelMaster in masList) {
				count = SaveWrapper.getInt(KeyDefine.COLLECTION_COUNT_ID_ + panelMaster.img);
				var basicRow = new BasicRowMaster();
				// Every red panel yields exactly one row. A panel never collected still keeps its
				// slot, shown as a question-mark icon with empty text.
				if (count > 0) {
					basicRow.id = val;
					basicRow.name = StringManager.Instance.get("WORD_LEVEL") + panelMaster.level.ToString();
                    basicRow.description = _getRareStars(panelMaster.rarity);
					basicRow.img = panelMaster.img.ToString();
					list.Add(basicRow);
					val ++;
				} else {
					basicRow.id = val;
					basicRow.name = string.Empty;
					basicRow.description = string.Empty;
					basicRow.img = "question";
					list.Add(basicRow);
					val ++;
				}
				
			}
			return list;
		}

        private string _getRareStars(int rare){
            string stars = string.Empty;
            if(rare>0){
                stars = StringManager.Instance.get("WORD_RARE")+" : ";
            }
            // Adds one star per rarity point after the localized label: rarity 3 gives the label,
            // " : " and ★★★, while rarity 0 or below gives an empty string.
            for(int i=0;rare>i;i++){
                stars += "★";
            }

            return stars;
        }

		private List<BasicRowMaster> _getPurchaseRows() {
			var list =  new List<BasicRowMaster>();
			productList = common.purchase.getList();
			int num=0;
			foreach (var p in productList) {
				var basicRow = new BasicRowMaster();
				basicRow.id = num;
				// iOS shows the localized title and Android the localized description; on other
				// platforms the name is not set.
				if (GameUtil.isIOS()) {
					basicRow.name = p.metadata.localizedTitle.ToString();
				} else if (GameUtil.isAndroid()) {
					basicRow.name = p.metadata.localizedDescription.ToString();
				}
				basicRow.description = string.Empty;
				basicRow.button_action = "iap";
				// The price text is followed by the currency code, with JPY shown as 円.
				basicRow.option01 = p.metadata.localizedPrice.ToString()+_convertIsoCurrencyCode(p.metadata.isoCurrencyCode.ToString());
				// Icon names count from 1: the first product uses buy_stone01, and the tenth would
				// give buy_stone010.
				basicRow.img = "buy_stone0"+(num+1).ToString();
				list.Add(basicRow);
				num++;
			}
			return list;
		}

		private string _convertIsoCurrencyCode(string raw_str) {
			string rep_jpy_str = "JPY";
			string rep_yen_str = "円";
			return raw_str.Replace(rep_jpy_str, rep_yen_str);
		}

		private void _deleteList () {
			foreach(Transform child in scrollViewList.transform)
			{
				Destroy(child.gameObject);
			}
		}

		private void _insertRow(BasicRowMaster rowData) {
			GameObject _row = Instantiate(rowPrefab, transform.position, transform.rotation) as GameObject;
			// Passing false keeps the prefab's local layout instead of preserving its world
			// position under the list.
			_row.transform.SetParent(scrollViewList, false);
			_updateRow(_row, rowData);
		}

		private void _updateRow(GameObject row, BasicRowMaster rowData) {
			row.transform.FindChild("Name").transform.GetComponent<Text>().text = _replace(rowData.name);
			row.transform.FindChild("Icon").transform.GetComponent<Image>().sprite = _getIcon(rowData.img);

			row.transform.FindChild("Description").transform.GetComponent<Text>().text = _replace(rowData.description);
			if (rowData.option01!=null) {
				row.transform.FindChild("Option01").transform.GetComponent<Text>().text = rowData.option01;
			}

			var button = row.GetComponent<Button>();
			// Rows start non-interactive. Only the url and iap actions attach a listener, enable
			// the button and show ButtonMark.
			button.interactable = false;
			bool has_action = false;
			switch(rowData.button_action) {
			case "url":
				// The lambda captures rowData, so each row's button opens its own url or buys its
				// own product.
				button.onClick.AddListener(() => {this._openURL(rowData.url);});
				has_action = true;
				break;
			case "best_score":
				break; // 今は押せない。
			case "total_score":
				break;
			case "iap":
				button.onClick.AddListener(() => {this._iapPurchase(rowData.id);});
				has_action = true;
				break;
			default:
				break;
			}

			if (has_action) {
				button.interactable = true;
				row.transform.FindChild("ButtonMark").transform.GetComponent<Image>().enabled = true;
			}

		}

		private void _openURL(string url) {
			DialogManager.Param param = DialogManager.createParam();
	    	param.title = StringManager.Instance.get("DIALOG_OPEN_URL_TITLE");
	        param.cancel_index = DialogManager.CANCEL_INDEX;
	        param.buttonNames = new string[]{DialogManager.OK, DialogManager.CANCEL};
	        param.callback = (string s) => {
	            switch (s) {
		        case "OK":
		            Application.OpenURL(url);
		            break;
		        }
	        };
	        UnityEngine.Object.FindObjectOfType<DialogManager>().add(param);
		}

		/***
		 *   IAP課金アイテムのリスト上の位置を、idに指定
		 ***/ 
		private void _iapPurchase(int id) {
			// is_avalable is cleared before the purchase starts, so further taps return early
			// while it stays false.
			if (!GameService.is_avalable) return;
			// A purchase is allowed only while have_count is below MAX_VAL minus MAX_PURCHASE_VAL,
			// so have_count plus MAX_PURCHASE_VAL stays below MAX_VAL.
			if (common.stone.have_count >= (common.stone.MAX_VAL - common.stone.MAX_PURCHASE_VAL)) {
				common.ticker.add(StringManager.Instance.get("TICKER_PURCHASE_ENOUGH_HAVE"));
				return;
			}
			common.indicator.start();
			GameService.is_avalable = false;
			common.purchase.purchase(productList[id]);
		}

		private string _replace(string str) {
			string return_str = string.Empty;
	   		// A non-empty localization wins. An empty result counts as no entry, and the text goes
	   		// through the record placeholders instead.
	   		return_str = StringManager.Instance.get(str);
	   		if (return_str!=string.Empty) return return_str;
	   		return_str = replaceForRecord(str);
	   		return return_str;
		}

		private Sprite _getIcon(string img_name) {
			img_name = _replaceForIcon(img_name);
			return Resources.Load<Sprite>(Define.GAMEICONS_PATH+img_name);
		}

		/// <summary>
		/// Only an exact placeholder match maps to an icon built from the saved record level and a
		/// block type. Defeat records use the red type and get records the yellow one. Any other
		/// string is used as the icon name unchanged.
		/// </summary>
		private string _replaceForIcon(string str) {
			switch (str) {
		    case "{HIGH_RED_APPEAR_LEVEL}":
		    	return bc.designer.getIconName(SaveWrapper.getInt(KeyDefine.HIGH_RED_APPEAR_LEVEL), Block.Type.RED);
			case "{HIGH_BLUE_CREATE_LEVEL}":
	    		return  bc.designer.getIconName(SaveWrapper.getInt(KeyDefine.HIGH_BLUE_CREATE_LEVEL), Block.Type.BLUE);
			case "{HIGH_YELLOW_CREATE_LEVEL}":
				return bc.designer.getIconName(SaveWrapper.getInt(KeyDefine.HIGH_YELLOW_CREATE_LEVEL), Block.Type.YELLOW);
			case "{HIGH_DEFEAT_LEVEL}":
				return bc.designer.getIconName(SaveWrapper.getInt(KeyDefine.HIGH_DEFEAT_LEVEL), Block.Type.RED);
			case "{HIGH_GET_LEVEL}":
				return bc.designer.getIconName(SaveWrapper.getInt(KeyDefine.HIGH_GET_LEVEL), Block.Type.YELLOW);
			default:
				break;
			}
			return str;
		}

		public string replaceForRecord(string str) {
			// Tokens are replaced anywhere in the string, one after another. With a saved high
			// turn of 12, "{HIGH_TURN}" becomes 12 followed by the turn word. Level tokens get the
			// level word in front, and the high score gets its rank in parentheses.
			str = str.Replace("{CURRENT_SCORE}",
				SaveWrapper.getInt(KeyDefine.CURRENT_SCORE).ToString());
			str = str.Replace("{HIGH_SCORE}",
				SaveWrapper.getInt(KeyDefine.HIGH_SCORE).ToString()+" ("+common.score.getScoreRank(SaveWrapper.getInt(KeyDefine.HIGH_SCORE))+")");
			str = str.Replace("{TOTAL_ALL_SCORE}",
				SaveWrapper.getInt(KeyDefine.TOTAL_ALL_SCORE).ToString());
			str = str.Replace("{HIGH_TURN}",
				SaveWrapper.getInt(KeyDefine.HIGH_TURN).ToString()+word_turn);
			str = str.Replace("{HIGH_RED_APPEAR_LEVEL}",
                word_level+SaveWrapper.getInt(KeyDefine.HIGH_RED_APPEAR_LEVEL).ToString());
			str = str.Replace("{HIGH_BLUE_CREATE_LEVEL}",
				word_level+SaveWrapper.getInt(KeyDefine.HIGH_BLUE_CREATE_LEVEL).ToString());
			str = str.Replace("{HIGH_YELLOW_CREATE_LEVEL}",
				word_level+SaveWrapper.getInt(KeyDefine.HIGH_YELLOW_CREATE_LEVEL).ToString());
			str = str.Replace("{HIGH_DEFEAT_LEVEL}",
				word_level+SaveWrapper.getInt(KeyDefine.HIGH_DEFEAT_LEVEL).ToString());
			str = str.Replace("{HIGH_GET_LEVEL}",
				word_level+SaveWrapper.getInt(KeyDefine.HIGH_GET_LEVEL).ToString());
			return str;
		}
	}
}
