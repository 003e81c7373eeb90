using UnityEngine;

/// <summary>
/// Base of the reward cards of the game over, win and gift pages. Pages sort their cards by
/// PriorityLevel (lowest first) and show the first ones whose IsAvailable is true.
/// </summary>
public class GameOverLabel : MonoBehaviour
{
	public int PriorityLevel;

	[SerializeField]
	protected Animation anim;

	// Set by the subclasses' Init, so one-time setup runs once.
	protected bool init;

	public virtual void Init()
	{
	}

	public virtual bool IsAvailable()
	{
		return true;
	}

	/// <summary>
	/// Called right after the card is shown.
	/// </summary>
	public virtual void Activate()
	{
	}

	/// <summary>
	/// The card's action is done: the card hides.
	/// </summary>
	public virtual void OnButton()
	{
		gameObject.SetActive(false);
	}

	public virtual void Reset()
	{
	}

	/// <summary>
	/// Plays the card's entry animation; _second picks the one of the second slot.
	/// </summary>
	public void Animate(bool _second)
	{
		if (anim != null)
		{
			anim.Play(_second ? "LabelSecondAnim" : "LabelFirstAnim");
		}
	}
}
