using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One character shown in the shop carousel. The shown one is enlarged.
/// </summary>
public class UICharacter : MonoBehaviour {
    [SerializeField] private Image ballImage;
    [SerializeField] private Image backgroundImage;
    [SerializeField] private float activeScale = 1.3f;     // Scale of the shown character

    public PlayerSkins skinId;
    public bool availableToBuy = true;      // False keeps the purchase button off

    public void Init(PlayerSkins _skinId, Sprite _ballSkin, Sprite _ballBackground) {
        skinId = _skinId;
        ballImage.sprite = _ballSkin;
        backgroundImage.sprite = _ballBackground;
        DeactivateSkin();
    }

    public void ActivateSkin() {
        transform.localScale = Vector3.one * activeScale;
    }

    public void DeactivateSkin() {
        transform.localScale = Vector3.one;
    }
}
