/*
 * Reads the saved best and total scores and sends each to its own leaderboard through Unity's
 * Social API; Auth is the sign-in step those sends depend on.
 */
using UnityEngine;

/// <summary>
/// Leaderboards through Social. Scores are reported only once the player is signed in.
/// </summary>
public static class RankingUtility {

	public static void Auth() {
		Social.localUser.Authenticate(success => {
			Debug.Log("RankingUtility Auth: " + success);
		});
	}

	public static void bestscore() {
		_report(SaveWrapper.getInt(KeyDefine.HIGH_SCORE), Define.LEADERBOARD_ID_BEST);
	}

	public static void totalscore() {
		_report(SaveWrapper.getInt(KeyDefine.TOTAL_ALL_SCORE), Define.LEADERBOARD_ID_TOTAL);
	}

	private static void _report(int score, string leaderboard_id) {
		// A report made before sign-in is dropped, not kept for later, so the score has to be sent
		// again after Auth succeeds.
		if (!Social.localUser.authenticated) {
			return;
		}
		Social.ReportScore(score, leaderboard_id, success => {
			Debug.Log("RankingUtility ReportScore " + leaderboard_id + ": " + score + " " + success);
		});
	}
}
