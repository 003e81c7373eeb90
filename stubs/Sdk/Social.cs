// Stand-in for Unity's Social API (leaderboards): the local user signs in at once and each
// reported score is recorded and printed.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> _callback);
	}
}

namespace UnityEngine
{
	public static class Social
	{
		private class LocalUser : ILocalUser
		{
			public bool authenticated { get; private set; }

			public void Authenticate(Action<bool> _callback)
			{
				authenticated = true;
				SdkLog.Write("[social] local user signed in");
				if (_callback != null)
					_callback(true);
			}
		}

		public static ILocalUser localUser { get; } = new LocalUser();

		public static void ReportScore(long _score, string _board, Action<bool> _callback)
		{
			SdkLog.Write("[social] score " + _score + " reported to leaderboard " + _board);
			if (_callback != null)
				_callback(true);
		}
	}
}
