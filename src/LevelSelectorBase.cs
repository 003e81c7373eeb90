/*
 * A selectable level entry that switches between locked and unlocked visuals and links to the next
 * entry through unlockLevel. Init stores the id and state and must run before Unlock or
 * OnLevelFinish, because it fetches the Animation. Finishing a level marks it done, stops the
 * unlock animation and unlocks the next entry. Unlocking marks the entry after it as unlockable.
 * Subclasses supply the play, continue and lock-button behaviour.
 */
using System.Collections;
using UnityEngine;

public class LevelSelectorBase : MonoBehaviour
{
	[Header("References")]
	[SerializeField] protected GameObject uiLockedGO;
	[SerializeField] protected GameObject uiUnlockedGO;
	[SerializeField] protected GameObject uiLevelDoneGO;
	/// <summary>
	/// Next entry in the chain; null for the last one.
	/// </summary>
	[SerializeField] protected LevelSelectorBase unlockLevel;

	[SerializeField] protected GameObject uiLockImage;
	[SerializeField] protected GameObject uiUnlockableImage;

	[Header("Parameters")]
	[SerializeField] protected string level;
	[SerializeField] protected World world;
    [SerializeField] protected PlayerVisuals PlayerVisual;
    [SerializeField] protected PlayerType playerType;
	[SerializeField] protected bool topToBottom = true;

	public Animation anim;

	public bool locked = true;
	public bool done = false;

	protected int id = 1;

	public virtual void Init(bool _locked, int _id, bool _done)
	{
		anim = GetComponent<Animation>();
		id = _id;
		locked = _locked;
		uiLevelDoneGO.SetActive(_done);
		SetLevel();
		done = _done;
	}

	public virtual void OnPlay()
	{
	}

	public virtual void Unlock()
	{
		if(locked)
		{
			locked = false;
			done = false;
			SetLevel();
			anim.Play();
		}
		// Runs even when the entry was already unlocked, so the following entry is marked
		// unlockable on each call.
		if(unlockLevel != null)
		{
			unlockLevel.SetUnlockableTexture(true);
		}

	}

	protected void SetLevel()
	{
		uiLockedGO.SetActive(locked);
		uiUnlockedGO.SetActive(!locked);

	}

	public virtual void OnLevelFinish()
	{
		done = true;

		// Rewinds the unlock animation to its start and sets its speed to zero, so a finished
		// entry stays still.
		anim["UnlockedLevelAnimation"].time = 0;
		anim["UnlockedLevelAnimation"].speed = 0;

		if(unlockLevel != null)
		{
			unlockLevel.Unlock();
		}
	}

	/// <summary>
	/// Goes to page 6 whatever the score.
	/// </summary>
	public virtual void OnLevelLose(int _score)
	{
		UIManager.Instance.ChangePage(6);
	}

	public virtual void OnLockButton()
	{

	}

	public virtual void OnContinue()
	{
	}

	public virtual void OnUnlockAction()
	{
		if(unlockLevel != null)
		{
			unlockLevel.Unlock();
		}
	}

	public void SetUnlockableTexture(bool _status)
	{
		uiUnlockableImage.SetActive(_status);
		uiLockImage.SetActive(!_status);
	}

	void OnEnable()
	{
		// Replays the unlock animation only for unlocked, unfinished entries whose Animation Init
		// has already fetched.
		if(!done && !locked && anim != null)
		{
			StartCoroutine("StartAnimation");
		}
	}

	IEnumerator StartAnimation()
	{
		anim.enabled = false;
		yield return new WaitForEndOfFrame();
		anim.enabled = true;
		yield return new WaitForEndOfFrame();
		Debug.Log("Play");
		anim.Play("UnlockedLevelAnimation");
	}
}
