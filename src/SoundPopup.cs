/*
 * Settings popup for music, sound effects and the choice of background track. Start builds the
 * track toggles, marking only the one whose index matches the saved MusicTrack. OpenPopup syncs
 * the on/off icons with the audio manager's current playing state. Each mute or unmute handler
 * flips its icon pair, saves the setting in userData and tells the audio manager, also recording
 * that the change came from the user.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SoundPopup : MenuPopup
{
    [SerializeField]
    private Color selectedColor;
    [SerializeField]
    private Color deselectedColor;
    [SerializeField]
    private GameObject musicOff;
    [SerializeField]
    private GameObject musicOn;
    [SerializeField]
    private GameObject soundOff;
    [SerializeField]
    private GameObject soundOn;
	[SerializeField]
	private List<SpinToggle> toggleList;

	[SerializeField]
	private InputField inputField;

	private void Start(){
		for(int i = 0; i < toggleList.Count; i++){
			// Position in the list is the track index, so list order defines which toggle stands
			// for which track.
			bool isOn = (i == GameManager.Instance.userData.MusicTrack);
			toggleList[i].InitToggle(selectedColor, deselectedColor, isOn);
		}
	}

	public void OnDebugSoundChanged(string _args){
		Debug.Log(_args);
		// Reads the input field's text directly; _args is only logged.
		GameManager.Instance.audioManager.DebugChangeSounds(inputField.text);
	}

	public void OpenPopup(){
        // The icons follow the audio manager's playing state, not the saved userData flags.
        ChangeMusicIcon();
        ChangeSoundIcon();
		Open();
	}

	public void MuteMusic() {
        musicOn.SetActive(false);
        musicOff.SetActive(true);
        GameManager.Instance.userData.MusicOn = false;

        GameManager.Instance.audioManager.MuteMusic();
        // Set after muting, so this stop is recorded as the user's choice.
        GameManager.Instance.audioManager.IsMusicStopedByUser = true;
    }

    public void UnmuteMusic() {
        musicOn.SetActive(true);
        musicOff.SetActive(false);
        GameManager.Instance.userData.MusicOn = true;

        GameManager.Instance.audioManager.UnmuteMusic();
        GameManager.Instance.audioManager.IsMusicStopedByUser = false;
    }

    public void MuteSound() {
        soundOn.SetActive(false);
        soundOff.SetActive(true);
        GameManager.Instance.userData.SoundOn = false;

        GameManager.Instance.audioManager.MuteSound();
        GameManager.Instance.audioManager.IsSoundStopedByUser = true;
    }

    public void UnmuteSound() {
        soundOn.SetActive(true);
        soundOff.SetActive(false);
        GameManager.Instance.userData.SoundOn = true;

        GameManager.Instance.audioManager.UnmuteSound();
        GameManager.Instance.audioManager.IsSoundStopedByUser = false;
    }

    public void OnCloseButton() {
        GameManager.Instance.audioManager.PlayButtonSound();
        Close();
    }

    /// <summary>
    /// Each branch activates one icon of the pair and deactivates the other, so exactly one is
    /// visible.
    /// </summary>
    private void ChangeMusicIcon() {
        if(GameManager.Instance.audioManager.IsMusicPlaying) {
            musicOn.SetActive(true);
            musicOff.SetActive(false);
        } else {
            musicOn.SetActive(false);
            musicOff.SetActive(true);
        }
    }

    private void ChangeSoundIcon() {
        if(GameManager.Instance.audioManager.IsSoundPlaying) {
            soundOn.SetActive(true);
            soundOff.SetActive(false);
        } else {
            soundOn.SetActive(false);
            soundOff.SetActive(true);
        }
    }
}
