/*
 * Drives the continue offer after a run. OpenPopup starts a countdown shown as whole seconds and a
 * shrinking progress bar, and Update cancels the offer when the countdown expires. Choosing to
 * watch a rewarded video pauses the timer and hands OnVideoClosed to the ads manager. The reward
 * event only sets a flag, and OnVideoClosed reads that flag to either run the ok callback or
 * cancel. The reward subscription is added on open and removed on every closing path, and both
 * outcomes are sent to analytics.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Analytics;
using System.Collections.Generic;

public class ContinueCheckPopup : MenuPopup
{
    [SerializeField]
    private Text uiTimer;

	[SerializeField]
	private Image progressBar;
	
    [SerializeField]
    private GameObject popupContainer;
    [SerializeField]
    private GameObject backgroundContainer;
    [SerializeField]
    private GameObject uiTapText;

    [SerializeField]
    private Button okButton;

    private float endTime;
    private bool timerStarted = false;
    private bool adRewarded = false;

    [SerializeField]
    private float timerSeconds = 4.0f;

    private OnOk onTap;

    public bool isInContinue {
        get
        {
            return backgroundContainer.activeInHierarchy;
        }
    }

    private bool IsActive
    {
        get
        {
            return popupContainer.activeInHierarchy;
        }
    }

    public void OpenPopup(OnOk _onOk, OnCancel _onCancel, OnOk _onTap) {
        // Subscribed on each open and removed in ClosePopup and OnVideoClosed, so the handler is
        // attached only while an offer is pending.
        EventManager.Instance.onAdsRewarded += OnAdsRewarded;
        adRewarded = false;
        // onTap is reset separately because ClearDelegates only clears the base onOk and onCancel.
        onTap = null;
        ClearDelegates();

        onTap += _onTap;
        onCancel += _onCancel;

        // Only ok goes through SetButtons; cancel was added to the field directly above.
        SetButtons(_onOk);

        // With the default 4 seconds and Time.time at 10, endTime becomes 14.
        endTime = Time.time + timerSeconds;
        timerStarted = true;

        uiTimer.text = timerSeconds.ToString();
		progressBar.fillAmount = 1;
        SwitchContent(false);

        Open();

        GameManager.Instance.skipInterstitial = true;
    }

    void Update() {
        if(!timerStarted){
            return;
        }
        if(Time.time<=endTime){
            // Ceiling keeps showing 4 until a full second passes; at 2.3 seconds left the label
            // reads 3 and the fill is 2.3/4 = 0.575.
            uiTimer.text = Mathf.CeilToInt(endTime - Time.time).ToString();
			progressBar.fillAmount = (endTime - Time.time)/timerSeconds;
        } else {
            // Expiry runs the cancel callback and closes, and closing clears timerStarted so this
            // branch runs only once.
            CancelPopup();
            Debug.Log("Close din update");
        }
    }

    public void CancelPopup() {
        if(onCancel!=null){
            onCancel();
        }

        ClosePopup();
    }

    public void OnTap() {
        GameManager.Instance.audioManager.PlayButtonSound();
        if(onTap!=null){
            onTap();
        }

        ClosePopup();
    }

    public void ClosePopup() {
        // Stopping the timer keeps Update from firing CancelPopup again during the close
        // animation.
        timerStarted = false;
        EventManager.Instance.onAdsRewarded -= OnAdsRewarded;
        Close();
    }

    private void SwitchContent(bool _showText) {
        popupContainer.SetActive(!_showText);
        uiTapText.SetActive(_showText);
    }

    private void OnAdsRewarded(){
        adRewarded = true;
    }

    private void OnVideoClosed() {
		Debug.Log("somethign");
        timerStarted = false;
        GameManager.Instance.skipInterstitial = true;

        // adRewarded is set by the reward event before the video closes; without that event the
        // player is treated as having declined.
        if(adRewarded){
            // Shows the tap text in place of the popup content, then runs the ok callback through
            // the base OnOkBtn.
            SwitchContent(true);
           OnOkBtn();
            Analytics.CustomEvent("norsatra.ContinueRewarded", new Dictionary<string, object>
            {
                { "WasRewarded", true}
            });
        } else {
            Analytics.CustomEvent("norsatra.ContinueRewarded", new Dictionary<string, object>
            {
                { "WasRewarded", false}
            });
            CancelPopup();
        }

        adRewarded = false;
        EventManager.Instance.onAdsRewarded -= OnAdsRewarded;
    }

    public void ShowAd() {
        // Pauses the countdown so the offer cannot expire while the video plays.
        timerStarted = false;
        // Locks the ok button for four seconds, so repeated taps in that window cannot request
        // another video.
        StartCoroutine(DisableButton());
        GameManager.Instance.adsManager.ShowRewardedVideo(OnVideoClosed);
        Analytics.CustomEvent("norsatra.ContinuePressed", new Dictionary<string, object>
        {
            { "CurrentScore", GameManager.Instance.ActualScore},
            { "BestScore", GameManager.Instance.BestScore}
        });
    }

	private IEnumerator DisableButton() {
		okButton.interactable = false;
		yield return new WaitForSeconds(4.0f);
		okButton.interactable = true;
	}

    public void CheckInternetAndShowAd() {
        // ShowAd is handed to the network ping as its callback rather than called directly.
        GameManager.Instance.network.PingService(ShowAd);
    }

	void OnApplicationPause(bool _status){
	}
}
