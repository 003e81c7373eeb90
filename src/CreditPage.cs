/*
 * Handles the credits page buttons: each one plays the button sound, then either goes back a page
 * or opens an external social or store page through Application.OpenURL.
 */
using UnityEngine;

public class CreditPage : AbstractMenuPage {
	public void HomeButton () {
		GameManager.Instance.audioManager.PlayButtonSound ();
		UIManager.Instance.BackPage ();
	}

	public void OnFacebookBtn () {
		GameManager.Instance.audioManager.PlayButtonSound ();
		Application.OpenURL ("fb://page/000000000000000");
	}

	public void OnInstagramBtn () {
		GameManager.Instance.audioManager.PlayButtonSound ();
		Application.OpenURL ("instagram://user?username=examplestudio");
	}

	public void OnCheckOutButton () {
		GameManager.Instance.audioManager.PlayButtonSound ();
        Application.OpenURL("https://play.google.com/store/apps/developer?id=ExampleStudio");

    }
}
