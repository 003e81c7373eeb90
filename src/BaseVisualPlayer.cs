/*
 * Contract for a player's visual: activation, death and respawn animations, and sprite/particle
 * skin swaps.
 */
using UnityEngine;

public abstract class BaseVisualPlayer : MonoBehaviour {
	public abstract void ActivateVisualPlayer();
	public abstract void DeactivateVisualPlayer();
    public abstract void PlayDeathAnimation();
	public abstract void ChangeSkin (Sprite _newSkin, Texture _newTexture);
    public abstract void PlayRespawnAnimation();
}
