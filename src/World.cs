/// <summary>
/// Direction of gravity in a level; None before any level is played.
/// </summary>
public enum World {
    None,
    Normal,
    Reverse
}
