/*
 * Controls a player that jumps straight up on each single-touch tap while its visual spins two
 * parts every frame. FixedUpdate caps speed, and death and finish stop the body and set
 * PlayerManager.isPlayerDead. ActivatePlayer must run before Update spins the visual, since only
 * activation fills pairVisual from the base visual.
 */
using UnityEngine;

public class DoublePairs : BasePlayer
{
    public float pushForce;
    public float leftRotateSpeed;
    public float rightRotateSpeed;
    public float gravityMaxSpeed = 20;
    public float ingameGravityScale;
    DoublePairVisual pairVisual;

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

        // Sits outside the isPlayerDead check, so the parts keep spinning after death.
        pairVisual.Rotate(leftRotateSpeed, rightRotateSpeed);
    }
    
    private void FixedUpdate()
    {
        rb.velocity = Vector3.ClampMagnitude(rb.velocity, gravityMaxSpeed);
    }

    public override void OnTap()
    {

        // Velocity is cleared before the upward impulse, so each jump has the same strength.
        rb.velocity = Vector2.zero;
        rb.AddForce(Vector2.up * pushForce, ForceMode2D.Impulse);
        EventManager.Instance.SendOnPlayerJumpEvent();
    }
    public void OnPlayerDeath()
    {
        rb.velocity = Vector2.zero;
        rb.gravityScale = 0;
        PlayerManager.isPlayerDead = true;
        visual.PlayDeathAnimation();
    }
    void OnFinishLevel()
    {
        rb.velocity = Vector2.zero;
        rb.gravityScale = 0;
        PlayerManager.isPlayerDead = true;
    }

    public override void ActivatePlayer()
    {
        rb.gravityScale = ingameGravityScale;
        PlayerManager.isPlayerDead = false;
        gameObject.SetActive(true);
        visual.ActivateVisualPlayer();
        // Cast with as; a visual that is not a DoublePairVisual leaves pairVisual null.
        pairVisual = visual as DoublePairVisual;
    }

    /// <summary>
    /// Holds the player still with zero gravity; ExitIdleState only restores gravity and makes no
    /// jump.
    /// </summary>
    public override void EnterIdleState()
    {
        rb.velocity = Vector2.zero;
        rb.gravityScale = 0;
        gameObject.SetActive(true);
        visual.ActivateVisualPlayer();
        visual.PlayRespawnAnimation();
    }

    public override void ExitIdleState()
    {
        rb.gravityScale = ingameGravityScale;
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
