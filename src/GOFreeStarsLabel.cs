/*
 * Offers a rewarded video for WinStars free stars. In the first session it counts ended games
 * until a random threshold between GamesFromFirstSessionMin and GamesFromFirstSessionMax is
 * reached. After that it counts games by score bracket. After ViewTimesToReset displays, or after
 * a watched video, the counters reset and the first session ends; Reset starts the first session
 * again with a new threshold.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GOFreeStarsLabel : GameOverLabel
{

	[SerializeField] Button btnRef;

	int viewTimesCounter = 0;

	/// <summary>
	/// Games scoring at least MinScore1 but below MinScore2.
	/// </summary>
	int gamesCounter1 = 0;
	/// <summary>
	/// Games scoring at least MinScore2.
	/// </summary>
	int gamesCounter2 = 0;
	public int GamesFromFirstSessionMin = 3;
    public int GamesFromFirstSessionMax = 4;

	public int ViewTimesToReset = 3;

	public int GamesToDisplay1 = 9;
	public int MinScore1 = 3;
	public int GamesToDisplay2 = 5;
	public int MinScore2 = 10;

	bool firstSession = true;

	int gamesToPassFirstSession = 4;

	public int WinStars = 25;
	public GameOverPage gameOverPage;
	int currentSessionCount = 0;
	public override void Init()
	{
		if(!init)
		{
			viewTimesCounter = 0;
			gamesCounter1 = 0;
			gamesCounter2 = 0;

			firstSession = true;

			// Int Random.Range excludes the maximum, hence the +1; with 3 and 4 the threshold is 3
			// or 4.
			gamesToPassFirstSession = UnityEngine.Random.Range(GamesFromFirstSessionMin, GamesFromFirstSessionMax + 1);

			// The init guard keeps this to a single subscription; OnGameEnd then runs on every
			// player death.
			EventManager.Instance.onPlayerDeath += OnGameEnd;
			init = true;
		}
	}
    public void OnGameEnd()
    {
        if(firstSession)
        {
            currentSessionCount++;
        }
        else
        {
            // The brackets exclude each other: a score of 12 counts only in gamesCounter2, a score
            // of 5 only in gamesCounter1, and a score below 3 in neither.
            if(GameManager.Instance.ActualScore >= MinScore2)
            {
                gamesCounter2++;
            }
            else if(GameManager.Instance.ActualScore >= MinScore1)
            {
                gamesCounter1++;
            }
        }
    }
    public override bool IsAvailable()
	{
        // Only this first-session path uses currentSessionCount; later sessions rely on the
        // bracket counters.
        if(firstSession && currentSessionCount >= gamesToPassFirstSession)
        {
            return true;
        }
        if(gamesCounter1 >= GamesToDisplay1 || gamesCounter2 >= GamesToDisplay2)
        {
            return true;
        }
        return false;
	}
	public override void OnButton()
	{
		GameManager.Instance.audioManager.PlayButtonSound();
        GameManager.Instance.adsManager.ShowRewardedVideo(OnVideoEnd);
        StartCoroutine("DisableButton");
	}

	public override void Activate()
	{
		viewTimesCounter ++;
        btnRef.interactable = true;

        // Example: with ViewTimesToReset 3, the third display without a watched video clears the
        // counters and ends the first session.
        if (viewTimesCounter >= ViewTimesToReset)
        {
            viewTimesCounter = 0;
            gamesCounter1 = 0;
            gamesCounter2 = 0;

            currentSessionCount = 0;
            firstSession = false;
        }
	}
	void OnVideoEnd()
	{
        viewTimesCounter = 0;
        gamesCounter1 = 0;
        gamesCounter2 = 0;

        currentSessionCount = 0;
        firstSession = false;

        gameOverPage.DisplayEarned(WinStars);
		GameManager.Instance.AddFreeStars(WinStars);
		// Decrements the shown-label count before redisplaying, since this label's reward has been
		// used.
		gameOverPage.currentLabelNumber--;
		gameOverPage.DisplayRemaining(true);

		base.OnButton();
	}
	public override void Reset()
	{
		viewTimesCounter = 0;
		gamesCounter1 = 0;
		gamesCounter2 = 0;

		currentSessionCount = 0;
		firstSession = true;

		gamesToPassFirstSession = UnityEngine.Random.Range(GamesFromFirstSessionMin, GamesFromFirstSessionMax + 1);
	}
	IEnumerator DisableButton()
	{
		btnRef.interactable = false;
		yield return new WaitForSeconds(4);
		btnRef.interactable = true;
	}
}
