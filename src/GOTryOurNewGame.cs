/*
 * Opens googleLink from the game-over screen every gamesToDisplay lost plays. The player needs
 * enough logins and games played, and the label stops showing once best score or logins reach
 * their caps.
 */
using UnityEngine;
using UnityEngine.UI;


public class GOTryOurNewGame : GameOverLabel
{

	public int totalLogins = 2;
	public int totalGames = 4;
	public int gamesToDisplay = 2;
    public int DontShowAfterBestScoreOver = 15;
    public int DontShowAfterTotalSessionsOver = 16;

	public string googleLink = "market://details?id=com.example.balls";
	public string iosLink = "itms-apps://itunes.apple.com/app/idYOUR_ID";

	public override bool IsAvailable()
	{
		// With the defaults, TotalLogin must be 2 to 15, TotalGamesPlayed at least 4 and BestScore
		// below 15.
		return GameManager.Instance.userData.TotalLogin >= totalLogins && GameManager.Instance.userData.TotalGamesPlayed >= totalGames && GameManager.Instance.PlaysLost % gamesToDisplay == 0 && GameManager.Instance.BestScore < DontShowAfterBestScoreOver && GameManager.Instance.userData.TotalLogin < DontShowAfterTotalSessionsOver;
	}
	public override void OnButton()
	{
		GameManager.Instance.audioManager.PlayButtonSound();
		base.OnButton();
		Application.OpenURL(googleLink);
	}
}
