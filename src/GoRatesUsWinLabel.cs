/*
 * Asks the player to rate the game every NumberOfPlayerToDisplay won plays until userData.Rated is
 * set. OnButton opens the store page and records the click. The rating counts only when the app
 * later returns from the background after at least secondsToWaitInBackground seconds.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GoRatesUsWinLabel : GameOverLabel
{
	public int NumberOfPlayerToDisplay = 10;
	public int secondsToWaitInBackground = 4;
	public string iosPage = "itms-apps://itunes.apple.com/app/idYOUR_ID";
	public string androidPage = "market://details?id=com.example.balls";
	DateTime currentTime;

	bool clicked = false;
    public override void Init()
    {
        if(!init)
        {
            clicked = false;
            init = true;
        }
    }
    
	public override bool IsAvailable()
	{
		return GameManager.Instance.PlaysWon % NumberOfPlayerToDisplay == 0 && !GameManager.Instance.userData.Rated;
	}
	public override void OnButton()
	{
		GameManager.Instance.audioManager.PlayButtonSound();
		clicked = true;
		Application.OpenURL(androidPage);
	}

	public override void Activate()
	{
		clicked = false;
	}

	void OnApplicationPause(bool _bg)
	{
		// Example with 4 seconds: a return after 6 seconds marks Rated and completes the label;
		// after 2 seconds clicked stays true, so a later return can still count.
		if(_bg)
		{
			 // Recorded on every pause, so the check measures only the latest stay in the
			 // background.
			 currentTime = System.DateTime.Now;
		}
		else if(secondsToWaitInBackground <= System.DateTime.Now.Subtract(currentTime).TotalSeconds && clicked)
		{
			clicked = false;
			GameManager.Instance.userData.Rated = true;
			base.OnButton();
		}
	}
}
