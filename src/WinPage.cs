using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Win page (7): finishes the current level and shows up to two win labels, chosen as the game
/// over page chooses its labels.
/// </summary>
public class WinPage : AbstractMenuPage
{
	[SerializeField]
	private Text uiCoins;

	public ScoreAnimation scoreAnim;

	public List<GameOverLabel> labels;

	private List<GameOverLabel> sortedLabels = new List<GameOverLabel>();

	private List<GameObject> activeLabels = new List<GameObject>();

	protected override void Awake()
	{
		base.Awake();
		sortedLabels = labels.OrderBy((GameOverLabel o) => o.PriorityLevel).ToList();
		foreach (GameOverLabel label in sortedLabels)
		{
			label.Init();
		}
	}

	public override void Show()
	{
		base.Show();
		uiCoins.text = GameManager.Instance.TotalCoins.ToString();
		// Once per finished level, not when coming back from another page.
		if (GameManager.Instance.FromGame)
		{
			GameManager.Instance.currentLevel.OnFinish();
			ClearLabels();
			foreach (GameOverLabel label in sortedLabels)
			{
				if (label.IsAvailable())
				{
					label.gameObject.SetActive(true);
					label.Activate();
					label.Animate(activeLabels.Count == 1);
					activeLabels.Add(label.gameObject);
					if (activeLabels.Count == 2)
					{
						break;
					}
				}
			}
			GameManager.Instance.FromGame = false;
		}
	}

	private void ClearLabels()
	{
		foreach (GameObject activeLabel in activeLabels)
		{
			activeLabel.SetActive(false);
		}
		activeLabels.Clear();
	}

	public void OnContinueButton()
	{
		GameManager.Instance.audioManager.PlayButtonSound();
		GameManager.Instance.currentLevel.OnContinue();
	}
}
