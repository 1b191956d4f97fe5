using UnityEngine;
using UnityEngine.UI;
using static Levels.Example.Build;

namespace Levels.Example
{
	/// <summary>
	/// The prefab templates of the game: those the scripts load by path (registered for Resources.Load)
	/// and those the scene hands them by reference (the block and the ticker).
	/// </summary>
	public static class Prefabs
	{
		/// <summary>The tabs of the item list, each with its own row prefab (Prefab/Rows/&lt;tab&gt;).</summary>
		public static readonly string[] Tabs = { "record", "other", "purchase", "collection", "mission" };

		public static GameObject Block { get; private set; }
		public static GameObject Ticker { get; private set; }
		public static GameObject[] AdSettings { get; private set; }

		public static void Register()
		{
			Block = _block();
			Ticker = _ticker();
			AdSettings = new[] { _adSetting("ja"), _adSetting("other") };

			Host.RegisterPrefab("Prefab/UIs/DialogView", _dialogView());
			foreach (var tab in Tabs) Host.RegisterPrefab("Prefab/Rows/" + tab, _row(tab));

			var hand = Host.NewPrefab("Hand");
			hand.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprite/tutorial/tutorial_hand_left");
			hand.AddComponent<TutorialHand>();
			Host.RegisterPrefab("Prefab/Tutorial/Hand", hand);

			var arrow = Host.NewPrefab("Arrow");
			arrow.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprite/tutorial/tutorial_arrow");
			arrow.AddComponent<TutorialArrow>();
			Host.RegisterPrefab("Prefab/Tutorial/Arrow", arrow);

			// The red burst: a particle system whose Animator clip ends it (Animation removes it then).
			var red = Host.NewPrefab("RedSquare");
			red.AddComponent<ParticleSystem>();
			red.AddComponent<Animator>();
			red.AddComponent<Animation>();
			Host.RegisterPrefab("Prefab/effect/RedSquare", red);

			var yellow = Host.NewPrefab("YellowSquare");
			yellow.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprite/effect/yellow_square");
			yellow.AddComponent<YellowParticle>();
			Host.RegisterPrefab("Prefab/effect/YellowSquare", yellow);

			var thunder = Host.NewPrefab("ThunderParticle");
			thunder.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprite/effect/thunder_particle");
			thunder.AddComponent<ThunderParticle>();
			Host.RegisterPrefab("Prefab/effect/ThunderParticle", thunder);

			var ncmb = Host.NewPrefab("NCMB");
			ncmb.AddComponent<NCMB.NCMBManager>();
			Host.RegisterPrefab("Prefab/NCMB/NCMB", ncmb);

			var push = Host.NewPrefab("PushNotificationManager");
			push.AddComponent<Sick.PushNotificationManager>();
			Host.RegisterPrefab("Prefab/NCMB/PushNotificationManager", push);
		}

		/// <summary>Block: its frame sprite, Icon, Canvas/Text for the level, a Rigidbody2D and the Block script.</summary>
		static GameObject _block()
		{
			var block = Host.NewPrefab("Block");
			block.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprite/block/block_blue");
			block.AddComponent<Rigidbody2D>().gravityScale = 0f;
			block.AddComponent<Block>();
			Sprite("Icon", block.transform);
			var canvas = UI("Canvas", block.transform);
			Label("Text", canvas.transform);
			return block;
		}

		/// <summary>Ticker: tagged "Ticker", a background Image and Panel/Text.</summary>
		static GameObject _ticker()
		{
			var ticker = Host.NewPrefab("Ticker");
			ticker.tag = "Ticker";
			ticker.AddComponent<RectTransform>();
			ticker.AddComponent<Image>();
			ticker.AddComponent<Sick.Ticker>();
			var panel = UI("Panel", ticker.transform);
			Label("Text", panel.transform);
			return ticker;
		}

		/// <summary>DialogView: Container with TitleText, MessageText and the Button template (Image, Button, Text).</summary>
		static GameObject _dialogView()
		{
			var view = Host.NewPrefab("DialogView");
			view.AddComponent<RectTransform>();
			view.AddComponent<DialogUI>();
			var container = UI("Container", view.transform);
			Label("TitleText", container.transform);
			Label("MessageText", container.transform);
			Button("Button", container.transform, null, null);
			return view;
		}

		/// <summary>A row of the item list: Name, Icon, Description, Option01 and ButtonMark, on a Button.</summary>
		static GameObject _row(string tab)
		{
			var row = Host.NewPrefab(tab + "Row");
			row.AddComponent<RectTransform>();
			row.AddComponent<Image>();
			row.AddComponent<Button>();
			Label("Name", row.transform);
			Picture("Icon", row.transform);
			Label("Description", row.transform);
			Label("Option01", row.transform);
			Picture("ButtonMark", row.transform, "Sprite/ui/button_mark").enabled = false;
			return row;
		}

		/// <summary>An ad settings prefab: the ADG and Unity Ads accounts of one language group.</summary>
		static GameObject _adSetting(string group)
		{
			var setting = Host.NewPrefab("ADSetting_" + group);
			var adg = setting.AddComponent<ObroLin.ADGSetting>();
			adg.BANNER = new ObroLin.ADGSetting.BannerAccount { IOS_ID = "YOUR_ADG_BANNER_IOS_ID", AN_ID = "YOUR_ADG_BANNER_ANDROID_ID_" + group };
			adg.INTERSITIAL = new ObroLin.ADGSetting.InterstitialAccount { IOS_ID = "YOUR_ADG_INTERSTITIAL_IOS_ID", AN_ID = "YOUR_ADG_INTERSTITIAL_ANDROID_ID_" + group };
			var movie = setting.AddComponent<ObroLin.UnityAdsSetting>();
			movie.movieAccount = new ObroLin.UnityAdsSetting.MovieAccount { IOS_ID = "YOUR_UNITY_ADS_IOS_ID", AN_ID = "YOUR_UNITY_ADS_ANDROID_ID" };
			return setting;
		}
	}
}
