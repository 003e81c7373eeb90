/*
 * Wraps a UI Toggle used to pick a background track and colors its label by state. InitToggle
 * stores the colors, finds the Toggle and sets its state. OnStateChange receives the track index,
 * and while the toggle is on it saves that index and switches the music.
 */
using UnityEngine;
using UnityEngine.UI;
public class SpinToggle : MonoBehaviour {

	[SerializeField]
	private Text label;

	private Toggle toggleRef;

	private Color selectedColor, deselectedColor;

	public void InitToggle(Color _select, Color _deselect, bool _isOn = false){
		selectedColor = _select;
		deselectedColor = _deselect;
		toggleRef = GetComponent<Toggle>();
		toggleRef.isOn = _isOn;
		// Passes the saved track index, so a toggle that starts on re-applies the saved track
		// during setup.
		ChangeLabelColor(GameManager.Instance.userData.MusicTrack);
	}

	public void OnStateChange(int _musicIndex){
		ChangeLabelColor(_musicIndex);
	}

	private void ChangeLabelColor(int _musicIndex){
		if(toggleRef.isOn){
			label.color = selectedColor;
			GameManager.Instance.userData.MusicTrack = _musicIndex;
            GameManager.Instance.audioManager.ChangeBackgroundMusic(_musicIndex);
		} else {
			label.color = deselectedColor;
		}
	}
}
