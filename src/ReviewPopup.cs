/*
 * Offers free stars for leaving a review. GoToReview opens the store page and marks the click, and
 * the reward is granted when the app returns from background. OnApplicationPause stores the moment
 * of leaving. On resume it pays out only if at least secondsToWait passed, the popup was opened
 * and the review button was pressed.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ReviewPopup : MenuPopup
{
	public int secondsToWait = 4;
    public int freeStars = 200;

	public string iosPage = "itms-apps://itunes.apple.com/app/idYOUR_ID";
	public string androidPage = "market://details?id=com.norsatra.balls";
	private bool clicked = false;
	
	private DateTime currentTime;
	private bool enterPopup = false;
	
	[SerializeField]
	private WinPage winPage;

    [SerializeField]
    private Text uiAmount;

	private void Start(){
        // Set once in Start, so the label shows freeStars as it was at that moment.
        uiAmount.text = freeStars.ToString();
	}

	public void OpenPopup()
	{
		clicked = false;
		enterPopup = true;
		Open();
	}

	public void GoToReview()
	{
		GameManager.Instance.audioManager.PlayButtonSound();
		clicked = true;
        Application.OpenURL(androidPage);
	}

	public void ClosePopup()
	{
		GameManager.Instance.audioManager.PlayButtonSound();
		Close();
	}

    private void OnApplicationPause(bool _bg)
    {
		if(_bg){
			currentTime = DateTime.Now;
		} else {
			// Example: returning 5 seconds after leaving with secondsToWait 4 passes; returning
			// after 3 does not, and clicked stays set for the next resume.
			if((DateTime.Now.Subtract(currentTime).TotalSeconds >= secondsToWait) && enterPopup && clicked){
				// Cleared first, so a later resume cannot pay again until OpenPopup sets it.
				enterPopup = false;
                // The animation targets total plus freeStars, read before AddFreeStars changes
                // TotalCoins.
                winPage.scoreAnim.IncreaseScore(GameManager.Instance.TotalCoins, GameManager.Instance.TotalCoins + freeStars);
                GameManager.Instance.AddFreeStars(freeStars);
				GameManager.Instance.userData.Reviewed = true;
                ClosePopup();
				clicked = false;
			}
		}
    }
}
