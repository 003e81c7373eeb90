using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Levels page (2): the chain of extreme levels, in order; level i has id i + 1.
/// </summary>
public class LevelSelectorPage : AbstractMenuPage
{
	public List<LevelSelectorBase> levels;

	private void Start()
	{
		SetupData();
	}

	/// <summary>
	/// Sets every level locked, unlocked or done from the saved progress.
	/// </summary>
	public void SetupData()
	{
		for (int i = 0; i < levels.Count; i++)
		{
			int id = i + 1;
			levels[i].Init(id > GameManager.Instance.userData.UnlockedExtremeLevel, id, GameManager.Instance.userData.levelFinished.Contains(id));
		}
	}
}
