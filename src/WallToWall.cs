/*
 * Body that bounces between walls. Each tap clears the velocity and applies an impulse of (degree
 * × modifier, pushForce), and a wall-hit event sets modifier from the direction of travel.
 * FixedUpdate caps linear and angular speed. Handlers are hooked only between RegisterToEvents and
 * UnregisterToEvents. Like the time body, it reads and writes the static
 * PlayerManager.isPlayerDead flag.
 */
using UnityEngine;

// Player able to switch side when tap on screen
public class WallToWall : BasePlayer {
    public float pushForce;
    public float gravityMaxSpeed = 20f;
    public float ingameGravityScale;
    public float degree = 45f;
    [HideInInspector]public bool normalTap = true;
    public float angularMaxSpeed = 10f;
    /// <summary>
    /// Starts at 1 unless set on the instance; after that only OnPlayerHitWall changes it.
    /// </summary>
    public int modifier = 1;
    private bool inIdleState;
    /// <summary>
    /// Position at the end of the previous Update, compared in OnPlayerHitWall to find the
    /// direction of travel.
    /// </summary>
    private Vector2 lastPosition;

    private void Start()
    {
        lastPosition = transform.position;
    }

    private void Update()
    {
        if (PlayerManager.isPlayerDead == false)
        {
            if (Input.touchCount == 1)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    OnTap();
                }
            }
        }

        lastPosition = transform.position;
    }

    private void FixedUpdate()
    {
        rb.velocity = Vector3.ClampMagnitude(rb.velocity, gravityMaxSpeed);
        rb.angularVelocity = Mathf.Clamp(rb.angularVelocity, -angularMaxSpeed, angularMaxSpeed);
    }

    public override void OnTap()
    {
        if (!inIdleState)
        {
            // A full freeze set before the tutorial is played becomes an x-only freeze on the
            // first tap, so only vertical motion is free.
            if (rb.constraints == RigidbodyConstraints2D.FreezePosition)
            {
                rb.constraints = RigidbodyConstraints2D.FreezePositionX;
            }

            rb.velocity = Vector2.zero;
            // With degree 45, modifier 1 and pushForce 10 the impulse is (45, 10).
            rb.AddForce(new Vector2(degree*modifier, pushForce), ForceMode2D.Impulse);
            EventManager.Instance.SendOnPlayerJumpEvent();
        }
    }

    public void OnPlayerDeath()
    {
        rb.velocity = Vector2.zero;
        rb.gravityScale = 0;
        inIdleState = false;
        PlayerManager.isPlayerDead = true;
        visual.PlayDeathAnimation();
    }

    public void OnPlayerHitWall()
    {
        // If x fell since the last Update the modifier becomes -1, otherwise 1: last x 2.0 and now
        // 1.8 gives -1.
        modifier = (lastPosition.x > transform.position.x) ? -1 : 1;
        Debug.Log("Change Modfier");
    }

    private void OnFinishLevel()
    {
        rb.velocity = Vector2.zero;
        rb.gravityScale = 0;
        PlayerManager.isPlayerDead = true;
    }

    /// <summary>
    /// Sets no timer: it restores in-game gravity, clears the idle flag and the shared death flag,
    /// and shows the shell.
    /// </summary>
    public override void ActivatePlayer()
    {
        if (GameManager.Instance != null)
        {
            if (GameManager.Instance.userData.PlayedTutorial == false)
            {
                rb.constraints = RigidbodyConstraints2D.FreezePosition;
            }
        }
        inIdleState = false;
        rb.gravityScale = ingameGravityScale;
        PlayerManager.isPlayerDead = false;

        gameObject.SetActive(true);
        visual.ActivateVisualPlayer();
    }

    public override void EnterIdleState()
    {
        rb.velocity = Vector2.zero;
        rb.gravityScale = 0;
        rb.rotation = 0;

        // On the home page the idle flag stays false, so taps there still push.
        if (UIManager.Instance.currentPageIndex != (int)Page.Home)
        {
            inIdleState = true;
        }

        gameObject.SetActive(true);
        visual.ActivateVisualPlayer();
        visual.PlayRespawnAnimation();
    }

    public override void ExitIdleState()
    {
        rb.gravityScale = ingameGravityScale;
        inIdleState = false;
        // Leaving idle gives one tap at once, in the current modifier's direction.
        OnTap();
    }

    public override void DeactivatePlayer()
    {
        gameObject.SetActive(false);
        inIdleState = false;
    }

    public override void RegisterToEvents()
    {
        EventManager.Instance.onPlayerDeath += OnPlayerDeath;
        EventManager.Instance.onFinishLevel += OnFinishLevel;
        EventManager.Instance.onPlayerHitWall += OnPlayerHitWall;
        Debug.Log("OnPlayerHit REGISTER");
    }

    public override void UnregisterToEvents()
    {
        EventManager.Instance.onPlayerDeath -= OnPlayerDeath;
        EventManager.Instance.onFinishLevel -= OnFinishLevel;
        EventManager.Instance.onPlayerHitWall -= OnPlayerHitWall;
        Debug.Log("OnPlayerHit DEREGISTER");
    }
}
