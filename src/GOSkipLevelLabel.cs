/*
 * Offers to skip a non-endless level after the player dies on it gamesToDisplay times in a row.
 * OnPlayerAction, subscribed to player death, counts consecutive deaths per level name. OnButton
 * plays a rewarded video, and finishing the video unlocks the current level.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GOSkipLevelLabel : GameOverLabel
{
	[SerializeField] Button btnRef;

	public int gamesToDisplay = 3;

	int numberOfPlays = 0;

	string currentLevel = string.Empty;
    public override void Init()
    {
        if(!init)
        {
			numberOfPlays = 0;
			EventManager.Instance.onPlayerDeath += OnPlayerAction;
            init = true;
        }
    }

	public override void Activate()
	{
		base.Activate();
		btnRef.interactable = true;
	}

	void OnPlayerAction()
	{
		if(!GameManager.Instance.currentLevel.isendless)
		{
			if(GameManager.Instance.currentLevel.level == currentLevel)
			{
				numberOfPlays++;
			}
			else
			{
				// A death on a different level restarts the count at 1 for that level.
				numberOfPlays = 1;
				currentLevel = GameManager.Instance.currentLevel.level;
			}
		}
	}

	public override bool IsAvailable()
	{
		return (numberOfPlays >= gamesToDisplay);
	}

	public override void OnButton()
	{
		GameManager.Instance.audioManager.PlayButtonSound();
		GameManager.Instance.adsManager.ShowRewardedVideo(() => 
		{
			GameManager.Instance.currentLevel.OnUnlock();
			base.OnButton();
		});
		// The count is cleared when the video is requested, not when it finishes.
		numberOfPlays = 0;
		StartCoroutine("DisableButton");
	}
	IEnumerator DisableButton()
	{
		btnRef.interactable = false;
		yield return new WaitForSeconds(4);
		btnRef.interactable = true;
	} 
	public override void Reset()
	{
		numberOfPlays = 0;
	}
}
