/*
 * Saves timestamps in PlayerPrefs as the string form of DateTime.ToBinary and measures the seconds
 * elapsed since them. Reading a key with no stored value first saves the current time, so the
 * first call returns roughly zero.
 */
using UnityEngine;
using System;

public class TimeManager : MonoBehaviour {

	//--------------------------------------------------

	// 現在時刻で最終データ収集時間などの歌詞の日付を更新
	public static void updateLastSaveDate(string key) {
		System.DateTime dt = System.DateTime.Now;
		PlayerPrefs.SetString(key, dt.ToBinary().ToString());
	}

	// 最終データ
	public static double getPassedSecFromLastSaveDate(string key) {
		System.DateTime now = System.DateTime.Now;

		string lastSaveDate = _getLastSaveDateString(key);
		System.DateTime lastdateTime = System.DateTime.FromBinary(Convert.ToInt64(lastSaveDate));

		TimeSpan timeSpan = now - lastdateTime;
		return timeSpan.TotalSeconds;
	}



	private static string _getLastSaveDateString(string key) {
		string result = PlayerPrefs.GetString(key);
		if (string.IsNullOrEmpty(result)) {
			// 初期値として現在時刻にしておく
			updateLastSaveDate(key);
			return _getLastSaveDateString(key);
		}
		return result;
	}




}
