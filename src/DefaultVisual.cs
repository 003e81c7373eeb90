/*
 * Forwards each visual command of the base visual player to every Ball in the serialized list.
 * Activation and deactivation also toggle this GameObject.
 */
using System.Collections.Generic;
using UnityEngine;

public class DefaultVisual : BaseVisualPlayer
{
    /// <summary>
    /// Balls driven together; with an empty list the methods do nothing beyond their SetActive
    /// calls.
    /// </summary>
    [SerializeField] protected List<Ball> balls;

    #region Methods
    /// <summary>
    /// Enables the object first, then resets each ball.
    /// </summary>
    public override void ActivateVisualPlayer()
    {
        gameObject.SetActive(true);
        for (int i = 0; i < balls.Count; i++)
        {
            balls[i].ResetBall();
        }
    }

    public override void DeactivateVisualPlayer()
    {
        gameObject.SetActive(false);
    }

    public override void PlayDeathAnimation()
    {
        for (int i = 0; i < balls.Count; i++)
        {
            balls[i].PlayDeathAnim();
        }
    }

    public override void ChangeSkin(Sprite _newSkin, Texture _newTexture)
    {
        for (int i = 0; i < balls.Count; i++)
        {
            balls[i].ChangeSkin(_newSkin, _newTexture);
        }
    }

    

    public override void PlayRespawnAnimation()
    {
        for (int i = 0; i < balls.Count; i++)
        {
            balls[i].PlayRespawnAnimation();
        }
    }
    #endregion
}
