/*
 * Share buttons for inviting friends. Each handler plays the button sound and then hands off to
 * the platform, either through the Facebook SDK app invite or by opening a mail, SMS or
 * messaging-app URL with inviteLink as the body text.
 */
using UnityEngine;
using Facebook.Unity;

public class InvitePopup : MenuPopup {

    /// <summary>
    /// Stored already percent-encoded, since it is appended to the URLs below without further
    /// escaping.
    /// </summary>
    public string inviteLink = "Check%20out%20this%20game%20http://bit.ly/GetSpinToFit2";

    public void OnFacebookButton() {
        GameManager.Instance.audioManager.PlayButtonSound();
        // Passes an app link URI and a preview image URI; the third argument is left null.
        FB.Mobile.AppInvite(
            new System.Uri("https://fb.me/YOUR_APP_LINK_ID"),
            new System.Uri("http://www.valvirix.example/1200x628DunkFbInviteFriendBanner.png"),
            null);
    }

    public void OnEmailButton() {
        GameManager.Instance.audioManager.PlayButtonSound();
        Application.OpenURL("mailto:?subject=SpinToFit2" + "&body=" + inviteLink);
    }

    public void OnSMSBUtton() {
        GameManager.Instance.audioManager.PlayButtonSound();
        Application.OpenURL("sms:?&body=" + inviteLink);
    }

    public void OnWhatsAppButton() {
        GameManager.Instance.audioManager.PlayButtonSound();
        Application.OpenURL("whatsapp://send?text=" + inviteLink);
    }

    public void OnViberButton() {
            GameManager.Instance.audioManager.PlayButtonSound();
        Application.OpenURL("viber://forward?text=" + inviteLink);
    }

    public void OnTelegramButton() {
            GameManager.Instance.audioManager.PlayButtonSound();
        Application.OpenURL("tg://msg?text=" + inviteLink);
    }
}
