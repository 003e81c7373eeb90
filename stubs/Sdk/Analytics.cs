// Stand-in for Unity Analytics: records and prints each custom event.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok }

	public static class Analytics
	{
		public static AnalyticsResult CustomEvent(string _customEventName, IDictionary<string, object> _eventData)
		{
			SdkLog.Write("[analytics] " + _customEventName + SdkLog.Format(_eventData));
			return AnalyticsResult.Ok;
		}
	}
}
