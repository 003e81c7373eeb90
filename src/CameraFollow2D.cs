/*
 * Moves the camera vertically after a 2D rigidbody once it passes above an upper border or below a
 * lower border, and fades a BlurOptimized effect in and out. AttachTarget and DetachTarget set the
 * followed body and snap the camera to a given position; LateUpdate follows only while a target is
 * set. StartBlur and StopBlur share currentTime, and each stops the other's coroutine before
 * starting its own.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class CameraFollow2D : MonoBehaviour {

    [SerializeField] public Transform upperBorder;
    [SerializeField] public Transform lowwerBorder;
    [SerializeField] private AnimationCurve animCurve;

    private Rigidbody2D target;
    /// <summary>
    /// Easing input for animCurve, kept between 0 and 1.
    /// </summary>
    private float currentPercentage;
    /// <summary>
    /// Last distance the target was past a border; it is kept while the target is back inside, so
    /// the easing-out keeps moving by it.
    /// </summary>
    private float nextYPosition;
    private BlurOptimized blur;
    private float currentTime;
    [SerializeField] private float blurStartTime;
    [SerializeField] private float blurCloseTime;
    [Range(0, 10)] [SerializeField] private float blurMaxValue;
    public float percentageIncrease = 0.1f;

    #region UNITY METHODS

    void Awake () {
        nextYPosition = transform.position.y;
        blur = GetComponent<BlurOptimized>();
    }

    void LateUpdate () {
        if (target != null) {
            if (target.transform.position.y >= upperBorder.position.y) {
                // With percentageIncrease 0.1, three frames past the border give 0.3, and it stays
                // at 1 from the tenth frame on.
                currentPercentage = Mathf.Min(1f, percentageIncrease + currentPercentage);
                nextYPosition = target.transform.position.y - upperBorder.position.y;
            } else if (target.transform.position.y <= lowwerBorder.position.y) {
                currentPercentage = Mathf.Min(1f, percentageIncrease + currentPercentage);
                nextYPosition = target.transform.position.y - lowwerBorder.position.y;
            } else if(currentPercentage != 0) {
                // Falls by the same step each frame, and Max keeps it from going below 0.
                currentPercentage = Mathf.Max(currentPercentage - percentageIncrease, 0);
            }
            // Each frame adds the overshoot scaled by the curve, so the camera catches up
            // gradually rather than jumping.
            transform.position = new Vector3(transform.position.x, transform.position.y + (nextYPosition * animCurve.Evaluate(currentPercentage)), transform.position.z);
            
        }
    }

    #endregion

    #region CUSTOM METHODS

    public void AttachTarget(Rigidbody2D _newTarget, Vector3 _cameraStartPos) {
        target = _newTarget;
        transform.position = _cameraStartPos;
    }

    public void DetachTarget(Vector3 _cameraStartPos) {
        target = null;
        transform.position = _cameraStartPos;
    }

    public void StartBlur() {
        blur.enabled = true;
        currentTime = 0;
        // Stopping both fades by their string names first means a repeated call restarts the fade
        // rather than running two at once, and a running fade-out cannot disable the new blur.
        StopCoroutine("StopBlurCoroutine");
        StopCoroutine("StartBlurCoroutine");
        StartCoroutine("StartBlurCoroutine");   
    }

    public void StopBlur() {
        currentTime = 0;
        StopCoroutine("StartBlurCoroutine");
        StopCoroutine("StopBlurCoroutine");
        // Started by name so that StopCoroutine with the same name, as in StartBlur, can end it.
        StartCoroutine("StopBlurCoroutine");
    }   
    
    #endregion

    #region COROUTINES

    private IEnumerator StartBlurCoroutine() {
        
        while (currentTime < blurStartTime) {
            currentTime += Time.deltaTime;
            // The elapsed share of blurStartTime, so the blur reaches its maximum as the fade ends.
            blur.blurSize = Mathf.Lerp(0, blurMaxValue, currentTime / blurStartTime);
            yield return null;
        }

        if (currentTime >= blurStartTime) {
            currentTime = blurStartTime;
        }
    }

    private IEnumerator StopBlurCoroutine() {
        while (currentTime < blurCloseTime) {
            currentTime += Time.deltaTime;
            // This reaches 0 as blurCloseTime ends, just before the component is disabled.
            blur.blurSize = Mathf.Lerp(blurMaxValue, 0, currentTime / blurCloseTime);
            yield return null;
        }

        if (currentTime >= blurCloseTime) {
            currentTime = blurCloseTime;
        }

        // Turned off only after the fade completes, so the effect costs nothing while closed.
        blur.enabled = false;
    }

    #endregion
}
