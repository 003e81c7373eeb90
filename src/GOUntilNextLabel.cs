/*
 * Shows the coins still needed for the next character; Activate only turns the object on.
 */
using UnityEngine;
using UnityEngine.UI;

public class GOUntilNextLabel : GameOverLabel
{
	[HideInInspector] public int deathCounter;
	public int deathsToDisplay = 3;

	[SerializeField] Text uiScore;

	public override void Activate()
	{
		gameObject.SetActive(true);
	}

	public void Init(int _coinsEarned)
	{
		uiScore.text = _coinsEarned.ToString();
	}
}
