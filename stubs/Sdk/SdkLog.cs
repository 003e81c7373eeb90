// Stand-in helper for the outside services: each service call prints one line of what happened
// and keeps it in lines, so a test can read what the game sent.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class SdkLog
	{
		public static readonly List<string> lines = new List<string>();

		public static void Write(string _line)
		{
			lines.Add(_line);
			Console.Out.WriteLine(_line);
		}

		/// <summary>
		/// " {key=value, ...}" for event parameters, empty when there are none.
		/// </summary>
		public static string Format(IDictionary<string, object> _data)
		{
			if (_data == null || _data.Count == 0)
				return "";
			return " {" + string.Join(", ", _data.Select(kv => kv.Key + "=" + kv.Value)) + "}";
		}
	}
}
