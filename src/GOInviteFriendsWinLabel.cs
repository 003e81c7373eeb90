/*
 * Game-over label after wins that opens the invite popup. It shows on every
 * NumberOfPlayerToDisplay-th won play, such as 6, 12 and 18, while best score and logins stay
 * below their caps.
 */
using UnityEngine;

public class GOInviteFriendsWinLabel : GameOverLabel
{
    public int NumberOfPlayerToDisplay = 6;
    public int DontShowAfterBestScoreOver = 10;


    public int DontShowAfterTotalSessionsOver = 15;

    public override bool IsAvailable()
    {
        return GameManager.Instance.PlaysWon % NumberOfPlayerToDisplay == 0 && GameManager.Instance.BestScore < DontShowAfterBestScoreOver && GameManager.Instance.userData.TotalLogin < DontShowAfterTotalSessionsOver;
    }
    public override void OnButton()
    {
        GameManager.Instance.audioManager.PlayButtonSound();
        UIManager.Instance.OpenInvitePopup();
    }
}
