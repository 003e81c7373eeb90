// Stand-in for the AppLovin SDK: initialisation succeeds at once.
using UnityEngine;

public static class AppLovin
{
	public static void InitializeSdk()
	{
		SdkLog.Write("[ads] AppLovin initialised");
	}
}
