// Stand-in for Fabric Answers: records and prints each custom event.
using System.Collections.Generic;
using UnityEngine;

namespace Fabric.Answers
{
	public static class Answers
	{
		public static void LogCustom(string _eventName, Dictionary<string, object> _customAttributes = null)
		{
			SdkLog.Write("[answers] " + _eventName + SdkLog.Format(_customAttributes));
		}
	}
}
