/*
 * Base for all popups. It holds the background object and an optional Animation, plus one ok and
 * one cancel delegate that subclasses set through SetButtons. Open shows the background and plays
 * OpenAnim. Close and OnCancelBtn cross-fade to CloseAnim and hide the background only once the
 * animation stops, or hide it at once when no Animation is assigned.
 */
using UnityEngine;
using System.Collections;

public class MenuPopup : MonoBehaviour {
    public delegate void OnCancel();

    public delegate void OnOk();

    [SerializeField]
    private GameObject background;

    [SerializeField]
    protected Animation anim;

    protected OnCancel onCancel;

    protected OnOk onOk;

    protected void SetButtons(OnCancel _onCancel, OnOk _onOk) {
        onCancel = _onCancel;
        onOk = _onOk;
    }

    protected void ClearDelegates() {
        onOk = null;
        onCancel = null;
    }

    public void Open() {
        background.SetActive(true);
        if (anim != null) {
            anim.Play("OpenAnim");
        }
    }

    public void Close() {
        Debug.Log("Close popup");
        if (anim != null) {
            anim.CrossFade("CloseAnim");
            StartCoroutine(CloseAnimEnumerator());
        } else {
            background.SetActive(false);
        }
    }

    protected void SetButtons(OnOk _onOk) {
        onOk = _onOk;
    }

    /// <summary>
    /// When an ok callback exists the popup stays open, and closing is left to the callback.
    /// </summary>
    public void OnOkBtn() {
		Debug.Log(onOk==null);
        if (onOk != null) {
            onOk();
			Debug.Log("OnOkBtnCalled");
        } else {
            Close();
        }
    }

    public void OnCancelBtn() {
		
        // The cancel callback runs before the close animation begins.
        if (onCancel != null) {
            onCancel();
        }
        if (anim != null) {
            anim.CrossFade("CloseAnim");
            StartCoroutine(CloseAnimEnumerator());
        } else {
            background.SetActive(false);
        }
    }

    private IEnumerator CloseAnimEnumerator() {
        // Polls every frame until no clip is playing, so the background stays visible for the
        // whole close animation.
        while(anim.isPlaying){
            yield return new WaitForEndOfFrame();
        }
        background.SetActive(false);
    }
}
