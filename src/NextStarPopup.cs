/*
 * Shows the player's star progress. OpenPopup sets the next-star score text and enables exactly
 * one star object for 1, 2 or 3 stars. At three stars the next-score line is hidden and the
 * third-star container is shown instead. Any other count, including 0, shows no star and keeps the
 * next-score line.
 */
using UnityEngine;
using UnityEngine.UI;


public class NextStarPopup : MenuPopup {

    [SerializeField]
    private Text title;
    [SerializeField]
    private Text info;
    [SerializeField]
    private Text currentScoreText;
	
    [SerializeField]
    private Text nextScoreText;
	
    [SerializeField]
    private GameObject oneStar;
    [SerializeField]
    private GameObject secondStar;
    [SerializeField]
    private GameObject thridStar;
	[SerializeField]
	private GameObject thirdStarContainer;

    private bool waitAnimStarted = false;

    public void OpenPopup(int currentStars,int _currentPoints, int _nextPoints) {
		// Set before the switch, even though the three-star case hides this text afterwards.
		nextScoreText.text = "NEXT STAR AT SCORE "+ _nextPoints;
		Debug.Log(currentStars);
		
		// Every case sets all five objects, so no state from an earlier opening carries over.
		switch(currentStars)
		{
			case 1:
				nextScoreText.gameObject.SetActive(true);
				thirdStarContainer.SetActive(false);
				oneStar.SetActive(true);

				secondStar.SetActive(false);
				
				thridStar.SetActive(false);
			break;
			case 2:
				nextScoreText.gameObject.SetActive(true);
				thirdStarContainer.SetActive(false);
				oneStar.SetActive(false);
				
				secondStar.SetActive(true);
				
				thridStar.SetActive(false);
			break;
			case 3:
				nextScoreText.gameObject.SetActive(false);
				thirdStarContainer.SetActive(true);
				
				oneStar.SetActive(false);
				
				secondStar.SetActive(false);
				
				thridStar.SetActive(true);
			break;
			default:
				nextScoreText.gameObject.SetActive(true);
				thirdStarContainer.SetActive(false);
				oneStar.SetActive(false);
				
				secondStar.SetActive(false);
				
				thridStar.SetActive(false);
			break;
		}

        Open();
    }

    public void ClosePopup() {
        
        Close();
    }

    public void PlaySound() {
        GameManager.Instance.audioManager.PlayButtonSound();
    }

}
