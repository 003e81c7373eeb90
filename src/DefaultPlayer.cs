/*
 * Drives the default ball. A single-touch tap zeroes velocity and applies an impulse whose
 * horizontal sign alternates each tap or opposes the last horizontal movement, and FixedUpdate
 * caps linear and angular speed. Activation, idle, death and finish set gravity, the idle flag and
 * the shared PlayerManager.isPlayerDead. In ThreePointLimit play the player listens for zone entry
 * and exit to set canJump, and each tap copies canJump into canScore, which the hoop trigger reads
 * to decide whether a dunk counts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DefaultPlayer : BasePlayer
{
    #region Params
    [Header("Config")]
    public float pushForce;
    public float gravityMaxSpeed = 20;
    public float degree = 45;
    /// <summary>
    /// When true, the horizontal push alternates sides each tap; when false, it pushes against the
    /// movement since the previous frame.
    /// </summary>
    public bool normalTap = true;
    public float angularMaxSpeed = 10;
    public float ingameGravityScale;
    /// <summary>
    /// Set when entering idle on a page other than Home; taps then do nothing until ExitIdleState.
    /// </summary>
    bool inIdleState;
    #endregion

    #region Local
    /// <summary>
    /// Refreshed at the end of each Update, after OnTap runs, so during a tap it still holds the
    /// previous frame's position.
    /// </summary>
    Vector2 lastPosition;
    /// <summary>
    /// Flipped before use, so starting at 1 the first alternating tap pushes towards negative x.
    /// </summary>
    int modifier = 1;
    bool canJump = true;
    /// <summary>
    /// True only when the most recent tap happened while canJump was set.
    /// </summary>
    public bool canScore = false;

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
        if (!PlayerManager.isPlayerDead)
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

    /// <summary>
    /// Clamps the velocity every physics step; for example, (30, 40) with gravityMaxSpeed 20
    /// becomes (12, 16).
    /// </summary>
    void FixedUpdate()
    {
        rb.velocity = Vector3.ClampMagnitude(rb.velocity, gravityMaxSpeed);
        rb.angularVelocity = Mathf.Clamp(rb.angularVelocity, -angularMaxSpeed, angularMaxSpeed);
    }
    #endregion

    #region Methods
    /// <summary>
    /// The jump still happens when canJump is false; canScore only records whether it was taken
    /// outside the zone.
    /// </summary>
    public override void OnTap()
    {
        if (!inIdleState)
        {
                 
            if (canJump)
            {
                 canScore = true;
            }
            else { canScore = false; }
          

            // The first tap after a pre-tutorial activation releases the full freeze, leaving only
            // rotation frozen.
            if (rb.constraints == RigidbodyConstraints2D.FreezeAll)
            {
                rb.constraints = RigidbodyConstraints2D.FreezeRotation;
            }
            // Zeroing velocity first makes every jump the same strength, whatever the fall speed.
            rb.velocity = Vector2.zero;

            if (!normalTap)
            {
                modifier = lastPosition.x > transform.position.x ? 1 : -1;
            }
            else
            {
                modifier *= -1;
            }

            rb.AddForce(new Vector2(degree * modifier, pushForce), ForceMode2D.Impulse);

            

            EventManager.Instance.SendOnPlayerJumpEvent();
        }
        // Runs even in idle state; in ThreePointLimit it tells listeners the tap came while
        // jumping was barred.
        if(!canJump)
        {
            if(GameManager.Instance.currentLevel.currentGameplay == PlayerType.ThreePointLimit)
            {
                EventManager.Instance.SendCantJump();
            }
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
        canJump = true;
        PlayerManager.isPlayerDead = false;
        gameObject.SetActive(true);
        visual.ActivateVisualPlayer();
    }

    public override void EnterIdleState()
    {
        rb.velocity = Vector2.zero;
        rb.gravityScale = 0;
        rb.rotation = 0;

        // On the Home page the player is not marked idle, so taps there still jump.
        if (UIManager.Instance.currentPageIndex != (int)Page.Home) 
        { 
            inIdleState = true; 
        }         

        gameObject.SetActive(true);
        visual.ActivateVisualPlayer();
        visual.PlayRespawnAnimation();
    }

    /// <summary>
    /// Restores gravity and jumps at once, so the call that ends idle is also a jump.
    /// </summary>
    public override void ExitIdleState()
    {
        rb.gravityScale = ingameGravityScale;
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
        
        // Outside build index 0 the mode is read from LevelLoaderManager; in 0 it comes from the
        // player manager's current type.
        if(SceneManager.GetActiveScene().buildIndex != 0)
        {
            if (LevelLoaderManager.currentLevel.currentGameplay == PlayerType.ThreePointLimit)
            {
                EventManager.Instance.onThreePointLimit += SetCanJump;
            }
            
        }
        else if (GameManager.Instance.playerManager.currentPlayerType == PlayerType.ThreePointLimit)
        {
            EventManager.Instance.onThreePointLimit += SetCanJump;
        }
    }

    public override void UnregisterToEvents()
    {
        EventManager.Instance.onPlayerDeath -= OnPlayerDeath;
        EventManager.Instance.onFinishLevel -= OnFinishLevel;
        if(GameManager.Instance.playerManager.currentPlayerType == PlayerType.ThreePointLimit)
        {
            EventManager.Instance.onThreePointLimit -= SetCanJump;
        }
    }

    /// <summary>
    /// Entering the zone (true) bars jumping, and leaving it (false) allows it again.
    /// </summary>
    void SetCanJump(bool _isInside)
    {
        canJump = !_isInside;
        Debug.Log(canJump);
    }
    #endregion
}
