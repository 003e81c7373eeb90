/*
 * Controls a player that spins continuously and jumps straight up on each tap, reversing its spin
 * direction with every jump. FixedUpdate caps speed and applies the spin unless idle. Idle freezes
 * the player upright with no gravity, and leaving idle triggers a continuation jump. Death and
 * finish stop the body, reset rotation and set PlayerManager.isPlayerDead.
 */
using UnityEngine;

public class FlipFlopPlayer : BasePlayer
{
    /// <summary>
    /// Impulse for the jump made when leaving idle; pushForce is used for normal taps.
    /// </summary>
    public float continuePushForce;
    public float pushForce;
    public float rotateSpeed;
    public float gravityMaxSpeed = 20;
    public float ingameGravityScale;
    bool inIdleState;

    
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
        rb.velocity = Vector3.ClampMagnitude(rb.velocity, gravityMaxSpeed);
        if (!inIdleState)
        {
            // Turns rotateSpeed degrees per second; for example, 180 with 0.02 s steps turns 3.6
            // degrees per step.
            rb.MoveRotation(rb.rotation + rotateSpeed * Time.fixedDeltaTime);
        }
    }

    public override void OnTap()
    {
        if(!inIdleState)
        {
            rotateSpeed = -rotateSpeed;
            // Velocity is cleared before the impulse, so each jump reaches the same height.
            rb.velocity = Vector2.zero;
            rb.AddForce(Vector2.up * pushForce, ForceMode2D.Impulse);
            EventManager.Instance.SendOnPlayerJumpEvent();
        }
    }

    public void OnPlayerDeath()
    {
        rb.velocity = Vector2.zero;
        rb.gravityScale = 0;
        rb.rotation = 0;
        PlayerManager.isPlayerDead = true;
        visual.PlayDeathAnimation();
    }
    void OnFinishLevel()
    {
        rb.velocity = Vector2.zero;
        rb.gravityScale = 0;
        rb.rotation = 0;
        PlayerManager.isPlayerDead = true;
    }

    public override void EnterIdleState()
    {
        rb.velocity = Vector2.zero;
        rb.gravityScale = 0;
        rb.rotation = 0;
        inIdleState = true;
    }

    /// <summary>
    /// Unlike OnTap, this keeps the current velocity and ignores idle state; ExitIdleState clears
    /// velocity before calling it.
    /// </summary>
    void ContinueTap()
    {
        rotateSpeed = -rotateSpeed;
        rb.AddForce(Vector2.up * continuePushForce, ForceMode2D.Impulse);
        EventManager.Instance.SendOnPlayerJumpEvent();
    }

    /// <summary>
    /// The spin flips here and again in ContinueTap, so after idle it turns the same way as before
    /// entering idle.
    /// </summary>
    public override void ExitIdleState()
    {
        rotateSpeed = -rotateSpeed;
        rb.velocity= Vector2.zero;
        rb.gravityScale = ingameGravityScale;
        inIdleState = false;
        ContinueTap();
    }

    public override void ActivatePlayer()
    {
        rb.gravityScale = ingameGravityScale;
        PlayerManager.isPlayerDead = false;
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
        EventManager.Instance.onFinishLevel += OnFinishLevel;
    }

    public override void UnregisterToEvents()
    {
        EventManager.Instance.onPlayerDeath -= OnPlayerDeath;
        EventManager.Instance.onFinishLevel -= OnFinishLevel;
    }
}
