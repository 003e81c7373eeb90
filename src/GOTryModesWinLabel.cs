/*
 * Points the player to page 3 every NumberOfPlayerToDisplay won plays outside mode levels, while
 * userData.DisplayModeLabel is set. The tap count is stored in userData.GameModeTaps. Once it
 * reaches TapsToHide the label stops showing, and Reset reloads the count.
 */
using UnityEngine;
using UnityEngine.UI;

public class GOTryModesWinLabel : GameOverLabel
{
	int nrOfTaps = 0;
	public int NumberOfPlayerToDisplay = 14;
	public int TapsToHide = 2;
	bool shouldDisplay = true;
    public override void Init()
    {
        if(!init)
        {
            nrOfTaps = GameManager.Instance.userData.GameModeTaps;
            // With TapsToHide 2, a saved count of 2 or more keeps the label hidden.
            shouldDisplay = nrOfTaps < TapsToHide;
            init = true;
        }
    }
    
	public override bool IsAvailable()
	{
		return shouldDisplay && GameManager.Instance.PlaysWon % NumberOfPlayerToDisplay == 0 && !GameManager.Instance.currentLevel.isMode && GameManager.Instance.userData.DisplayModeLabel;
	}
	public override void OnButton()
	{
		GameManager.Instance.audioManager.PlayButtonSound();
		base.OnButton();
        GameManager.Instance.userData.GameModeTaps++;
        nrOfTaps ++;
		if(nrOfTaps >= TapsToHide)
		{
			shouldDisplay = false;
		}
		UIManager.Instance.ChangePage(3);
	}
	public override void Reset()
	{
		nrOfTaps = GameManager.Instance.userData.GameModeTaps;
		shouldDisplay = nrOfTaps < TapsToHide;
	}
}
