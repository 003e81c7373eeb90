/*
 * Leads to page 10 once the player has enough coins for a character and locked characters remain.
 * It subscribes once to the win-a-prize page. After a prize, it hides itself if coins have fallen
 * below the character price.
 */
using UnityEngine;

public class GOWinAPrizeLabel : GameOverLabel
{
	public WinAPrizePage winAPrizePage;

    public override void Init()
    {
        if(!init)
        {
			winAPrizePage.onWinAPrize += OnwinAPrize;
            init = true;
        }
    }

    public override bool IsAvailable()
	{
		return GameManager.Instance.TotalCoins >= GameManager.Instance.CoinsToBuyCharacter && GameManager.Instance.playerManager.GetLockedCharacters().Count > 0;
	}

	public override void OnButton()
	{
		GameManager.Instance.audioManager.PlayButtonSound();
		base.OnButton();
		UIManager.Instance.ChangePage(10);
	}

	void OnwinAPrize()
	{
		if(GameManager.Instance.TotalCoins < GameManager.Instance.CoinsToBuyCharacter)
		{
			gameObject.SetActive(false);
		}
	}
}
