/*
 * Shows a two-button confirmation dialog. OpenPopup fills the four labels, stores the ok and
 * cancel callbacks in the MenuPopup base and opens it, and the inherited OnOkBtn and OnCancelBtn
 * later run those callbacks. StartWaitAnim locks both buttons and cycles the ok label through one
 * to three dots each second until ClosePopup stops the coroutine and restores the buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ConfirmationPopup : MenuPopup {

    [SerializeField]
    private Text title;
    [SerializeField]
    private Text info;
    [SerializeField]
    private Text okText;
    [SerializeField]
    private Text cancelText;

    [SerializeField]
    private Button okBtn;
    [SerializeField]
    private Button cancelBtn;

    private bool waitAnimStarted = false;

    private int dotsCounter = 0;

    public void OpenPopup(string _title, string _info, string _okText, string _cancelText, OnOk _onOk, OnCancel _onCancel) {
        ClearDelegates();

        title.text = _title;
        info.text = _info;
        okText.text = _okText;
        cancelText.text = _cancelText;

        // Argument order is cancel then ok, matching the two-delegate base overload.
        SetButtons(_onCancel, _onOk);

        Open();
    }

    public void ClosePopup() {
        // The wait state is undone only if it was started, so a normal close leaves button
        // interactability as it was.
        if(waitAnimStarted){
            StopCoroutine("WaitAnim");
            waitAnimStarted = false;
            okBtn.interactable = true;
            cancelBtn.interactable = true;
        }
        Close();
    }

    public void StartWaitAnim() {
        // Starting at 1 makes the first label one dot; 2 gives two dots, 3 (remainder 0) gives
        // three, then the cycle repeats.
        dotsCounter = 1;
        waitAnimStarted = true;
        okBtn.interactable = false;
        cancelBtn.interactable = false;
        StartCoroutine("WaitAnim");
    }

    /// <summary>
    /// Loops until stopped by name in ClosePopup, which is why it is started with a string name.
    /// </summary>
    private IEnumerator WaitAnim() {
        while(true){
            if((dotsCounter%3)==0){
                okText.text = "Wait...";
            } else if((dotsCounter%3)==2){
                okText.text = "Wait..";
            } else {
                okText.text = "Wait.";
            }
            dotsCounter++;
            yield return new WaitForSeconds(1.0f);
        }
    }

    public void PlaySound() {
        GameManager.Instance.audioManager.PlayButtonSound();
    }
}
