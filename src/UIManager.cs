using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Switches the menu pages and opens the popups. Pages are objects indexed by page number; a page
/// with an AbstractMenuPage is shown and hidden through it, a plain one is switched on and off.
/// </summary>
public class UIManager : MonoBehaviour
{
	private static UIManager instance;

	public static UIManager Instance { get { return instance; } }

	#region PAGES
	// Indexed by page number (see Page); unused numbers stay empty.
	public List<GameObject> pages;

	// No page is shown before the first ChangePage.
	public int currentPageIndex = -1;
	#endregion

	#region POPUPS
	[SerializeField]
	private InformationPopup informationPopup;

	[SerializeField]
	private FetchPopup fetchPopup;

	[SerializeField]
	private ContinueCheckPopup continuePopup;

	[SerializeField]
	private InvitePopup invitePopup;

	[SerializeField]
	private NotificationPopup notificationPopup;

	[SerializeField]
	private UnlockLevelPopup unlockLevelPopup;

	[SerializeField]
	private VipPopup vipPopup;

	[SerializeField]
	private GameObject hint;

	public MenuPopup buyCharInfoPopup;
	#endregion

	private void Awake()
	{
		instance = this;
	}

	#region PAGE METHODS
	public void ChangePage(Page _page)
	{
		ChangePage((int)_page);
	}

	public void ChangePage(int _index)
	{
		if (currentPageIndex >= 0)
		{
			AbstractMenuPage current = pages[currentPageIndex].GetComponent<AbstractMenuPage>();
			if (current != null)
			{
				current.Hide(null);
			}
			else
			{
				pages[currentPageIndex].SetActive(false);
			}
		}
		// Set before Show: pages and the player read it while showing.
		currentPageIndex = _index;
		AbstractMenuPage next = pages[_index].GetComponent<AbstractMenuPage>();
		if (next != null)
		{
			next.Show();
		}
		else
		{
			pages[_index].SetActive(true);
		}
		// The home page shows the idle ball of the main endless level.
		if (_index == (int)Page.Home)
		{
			GameManager.Instance.playerManager.AttachVisualFromMainPage(GameManager.Instance.MainEndlessLevel);
		}
	}

	/// <summary>
	/// The Home buttons' way back: shows the home page.
	/// </summary>
	public void BackPage()
	{
		ChangePage(Page.Home);
	}
	#endregion

	#region POPUP METHODS
	public void OpenInformationPopup(string _title, string _info, string _okText, MenuPopup.OnOk _onOk)
	{
		informationPopup.OpenPopup(_title, _info, _okText, _onOk);
	}

	public void CloseInformationPopup()
	{
		informationPopup.ClosePopup();
	}

	public void ChangeInformationButtonText(string _btnText, string _infoText)
	{
		informationPopup.ChangeText(_btnText, _infoText);
	}

	public void StartInformationPopupAnimation()
	{
		informationPopup.StartWaitAnim();
	}

	public void OpenFetchPopup(string _title, string _info, string _okText, string _cancelText, MenuPopup.OnOk _onOk, MenuPopup.OnCancel _onCancel)
	{
		fetchPopup.OpenPopup(_title, _info, _okText, _cancelText, _onOk, _onCancel);
	}

	public void CloseFetchPopup()
	{
		fetchPopup.ClosePopup();
	}

	/// <summary>
	/// _onOk continues the run, _onCancel ends it, _onTap resumes play after the continue.
	/// </summary>
	public void OpenCheckpointContinuePopup(MenuPopup.OnOk _onOk, MenuPopup.OnCancel _onCancel, MenuPopup.OnOk _onTap)
	{
		continuePopup.OpenPopup(_onOk, _onCancel, _onTap);
	}

	public bool IsContinuePopupAvtive { get { return continuePopup.isInContinue; } }

	public void OpenInvitePopup()
	{
		invitePopup.Open();
	}

	public void OpenNotificationPopup()
	{
		notificationPopup.Enter();
	}

	public void OpenUnlockLevelPopup(MenuPopup.OnOk _onOk)
	{
		unlockLevelPopup.OpenPopup(_onOk);
	}

	public void OpenVIPPopup()
	{
		vipPopup.Enter();
	}

	public void DisplayHint()
	{
		hint.SetActive(true);
	}
	#endregion
}
