/*
 * Star pickup that turns off its collider at once so it can't be collected twice. It then destroys
 * itself, after its collect animation ends if it has one.
 */
using System.Collections;
using UnityEngine;

// Collectable gameObject which gives + 1 star
// MonoBehaviour
public class StarScript : MonoBehaviour{
    // Animator
    public Animator StarAnimator;
    // Animation
    public Animation collectAnimation;

    public Collider2D col;

    // method to collect star
    public void CollectStar()
    {
        col.enabled = false;
        if (collectAnimation != null)
        {
            collectAnimation.Play();
            StartCoroutine(animationPlay());
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Checks at the end of every frame until the animation stops, then destroys the star.
    /// </summary>
    IEnumerator animationPlay() {
        while (collectAnimation.isPlaying)
        {
            yield return new WaitForEndOfFrame();
        }

        Destroy(gameObject);
    }

    // method set the preferred animationSet
    public void SetController(RuntimeAnimatorController _controller) {
        if (StarAnimator != null) {
            StarAnimator.runtimeAnimatorController = _controller;
        }
    }

}
