/*
 * Tap-driven 2D player. Each single-touch tap while alive toggles spinning, cancels velocity and
 * pushes the body upward. Death and level-finish events freeze the body by zeroing velocity,
 * gravity and spin, and set PlayerManager.isPlayerDead, which stops Update from passing taps on.
 * ActivatePlayer restores gravity and spin for a new run.
 */
using UnityEngine;

public class Boomerang : BasePlayer {

	public float pushForce;
	public float rotateSpeed;
	public float ingameGravityScale;

	public bool isSpinning;
	float currentRotSpeed;

    private void Update()
    {
        if(!PlayerManager.isPlayerDead)
		if (Input.touchCount == 1)
			if (Input.GetTouch(0).phase == TouchPhase.Began) 
				OnTap();
    }

    private void FixedUpdate()
    {
		// Speed is capped at 20 units per second in any direction.
		rb.velocity = Vector3.ClampMagnitude(rb.velocity, 20f);
		// Spin is applied per physics step, so with rotateSpeed 360 and a 0.02 s step the body
		// turns 7.2 degrees each step.
		rb.MoveRotation(rb.rotation + currentRotSpeed * Time.fixedDeltaTime);
    }

	public override void OnTap () 
	{
		if (isSpinning)
		{
			currentRotSpeed = 0f;
			isSpinning = false;
		}
		else {
			this.currentRotSpeed = rotateSpeed;
			isSpinning = true;
		}
		// Clearing velocity first gives every tap the same jump, whatever the current fall speed.
		rb.velocity = Vector2.zero;
		rb.AddForce(Vector2.up * pushForce, ForceMode2D.Impulse);
		EventManager.Instance.SendOnPlayerJumpEvent();
    }

	public void OnPlayerDeath () {
		rb.velocity = Vector2.zero;
		rb.gravityScale = 0;
		currentRotSpeed = 0;
		isSpinning = true;
		PlayerManager.isPlayerDead = true;
		visual.PlayDeathAnimation();
	}
	void OnFinishLevel () {
		rb.velocity = Vector2.zero;
        rb.gravityScale = 0;
		PlayerManager.isPlayerDead = true;
		currentRotSpeed = 0;
		isSpinning = true;
	}

    public override void EnterIdleState()
    {
    }

    public override void ExitIdleState()
    {
    }

    public override void ActivatePlayer () {
		// This restores the gravity that death and level finish set to zero.
		this.rb.gravityScale = this.ingameGravityScale;
		PlayerManager.isPlayerDead = false;
		isSpinning = true;
        currentRotSpeed = rotateSpeed;
        rb.rotation = 0;
		this.gameObject.SetActive (true);
		visual.ActivateVisualPlayer ();
	}
	public override void DeactivatePlayer () {
		isSpinning = true;
		this.gameObject.SetActive (false);
	}

	public override void RegisterToEvents () {
		EventManager.Instance.onPlayerDeath += OnPlayerDeath;
		EventManager.Instance.onFinishLevel += OnFinishLevel;
	}
	public override void UnregisterToEvents () {
		EventManager.Instance.onPlayerDeath -= OnPlayerDeath;
		EventManager.Instance.onFinishLevel -= OnFinishLevel;
	}

}
