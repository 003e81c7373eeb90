// Stand-in for the Facebook SDK: initialisation succeeds at once; app events and invites are
// recorded and printed; callbacks get a plain result.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool _isUnityShown);
	public delegate void FacebookDelegate<T>(T _result) where T : IResult;

	public interface IResult { }
	public interface IAppInviteResult : IResult { }

	public static class FB
	{
		private class AppInviteResult : IAppInviteResult { }

		public static bool IsInitialized { get; private set; }

		public static void Init(InitDelegate _onInitComplete = null, HideUnityDelegate _onHideUnity = null, string _authResponse = null)
		{
			// The hide callback and the auth response are ignored, and the callback runs at once,
			// unlike the real SDK, which initialises asynchronously.
			IsInitialized = true;
			SdkLog.Write("[facebook] initialised");
			if (_onInitComplete != null)
				_onInitComplete();
		}

		public static void LogAppEvent(string _logEvent, float? _valueToSum = null, Dictionary<string, object> _parameters = null)
		{
			SdkLog.Write("[facebook] app event " + _logEvent + (_valueToSum.HasValue ? " " + _valueToSum.Value : "") + SdkLog.Format(_parameters));
		}

		public static class Mobile
		{
			public static void AppInvite(Uri _appLinkUrl, Uri _previewImageUrl = null, FacebookDelegate<IAppInviteResult> _callback = null)
			{
				SdkLog.Write("[facebook] app invite " + _appLinkUrl + (_previewImageUrl != null ? " with image " + _previewImageUrl : ""));
				if (_callback != null)
					_callback(new AppInviteResult());
			}
		}
	}
}
