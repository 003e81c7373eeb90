/*
 * Free-gift entry on the game-over screen, available once the stored gift timer has passed by
 * UnbiasedTime. Init subscribes once to the gift page's events; opening a gift hides this label
 * and redisplays the remaining labels with one fewer counted.
 */
using UnityEngine;
using UnityEngine.UI;

public class GOFreeGiftLabel : GameOverLabel
{
	public GameOverPage gameOverPage;
	public GiftPage giftPage;

    public override void Init()
    {
        if(!init)
        {
			if(giftPage != null)
			{
				giftPage.onOpenGift += OnOpenGift;
				giftPage.onDoubleGift += OnDoubleGift;
			}

            init = true;
        }
    }

    public override bool IsAvailable()
	{
		return GameManager.Instance.userData.OpenGiftTimer <= UnbiasedTime.Instance.Now();
	}

	public override void OnButton()
	{
		GameManager.Instance.audioManager.PlayButtonSound();
		base.OnButton();
		UIManager.Instance.ChangePage(9);
	}

	void OnOpenGift()
	{
		gameObject.SetActive(false);
		gameOverPage.currentLabelNumber--;
		gameOverPage.DisplayRemaining(false);
	}

	void OnDoubleGift()
	{
		gameOverPage.DisplayRemaining(false);
	}
}
