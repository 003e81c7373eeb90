/*
 * Single-button information dialog. OpenPopup fills the title, message and button label and stores
 * the ok callback for the base OnOkBtn. StartWaitAnim disables the button and cycles a Loading
 * label once a second. ChangeText ends that state and shows the final button and message text,
 * while ClosePopup ends it only if it is running.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class InformationPopup : MenuPopup {

    [SerializeField]
    private Text title;
    [SerializeField]
    private Text info;
    [SerializeField]
    private Text okText;

    [SerializeField]
    private Button onBtn;

    private bool waitAnimStarted = false;

    private int dotsCounter = 0;

    public void OpenPopup(string _title, string _info, string _okText, OnOk _onOk) {
        ClearDelegates();

        title.text = _title;
        info.text = _info;
        okText.text = _okText;

        SetButtons(_onOk);

        Open();
    }

    public void ClosePopup() {
        if(waitAnimStarted){
            StopCoroutine("WaitAnim");
            waitAnimStarted = false;
            onBtn.interactable = true;
        }
        Close();
    }

    public void StartWaitAnim() {
        // Starting at 1 gives one dot first, then two, then three when the counter reaches 3.
        dotsCounter = 1;
        waitAnimStarted = true;
        onBtn.interactable = false;
        StartCoroutine("WaitAnim");
    }

    private IEnumerator WaitAnim() {
        // The loop also checks the flag, so clearing waitAnimStarted ends it at the next wake-up
        // even without StopCoroutine.
        while(waitAnimStarted){
            if((dotsCounter%3)==0){
                okText.text = "Loading...";
            } else if((dotsCounter%3)==2){
                okText.text = "Loading..";
            } else {
                okText.text = "Loading.";
            }
            dotsCounter++;
            yield return new WaitForSeconds(1.0f);
        }
    }

    public void ChangeText(string _btnText, string _infoText){
        // Runs unconditionally: calling this without a running animation still re-enables the
        // button and replaces both texts.
        StopCoroutine("WaitAnim");
        waitAnimStarted = false;
        onBtn.interactable = true;
        okText.text = _btnText;
        info.text = _infoText;
    }

    public void PlaySound() {
        GameManager.Instance.audioManager.PlayButtonSound();
    }

}
