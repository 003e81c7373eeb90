// Stand-in for the NativeShare plugin: prints the text it would share with a screenshot.
using UnityEngine;

public class NativeShare : MonoBehaviour
{
	public void ShareScreenshotWithText(string _text)
	{
		SdkLog.Write("[share] screenshot with text: " + _text);
	}
}
