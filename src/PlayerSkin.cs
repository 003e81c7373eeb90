using UnityEngine;

/// <summary>
/// One character of the shop: its ball art, store product and environment.
/// </summary>
[System.Serializable]
public class PlayerSkin {
    public string name;                     // Name shown in the shop
    public PlayerSkins skinId;
    public string storeId;                  // Store product that buys this character
    public int OrderID;                     // Position in the shop carousel
    public Sprite ballSkin;
    public Sprite ballBackground;           // Background of the ball in the shop
    public Texture dieParticleTexture;      // Texture of the death particles
    public EnvironmentSkin environment;
}
