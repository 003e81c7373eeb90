/*
 * Shows a countdown to the next free gift every deathsToDisplay lost plays while the gift timer is
 * still in the future. When Update finds that the time has passed, the label swaps itself for the
 * free-gift label and adds that label to the page's active list.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GOGiftTimerLabel : GameOverLabel
{
	[SerializeField] Text counterText;
	[SerializeField] GOFreeGiftLabel freeGift;
	[SerializeField] GameOverPage GameOverPage;

	public int deathsToDisplay = 3;

	TimeSpan remainingTime;
	
	public override bool IsAvailable()
	{
		return GameManager.Instance.PlaysLost % deathsToDisplay == 0 && GameManager.Instance.userData.OpenGiftTimer >= UnbiasedTime.Instance.Now();
	}

	void Update()
	{
		remainingTime = GameManager.Instance.userData.OpenGiftTimer.Subtract(UnbiasedTime.Instance.Now());
        if(remainingTime.TotalSeconds >= 0)
        {
            counterText.text = string.Format("{0:D2}:{1:D2}:{2:D2}" , remainingTime.Hours, remainingTime.Minutes, remainingTime.Seconds);
        }
        else
        {
            ActivateFreeGift();
        }
	}

	void ActivateFreeGift()
	{
		freeGift.gameObject.SetActive(true);
		freeGift.Activate();
		freeGift.Animate(true);
		// Deactivating this object stops Update, so the swap runs only once.
		gameObject.SetActive(false);

		GameOverPage.activeLabels.Add(freeGift.gameObject);

	}
}
