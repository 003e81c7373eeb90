/*
 * Fills the end-of-round screen and routes its buttons. Awake sorts both label lists by priority
 * and initialises them once. Each Show that follows a game writes the score, then the level or
 * endless path turns on up to two available labels in priority order and may add the
 * coins-until-next label; on endless levels it also checks for a new best. currentLabelNumber and
 * activeLabels carry what is on screen from the set-up methods to DisplayRemaining, ClearLabels
 * and Hide. untilNext.deathCounter counts game-over screens between showings of the
 * coins-until-next label.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
public class GameOverPage : AbstractMenuPage
{
	[SerializeField]
	private Text uiCoins;

	[SerializeField]
	private Text currentScore;

	[SerializeField]
	private Text bestScore;

	[SerializeField]
	private Animation labeledScoreAnimation;

	[SerializeField]
	private GOEarnedLabel earnedLabel;

	[SerializeField]
	private GOUntilNextLabel untilNext;

	[SerializeField]
	private ScoreAnimation scoreAnim;

	[SerializeField]
	private Animator starAnimator;

	[SerializeField]
	private NativeShare nativeShare;

	[SerializeField]
	private Button shareButton;

	/// <summary>
	/// Number of labels turned on in the current round; the set-up loops stop at 2, and
	/// DisplayRemaining returns early once it reaches 2.
	/// </summary>
	public int currentLabelNumber;

	public List<GameOverLabel> labels;

	public List<GameOverLabel> levelLabels;

	[SerializeField]
	private GameObject chTutorial;

	private List<GameOverLabel> sortedLabels = new List<GameOverLabel>();

	private List<GameOverLabel> sortedLevelLabels = new List<GameOverLabel>();

	/// <summary>
	/// Holds the label objects the set-up loops turned on, so Hide and ClearLabels can switch
	/// exactly those off again.
	/// </summary>
	public List<GameObject> activeLabels = new List<GameObject>();

	private void OnChangeSkin(PlayerSkin _skin)
	{
		if (_skin.environment.starUIController != null)
		{
			starAnimator.runtimeAnimatorController = _skin.environment.starUIController;
		}
		// This is an exact type test. An environment whose runtime type derives from
		// EnvironmentSkin shows the tutorial object until the user data flag is set, while a plain
		// EnvironmentSkin hides it.
		if (_skin.environment.GetType() != typeof(EnvironmentSkin) && !GameManager.Instance.userData.CompletedChTutorial)
		{
			chTutorial.SetActive(true);
		}
		else
		{
			chTutorial.SetActive(false);
		}
	}

	protected override void Awake()
	{
		base.Awake();
		EventManager.Instance.onChangeSkin += OnChangeSkin;
		EventManager.Instance.onKiipCurrencyReward += onKiipCurrencyReward;
		// OrderBy is ascending and stable, so the lowest PriorityLevel is offered a slot first and
		// equal priorities keep their list order.
		sortedLabels = labels.OrderBy((GameOverLabel o) => o.PriorityLevel).ToList();
		sortedLevelLabels = levelLabels.OrderBy((GameOverLabel o) => o.PriorityLevel).ToList();
		SetupLabels();
	}

	private void SetupLabels()
	{
		foreach (GameOverLabel sortedLabel in sortedLabels)
		{
			sortedLabel.Init();
		}
		foreach (GameOverLabel sortedLevelLabel in sortedLevelLabels)
		{
			sortedLevelLabel.Init();
		}
	}

	public void ResetLabels()
	{
		foreach (GameOverLabel sortedLabel in sortedLabels)
		{
			sortedLabel.Reset();
		}
		foreach (GameOverLabel sortedLevelLabel in sortedLevelLabels)
		{
			sortedLevelLabel.Reset();
		}
	}

	public override void Show()
	{
		base.Show();
		labeledScoreAnimation.gameObject.SetActive(false);
		uiCoins.text = GameManager.Instance.TotalCoins.ToString();
		GameManager.Instance.playerManager.cameraFollow.StartBlur();
		// FromGame is cleared below, so showing this page again without a new round skips the
		// score text, the label set-up and the death count.
		if (GameManager.Instance.FromGame)
		{
			currentScore.text = GameManager.Instance.ActualScore.ToString();
			if (GameManager.Instance.currentLevel.isendless)
			{
				bestScore.text = "BEST " + GameManager.Instance.currentLevel.BestScore;
				bestScore.gameObject.SetActive(true);
			}
			else
			{
				bestScore.gameObject.SetActive(false);
			}
			if (!GameManager.Instance.currentLevel.isendless)
			{
				SetUpLevelLables();
			}
			else
			{
				SetUpLabels();
			}
			GameManager.Instance.FromGame = false;
			GameManager.Instance.adsManager.ShowAdmobBanner();
		}
	}

	public override void Hide(OnHideAnimationEnd _hide)
	{
		if (earnedLabel.gameObject.activeSelf)
		{
			earnedLabel.gameObject.SetActive(false);
		}
		GameManager.Instance.playerManager.cameraFollow.StopBlur();
		untilNext.gameObject.SetActive(false);
		GameManager.Instance.adsManager.HideAdmobBanner();
		if (activeLabels.Count > 0)
		{
			foreach (GameObject activeLabel in activeLabels)
			{
				activeLabel.SetActive(false);
			}
			activeLabels.Clear();
		}
		base.Hide(_hide);
	}

	private void ClearLabels()
	{
		if (activeLabels.Count > 0)
		{
			foreach (GameObject activeLabel in activeLabels)
			{
				activeLabel.SetActive(false);
			}
			activeLabels.Clear();
		}
		earnedLabel.gameObject.SetActive(false);
		untilNext.gameObject.SetActive(false);
		currentLabelNumber = 0;
	}

	private void SetUpLevelLables()
	{
		// Clearing first turns off the previous round's labels and restarts the count at 0.
		ClearLabels();
		foreach (GameOverLabel sortedLevelLabel in sortedLevelLabels)
		{
			if (sortedLevelLabel.IsAvailable())
			{
				currentLabelNumber++;
				sortedLevelLabel.gameObject.SetActive(true);
				sortedLevelLabel.Activate();
				// Only the second label gets true. The first available label arrives with a count
				// of 1 and Animate(false), the next with 2 and Animate(true), and then the loop
				// breaks.
				sortedLevelLabel.Animate(currentLabelNumber == 2);
				activeLabels.Add(sortedLevelLabel.gameObject);
				if (currentLabelNumber == 2)
				{
					break;
				}
			}
		}
		// This counts every game-over screen on this path. When fewer than two labels showed and
		// the count reaches deathsToDisplay, DisplayRemaining is tried. It zeroes the count only
		// if it actually shows the label, so otherwise the attempt repeats each round.
		untilNext.deathCounter++;
		if (currentLabelNumber < 2 && untilNext.deathCounter >= untilNext.deathsToDisplay)
		{
			DisplayRemaining(true);
		}
	}

	private void SetUpLabels()
	{
		ClearLabels();
		foreach (GameOverLabel sortedLabel in sortedLabels)
		{
			if (sortedLabel.IsAvailable())
			{
				sortedLabel.gameObject.SetActive(true);
				currentLabelNumber++;
				sortedLabel.Activate();
				sortedLabel.Animate(currentLabelNumber == 2);
				activeLabels.Add(sortedLabel.gameObject);
				if (currentLabelNumber == 2)
				{
					break;
				}
			}
		}
		untilNext.deathCounter++;
		if (currentLabelNumber < 2 && untilNext.deathCounter >= untilNext.deathsToDisplay)
		{
			DisplayRemaining(true);
		}
		// Only the endless path checks the best score.
		CheckBestScore();
	}

	public void OnRefreshButton()
	{
		GameManager.Instance.audioManager.PlayButtonSound();
		EventManager.Instance.SendOnStartGameEvent(GameManager.Instance.currentLevel, false);
		UIManager.Instance.ChangePage(Page.InGame);
	}

	public void OnHomeButton()
	{
		GameManager.Instance.audioManager.PlayButtonSound();
		Analytics.CustomEvent("about5.HomeButtonPressed", new Dictionary<string, object>
		{
			{ "GameMode", GameManager.Instance.currentLevel.currentGameplay.ToString("g") },
			{ "Level", GameManager.Instance.currentLevel.levelIndex },
			{ "IsEndless", GameManager.Instance.currentLevel.isendless }
		});
		UIManager.Instance.ChangePage(Page.Home);
	}

	private void CheckBestScore()
	{
		Debug.Log("Show Game over Best Score");
		GameManager.Instance.newBestScore = false;
		// The comparison is strict. With a best of 40, a score of 40 changes nothing, while 41
		// sets newBestScore, stores 41 as BestScore and plays the labeled score animation.
		if (GameManager.Instance.currentLevel.isendless && GameManager.Instance.ActualScore > GameManager.Instance.currentLevel.BestScore)
		{
			GameManager.Instance.newBestScore = true;
			bestScore.gameObject.SetActive(true);
			GameManager.Instance.currentLevel.BestScore = GameManager.Instance.ActualScore;
			bestScore.text = "Best " + GameManager.Instance.currentLevel.BestScore;
			labeledScoreAnimation.gameObject.SetActive(true);
			labeledScoreAnimation.Play();
		}
		else if (!GameManager.Instance.currentLevel.isendless)
		{
			bestScore.gameObject.SetActive(false);
		}
	}

	public void DisplayEarned(int _number)
	{
		// Only animates the coin display from the current total to the total plus _number; the
		// coins are not added here.
		scoreAnim.IncreaseScore(GameManager.Instance.TotalCoins, GameManager.Instance.TotalCoins + _number);
		earnedLabel.Init(_number.ToString());
		earnedLabel.gameObject.SetActive(true);
	}

	public void DisplayRemaining(bool _animation = false)
	{
		// Skips when two labels fill the screen or the player holds at most half the price. With a
		// price of 1000, 500 coins shows nothing, 600 coins shows 400 missing, and 1000 or more
		// hides the label.
		if (currentLabelNumber >= 2 || GameManager.Instance.TotalCoins <= GameManager.Instance.CoinsToBuyCharacter / 2)
		{
			return;
		}
		int missingCoins = GameManager.Instance.CoinsToBuyCharacter - GameManager.Instance.TotalCoins;
		if (missingCoins > 0)
		{
			untilNext.deathCounter = 0;
			untilNext.Init(missingCoins);
			untilNext.gameObject.SetActive(true);
			Debug.Log("animation " + _animation);
			if (_animation)
			{
				// Passes true when exactly one other label is on screen.
				untilNext.Animate(currentLabelNumber == 1);
			}
			uiCoins.text = GameManager.Instance.TotalCoins.ToString();
		}
		else
		{
			untilNext.gameObject.SetActive(false);
		}
	}

	public void OnStoreButton()
	{
		UIManager.Instance.ChangePage(Page.Shop);
	}

	private void OnApplicationPause(bool _status)
	{
		// On a resume (false) that the ads manager did not flag, the labels are reset and the
		// death count restarts.
		if (!_status && !GameManager.Instance.adsManager.fromAds)
		{
			ResetLabels();
			untilNext.deathCounter = 0;
		}
	}

	public void OnShareScoreButton()
	{
		GameManager.Instance.audioManager.PlayButtonSound();
		string message = "Can you beat this high score? #" + GameManager.Instance.ActualScore + " #DunkALot";
		nativeShare.ShareScreenshotWithText(message);
		// Started by name, so renaming DisableShareButton breaks this string lookup.
		StartCoroutine("DisableShareButton");
		Analytics.CustomEvent("about5.ShareScore", new Dictionary<string, object>
		{
			{ "CurrentScore", GameManager.Instance.ActualScore.ToString("g") }
		});
	}

	public void OnCharacterPage()
	{
		GameManager.Instance.audioManager.PlayButtonSound();
		UIManager.Instance.ChangePage(Page.Shop);
	}

	private IEnumerator DisableShareButton()
	{
		// WaitForSeconds uses scaled time, so the three-second lockout stretches while
		// Time.timeScale is 0.
		shareButton.interactable = false;
		yield return new WaitForSeconds(3f);
		shareButton.interactable = true;
	}

	public void onKiipCurrencyReward(int quantity)
	{
		// Only refreshes the text from TotalCoins; the quantity argument is not added here.
		uiCoins.text = GameManager.Instance.TotalCoins.ToString();
	}
}
