/*
 * Checks background music and sound effects, the debug menu and scenes, and small helpers:
 * TimeManager, NetworkService, colour formatting, notification printing and effect clean-up. Most
 * tests read the printed [bgm] and [sound] lines, or the AudioManager's current source, to see
 * playback, fading and the on/off switches. The rest call helpers directly and compare what they
 * return, print or save. Timing checks advance the simulated clock with waits or Host.Step and
 * assert on either side of a threshold.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Area730.Notifications;
using UnityEngine;
using Xunit;
using static Levels.Tests.Play;

namespace Levels.Tests
{
	/// <summary>Music and sound, the debug tools and the utilities for callers.</summary>
	public class UtilityTests : PhoneTests
	{
		// Music and sound
		[Theory]
		[InlineData(5, "blip_breeze")]
		[InlineData(25, "blip_intro")]
		public void ResumedGamePlaysItsSavedTrackOrTheFirstWhenMissing(int track, string music)
		{
			using var play = Restart(Ready(), (KeyDefine.LAST_MUSIC_ID, track));
			// Track 5 is found; track 25 is not, so the first track plays instead.
			Assert.Equal("[bgm] play " + music + " (loop, vol 1)", play.Printed("[bgm]").Last());
		}

		[Fact]
		public void GameOverFadesTheMusicOut()
		{
			using var play = Ready();
			// Retry ends the game, and 1.5 s later the music is part-way through its fade.
			play.Do("tap menu_open", "tap retry", "press OK", "wait 1.5");
			float volume = AudioManager.Instance.CurrentAudioSource.volume;
			// A volume between 0.1 and 0.5 means the fade has begun but not finished, and no stop
			// is logged yet.
			Assert.True(volume > 0.1f && volume < 0.5f, "fading: " + volume);
			Assert.Empty(play.Printed("[bgm] stop"));
			play.Do("wait 2");
			// Two seconds later, the fade ends with a stop of the track.
			Assert.Equal(new[] { "[bgm] stop blip_intro" }, play.Printed("[bgm] stop"));
		}

		[Fact]
		public void StoppingTheMusicTwiceInAFadeLeavesTheNextTrackPlaying()
		{
			using var play = Ready();
			AudioManager.Instance.StopBgm();
			play.Do("wait 1");
			// A second stop comes during the first stop's fade, then a new track starts; 4 s
			// later, the new track is neither stopped nor faded and is still at volume 1.
			AudioManager.Instance.StopBgm();
			AudioManager.Instance.PlayBgm("blip_breeze");
			play.Do("wait 4");
			Assert.Empty(play.Printed("[bgm] stop blip_breeze"));
			Assert.Equal(1f, AudioManager.Instance.CurrentAudioSource.volume);
		}

		[Fact]
		public void ATrackAskedForByAFolderPathPlaysAndIsFoundAgain()
		{
			using var play = Ready();
			AudioManager.Instance.PlayBgm("jingle/blip_win");
			AudioManager.Instance.StopBgmImmediately();
			AudioManager.Instance.PlayBgm("jingle/blip_win");
			// Both plays log the clip's bare name, so the track is found again after the immediate
			// stop.
			Assert.Equal(2, play.Printed("[bgm] play blip_win").Count());
		}

		[Theory]
		[InlineData(1)]
		[InlineData(0)]
		public void SoundsFollowTheEventsAndMusicAndSoundHonourTheirSwitches(int on)
		{
			using var play = Ready((KeyDefine.BGM_ON, on), (KeyDefine.SOUND_ON, on));
			play.Do("swipe 1 3 right", "tap menu_open");
			// Swiping (1, 3) right leaves a level 2 blue at (2, 3) and rings levelup01; opening
			// the menu rings select01.
			Assert.Equal("B2", play.Board()[(2, 3)]);
			var sounds = play.Printed("[sound]").ToList();
			Assert.Equal(on == 1, sounds.Contains("[sound] play levelup01") && sounds.Contains("[sound] play select01"));
			// With both switches at 0, no sound line is printed and no music starts.
			Assert.Equal(on == 0, sounds.Count == 0);
			Assert.Equal(on == 1, play.Printed("[bgm] play blip_intro").Any());
			Assert.Equal(0, ExceptionCount);
		}

		// Debug tools
		[Fact]
		public void DebugRowsAreRemovedOutsideDebugMode()
		{
			using var play = Ready();
			play.Do("tap menu_open");
			Assert.False(Define.DEBUG_MODE);
			// The menu's rows are the children of List; with DEBUG_MODE false, only the debug rows
			// are gone.
			var rows = GameObject.Find("MenuListCanvas/View/ScrollView/List").transform.Cast<Transform>().Select(t => t.name);
			Assert.Contains("tutorial", rows);
			Assert.Empty(rows.Intersect(new[] { "adtype", "adshow", "thunder" }));
		}

		[Theory]
		[InlineData("adshow", "show", "//1/1")]
		[InlineData("adshow", "hide", "//0/0")]
		[InlineData("adtype", "nend", "nend/nend/0/0")]
		[InlineData("adtype", "adg", "adg/adg/0/0")]
		public void DebugAdRowsSaveTheChosenAdSettings(string row, string button, string saved)
		{
			using var play = Ready();
			Common.ui.onButtonClickForDebug(row);
			play.Do("wait 0.5");
			Assert.Contains("TitleText: debug", play.Screen());
			play.Do("press " + button);
			// The settings are saved as banner type/interstitial type/banner flag/interstitial
			// flag. show and hide clear both types and set both flags to 1 or 0, while nend and
			// adg set both types and leave both flags at 0.
			Assert.Equal(saved, string.Join("/", SaveWrapper.getString(KeyDefine.AD_BANNER_TYPE), SaveWrapper.getString(KeyDefine.AD_INTERSTITIAL_TYPE),
				SaveWrapper.getInt(KeyDefine.SHOW_BANNER_AD), SaveWrapper.getInt(KeyDefine.SHOW_INTERSTITIAL_AD)));
		}

		[Fact]
		public void DebugThunderRowOffersThunderAsWhenStuck()
		{
			// Unlocking thunder at level 1 lets the debug row offer it at once.
			using var play = Ready((KeyDefine.THUNDER_UNLOCK_LEVEL, 1));
			play.Do("tap menu_open");
			Common.ui.onButtonClickForDebug("thunder");
			play.Do("wait 3");
			Assert.Contains("TitleText: No moves left!", play.Screen());
		}

		[Fact]
		public void IconCheckSceneShowsEveryPanelIconInTurn()
		{
			// Each icon name is the third column of a CSV row after the header.
			var icons = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources/Master/PanelMaster.csv")).Skip(1).Select(l => l.Split(',')[2]).ToList();
			using var play = new Play(scene: "debugtest");
			var icon = GameObject.Find("TestBlock/Icon").GetComponent<SpriteRenderer>();
			// Eight samples 0.25 s apart give four distinct names, so each icon holds for two
			// samples.
			var seen = Enumerable.Range(0, 8).Select(_ => { play.Do("wait 0.25"); return icon.sprite?.name; }).Distinct().ToList();
			Assert.Contains(seen[0], icons);
			// The names seen must be four consecutive CSV entries, starting wherever the first
			// sample fell.
			Assert.Equal(icons.GetRange(icons.IndexOf(seen[0]), 4), seen);
			Assert.Equal(0, ExceptionCount);
		}

		[Fact]
		public void HandFollowsThePointerUnseen()
		{
			using var play = Ready();
			play.Do("swipe 0 0 up");
			var hand = GameObject.Find("Hand");
			var pointer = Input.mousePosition;
			// The hand sits at the pointer's world point, 10 units from the camera, with alpha 0
			// so that it is not seen.
			Assert.Equal(Camera.main.ScreenToWorldPoint(new Vector3(pointer.x, pointer.y, 10)), hand.transform.position);
			Assert.Equal(0f, hand.GetComponent<SpriteRenderer>().color.a);
		}

		// Utilities for callers
		[Fact]
		public void TimeManagerCountsSecondsSinceTheSavedDate()
		{
			using var play = new Play();
			// A missing key counts as about 0 s, and the call writes the current date under it.
			Assert.InRange(TimeManager.getPassedSecFromLastSaveDate("last_check"), -1, 1);
			Assert.NotEmpty(PlayerPrefs.GetString("last_check"));
			// The date is stored as DateTime.ToBinary text, so setting it 90 s back reads as 90 or
			// 91.
			PlayerPrefs.SetString("last_check", DateTime.Now.AddSeconds(-90).ToBinary().ToString());
			Assert.InRange(TimeManager.getPassedSecFromLastSaveDate("last_check"), 90, 91);
			// updateLastSaveDate resets the date, so the count drops back to about 0.
			TimeManager.updateLastSaveDate("last_check");
			Assert.InRange(TimeManager.getPassedSecFromLastSaveDate("last_check"), -1, 1);
		}

		[Fact]
		public void NetworkServiceDownloadsJsonAndTextures()
		{
			using var play = new Play();
			string url = "https://api.example/levels/config.php", json = null, offline = "not called", texture = null;
			Tack.NetworkService.Instance.downloadJson(url, node => json = node.ToString());
			Tack.NetworkService.Instance.downloadJson("https://offline.example/x.json", node => offline = "called");
			// The texture is named after the URL's last segment, config.php.
			Tack.NetworkService.Instance.downloadTexture(url, t => texture = t.name);
			Tack.NetworkService.Instance.downloadTexture("https://offline.example/x.png", t => offline = "called");
			play.Do("wait 0.5");
			Assert.Contains("\"dialog_url\":\"https://levels.example/download/android\"", json);
			// The offline requests never call back, so offline keeps its first value.
			Assert.Equal(("not called", "config.php"), (offline, texture));
		}

		[Fact]
		public void HtmlColourIsTwoHexDigitsPerChannel()
		{
			// Each channel is scaled to 0–255 and written as two hex digits: 1 gives FF, 0.5 gives
			// 127 and so 7F, and 0 gives 00. Alpha is left out.
			Assert.Equal("FF7F00", Area730.Notifications.ColorUtils.ToHtmlStringRGB(new Color(1f, 0.5f, 0f, 0.5f)));
		}

		[Fact]
		public void DataHolderPrintsEachNotification()
		{
			using var play = new Play();
			var holder = new DataHolder();
			// Delays are in milliseconds: 86,400,000 prints as 24 h, and 1,800,000 as 30 min.
			holder.notifications.Add(new NotificationInstance { id = 1, title = "Levels", body = "Come back", delay = 24L * 3600 * 1000 });
			holder.notifications.Add(new NotificationInstance { id = 2, title = "Levels", body = "Soon", delay = 30L * 60 * 1000 });
			play.Output.Clear();
			holder.print();
			Assert.Equal(new[] { "[Notifications] #1 in 24 h: Levels - Come back", "[Notifications] #2 in 30 min: Levels - Soon" }, play.Output);
		}

		[Fact]
		public void EffectIsRemovedWhenItsClipEndsAndShakesBackToRest()
		{
			using var play = new Play();
			var effect = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefab/effect/RedSquare"), new Vector3(1, 2, 0), Quaternion.identity);
			// An animation event calls the private Shake, as the effect's clip does.
			typeof(global::Animation).GetMethod("Shake", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(effect.GetComponent<global::Animation>(), null);
			// Within ten frames, the shake moves the effect off (1, 2, 0).
			Assert.Contains(Enumerable.Range(0, 10), _ => { Host.Step(); return effect.transform.position != new Vector3(1, 2, 0); });
			play.Do("wait 0.5");
			// By 0.5 s the effect is back at rest and still exists.
			Assert.Equal(new Vector3(1, 2, 0), effect.transform.position);
			Assert.True(effect != null);
			play.Do("wait 0.5");
			// By 1 s its clip has ended and the object is destroyed, which Unity's overloaded ==
			// reports as null.
			Assert.True(effect == null);
			Assert.Equal(0, ExceptionCount);
		}
	}
}
