/*
 * Base for player controllers. It fetches a Rigidbody2D in Awake and keeps a visual object
 * parented under the player, while subclasses supply activation, idle handling and event
 * subscription.
 */
using UnityEngine;

public abstract class BasePlayer : MonoBehaviour {

	protected BaseVisualPlayer visual;
	[HideInInspector]
	public Rigidbody2D rb;

    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
    }

    #region VISUAL
    public void AttachVisual (BaseVisualPlayer _visual) {
        visual = _visual;
		// Passing false keeps local values, and the zero local position then centers the visual on
		// the player.
		visual.transform.SetParent(transform, false);
		visual.transform.localPosition = Vector2.zero;
    }
	public void DetachVisual () {
        if (visual != null) {
			// Unparenting moves the visual to the scene root, and the null check lets repeated
			// detaches pass.
			visual.transform.parent = null;
            visual = null;
        }
	}
	#endregion

    public virtual void OnTap () { }

	public abstract void ActivatePlayer();
	public abstract void DeactivatePlayer();
    #region EVENTS
	public abstract void EnterIdleState ();
	public abstract void ExitIdleState ();
	public abstract void RegisterToEvents ();
	public abstract void UnregisterToEvents ();
    #endregion
}
