/*
 * Builds each scene by hand, in the layout the scripts expect: Game.Start hands one of the three
 * public methods to Host.LoadScene after Prefabs.Register, so every prefab reference read here is
 * already set. The objects are found later by name and path, by the game's scripts and by Game, so
 * renaming any object or parent here breaks those lookups. Button callbacks go through _ui, which
 * looks up CommonClasses only when clicked.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using static Levels.Example.Build;

namespace Levels.Example
{
	/// <summary>
	/// The game's scenes as the editor laid them out: every object the scripts find by name, with the
	/// components they read and the references the inspector gives them.
	/// </summary>
	public static class Scenes
	{
		public static void MainScene()
		{
			// Game.Swipe converts block positions with Camera.main, which finds the camera by its
			// "MainCamera" tag set in _camera.
			_camera();

			Obj("GameService", null, typeof(GameService));

			var blockList = Obj("BlockList", null);
			var blockClasses = Obj("BlockClasses", null, typeof(BlockClasses), typeof(ThunderManager));
			Obj("BlockManager", blockClasses.transform, typeof(BlockManager));
			Obj("BlockDesigner", blockClasses.transform, typeof(BlockDesigner));
			// Prefabs.Block is null unless Prefabs.Register has run before the scene is built.
			Obj("BlockGenerator", blockClasses.transform, typeof(BlockGenerator)).GetComponent<BlockGenerator>().BlockPrefab = Prefabs.Block;
			Obj("BlockAnimator", blockClasses.transform, typeof(BlockAnimator));
			Obj("BlockLeveler", blockClasses.transform, typeof(BlockLeveler));
			// Game.Blocks and Game.Screen find the board by the name "BlockList" and read the
			// Block components on its children.
			Obj("BlockMover", blockClasses.transform, typeof(BlockMover)).GetComponent<BlockMover>().blockList = blockList;

			// The canvases are built before CommonClasses exists, which is why their button
			// callbacks defer the lookup to _ui.
			_canvases();

			// Game._common and _ui both find this object by the name "CommonClasses" to reach
			// UIManager and BasicRowManager.
			var common = Obj("CommonClasses", null,
				typeof(Sick.MasterManager), typeof(CommonClasses), typeof(ScoreModel), typeof(RecordModel),
				typeof(Sick.UIManager), typeof(Sick.TickerManager), typeof(Sick.GestureManager), typeof(Sick.SoundManager),
				typeof(Sick.MusicManager), typeof(Sick.PurchaseManager), typeof(TutorialManager), typeof(DialogManager),
				typeof(Sick.BasicRowManager), typeof(Sick.Indicator), typeof(Sick.StoneModel), typeof(Sick.MailService),
				typeof(Sick.UnlockManager), typeof(Sick.FileController), typeof(Sick.NetworkManager),
				typeof(MissionManager), typeof(AdMobManager));
			common.GetComponent<Sick.TickerManager>().tickerPrefab = Prefabs.Ticker;
			common.GetComponent<TutorialManager>().BlockPrefab = Prefabs.Block;

			Obj("TutorialObjects", null);
			var endPositions = Obj("EndPositions", null);
			Obj("ScorePosition", endPositions.transform).transform.position = new Vector3(-1.8f, 5.4f, 0f);
			Obj("StonePosition", endPositions.transform).transform.position = new Vector3(2.4f, 5.4f, 0f);

			Obj("Gesture", null, typeof(IT_Gesture));
			Obj("ServerNotifyModel", null, typeof(ServerNotifyModel));
			Obj("ADService", null, typeof(ObroLin.ADService)).GetComponent<ObroLin.ADService>().adsetting_prefabs = Prefabs.AdSettings;
			var push = Obj("OneSignal", null, typeof(CrossPlatformPushNotificationController)).GetComponent<CrossPlatformPushNotificationController>();
			push._IOSOneSignalId = "YOUR_ONESIGNAL_IOS_ID";
			push._androidOneSignalId = "YOUR_ONESIGNAL_ANDROID_ID";
			push._gmsAppId = "YOUR_GMS_APP_ID";
			Obj("MainMenuManager", null, typeof(MainMenuManager));
			Sprite("Hand", null, "Sprite/tutorial/tutorial_hand_left");
			Obj("DisplayHand", null, typeof(DisplayHand));
			_fontReplacer();
		}

		/// <summary>The ad test scene: ADService with its settings and the ADTest script.</summary>
		public static void AdTest()
		{
			_camera();
			Obj("ADService", null, typeof(ObroLin.ADService)).GetComponent<ObroLin.ADService>().adsetting_prefabs = Prefabs.AdSettings;
			Obj("ADTest", null, typeof(ObroLin.ADTest));
		}

		/// <summary>The icon check scene: the master tables on CommonClasses, TestBlock/Icon and DebugTest.</summary>
		public static void DebugTest()
		{
			_camera();
			// Only an empty object of this name; unlike MainScene it carries no GameService
			// component.
			Obj("GameService", null);
			Obj("CommonClasses", null, typeof(Sick.MasterManager), typeof(CommonClasses));
			var block = Sprite("TestBlock", null, "Sprite/block/block_blue");
			Sprite("Icon", block.transform);
			Obj("DebugTest", null, typeof(Sick.DebugTest));
		}

		static void _camera()
		{
			var camera = Obj("Main Camera", null, typeof(Camera), typeof(AudioListener));
			camera.tag = "MainCamera";
			camera.transform.position = new Vector3(0f, 0f, -10f);
			var cam = camera.GetComponent<Camera>();
			cam.orthographic = true;
			// An orthographic size of 6.4 shows 12.8 world units from the bottom to the top of the
			// screen.
			cam.orthographicSize = 6.4f;
		}

		static void _canvases()
		{
			var canvases = Obj("Canvases", null);

			// UICanvas: records, scores, the buttons and the tutorial texts.
			var ui = UI("UICanvas", canvases.transform).transform;
			var records = UI("Records", ui).transform;
			((RectTransform)records).anchoredPosition = new Vector2(0f, -1455f);
			foreach (var line in new[] { "Red", "Blue", "Yellow" }) {
				var t = UI(line, records).transform;
				Picture("Icon", t);
				Label("Text", t);
			}
			foreach (var line in new[] { "HighScore", "Defeat", "Get", "Turn" }) {
				Label("Text", UI(line, records).transform);
			}
			var scores = UI("Scores", ui).transform;
			Label("CurrentScore", scores).gameObject.AddComponent<ShowCountCycle>();
			Label("TotalScore", scores).gameObject.AddComponent<ShowCountCycle>();
			Label("Text", UI("Stone", scores).transform).gameObject.AddComponent<ShowCountCycle>();
			// This must follow the HighScore loop above, since Find returns null until
			// HighScore/Text exists.
			records.Find("HighScore/Text").gameObject.AddComponent<ShowCountCycle>();
			var buttons = UI("Buttons", ui).transform;
			// A null key gives the button's label no TextStringReplacer, so it shows no text; the
			// Icon picture is the visible part.
			Picture("Icon", Button("MenuButton", buttons, null, () => _ui().onButtonClick("menu_open")).transform, "Sprite/ui/menu");
			Picture("Icon", Button("ShareButton", buttons, null, () => _ui().onButtonClick("share")).transform, "Sprite/ui/share");
			Picture("ThunderIcon", buttons, "Sprite/ui/thunder");
			var tutorial = UI("Tutorial", ui).transform;
			Label("TutorialText", tutorial);
			Label("UnderTutorialTextBig", tutorial);
			Label("UnderTutorialTextSmall", tutorial);
			Picture("Loading", ui, "Sprite/ui/loading");

			// MenuListCanvas: the settings, the menu rows and the three debug rows.
			var menu = UI("MenuListCanvas", canvases.transform).transform;
			var menuView = UI("View", menu).GetComponent<RectTransform>();
			// Game.Toggle reads "View/ConfigView/<switch>/Toggle" under MenuListCanvas, so this
			// path must stay as built here.
			menuView.anchoredPosition = new Vector2(0f, -1300f);
			var config = UI("ConfigView", menuView).transform;
			Picture("Icon", Button("RetryButton", config, "MENU_RETRY", () => _ui().onButtonClick("retry")).transform, "Sprite/ui/retry");
			foreach (var (name, key) in new[] { ("BgmSwitch", "MENU_BGM"), ("SoundSwitch", "MENU_SOUND") }) {
				var sw = UI(name, config).transform;
				Label("Text", sw, key);
				UI("Toggle", sw, typeof(Image), typeof(Toggle));
			}
			// Game.Press numbers the buttons under this List from 1 in child order: five tabs,
			// five menu rows and three debug rows, so "press 1" clicks "record" while the menu is
			// on screen and no dialog is open.
			var menuList = UI("List", UI("ScrollView", menuView).transform).transform;
			foreach (var (tab, key) in new[] { ("record", "MENU_RECORD"), ("collection", "MENU_COLLECTION"), ("mission", "MENU_MISSION"), ("other", "MENU_LINKS"), ("purchase", "MENU_SHOP") }) {
				// Each foreach pass gets its own tab variable, so each row's callback keeps its
				// own tab name.
				Button(tab, menuList, key, () => {
					GameObject.Find("CommonClasses").GetComponent<Sick.BasicRowManager>().createRowsFromMaster(tab);
					_ui().onButtonClick("item_open");
				});
			}
			foreach (var (name, key) in new[] {
				("tutorial", "MENU_TUTORIAL"), ("review", "MENU_REVIEW"), ("mail", "MENU_MAIL"),
				("restore", "MENU_RESTORE"), ("interruption", "MENU_QUIT") }) {
				Button(name, menuList, key, () => _ui().onButtonClick(name));
			}
			// These three rows call the debug click handler rather than onButtonClick.
			foreach (var (name, key) in new[] { ("adtype", "MENU_AD_TYPE"), ("adshow", "MENU_AD_SHOW"), ("thunder", "MENU_THUNDER") }) {
				Button(name, menuList, key, () => _ui().onButtonClickForDebug(name));
			}
			Button("CloseButton", menuView, null, () => _ui().onButtonClick("menu_close"));

			// ItemListCanvas: the list that BasicRowManager fills.
			var items = UI("ItemListCanvas", canvases.transform).transform;
			var itemView = UI("View", items).GetComponent<RectTransform>();
			// This pushes the item view 2000 to the right, which Game._onScreen treats as off
			// screen while that exceeds Host.ScreenWidth.
			itemView.anchoredPosition = new Vector2(2000f, 0f);
			// Game._rows reads the Button children of this List when the item list is on screen.
			UI("List", UI("ScrollView", itemView).transform);
			Button("CloseButton", itemView, null, () => _ui().onButtonClick("item_close"));

			// DialogCanvas: dialogs and tickers go here; ShareCredit shows while a screenshot is taken.
			var dialogs = UI("DialogCanvas", canvases.transform).transform;
			Label("ShareCredit", dialogs);
		}

		static void _fontReplacer()
		{
			var fonts = Obj("FontReplacer", null, typeof(FontReplacer)).GetComponent<FontReplacer>();
			fonts.defaultFont = Resources.Load<Font>("Font/commonFont");
			fonts.jaFont = Resources.Load<Font>("Font/ja");
			fonts.enFont = Resources.Load<Font>("Font/en");
			fonts.notoFont = Resources.Load<Font>("Font/noto");
		}

		static Sick.UIManager _ui()
		{
			// The lookup runs at click time, not at build time, because the buttons are made
			// before CommonClasses is created.
			return GameObject.Find("CommonClasses").GetComponent<Sick.UIManager>();
		}
	}
}
