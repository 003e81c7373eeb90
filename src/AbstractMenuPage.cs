using UnityEngine;

/// <summary>
/// Base of the menu pages. The page object stays active (so it keeps getting messages such as
/// OnApplicationPause); Show and Hide switch its container on and off.
/// </summary>
public abstract class AbstractMenuPage : MonoBehaviour
{
	[SerializeField]
	protected GameObject container;

	protected virtual void Awake()
	{
	}

	public virtual void Show()
	{
		container.SetActive(true);
	}

	/// <summary>
	/// Hides the container, then calls _hide (may be null).
	/// </summary>
	public virtual void Hide(OnHideAnimationEnd _hide)
	{
		container.SetActive(false);
		if (_hide != null)
		{
			_hide();
		}
	}
}
