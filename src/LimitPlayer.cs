/*
 * Moves like the default ball but with a limited number of jumps. Each jumping tap spends one try
 * and reports the remaining count through SendTimePlayerTime. When tries reach zero Update blocks
 * taps, and any perfect event adds maxTries and allows jumping again. Activation and leaving idle
 * refill to maxTries. The first OnTap after activation, possibly the one made by ExitIdleState,
 * does not jump.
 */
using UnityEngine;

public class LimitPlayer : BasePlayer
{
    #region Params
    [Header("Config")]
    public float pushForce;
    public float gravityMaxSpeed = 20;
    public float degree = 45;
    public bool normalTap = true;
    public float angularMaxSpeed = 10;
    public float ingameGravityScale;
    bool inIdleState;
    /// <summary>
    /// Tries set on activation and on leaving idle, and added on every perfect event.
    /// </summary>
    public int maxTries = 5;
    public int currentTries;
    /// <summary>
    /// Cleared by Update once tries reach zero while alive; set again by every refill.
    /// </summary>
    bool canJump; 
    #endregion

    #region Local
    Vector2 lastPosition;
    int modifier = 1;
    /// <summary>
    /// While set, the next OnTap only clears it, without jumping or spending a try.
    /// </summary>
    bool firstTap = true;
    #endregion

    #region MonoBehaviourMethods
    // Start is called before the first frame update
    void Start()
    {
        lastPosition = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        if (!PlayerManager.isPlayerDead && canJump)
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
        // Checked after input, so the tap that spends the last try still jumps and the block
        // starts next frame; with maxTries 5, five jumps follow the first tap.
        if (!PlayerManager.isPlayerDead && currentTries <= 0)
        {
            canJump = false;
        }
    }

    void FixedUpdate()
    {
        rb.velocity = Vector3.ClampMagnitude(rb.velocity, gravityMaxSpeed);
        rb.angularVelocity = Mathf.Clamp(rb.angularVelocity, -angularMaxSpeed, angularMaxSpeed);
    }
    #endregion

    #region Methods
    public override void OnTap()
    {
        if (!inIdleState && !firstTap)
        {
            if (rb.constraints == RigidbodyConstraints2D.FreezeAll)
            {
                rb.constraints = RigidbodyConstraints2D.FreezeRotation;
            }
            rb.velocity = Vector2.zero;

            if (!normalTap)
            {
                // Pushes against the horizontal movement since the previous frame.
                modifier = lastPosition.x > transform.position.x ? 1 : -1;
            }
            else
            {
                modifier *= -1;
            }

            rb.AddForce(new Vector2(degree * modifier, pushForce), ForceMode2D.Impulse);

            currentTries--;
            EventManager.Instance.SendTimePlayerTime(currentTries);
            EventManager.Instance.SendOnPlayerJumpEvent();
        }
        firstTap = false;
    }

    public void OnPlayerDeath()
    {
        rb.velocity = Vector2.zero;
        rb.gravityScale = 0;
        inIdleState = false;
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
        if (GameManager.Instance != null && !GameManager.Instance.userData.PlayedTutorial)
        {
            rb.constraints = RigidbodyConstraints2D.FreezeAll;

        }

        inIdleState = false;
        rb.gravityScale = ingameGravityScale;
        PlayerManager.isPlayerDead = false;
        currentTries = maxTries;
        canJump = true;
        firstTap = true;
        EventManager.Instance.SendTimePlayerTime(currentTries);
        gameObject.SetActive(true);
        visual.ActivateVisualPlayer();
    }

    public override void EnterIdleState()
    {
        rb.velocity = Vector2.zero;
        rb.gravityScale = 0;
        rb.rotation = 0;

        if (UIManager.Instance.currentPageIndex != (int)Page.Home)
        {
            inIdleState = true;
        }

        gameObject.SetActive(true);
        visual.ActivateVisualPlayer();
        visual.PlayRespawnAnimation();
    }

    /// <summary>
    /// Refills to maxTries and then calls OnTap, which spends one try unless firstTap is still set.
    /// </summary>
    public override void ExitIdleState()
    {
        rb.gravityScale = ingameGravityScale;
        currentTries = maxTries;
        canJump = true;
        EventManager.Instance.SendTimePlayerTime(currentTries);
        inIdleState = false;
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
    /// Ignores whether the dunk was perfect; for example, 2 tries left with maxTries 5 become 7.
    /// </summary>
    void OnPlayerPerfect(bool _isPerfect)
    {
        currentTries += maxTries;
        canJump = true;
        EventManager.Instance.SendTimePlayerTime(currentTries);
    }
    #endregion
}
