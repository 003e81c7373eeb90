/*
 * Drives the heads-up display during play: coin and score texts, a time or tries counter, and the
 * short-lived perfect-shot, best-score and reverse-pass banners. Show subscribes to the
 * EventManager events that match currentGameplay, and Hide removes them using the same tests. The
 * gameplay type therefore must stay the same between the two calls, or handlers stay attached.
 * Update hides the timed banners once Time.time passes their deadlines, and the pause methods stop
 * play through Time.timeScale.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
public class InGamePage : AbstractMenuPage
{
	[SerializeField]
	private Text currentTimeScore;

	[SerializeField]
	private Text uiScore;

	[SerializeField]
	private Animation best;

	[SerializeField]
	private GameObject tutorial;

	[SerializeField]
	private GameObject tutBtn;

	[SerializeField]
	private GameObject pausePage;

	[SerializeField]
	private Text uiCoins;

	[SerializeField]
	private Animator starAnimator;

	/// <summary>
	/// Time.time deadline set by ActivatePerfectScore; Time.time does not advance at a timeScale of
	/// 0, so a paused game keeps the banner up.
	/// </summary>
	private float perfectShotTimer;

	private bool perfectShot;

    [SerializeField]
	private float perfectShotDuration = 1.5f;

	[SerializeField]
	private Animation perfect;

	[SerializeField]
	private Animation scoreAnimation;

	[SerializeField]
	private AudioSource audioSource;

	[SerializeField]
	private GameObject noMoreTaps;

	[SerializeField]
	private GameObject wallToWallArrow;

	[SerializeField]
	private Animation reversePass;

	[SerializeField]
	private string reversePassAnimName;

	[SerializeField]
	private float reversePassAnimDuration = 1.5f;

	[SerializeField]
	private Color newBestScoreColor;

	[SerializeField]
	private Color newBestScoreShadowColor;

	[SerializeField]
	private AudioClip[] bestScoreSounds;

	private float reversePassTimer;

	private bool reversePassActive;

	/// <summary>
	/// Set only in Awake, so the tutorial overlay appears at most once per page instance, even if
	/// fromTutorial stays set.
	/// </summary>
	private bool tutorialFirstTime = true;

	/// <summary>
	/// Cleared in each Show, so the new-best announcement can fire once per round.
	/// </summary>
	private bool didShowNewBest;

	[SerializeField]
	private Shadow scoreShadow;

	private Color defaultScoreColor;

	private Color defaultScoreShadowColor;

	protected override void Awake()
	{
		base.Awake();
		EventManager.Instance.onChangeSkin += OnChangeSkin;
		tutorialFirstTime = true;
		// Captures the inspector colours so Show can undo the new-best colours left from the
		// previous round.
		scoreShadow = uiScore.gameObject.GetComponent<Shadow>();
		defaultScoreShadowColor = scoreShadow.effectColor;
		defaultScoreColor = uiScore.color;
	}

	public override void Show()
	{
		base.Show();
		uiCoins.text = GameManager.Instance.TotalCoins.ToString();
		uiScore.text = GameManager.Instance.LevelCollectCoins.ToString();
		uiScore.color = defaultScoreColor;
		scoreShadow.effectColor = defaultScoreShadowColor;
		// Added here and removed in Hide, so each Show and Hide pair leaves a single handler.
		EventManager.Instance.onPlayerCoin += OnPlayerCoin;
		container.SetActive(true);
		best.gameObject.SetActive(false);
		didShowNewBest = false;
		perfect.gameObject.SetActive(false);
		noMoreTaps.SetActive(false);
		if (tutorialFirstTime && GameManager.Instance.fromTutorial)
		{
			tutorialFirstTime = false;
			tutorial.SetActive(true);
			tutBtn.SetActive(true);
		}
		Debug.Log(GameManager.Instance.currentLevel.currentGameplay);
		// Both modes share the counter. LimitPlayer starts it at the tries count, and
		// onTimePlayerTime then overwrites it. N0 rounds to whole numbers, so 12.6 shows as 13.
		if (GameManager.Instance.currentLevel.currentGameplay == PlayerType.TimePlayer || GameManager.Instance.currentLevel.currentGameplay == PlayerType.LimitPlayer)
		{
			EventManager.Instance.onTimePlayerTime += ChangeTimeText;
			currentTimeScore.gameObject.SetActive(true);
			if (GameManager.Instance.currentLevel.currentGameplay == PlayerType.LimitPlayer)
			{
				currentTimeScore.text = GameManager.Instance.playerManager.GetCurrentTries.ToString("N0");
			}
		}
		else
		{
			currentTimeScore.gameObject.SetActive(false);
		}
		if (GameManager.Instance.currentLevel.currentGameplay == PlayerType.ThreePointLimit)
		{
			EventManager.Instance.onUnderpass += ActivateReversePass;
			EventManager.Instance.onThreePointLimitCantJump += CantJump;
			EventManager.Instance.onThreePointLimit += CanJump;
		}
		if (GameManager.Instance.currentLevel.currentGameplay == PlayerType.WallToWall)
		{
			wallToWallArrow.SetActive(true);
			EventManager.Instance.onPlayerHitWall += OnChangeDirection;
		}
		else
		{
			wallToWallArrow.SetActive(false);
		}
	}

	private void OnChangeDirection()
	{
		Debug.Log("Change Dir");
		// A half turn about Z flips the arrow on every wall hit; Show does not reset it.
		wallToWallArrow.transform.Rotate(new Vector3(0f, 0f, 180f));
	}

	private void CantJump()
	{
		noMoreTaps.SetActive(true);
	}

	// Joined to onThreePointLimit, whose bool says the ball is inside the zone: leaving it hides
	// the sign.
	private void CanJump(bool _isInside)
	{
		if (!_isInside)
		{
			noMoreTaps.SetActive(false);
		}
	}

	private void ChangeTimeText(float _time)
	{
		currentTimeScore.text = _time.ToString("N0");
	}

	private void OnChangeSkin(PlayerSkin _skin)
	{
		if (_skin.environment.starUIController != null)
		{
			starAnimator.runtimeAnimatorController = _skin.environment.starUIController;
		}
	}

	public override void Hide(OnHideAnimationEnd _hide)
	{
		base.Hide(_hide);
		EventManager.Instance.onPlayerCoin -= OnPlayerCoin;
		if (GameManager.Instance.currentLevel.currentGameplay == PlayerType.TimePlayer || GameManager.Instance.currentLevel.currentGameplay == PlayerType.LimitPlayer)
		{
			EventManager.Instance.onTimePlayerTime -= ChangeTimeText;
		}
		if (GameManager.Instance.currentLevel.currentGameplay == PlayerType.ThreePointLimit)
		{
			EventManager.Instance.onUnderpass -= ActivateReversePass;
			EventManager.Instance.onThreePointLimitCantJump -= CantJump;
			EventManager.Instance.onThreePointLimit -= CanJump;
		}
		Debug.Log(GameManager.Instance.currentLevel.currentGameplay);
		if (GameManager.Instance.currentLevel.currentGameplay == PlayerType.WallToWall)
		{
			Debug.Log("Unregister");
			EventManager.Instance.onPlayerHitWall -= OnChangeDirection;
		}
	}

	private void Update()
	{
		if (perfectShot && Time.time >= perfectShotTimer)
		{
			perfectShot = false;
			perfect.gameObject.SetActive(false);
		}
		if (reversePassActive && Time.time >= reversePassTimer)
		{
			reversePassActive = false;
			reversePass.gameObject.SetActive(false);
		}
	}

	private void OnPlayerCoin(int _points)
	{
		// The score shown is collected coins divided by CoinMultiplier: 10 collected with a
		// multiplier of 2 shows 5. The best check uses the same divided value, while the coin text
		// adds the undivided amount.
		uiScore.text = (GameManager.Instance.LevelCollectCoins / GameManager.Instance.CoinMultiplier).ToString();
		if (scoreAnimation != null)
		{
			scoreAnimation.Play();
		}
		// The first coin that lifts the score above BestScore starts the banner. On the next coin,
		// didShowNewBest sends control to the else branch, which hides the banner, while the
		// new-best colours stay.
		if (GameManager.Instance.currentLevel.isendless && GameManager.Instance.LevelCollectCoins > 0)
		{
			if (GameManager.Instance.LevelCollectCoins / GameManager.Instance.CoinMultiplier > GameManager.Instance.currentLevel.BestScore && !didShowNewBest)
			{
				ActivateBestScore();
			}
			else if (best.gameObject.activeInHierarchy)
			{
				best.gameObject.SetActive(false);
			}
		}
		uiCoins.text = (GameManager.Instance.TotalCoins + GameManager.Instance.LevelCollectCoins).ToString();
		// Points of 2 or more count as a perfect shot.
		if (_points >= 2)
		{
			ActivatePerfectScore();
		}
	}

	public void OnTutBtn()
	{
		tutBtn.SetActive(false);
		tutorial.SetActive(false);
		GameManager.Instance.playerManager.ExitTutorialMode();
	}

	private void ActivateBestScore()
	{
		didShowNewBest = true;
		uiScore.color = newBestScoreColor;
		scoreShadow.effectColor = newBestScoreShadowColor;
		best.gameObject.SetActive(true);
		best.Play("BestScoreStart");
		// Random.Range with ints excludes the upper bound, so any clip index can be picked; the
		// array needs at least one clip.
		audioSource.clip = bestScoreSounds[UnityEngine.Random.Range(0, bestScoreSounds.Length)];
		audioSource.Play();
		StartCoroutine(OnIdleAnimation());
	}

	private void ActivatePerfectScore()
	{
		perfectShot = true;
		perfectShotTimer = Time.time + perfectShotDuration;
		perfect.gameObject.SetActive(true);
		perfect.Play("PerfectShotStart");
		GameManager.Instance.audioManager.PlayPerfectShot();
		// Started by name, so renaming OnIdlePerfect breaks this string lookup.
		StartCoroutine("OnIdlePerfect");
	}

	private void ActivateReversePass()
	{
		// The banner is shown only while the current player, cast to DefaultPlayer, cannot score.
		if (GameManager.Instance.currentLevel.currentGameplay == PlayerType.ThreePointLimit && !((DefaultPlayer)GameManager.Instance.playerManager.currentPlayer).canScore)
		{
			reversePassActive = true;
			reversePassTimer = Time.time + reversePassAnimDuration;
			reversePass.gameObject.SetActive(true);
			reversePass.Play();
		}
	}

	private IEnumerator OnReveserPassAnim()
	{
		while (reversePass.isPlaying)
		{
			yield return new WaitForEndOfFrame();
		}
		reversePass.Play();
	}

	private IEnumerator OnIdleAnimation()
	{
		while (best.isPlaying)
		{
			yield return new WaitForEndOfFrame();
		}
		best.Play("BestScoreIdle");
	}

	private IEnumerator OnIdlePerfect()
	{
		while (perfect.isPlaying)
		{
			yield return new WaitForEndOfFrame();
		}
		perfect.Play("PerfectShotIdle");
	}

	public void OnPauseGame()
	{
		pausePage.SetActive(true);
		Time.timeScale = 0f;
	}

	public void OnResumeGame()
	{
		pausePage.SetActive(false);
		Time.timeScale = 1f;
	}

	private void OnApplicationPause(bool _status)
	{
		// Going to the background with the page visible opens the pause page, unless the continue
		// popup is up, in which case time is only frozen. Returning with the popup up restores
		// time, while returning without it leaves the pause page up for OnResumeGame.
		if (container.activeSelf && _status && !UIManager.Instance.IsContinuePopupAvtive)
		{
			OnPauseGame();
		}
		else if (container.activeSelf && _status && UIManager.Instance.IsContinuePopupAvtive)
		{
			Debug.Log("InGamePage OnApplicationPaused pause");
			Time.timeScale = 0f;
		}
		else if (container.activeSelf && !_status && UIManager.Instance.IsContinuePopupAvtive)
		{
			Debug.Log("InGamePage OnApplicationPaused unpause");
			Time.timeScale = 1f;
		}
	}
}
