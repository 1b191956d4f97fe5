// Stand-in for the Unity engine: Social (the leaderboards) with its local platform: the player signs in at once and reported scores are kept and printed.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		void Authenticate(Action<bool> callback);
		bool authenticated { get; }
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportScore(long score, string board, Action<bool> callback);
	}

	/// <summary>The device's local platform: one local player; scores kept in Reported, in order.</summary>
	public class Local : ISocialPlatform
	{
		sealed class Player : ILocalUser
		{
			public string userName => "Player";
			public bool authenticated { get; private set; }

			public void Authenticate(Action<bool> callback)
			{
				authenticated = true;
				Engine.Print("[social] signed in: " + userName);
				callback?.Invoke(true);
			}
		}

		readonly Player m_Player = new Player();

		public readonly List<KeyValuePair<string, long>> Reported = new List<KeyValuePair<string, long>>();

		public ILocalUser localUser => m_Player;

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (!m_Player.authenticated) {
				Engine.Print("[social] score " + score + " for " + board + " not sent: not signed in");
				callback?.Invoke(false);
				return;
			}
			Reported.Add(new KeyValuePair<string, long>(board, score));
			Engine.Print("[social] score " + score + " for " + board);
			callback?.Invoke(true);
		}
	}
}

namespace UnityEngine
{
	public static class Social
	{
		public static ISocialPlatform Active { get; set; } = new Local();
		public static ILocalUser localUser => Active.localUser;

		public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
	}
}
