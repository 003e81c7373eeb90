/*
 * Displays a caller-supplied string, such as the doubled-gift text, in its Text field.
 */
using UnityEngine;
using UnityEngine.UI;

public class GOEarnedLabel : GameOverLabel
{
	[SerializeField] Text uiScore;

	public void Init(string _coinsEarned)
	{
		uiScore.text = _coinsEarned;
	}
}
