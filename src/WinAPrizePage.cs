/*
 * Each Show picks a random locked character, buys it through GameManager, displays its sprite and
 * name, then calls onWinAPrize if set.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Prize page (10): spends the price of a character on a random locked one.
/// </summary>
public class WinAPrizePage : AbstractMenuPage
{
	public delegate void OnWinAPrizeDel();

	[SerializeField]
	private Image characterImage;

	[SerializeField]
	private Text characterName;

	public OnWinAPrizeDel onWinAPrize;

	public override void Show()
	{
		base.Show();
		List<int> lockedCharacters = GameManager.Instance.playerManager.GetLockedCharacters();
		// Random.Range with ints excludes the maximum, so the index is 0..Count-1; an empty list
		// makes the indexing throw.
		int charId = lockedCharacters[Random.Range(0, lockedCharacters.Count)];
		GameManager.Instance.BuyCharacter(charId);
		PlayerSkin skin = GameManager.Instance.playerManager.GetPlayerSkin(charId);
		characterImage.sprite = skin.ballSkin;
		characterName.text = skin.name;
		if (onWinAPrize != null)
		{
			onWinAPrize();
		}
	}
}
