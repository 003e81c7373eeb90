/*
 * Points the player to the level list every NumberOfPlaysToDisplay lost plays. This happens only
 * while fewer than completeLevelsToHide levels are finished and the current level is a mode or the
 * main endless level.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GOTryLevelsLabel : GameOverLabel
{
	public int NumberOfPlaysToDisplay = 11;
	public int completeLevelsToHide = 10;

	public override bool IsAvailable()
    {
        return GameManager.Instance.PlaysLost % NumberOfPlaysToDisplay == 0 && GameManager.Instance.userData.levelFinished.Count < completeLevelsToHide && (GameManager.Instance.currentLevel.isMode || GameManager.Instance.currentLevel.level == GameManager.Instance.MainEndlessLevel.level); 
	}
	public override void OnButton()
	{
		GameManager.Instance.audioManager.PlayButtonSound();
		base.OnButton();
		UIManager.Instance.ChangePage(Page.Levels);
	}
}
