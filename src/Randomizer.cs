using UnityEngine;
using System.Collections;

public static class Randomizer {

	/// <summary>
	/// The table is keyed 0..n-1 with int weights; returns a key drawn in proportion to its
	/// weight. With weights {8888, 50, 13}, 1 comes out 50 times in 8951.
	/// </summary>
	public static int makeRandomWithWeight(Hashtable weights) {
		int total = 0;
		for (int i = 0; i < weights.Count; i++) {
			total += (int)weights[i];
		}
		int value = Random.Range(0, total);
		for (int i = 0; i < weights.Count; i++) {
			value -= (int)weights[i];
			if (value < 0) {
				return i;
			}
		}
		return weights.Count - 1;
	}
}
