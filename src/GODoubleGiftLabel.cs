/*
 * Doubles a gift reward after a rewarded video. OnVideoEnd grants the gift amount again, using
 * GiftCoins when firstGiftOpened is true and FirstGiftCoins otherwise. It animates the gift page
 * score up from the current total, updates the until-next and earned labels, and then raises the
 * gift page's onDoubleGift event.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GODoubleGiftLabel : GameOverLabel
{
	[SerializeField] Button btnRef;
	[SerializeField] GiftPage giftPage;
	[SerializeField] GOUntilNextLabel untilNext;
	[SerializeField] GOEarnedLabel earnedLabel;
	bool firstGiftOpened = true;

	public override void OnButton()
	{
		GameManager.Instance.adsManager.ShowRewardedVideo(OnVideoEnd);
		StartCoroutine("DisableButton");
	}
	public override void Activate()
	{
		base.Activate();
		btnRef.interactable = true;
	}

	public void CheckInternetAndShowAd()
	{
		// OnButton is passed as PingService's first callback, so the ad is requested through the
		// network check.
		GameManager.Instance.network.PingService(OnButton, null);
	}
	public void Init(bool _firstGiftOpened)
	{
		firstGiftOpened = _firstGiftOpened;
	}
	void OnVideoEnd()
	{
		base.OnButton();
		int _totalScore = GameManager.Instance.TotalCoins + GameManager.Instance.GiftCoins;
		if(!firstGiftOpened)
		{
			_totalScore = GameManager.Instance.TotalCoins + GameManager.Instance.FirstGiftCoins;
			giftPage.scoreAnim.IncreaseScore(GameManager.Instance.TotalCoins , _totalScore);
			GameManager.Instance.AddFreeStars(GameManager.Instance.FirstGiftCoins);
		}
		else
		{
			giftPage.scoreAnim.IncreaseScore(GameManager.Instance.TotalCoins , _totalScore);
			GameManager.Instance.AddFreeStars(GameManager.Instance.GiftCoins);
		}
		// Example: CoinsToBuyCharacter 100 and TotalCoins 70 give 30, which is shown in the
		// until-next label; a value of zero or less skips that label.
		int _missingCoins = GameManager.Instance.CoinsToBuyCharacter - GameManager.Instance.TotalCoins;
		if(_missingCoins > 0)//do animation
		{
			untilNext.Activate();
			untilNext.Init(_missingCoins);
			untilNext.Animate(true);
		}
		// Shows text such as "2x25" for the amount just granted.
		earnedLabel.Init("2x" + (firstGiftOpened ? GameManager.Instance.GiftCoins : GameManager.Instance.FirstGiftCoins));

		if(giftPage.onDoubleGift != null)
		{
			giftPage.onDoubleGift();
		}
	}
	IEnumerator DisableButton()
	{
		btnRef.interactable = false;
		yield return new WaitForSeconds(4);
		btnRef.interactable = true;
	}
}
