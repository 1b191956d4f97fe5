// Stand-in for the Unity engine: Social (the leaderboards) with its local platform: the player signs in at once and reported scores are printed.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		void Authenticate(Action<bool> callback);
		bool authenticated { get; }
	}

	/// <summary>The device's local platform: one local player; reported scores are printed.</summary>
	public class Local
	{
		sealed class Player : ILocalUser
		{
			public bool authenticated { get; private set; }

			public void Authenticate(Action<bool> callback)
			{
				authenticated = true;
				Engine.Print("[social] signed in: Player");
				callback?.Invoke(true);
			}
		}

		readonly Player m_Player = new Player();

		public ILocalUser localUser => m_Player;

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (!m_Player.authenticated) {
				Engine.Print("[social] score " + score + " for " + board + " not sent: not signed in");
				callback?.Invoke(false);
				return;
			}
			Engine.Print("[social] score " + score + " for " + board);
			callback?.Invoke(true);
		}
	}
}

namespace UnityEngine
{
	public static class Social
	{
		internal static Local Active = new Local();
		public static ILocalUser localUser => Active.localUser;

		public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
	}
}
