/*
 * Body that lives on a countdown. ActivatePlayer sets currentTime to startTime, and Update
 * subtracts the frame time, raising the death event at 0 or else reporting the time left. Dunk and
 * perfect events add time. Taps clear the velocity and give an impulse angled left or right, and
 * FixedUpdate caps linear and angular speed. Handlers are hooked only between RegisterToEvents and
 * UnregisterToEvents, which the manager calls as it swaps bodies.
 */
using UnityEngine;

// Player controlled by countdown timer. Tap = add force
public class TimePlayer : BasePlayer {
    public float gravityMaxSpeed = 20f;
    public float pushForce;
    public bool normalTap = true;
    public float degree = 45f;
    public float angularMaxSpeed = 10f;
    public float ingameGravityScale;

    /// <summary>
    /// Horizontal sign of the tap impulse. With normalTap it flips on every tap, starting from 1,
    /// so the first tap goes left.
    /// </summary>
    private int modifier = 1;
    private bool inIdleState;
    /// <summary>
    /// Position at the end of the previous Update; OnTap compares it with the current position to
    /// find the horizontal direction.
    /// </summary>
    private Vector2 lastPosition;

    public float startTime = 5f;
    public float dunkAddTime = 2f;
    public float perfectAddTime = 4f;

    float currentTime;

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

        // Keeps counting while dead. The check below needs the flag clear, and OnPlayerDeath sets
        // it, so the event stops once it is handled.
        currentTime -= Time.deltaTime;
        if (PlayerManager.isPlayerDead == false && currentTime <= 0)
        {
            EventManager.Instance.SendPlayerDeathEvent();
        }
        else if (PlayerManager.isPlayerDead == false)
        {
            EventManager.Instance.SendTimePlayerTime(currentTime);
        }

    }

    private void FixedUpdate()
    {
        // Caps the speed at gravityMaxSpeed and the spin at ±angularMaxSpeed on every physics
        // step.
        rb.velocity = Vector3.ClampMagnitude(rb.velocity, gravityMaxSpeed);
        rb.angularVelocity = Mathf.Clamp(rb.angularVelocity, -angularMaxSpeed, angularMaxSpeed);
    }

    public override void OnTap()
    {
        if (!inIdleState)
        {
            // Before the tutorial is played, ActivatePlayer freezes all movement. The first tap
            // relaxes that to an x-only freeze, so the body can rise while the sideways part of
            // the impulse stays blocked.
            if (rb.constraints == RigidbodyConstraints2D.FreezePosition)
            {
                rb.constraints = RigidbodyConstraints2D.FreezePositionX;
            }
            rb.velocity = Vector2.zero;
            if (!normalTap)
            {
                // If x fell since the last frame (moving left) the push goes right (+1), otherwise
                // left (-1).
                modifier = (lastPosition.x > transform.position.x) ? 1 : -1;
            }
            else
            {
                modifier *= -1;
            }
            // With degree 45, modifier -1 and pushForce 10 the impulse is (-45, 10).
            rb.AddForce(new Vector2(degree * modifier, pushForce), ForceMode2D.Impulse);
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

    private void OnFinishLevel()
    {
        rb.velocity = Vector2.zero;
        rb.gravityScale = 0;
        PlayerManager.isPlayerDead = true;
    }

    public override void ActivatePlayer()
    {
        if(GameManager.Instance != null)
        {
            if (GameManager.Instance.userData.PlayedTutorial == false)
            {
                rb.constraints = RigidbodyConstraints2D.FreezePosition;
            }
        }
        inIdleState = false;
        rb.gravityScale = ingameGravityScale;
        PlayerManager.isPlayerDead = false;
        currentTime = startTime;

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
        // Leaving idle gives one tap at once.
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
        EventManager.Instance.onPlayerPerfect += OnPlayerPerfect;
    }

    public override void UnregisterToEvents()
    {
        EventManager.Instance.onPlayerDeath -= OnPlayerDeath;
        EventManager.Instance.onFinishLevel -= OnFinishLevel;
        EventManager.Instance.onPlayerPerfect -= OnPlayerPerfect;
    }

    /// <summary>
    /// A perfect adds perfectAddTime (4 s by default) and any other dunk adds dunkAddTime (2 s), so
    /// 1 s left plus a perfect gives 5 s.
    /// </summary>
    void OnPlayerPerfect(bool _isPerfect)
    {
        if (_isPerfect)
        {
            currentTime += perfectAddTime;
        }
        else
        {
            currentTime += dunkAddTime;
        }
    }
}
