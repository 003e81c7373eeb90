/*
 * Controls a player that moves at a fixed velocity and rotates one way while a touch is held and
 * the other way after release. Update turns touch phases into isHolding, and FixedUpdate turns
 * that flag into a rotation step each physics tick. Death and finish only stop movement and leave
 * PlayerManager.isPlayerDead unchanged.
 */
using UnityEngine;

public class SpinAround : BasePlayer
{
    [SerializeField] private float moveSpeed;
    [SerializeField] private float holdSpinSpeed;
    [SerializeField] private float releaseSpinSpeed;
    private bool isHolding;

    private void Start()
    {
        isHolding = false;
        // Sets the constant velocity along y; ActivatePlayer sets it again.
        rb.velocity = new Vector3(0, moveSpeed);
    }
    public override void DeactivatePlayer()
    {
        gameObject.SetActive(false);
    }

    private void Update()
    {
        // Input stops while the shared dead flag is set, but FixedUpdate keeps rotating.
        if (PlayerManager.isPlayerDead)
        {
            return;
        }
        CheckInputMobile();
    }

    private void FixedUpdate()
    {
        if (isHolding)
        {
            ClockRotate();
        }
        else
        {
            AntiClockRotate();
        }
    }

    /// <summary>
    /// Began starts holding, and Ended or Canceled stops it. With two or more touches neither phase
    /// is read, so the current hold state persists.
    /// </summary>
    private void CheckInputMobile()
    {
        if (Input.touchCount == 1)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                OnHold();
            }
            else if (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled)
            {
                OnRelease();
            }
        }
    }

    private void ClockRotate()
    {
        // Holding rotates clockwise at holdSpinSpeed; releasing rotates anticlockwise at
        // releaseSpinSpeed.
        rb.MoveRotation(rb.rotation - (holdSpinSpeed) * Time.fixedDeltaTime);
    }

    private void AntiClockRotate()
    {
        rb.MoveRotation(rb.rotation + (releaseSpinSpeed) * Time.fixedDeltaTime);
    }

    private void CheckInputPC()
    {
        if (Input.GetMouseButtonDown(0))
        {
            OnHold();
        }
        else if (Input.GetMouseButtonUp(0))
        {
            OnRelease();
        }
    }

    /// <summary>
    /// Repeated Began phases have no further effect once holding.
    /// </summary>
    private void OnHold()
    {
        if (!isHolding)
        {
            isHolding = true;
        }
    }

    private void OnRelease()
    {
        if (isHolding)
        {
            isHolding = false;
        }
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

    public override void EnterIdleState()
    {
    }

    public override void ExitIdleState()
    {
    }

    public override void ActivatePlayer()
    {
        gameObject.SetActive(true);
        rb.velocity = new Vector3(0, moveSpeed);
        visual.ActivateVisualPlayer();
    }

    public void OnPlayerDeath()
    {
        visual.PlayDeathAnimation();
        rb.velocity = Vector2.zero;
    }

    void OnFinishLevel()
    {
        rb.velocity = Vector2.zero;
    }
}
