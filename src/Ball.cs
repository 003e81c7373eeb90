/*
 * Switches a ball between its visible sprite object and a death particle effect. PlayDeathAnim
 * hides the sprite and starts the effect, while ResetBall and PlayRespawnAnimation show the sprite
 * again.
 */
using UnityEngine;

public class Ball : MonoBehaviour {
    [SerializeField] GameObject ball;
    [SerializeField] SpriteRenderer ballRenderer;
    [SerializeField] ParticleSystem dieFx;
    [SerializeField] ParticleSystemRenderer dieFxRenderer;
    [SerializeField] Animation anim;
    public void PlayDeathAnim () {
        ball.SetActive(false);
        dieFx.gameObject.SetActive(true);
        dieFx.Play(false);
    }
	public void ResetBall () {
		ball.SetActive(true);
		dieFx.gameObject.SetActive(false);
    }
	public void ChangeSkin(Sprite _newSprite, Texture _texture) {
		ballRenderer.sprite = _newSprite;
        // The skin change also swaps the death particles' texture, so the effect matches the new
        // sprite.
        dieFxRenderer.material.SetTexture("_MainTex", _texture);
	}
    public void PlayRespawnAnimation () {
        if (anim != null) 
            anim.Play("RespawnBall");
        ball.SetActive(true);
    }
}
