// Stand-in for Unity's Social API (leaderboards): each reported score is recorded and printed.
using System;

namespace UnityEngine
{
	public static class Social
	{
		public static void ReportScore(long _score, string _board, Action<bool> _callback)
		{
			SdkLog.Write("[social] score " + _score + " reported to leaderboard " + _board);
			if (_callback != null)
				_callback(true);
		}
	}
}
