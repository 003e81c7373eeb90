/*
 * Offers a random not-yet-owned character for in-app purchase on the game-over screen. Init and
 * IsAvailable remove owned ids from charactersIds. IsAvailable also checks plays lost, logins,
 * games played and a per-session display cap. Activate picks the character and points the IAP
 * button at its store id. After a purchase, OnButton unlocks the character and swaps the buy
 * button for a play button, and OnPlayButton starts a game with that skin; a failed purchase
 * re-enables the button and calls Reset.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using System.Collections;
using System.Collections.Generic;

public class GOBuyCharacterLabel : GameOverLabel
{

	/// <summary>
	/// The label shows only when PlaysLost is a multiple of this value; with 11, that is at 0, 11,
	/// 22 and so on plays lost.
	/// </summary>
	[SerializeField] int NumberOfPlaysToDisplay = 11;
	[SerializeField] Image characterImage;
	[SerializeField] IAPButton iapBtn;
	[SerializeField] Button playBtn;

    [SerializeField]
    Button iapRealBtn;

	/// <summary>
	/// Cap on Activate calls between resets, counted in currentSessionCounter.
	/// </summary>
	public int displayPerSession = 2;

	public int minLoginsToDisplay = 10;
	public int minGamesToDisplayEver = 20;

	int currentSessionCounter = 0;

	/// <summary>
	/// Candidate character ids; owned ids are removed from this list in place, so it only shrinks.
	/// </summary>
	public List<int> charactersIds;
	/// <summary>
	/// Character chosen by Activate and used later by OnButton and OnPlayButton.
	/// </summary>
	int charId;

	public override void Init()
	{
		if(!init)
		{
			CheckCharacters();
			currentSessionCounter = 0;
			init = true;
		}
	}
	public override bool IsAvailable()
	{
        if (GameManager.Instance.PlaysLost % NumberOfPlaysToDisplay == 0 && 
			GameManager.Instance.userData.TotalLogin >= minLoginsToDisplay &&
			GameManager.Instance.userData.TotalGamesPlayed >= minGamesToDisplayEver && 
			currentSessionCounter < displayPerSession)
        {
			// Removes owned ids again before counting, so a character bought since Init is not
			// offered.
			CheckCharacters();
			return charactersIds.Count > 0;
        }
		return false;
	}
    public override void OnButton()
    {
		GameManager.Instance.UnlockCharacter(charId);
        iapRealBtn.gameObject.SetActive(false);
        playBtn.gameObject.SetActive(true);

        iapRealBtn.interactable = true;
    }
	public void OnPlayButton()
	{
		GameManager.Instance.SetPlayerSkin(charId);
		EventManager.Instance.SendOnStartGameEvent(GameManager.Instance.currentLevel, false);
        UIManager.Instance.ChangePage(Page.InGame);
	}

    public void OnIapBtnPressed()
    {
        GameManager.Instance.audioManager.PlayButtonSound();
        GameManager.Instance.network.PingService(null, () =>
         {
             UIManager.Instance.CloseInformationPopup();
         });
        StartCoroutine("DisableButton");
    }

    public override void Activate()
	{
        // Random.Range with ints excludes the upper bound, so with 3 ids the index is 0 to 2; this
        // needs the non-empty list that IsAvailable checked for.
        charId = charactersIds[UnityEngine.Random.Range(0, charactersIds.Count)];

		characterImage.sprite = GameManager.Instance.playerManager.GetPlayerSkin(charId).ballSkin;

		iapBtn.productId = GameManager.Instance.playerManager.GetPlayerSkin(charId).storeId;
        currentSessionCounter++;
        iapRealBtn.gameObject.SetActive(true);
        playBtn.gameObject.SetActive(false);
        iapRealBtn.interactable = true;
    }

    /// <summary>
    /// Reset also clears the session cap, so the offer can show again.
    /// </summary>
    public void OnIapBtnFailed(Product _prod , PurchaseFailureReason _reason)
    {
        iapRealBtn.interactable = true;

        Reset();
        
    }


	void CheckCharacters()
	{
		foreach(int _id in GameManager.Instance.userData.characters)
		{
			if(charactersIds.Contains(_id))
			{
				// Remove drops only the first match, so an id listed twice keeps one copy per
				// call.
				charactersIds.Remove(_id);
			}
		}
	}
	public override void Reset()
	{
		currentSessionCounter = 0;
		CheckCharacters();
	}
    IEnumerator DisableButton()
    {
        iapRealBtn.interactable = false;
        // Re-enables the buy button after four seconds even if no purchase result has arrived.
        yield return new WaitForSeconds(4);
        iapRealBtn.interactable = true;
    }
}
