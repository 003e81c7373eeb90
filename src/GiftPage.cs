/*
 * Runs the free gift screen. Show resets it to the closed gift. OpenGiftButton hides the spin
 * button and starts a coroutine that waits for the opening animation, fires the particles, waits
 * openAnimationDelay and then calls OnGiftOpened. OnGiftOpened grants the coins, shows the earned
 * and double-gift labels, stores the next gift time in user data and raises onOpenGift, after
 * which Update counts down to that time.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
public class GiftPage : AbstractMenuPage
{
	[SerializeField]
	private GameObject firstPage;

	[SerializeField]
	private GameObject secondPage;

	[SerializeField]
	private Text headerCoins;

	[SerializeField]
	private GameObject backButton;

	[SerializeField]
	private GOEarnedLabel earnedLabel;

	[SerializeField]
	private GODoubleGiftLabel doubleGift;

	[SerializeField]
	private GOUntilNextLabel untilNext;

	[SerializeField]
	private Text untilNextTime;

	[SerializeField]
	private Animation anim;

	[SerializeField]
	private Animation openedAnimation;

	[SerializeField]
	private ParticleSystem[] giftParticle;

	[SerializeField]
	private float openAnimationDelay = 0.3f;

	[SerializeField]
	private GameObject spinButton;

	/// <summary>
	/// Minutes to wait after each gift, used in order. The current step is found again by IndexOf
	/// on the last stored value, so a repeated value resolves to its first position.
	/// </summary>
	public List<int> timesForFreeGift = new List<int>();

	public int totalLogins = 10;

	public int minutesAfterTotalLogins = 120;

	public ScoreAnimation scoreAnim;

	public OnOpenGiftDel onOpenGift;

	public OnOpenGiftDel onDoubleGift;

	private System.TimeSpan remainingTime;

	private bool giftOpened;

	/// <summary>
	/// Read in Show, so it still says whether this is the first gift after OnGiftOpened sets the
	/// user data flag to true.
	/// </summary>
	private bool firstGiftOpened;

	private int currentIndex;

	public override void Show()
	{
		base.Show();
		anim.Play("WinGiftIdle");
		giftOpened = false;
		firstPage.SetActive(true);
		secondPage.SetActive(false);
		spinButton.SetActive(true);
		untilNext.gameObject.SetActive(false);
		backButton.SetActive(true);
		UpdateHeader();
		firstGiftOpened = GameManager.Instance.userData.FirstGiftOpened;
	}

	public void OpenGiftButton()
	{
		GameManager.Instance.audioManager.PlayButtonSound();
		spinButton.SetActive(false);
		StartCoroutine(OpenGiftAnim());
	}

	private IEnumerator OpenGiftAnim()
	{
		anim.Play("OpenGiftAnimation");
		while (anim.isPlaying)
		{
			yield return new WaitForEndOfFrame();
		}
		for (int i = 0; i < giftParticle.Length; i++)
		{
			giftParticle[i].Play();
		}
		yield return new WaitForSeconds(openAnimationDelay);
		OnGiftOpened();
	}

	private void OnGiftOpened()
	{
		int lastTimeFreeGift = GameManager.Instance.userData.LastTimeFreeGift;
		// With times 5, 30 and 60 and a stored 30, the index becomes 1 and GetNextValue advances
		// to 60. A stored 60 stays at 60, and an unknown value restarts from index 0.
		if (!timesForFreeGift.Contains(lastTimeFreeGift))
		{
			currentIndex = 0;
		}
		else
		{
			currentIndex = timesForFreeGift.IndexOf(lastTimeFreeGift);
		}
		firstPage.SetActive(false);
		secondPage.SetActive(true);
		backButton.SetActive(false);
		earnedLabel.Activate();
		if (!firstGiftOpened)
		{
			scoreAnim.IncreaseScore(GameManager.Instance.TotalCoins, GameManager.Instance.TotalCoins + GameManager.Instance.FirstGiftCoins);
			GameManager.Instance.AddFreeStars(GameManager.Instance.FirstGiftCoins);
			earnedLabel.Init(GameManager.Instance.FirstGiftCoins.ToString());
		}
		else
		{
			// Status 0 opens the notification popup and status 2 registers a gift notification;
			// other values do neither.
			if (GameManager.Instance.userData.NotificationPopupStatus == 0)
			{
				UIManager.Instance.OpenNotificationPopup();
			}
			else if (GameManager.Instance.userData.NotificationPopupStatus == 2)
			{
				GameManager.Instance.RegisterGiftNotification();
			}
			scoreAnim.IncreaseScore(GameManager.Instance.TotalCoins, GameManager.Instance.TotalCoins + GameManager.Instance.GiftCoins);
			GameManager.Instance.AddFreeStars(GameManager.Instance.GiftCoins);
			earnedLabel.Init(GameManager.Instance.GiftCoins.ToString());
		}
		earnedLabel.Animate(true);
		doubleGift.gameObject.SetActive(true);
		doubleGift.Init(firstGiftOpened);
		doubleGift.Activate();
		doubleGift.Animate(false);
		// Must follow the index lookup above, because GetNextValue steps on from currentIndex.
		GameManager.Instance.userData.OpenGiftTimer = UnbiasedTime.Instance.Now().AddMinutes(GetNextValue());
		giftOpened = true;
		if (onOpenGift != null)
		{
			onOpenGift();
		}
		GameManager.Instance.userData.FirstGiftOpened = true;
	}

	private void Update()
	{
		if (giftOpened)
		{
			remainingTime = GameManager.Instance.userData.OpenGiftTimer.Subtract(UnbiasedTime.Instance.Now());
			// Tests the seconds component only, and leaves the last text in place when that
			// component is negative.
			if (remainingTime.Seconds >= 0)
			{
				untilNextTime.text = string.Format("{0:D2}:{1:D2}:{2:D2}", remainingTime.Hours, remainingTime.Minutes, remainingTime.Seconds);
			}
		}
	}

	private int GetNextValue()
	{
		// Past the login threshold the delay is fixed, and LastTimeFreeGift is left unchanged.
		if (GameManager.Instance.userData.TotalLogin >= totalLogins)
		{
			return minutesAfterTotalLogins;
		}
		if (!firstGiftOpened)
		{
			currentIndex = 0;
		}
		else if (timesForFreeGift.Count > currentIndex + 1)
		{
			currentIndex++;
		}
		// Needs at least one entry in timesForFreeGift on this path.
		GameManager.Instance.userData.LastTimeFreeGift = timesForFreeGift[currentIndex];
		return timesForFreeGift[currentIndex];
	}

	public void OnBackButton()
	{
		GameManager.Instance.audioManager.PlayButtonSound();
		UIManager.Instance.ChangePage(Page.Levels);
	}

	public void UpdateHeader()
	{
		headerCoins.text = GameManager.Instance.TotalCoins.ToString();
	}

	public void OnStoreButton()
	{
		UIManager.Instance.ChangePage(Page.Shop);
	}

	public delegate void OnOpenGiftDel();
}
