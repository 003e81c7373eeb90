/*
 * Asks whether to enable gift notifications while counting down to the next gift. While the
 * container is active, Update shows the time left until userData.OpenGiftTimer as
 * hours:minutes:seconds. No records status 1 and closes. Yes records status 2, registers the
 * notification, locks both buttons and closes timeToWait seconds later.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class NotificationPopup : MenuPopup
{
	[SerializeField]
	private Text uiTimeLeft;

	private TimeSpan remainingTime;

	[SerializeField]
	private GameObject container;

	[SerializeField]
	private Button yesBtn;
	[SerializeField]
	private Button noBtn;

	private float timer;
	private bool clicked = false;

	public float timeToWait = 2.5f;

	public void Enter()
	{
        Open();

		yesBtn.interactable = true;
		noBtn.interactable = true;
	}

	private void Update()
	{
		if(container.activeSelf){
			remainingTime = GameManager.Instance.userData.OpenGiftTimer.Subtract(UnbiasedTime.Instance.Now());
			// Negative spans are skipped, so once the gift time has passed the label keeps its
			// last value.
			if(remainingTime.Ticks>=0){
				// TotalHours is cast so spans longer than a day keep counting hours: 26h 5m 3s
				// shows as 26:05:03.
				uiTimeLeft.text = string.Format("{0:D2}:{1:D2}:{2:D2}", (int)remainingTime.TotalHours, remainingTime.Minutes, remainingTime.Seconds);
			}
			// The close after Yes happens here, so it fires only while the container is active.
			if(clicked && Time.time >= timer)
			{
				clicked = false;
				Close();
			}
		}
	}

	public void OnNoButton(){
        GameManager.Instance.audioManager.PlayButtonSound();
		GameManager.Instance.userData.NotificationPopupStatus = 1;
		Close();
	}

	public void OnYesButton(){
        GameManager.Instance.audioManager.PlayButtonSound();
		clicked = true;
		yesBtn.interactable = false;

		noBtn.interactable = false;

		timer = Time.time + timeToWait;
		GameManager.Instance.userData.NotificationPopupStatus = 2;
		GameManager.Instance.RegisterGiftNotification();
	}
}
