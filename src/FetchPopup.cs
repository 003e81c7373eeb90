/*
 * Shows a title and message popup that holds only a cancel callback. The ok callback passed to
 * OpenPopup is invoked at once, before the popup opens, so the caller's work starts as the popup
 * appears.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class FetchPopup : MenuPopup
{
    [SerializeField]
    private Text title;
    [SerializeField]
    private Text info;
    public void OpenPopup(string _title, string _info, string _okText, string _cancelText, OnOk _onOk, OnCancel _onCancel) {
        ClearDelegates();

        title.text = _title;
        info.text = _info;

        SetButtons(_onCancel, null);
        // Called before Open, so any work it does synchronously finishes before the open animation
        // starts.
        _onOk();

        Open();
    }

    public void ClosePopup() {
        Close();
    }

	public void PlaySound(){
		GameManager.Instance.audioManager.PlayButtonSound();
	}

    public void StartIdleAnim(){
        if(anim!=null)
        {
            anim.Play("IdlePopup");
        }
    }

    private IEnumerator OnIdleAnimation(){
        while(anim.isPlaying){
            yield return new WaitForEndOfFrame();
        }
        Debug.Log("ASDASDSAD");
    }
}
