/*
 * Drives the reverse-gravity body. gravityScale -1 makes it fall upward, each tap clears its
 * velocity and pushes it down by pushForce, and its visual spins at rotateSpeed degrees per
 * second. Unlike the other bodies it keeps its own death flag, set by the death event and cleared
 * on activation.
 */
using UnityEngine;

// Reverse Player MB
public class ReversePlayer : BasePlayer {
    public float pushForce;
    public float rotateSpeed;
    private bool isPlayerDead;

    /// <summary>
    /// Input is read once a frame, as the other types read it.
    /// </summary>
    private void Update()
    {
        if (isPlayerDead == false)
        {
            if (Input.touchCount == 1)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    OnTap();
                }
            }
        }
    }

    private void LateUpdate()
    {
        // Runs after Update each frame; DetachVisualFromPlayer zeroes this rotation when the shell
        // is pooled.
        visual.transform.Rotate(Vector3.forward, rotateSpeed * Time.deltaTime);
    }

    public override void OnTap()
    {
        rb.velocity = Vector2.zero;
        rb.AddForce(-(Vector2.up * pushForce), ForceMode2D.Impulse);
    }

    public void OnPlayerDeath()
    {
        rb.velocity = Vector2.zero;
        rb.gravityScale = 0;
        isPlayerDead = true;
        visual.PlayDeathAnimation();
        Debug.Log("OnPlayerDeath from reverse");
    }

    /// <summary>
    /// Both idle methods are empty, so the manager's idle and tutorial calls do nothing for this
    /// body.
    /// </summary>
    public override void EnterIdleState()
    {
    }

    public override void ExitIdleState()
    {
    }

    public override void ActivatePlayer()
    {
        rb.gravityScale = -1;
        isPlayerDead = false;

        gameObject.SetActive(true);
        visual.ActivateVisualPlayer();
    }

    public override void DeactivatePlayer()
    {
        gameObject.SetActive(false);
    }

    public override void RegisterToEvents()
    {
        EventManager.Instance.onPlayerDeath += OnPlayerDeath;
    }

    public override void UnregisterToEvents()
    {
        EventManager.Instance.onPlayerDeath -= OnPlayerDeath;
    }
}
