/*
 * Chooses a block's sprites: a hexagon color sprite by type, and an icon taken from the panel
 * master data by level and type. New blocks take rarity and value from the chosen panel; RED
 * blocks outside the menu get their panel by a weighted draw over rarities. Loaded blocks keep
 * their saved rarity and value and only look up the matching image.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class BlockDesigner : MonoBehaviour {
	CommonClasses common;


	// カラー画像のパス
	private	string BLOCK_PATH = "Sprite/block/";	

  void Awake() {
  	common = GameObject.Find("CommonClasses").transform.GetComponent<CommonClasses>();
  }

	/*
	 * ブロック画像の設定
	 */
	public void setBlockImage(GameObject block, Block.BlockInfo loadedClass) {
		Block blockClass = block.transform.GetComponent<Block>();
		SpriteRenderer hexagonSR = block.transform.GetComponent<SpriteRenderer>();
		SpriteRenderer iconSR = block.transform.FindChild("Icon").transform.GetComponent<SpriteRenderer>();
		// The color, and for new blocks the icon, come from the Block component's own info, so it
		// must already hold type and level; loadedClass supplies only the loaded flag and the
		// saved fields.
		hexagonSR.sprite = _getBlockColorSprite(blockClass.info);
		PanelMaster panel;
		if (!loadedClass.is_loaded) { 
			panel = getIconData(blockClass.info.level, blockClass.info.type);
			iconSR.sprite = Resources.Load<Sprite>(Define.GAMEICONS_PATH + panel.img);
			blockClass.info.rarity = panel.rarity;
			blockClass.info.value = panel.value;
		} else {
			panel = common.master.panel.getData(loadedClass.level, BlockManager.getBlockTypeString(loadedClass.type), loadedClass.rarity);
			iconSR.sprite = Resources.Load<Sprite>(Define.GAMEICONS_PATH + panel.img);
			blockClass.info.rarity = loadedClass.rarity;
			blockClass.info.value = loadedClass.value;
		}
	}

	/*
	 * 六角形カラーSpriteの取得
	 */
	private Sprite _getBlockColorSprite(Block.BlockInfo info) {
		Sprite sprite = null;
		switch (info.type) {
			case Block.Type.RED:
				sprite = Resources.Load<Sprite>(BLOCK_PATH + "block_red");
				break;
			case Block.Type.BLUE:
				sprite = Resources.Load<Sprite>(BLOCK_PATH + "block_blue");
				break;
			case Block.Type.YELLOW:
				sprite = Resources.Load<Sprite>(BLOCK_PATH + "block_yellow");
				break;
		}
		return sprite;
	}

	/*
	 * 画像名取得
	 */
	public string getIconName(int level, Block.Type type) {
		// Level 0 is shown with the level 1 icon.
		if (level == 0) { level = 1;}
		return getIconData(level, type).img;
	}

	/*
	 * データ取得 初期値
	 */
	public PanelMaster getIconData(int level, Block.Type type) {
		int max_level = 10; // 初期の最大レベル
		if (level > max_level) {
			level = max_level;
			Debug.LogError("Max Level Over!");
		}
		List<PanelMaster> list = common.master.panel.getList(level, BlockManager.getBlockTypeString(type));

		PanelMaster panel;
		if (type != Block.Type.RED || GameService.state == GameService.STATE.MENU) { // RED以外は抽選なし
			panel = _getPanelData(list);
		} else { // RED のみ抽選あり
			panel = _getPanelDataRandomized(list);
		}
		return panel;
	}

	private PanelMaster _getPanelData(List<PanelMaster> list) {
		foreach (PanelMaster panel in list) {
			if (panel.rarity == 0) {
				return panel;
			}
		}
		// Falls back to the first entry when no rarity-0 panel exists.
		return list[0];
	}

	private PanelMaster _getPanelDataRandomized(List<PanelMaster> list) {
		Hashtable weights = _getWeights();
		Hashtable weights2 = new Hashtable();
		for (int i = 0; i < weights.Count; i++) {
			weights2[i] = weights[i];
		} 
		// The drawn key is used directly as a position in list, so list order must match the
		// weight order.
		int index = Randomizer.makeRandomWithWeight(weights2);
		return list[index];
	}

	//  出現確率の重み付け
	private Hashtable _getWeights() {
		Hashtable weights = new Hashtable();
		// Weight i belongs to list position i. With unlock level 0 only 8888 is present, so index
		// 0 always wins. At level 2 index 0 wins 8888 times out of 8951.
		int[] weight_list = {8888, 50, 13, 2, 2};
		int level = SaveWrapper.getInt(KeyDefine.RARE_UNLOCK_LEVEL, 0);
		for (int i = 0; i <= level; i++) {
			weights[i] = weight_list[i];
		}
		return weights;
	}
}
