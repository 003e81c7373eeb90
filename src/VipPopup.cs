/*
 * Sells the VIP package through Unity IAP. OnIapBtnPressed pings the network, closing the
 * information popup in its second callback, and locks the purchase button for four seconds. A
 * successful purchase unlocks all levels, removes ads, applies coinMultpl, unlocks the VIP
 * character, refreshes the level selector and closes; a failed one re-enables the button.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using System.Collections;

public class VipPopup : MenuPopup
{
	public LevelSelectorPage levelSelector;

	[SerializeField]
	private Button iapBtn;

    public int coinMultpl = 3;

	public void Enter()
	{
        Open();
        iapBtn.interactable = true;
	}

	/// <summary>
	/// The product argument is not inspected, so any success event grants the full package.
	/// </summary>
	public void OnGetButton(Product _prod)
	{
        OnAcceptPayment();
    }

    private static NetworkAvailable.OnCheckCompelte tb;

    private void OnAcceptPayment()
    {
		iapBtn.interactable = true;
        GameManager.Instance.userData.UnlockAllLevels();
        GameManager.Instance.RemoveAds();
        GameManager.Instance.SetCoinModifier(coinMultpl);

		GameManager.Instance.userData.UnlockCharacter(GameManager.Instance.playerManager.GetVipCharacter());

        // Refreshed after the unlocks so the level selector shows the new state.
        levelSelector.SetupData();
        Close();
    }

	public void OnIapBtnPressed()
	{
		GameManager.Instance.network.PingService(null, delegate {
            UIManager.Instance.CloseInformationPopup();
        });
		StartCoroutine("DisableButton");
    }
	
	public void OnIapBtnFailed(Product _prod, PurchaseFailureReason _reason)
	{
        iapBtn.interactable = true;
	}

    private IEnumerator DisableButton()
    {
        iapBtn.interactable = false;
        yield return new WaitForSeconds(4.0f);
        iapBtn.interactable = true;
    }

    public void CloseVipPopup() {
        Close();
    }
}
