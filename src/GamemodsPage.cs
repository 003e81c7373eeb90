/*
 * Shows overall completion across all game modes as a fill bar and percentage text, summing levels
 * and finished levels over modDataVect each time the page opens.
 */
using UnityEngine;
using UnityEngine.UI;

public class GamemodsPage : AbstractMenuPage {
	[SerializeField]
	Image percentageSprite;
	[SerializeField]
	Text percentageText;

	public ModData[] modDataVect;

	private int totalLevels;
	private int totalComplete;
    public int percentageToHideModesLabel = 3;
    
	public override void Show () {
		base.Show ();

		totalLevels = 0;
		totalComplete = 0;

        if (!GameManager.Instance.userData.PlayedModes)
        {
            GameManager.Instance.userData.PlayedModes = true;
        }

		foreach (ModData mod in modDataVect) {
			totalLevels += mod.levels.Length;
			totalComplete += GameManager.Instance.userData.GetModInfo (mod.playerType, mod.world).finishedLevels.Count;
		}

		// The int cast truncates, so 7 of 30 levels gives 23.33, shown as 23.
		int perc = (int)(((float)totalComplete / totalLevels) * 100);

        // Once completion reaches the threshold (3% by default), the modes label flag is turned
        // off for good.
        if (perc >= percentageToHideModesLabel && GameManager.Instance.userData.DisplayModeLabel)
        {
            GameManager.Instance.userData.DisplayModeLabel = false;
        }

		SetPercentage (perc);
	}

	public void GoHome () {
		GameManager.Instance.audioManager.PlayButtonSound ();
		UIManager.Instance.BackPage ();
	}

	private void SetPercentage (int _perc) {
		// fillAmount expects 0 to 1, so the percentage is divided by 100.
		percentageSprite.fillAmount = (_perc / 100F);
		percentageText.text = _perc + "%";
	}
}
