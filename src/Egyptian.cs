/*
 * Controls a player that swings its rigidbody rotation between minAngle and maxAngle. Activation
 * turns gravity off and sets a constant downward velocity instead. Each tap reverses the rotation
 * direction and restarts the swing, which stops again at either limit.
 */
using UnityEngine;

public class Egyptian : BasePlayer
{
    public float minAngle, maxAngle;
    public float fallSpeed;
    public float rotateSpeed;
    bool rotDir;
    /// <summary>
    /// Set at a limit or on activation; while it is set, FixedUpdate leaves rotation alone until
    /// the next tap.
    /// </summary>
    bool stopRot;

    private void Update()
    {
        if(!PlayerManager.isPlayerDead)
        {
            if (Input.touchCount == 1)
            {
                if(Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    OnTap();
                }
            }
        }
    }

    private void FixedUpdate()
    {
        if (!stopRot)
        {
            // Rotation is clamped to the range, and a value at a limit is nudged 0.01 inward
            // before stopping. For example, with maxAngle 45 it rests at 44.99, so the reverse
            // swing starts inside the range.
            rb.MoveRotation(rb.rotation + rotateSpeed * Time.fixedDeltaTime);
            if (rb.rotation <= minAngle)
            {
                rb.rotation = minAngle;
            }
            else if (rb.rotation >= maxAngle)
            {
                rb.rotation = maxAngle;
            }

            if (rb.rotation == minAngle)
            {
                rb.rotation += 0.01f;
                stopRot = true;
            }
            else if (rb.rotation == maxAngle)
            {
                rb.rotation -= 0.01f;
                stopRot = true;
            }
        }
    }

    public override void OnTap()
    {
        stopRot = false;
        // Flipping the sign sends the swing towards the opposite limit.
        rotateSpeed = -rotateSpeed;
    }

    public void OnPlayerDeath()
    {
        PlayerManager.isPlayerDead = true;
        visual.PlayDeathAnimation();
        rb.velocity = Vector2.zero;
        rb.gravityScale = 0;
    }

    void OnFinishLevel()
    {
        rb.velocity = Vector2.zero;
        PlayerManager.isPlayerDead = true;
        rb.gravityScale = 0;
    }

    public override void EnterIdleState()
    {
    }

    public override void ExitIdleState()
    {
    }

    /// <summary>
    /// Starts at zero rotation and stopped; the first tap flips rotateSpeed, so the first swing
    /// runs opposite to its configured sign.
    /// </summary>
    public override void ActivatePlayer()
    {
        gameObject.SetActive(true);
        rb.gravityScale = 0;
        stopRot = true;
        rb.rotation = 0;
        rb.velocity = new Vector2(0, -fallSpeed);
        PlayerManager.isPlayerDead = false;
        visual.ActivateVisualPlayer();
        Debug.Log("Elskjghdlkfjg;sfdg");
    }

    public override void DeactivatePlayer()
    {
        gameObject.SetActive(false);
    }

    public override void RegisterToEvents()
    {
        EventManager.Instance.onPlayerDeath += OnPlayerDeath;
        EventManager.Instance.onFinishLevel += OnFinishLevel;
    }

    public override void UnregisterToEvents()
    {
        EventManager.Instance.onPlayerDeath -= OnPlayerDeath;
        EventManager.Instance.onFinishLevel -= OnFinishLevel;
    }
}
