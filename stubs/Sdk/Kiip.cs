// Stand-in for the Kiip rewards SDK: saving a moment reports it saved; showing a poptart prints it.
using System;
using UnityEngine;

public static class Kiip
{
	/// <summary>
	/// A reward's content, as the SDK's content event would pass it.
	/// </summary>
	public class Content
	{
		public int quantity;
	}

	public static event Action<bool> onSaveMomentFinishedEvent;

	public static void saveMoment(string _momentId)
	{
		SdkLog.Write("[kiip] moment " + _momentId + " saved");
		if (onSaveMomentFinishedEvent != null)
			onSaveMomentFinishedEvent(true);
	}

	public static void showPoptart()
	{
		SdkLog.Write("[kiip] poptart shown");
	}
}
