/*
 * Extreme-mode level entry whose progress is stored in userData.UnlockedExtremeLevel, the highest
 * unlocked id. OnPlay starts the level and passes this entry's finish, lose, continue and unlock
 * methods as callbacks. Only the entry directly after the highest unlocked one can be unlocked
 * through the lock-button popup.
 */
using UnityEngine;

public class LevelSelectorExtreme : LevelSelectorBase
{
	public override void OnPlay()
	{
		GameManager.Instance.audioManager.PlayButtonSound();
		LevelInfo _args = new LevelInfo(world , playerType , PlayerVisual, level, false, true, false, id, 0, topToBottom , OnLevelFinish, OnLevelLose, OnContinue, OnUnlockAction);
		EventManager.Instance.SendOnStartGameEvent(_args, false);
		UIManager.Instance.ChangePage(Page.InGame);

        GameManager.Instance.playerManager.currentPlayer.OnTap();
	}

	public override void Init(bool _locked, int _id, bool _done)
	{
		base.Init(_locked, _id, _done);
		// Example: id 4 is marked unlockable when UnlockedExtremeLevel is 3.
		SetUnlockableTexture(GameManager.Instance.userData.UnlockedExtremeLevel == (id - 1));
	}

	public override void OnLevelFinish()
	{
		base.OnLevelFinish();
		uiLevelDoneGO.SetActive(true);
		GameManager.Instance.userData.AddExtremeLevel(id);
	}

	public override void Unlock()
	{
		base.Unlock();
		// Only raises the stored value, so unlocking an earlier entry keeps later progress.
		if(id > GameManager.Instance.userData.UnlockedExtremeLevel)
		{
			GameManager.Instance.userData.UnlockedExtremeLevel = id;
		}
	}

	public override void OnContinue()
	{
        // The last entry in the chain goes to page 11 instead of the level list.
        if(unlockLevel == null)
        {
            UIManager.Instance.ChangePage(11);
        }
        else
        {
		    UIManager.Instance.ChangePage(Page.Levels);
        }
	}

	public override void OnLockButton()
	{
		GameManager.Instance.audioManager.PlayButtonSound();
		if(GameManager.Instance.userData.UnlockedExtremeLevel == (id - 1))
		{
			UIManager.Instance.OpenUnlockLevelPopup(() =>
			{
				Unlock();
            });
        }
	}

	public override void OnUnlockAction()
	{
		base.OnUnlockAction();

		UIManager.Instance.ChangePage(Page.Levels);
	}
}
