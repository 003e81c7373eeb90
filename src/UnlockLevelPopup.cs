/*
 * Offers a level unlock in exchange for watching a rewarded video. OpenPopup appends ClosePopup to
 * the caller's callback, so the base OnOkBtn both runs the unlock and closes. The ad path plays
 * the button sound, locks the ok button for four seconds and calls OnOkBtn through OnAdsTest when
 * the video closes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UnlockLevelPopup : MenuPopup {

    [SerializeField]
    private Button okButton;

    public void OpenPopup(OnOk _onOk) {
        ClearDelegates();
        // Combining delegates yields a new multicast delegate; the caller's own delegate instance
        // is unchanged.
        _onOk += ClosePopup;
        SetButtons(_onOk);


        Open();
    }

    public void ClosePopup() {
        GameManager.Instance.audioManager.PlayButtonSound();
        Close();
    }

    public void OnAdsOkBtn() {
        GameManager.Instance.audioManager.PlayButtonSound();

        StartCoroutine("DisableButton");
        GameManager.Instance.adsManager.ShowRewardedVideo(OnAdsTest);
    }

    private void OnAdsTest() {
        OnOkBtn();
    }

    public void CheckInternetAndShowAd() {
        // OnAdsOkBtn is passed as the ping's callback rather than called directly.
        GameManager.Instance.network.PingService(OnAdsOkBtn);
    }

    private IEnumerator DisableButton() {
        okButton.interactable = false;
        yield return new WaitForSeconds(4.0f);
        okButton.interactable = true;
    }
}
