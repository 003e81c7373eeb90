/// <summary>
/// Identifier of each character skin.
/// </summary>
public enum PlayerSkins {
    Ch0,
    Ch1,
    Ch2,
    Ch3,
    Ch4,
    Ch5
}
