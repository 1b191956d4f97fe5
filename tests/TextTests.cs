/*
 * Checks tickers, dialogs, localised texts and fonts, and StringManager's tag filling. Tickers
 * reads every object tagged Ticker and sorts the list by text, which each test starts with a
 * digit, so the order is fixed. Positions are anchored positions, with 480 as the top slot and 358
 * as the slot below it. The dialog and language tests drive the UI through the same simulated
 * phone and compare screen text, button colours and font names.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Levels.Tests.Play;

namespace Levels.Tests
{
	/// <summary>Tickers, dialogs and languages; the rules of StringManager.</summary>
	public class TextTests : PhoneTests
	{
		/// <summary>The tickers on screen: text and position.</summary>
		static List<(string text, float x, float y)> Tickers() =>
			GameObject.FindGameObjectsWithTag("Ticker").Select(t => (t.transform.Find("Panel/Text").GetComponent<Text>().text,
				((RectTransform)t.transform).anchoredPosition.x, ((RectTransform)t.transform).anchoredPosition.y)).OrderBy(t => t.Item1).ToList();

		// Tickers and dialogs
		[Fact]
		public void AtMostTwoTickersSlideInMoveUpAndSlideOutAndMoreAreRefused()
		{
			using var play = Ready();
			foreach (var text in new[] { "1 one", "2 two", "3 three" }) Common.ticker.add(text);
			// After three requests and 1.5 s, two tickers are on screen and the third waits.
			play.Do("wait 1.5");
			Assert.Equal(new[] { ("1 one", 132.5f, 480f), ("2 two", 132.5f, 358f) }, Tickers());
			Common.ticker.add("4 four");
			// A fourth request while three are held is refused with this log line.
			Assert.Equal("Error: Ticker MAX_REQUEST!", play.Output.Last());
			play.Do("wait 2");
			var t = Tickers();
			Assert.Equal(new[] { "1 one", "2 two", "3 three" }, t.Select(x => x.text));
			// Two seconds later, the first ticker has moved off to the right, the second has risen
			// to the top slot and the third has taken the lower one.
			Assert.True(t[0].x > 500 && t[0].y == 480, "the first slides out");
			Assert.Equal((132.5f, 480f, 358f), (t[1].x, t[1].y, t[2].y));
			play.Do("wait 4");
			// Four more seconds later, every ticker has left.
			Assert.Empty(Tickers());
			Assert.Equal(0, ExceptionCount);
		}

		[Fact]
		public void ATickerStillSlidingInMovesUpOnceTheOneAboveLeaves()
		{
			using var play = Ready();
			play.Do("wait 1");
			Common.ticker.add("1 one");
			// By 3.8 s, the first ticker is on its way out when the second is added.
			play.Do("wait 2.8");
			Common.ticker.add("2 two");
			play.Do("wait 1.5");
			// 1.5 s later, the second ticker sits alone in the top slot.
			Assert.Equal(new[] { ("2 two", 132.5f, 480f) }, Tickers());
			Common.ticker.add("3 three");
			play.Do("wait 1");
			// The third ticker takes the lower slot, 122 below the top one.
			Assert.Equal(new[] { ("2 two", 132.5f, 480f), ("3 three", 132.5f, 358f) }, Tickers());
		}

		[Fact]
		public void DialogsShowOneAtATimeNewestFirstAndAnswerWithTheLabel()
		{
			using var play = Ready();
			var answers = new List<string>();
			foreach (var title in new[] { "first", "second" }) {
				var param = DialogManager.createParam();
				param.title = title;
				param.buttonNames = new[] { "Yes", "No" };
				param.cancel_index = 1;
				param.callback = label => answers.Add(title + ":" + label);
				Common.dialog.add(param);
			}
			play.Do("wait 0.5");
			// With two dialogs queued, the later one shows first and the earlier one stays hidden.
			Assert.Contains("TitleText: second", play.Screen());
			Assert.DoesNotContain("first", play.Screen());
			// No message was set, so no MessageText is drawn.
			Assert.DoesNotContain("MessageText", play.Screen());
			// With cancel_index 1, Yes is blue and No is red.
			Assert.Equal(new[] { Pallete.BLUE, Pallete.RED }, Levels.Example.Game.DialogButtons().Select(b => b.GetComponent<Image>().color));
			play.Do("press No");
			Assert.Contains("TitleText: first", play.Screen());
			play.Do("press Yes");
			// Each callback receives the pressed label, in the order the dialogs were answered.
			Assert.Equal(new[] { "second:No", "first:Yes" }, answers);
			Assert.DoesNotContain("DialogView", play.Screen());
		}

		// Languages
		[Theory]
		[InlineData(SystemLanguage.Japanese, "最初からやり直す", "ja")]
		[InlineData(SystemLanguage.English, "Start over", "en")]
		[InlineData(SystemLanguage.German, "Neu beginnen", "noto")]
		[InlineData(SystemLanguage.Korean, "처음부터 다시", "noto")]
		[InlineData(SystemLanguage.ChineseSimplified, "重新开始", "noto")]
		[InlineData(SystemLanguage.ChineseTraditional, "重新開始", "noto")]
		[InlineData(SystemLanguage.Chinese, "重新開始", "noto")]
		[InlineData(SystemLanguage.French, "Start over", "en")]
		public void TextsAndFontsFollowTheSystemLanguage(SystemLanguage language, string startOver, string font)
		{
			using var play = Ready(language);
			play.Do("tap menu_open");
			var text = GameObject.Find("RetryButton/Text").GetComponent<Text>();
			// French gets the English text and font. German, Korean and the Chinese variants use
			// the noto font, and plain Chinese gets the traditional text.
			Assert.Equal((startOver, font), (text.text, text.font.name));
			Assert.Equal(0, ExceptionCount);
		}

		// StringManager's rules
		[Theory]
		[InlineData("WORD_BUY", "Stones", "Buy Stones")]
		[InlineData("WORD_BUY", null, "Buy [p1]")]
		[InlineData("USE_THUNDER_NEED_STONE", "Stones|3|5", "Stones needed: 3 (you have 5)")]
		[InlineData("USE_THUNDER_MESSAGE01_NG", "Thunder|Stones|3", "You need 3 Stones to use Thunder, but you don't have enough.")]
		[InlineData("MESSAGE_REVIEW_ASK", null, "Are you enjoying Levels?\nPlease leave a review or send us your feedback.")]
		[InlineData("NO_SUCH_KEY", "x", "")]
		public void StringsFillTheirTagsInOrderAndBreaksAndCommas(string key, string args, string expected)
		{
			using var play = new Play();
			// Arguments are split on "|" and fill [p1], [p2] and so on in order. With no arguments
			// the tag stays in place, and an unknown key yields an empty string.
			Assert.Equal(expected, StringManager.Instance.get(key, args?.Split('|')));
		}
	}
}
