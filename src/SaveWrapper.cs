/*
 * Typed reads and writes over PlayerPrefs keys; list items are turned to and from text with the
 * invariant culture, so a list of floats reads back the same whatever the device's locale.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Every save goes through PlayerPrefs. Bools are kept as 1 or 0, lists as their items joined by
/// commas.
/// </summary>
public static class SaveWrapper {

	public static int getInt(string key, int def = 0) {
		return PlayerPrefs.GetInt(key, def);
	}

	public static void setInt(string key, int val) {
		PlayerPrefs.SetInt(key, val);
	}

	public static void incrementInt(string key) {
		// The read defaults to 0, so incrementing a key never set stores 1.
		setInt(key, getInt(key) + 1);
	}

	public static void decrementInt(string key) {
		setInt(key, getInt(key) - 1);
	}

	public static bool getBool(string key, bool def = false) {
		// Only a stored 1 reads as true; any other stored number reads as false.
		return PlayerPrefs.GetInt(key, def ? 1 : 0) == 1;
	}

	public static void setBool(string key, bool val) {
		PlayerPrefs.SetInt(key, val ? 1 : 0);
	}

	public static string getString(string key, string def = "") {
		return PlayerPrefs.GetString(key, def);
	}

	public static void setString(string key, string val) {
		PlayerPrefs.SetString(key, val);
	}

	/// <summary>
	/// A missing key gives an empty list.
	/// </summary>
	public static List<T> getList<T>(string key) {
		List<T> list = new List<T>();
		string saved = getString(key);
		// This check is needed because splitting an empty string gives one empty item, which would
		// fail to convert to a number.
		if (saved == string.Empty) {
			return list;
		}
		foreach (string s in saved.Split(',')) {
			list.Add((T)System.Convert.ChangeType(s, typeof(T), CultureInfo.InvariantCulture));
		}
		return list;
	}

	public static void setList<T>(string key, List<T> list) {
		List<string> items = new List<string>();
		foreach (T item in list) {
			items.Add(System.Convert.ToString(item, CultureInfo.InvariantCulture));
		}
		// An empty list is stored as an empty string, which getList reads back as an empty list.
		setString(key, string.Join(",", items));
	}
}
