/*
 * Tracks the highest level reached in five categories, loads and saves these levels, and reacts
 * when one rises. updateMaxLevel only raises a value. Each rise refreshes the UI text and,
 * depending on the category, also plays a sound, moves the music on or updates a record. init must
 * run after Start, which sets common, and before updateMaxLevel, since the dictionary has no keys
 * until then.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

public class BlockLeveler : MonoBehaviour {
	CommonClasses common;
	BlockClasses bc;

	
	/// <summary>
	/// Highest level per category, filled by init; reading a category not yet set throws
	/// KeyNotFoundException.
	/// </summary>
	public Dictionary<LevelType, int> currentMaxLevel = new Dictionary<LevelType, int>();

	/*
	 * レベルアップ処理の最大レベルライン
	 */
	public enum LevelType {
		RED_APPEAR,
		BLUE_CREATE,
		YELLOW_CREATE,
		DEFEAT,
		GET,
	}

  void Start() {
  	common = GameObject.Find("CommonClasses").transform.GetComponent<CommonClasses>();
  	bc = GameObject.Find("BlockClasses").transform.GetComponent<BlockClasses>();
  }

  public void init() {
  	// Missing saved values default to 1.
  	currentMaxLevel[LevelType.RED_APPEAR] = SaveWrapper.getInt(KeyDefine.LAST_MAX_LEVEL_RED, 1);
  	currentMaxLevel[LevelType.BLUE_CREATE] = SaveWrapper.getInt(KeyDefine.LAST_MAX_LEVEL_BLUE, 1);
  	currentMaxLevel[LevelType.YELLOW_CREATE] = SaveWrapper.getInt(KeyDefine.LAST_MAX_LEVEL_YELLOW, 1);
  	currentMaxLevel[LevelType.DEFEAT] = SaveWrapper.getInt(KeyDefine.LAST_MAX_LEVEL_DEFEAT, 1);
  	currentMaxLevel[LevelType.GET] = SaveWrapper.getInt(KeyDefine.LAST_MAX_LEVEL_GET, 1);

  	common.ui.updateMaxLevelUI();
  }

  public void save(GameService.BOOT boot) {
  	if (boot == GameService.BOOT.INIT) {
  		SaveWrapper.setInt(KeyDefine.LAST_MAX_LEVEL_RED, 1);
  		SaveWrapper.setInt(KeyDefine.LAST_MAX_LEVEL_BLUE, 1);
  		SaveWrapper.setInt(KeyDefine.LAST_MAX_LEVEL_YELLOW, 1);
  		// A fresh start writes 0 for DEFEAT and GET but 1 for the three color categories.
  		SaveWrapper.setInt(KeyDefine.LAST_MAX_LEVEL_DEFEAT, 0);
  		SaveWrapper.setInt(KeyDefine.LAST_MAX_LEVEL_GET, 0);
  	} else {
  		SaveWrapper.setInt(KeyDefine.LAST_MAX_LEVEL_RED, currentMaxLevel[LevelType.RED_APPEAR]);
  		SaveWrapper.setInt(KeyDefine.LAST_MAX_LEVEL_BLUE, currentMaxLevel[LevelType.BLUE_CREATE]);
  		SaveWrapper.setInt(KeyDefine.LAST_MAX_LEVEL_YELLOW, currentMaxLevel[LevelType.YELLOW_CREATE]);
  		SaveWrapper.setInt(KeyDefine.LAST_MAX_LEVEL_DEFEAT, currentMaxLevel[LevelType.DEFEAT]);
  		SaveWrapper.setInt(KeyDefine.LAST_MAX_LEVEL_GET, currentMaxLevel[LevelType.GET]);
  	}
  }

  /*
   * ブロックのレベルを更新する
   */
	public void setBlockLevel(GameObject block, int level) {
		Block blockClass = block.transform.GetComponent<Block>();
		// Updates both the stored level and the number shown on the block's Canvas/Text label.
		Text text = block.transform.FindChild("Canvas/Text").gameObject.transform.GetComponent<Text>();
		blockClass.info.level = level;
		text.text = level.ToString();
	}

  /*
   * レベルアップ処理
   */
  public void updateMaxLevel(LevelType type, int next_level) {
  	switch (type) {
  		case LevelType.RED_APPEAR:
				// Equal or lower levels do nothing, so repeated calls with the same level play no
				// sound.
				if (currentMaxLevel[type] < next_level) {
					currentMaxLevel[type] = next_level;
					common.ui.changeMaxLevelText(type, next_level);
					common.sound.bossAlert(next_level);
					if (common.record.updateMaxLevelRecord(KeyDefine.HIGH_RED_APPEAR_LEVEL, next_level)) {
						
					}
				}
  			break;
  		case LevelType.BLUE_CREATE:
				if (currentMaxLevel[type] < next_level) {
					currentMaxLevel[type] = next_level;
					common.ui.changeMaxLevelText(type, next_level);
					common.sound.maxLevelup(next_level);
					// BLUE and YELLOW rises also move the music to its next track.
					common.music.nextTrack();
				}
  			
  			break;
  		case LevelType.YELLOW_CREATE:
				if (currentMaxLevel[type] < next_level) {
					currentMaxLevel[type] = next_level;
					common.ui.changeMaxLevelText(type, next_level);
					common.sound.maxLevelup(next_level);
					common.music.nextTrack();
				}
  			break;
  		case LevelType.DEFEAT:
				// DEFEAT and GET rises change only the UI text.
				if (currentMaxLevel[type] < next_level) {
					currentMaxLevel[type] = next_level;
					common.ui.changeMaxLevelText(type, next_level);
				}
  			break;
  		case LevelType.GET:
				if (currentMaxLevel[type] < next_level) {
					currentMaxLevel[type] = next_level;
					common.ui.changeMaxLevelText(type, next_level);
				}
  			break;
  	}
  }
}
