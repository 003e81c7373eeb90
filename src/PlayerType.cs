/// <summary>
/// Gameplay of a level. The order is the index of PlayerManager's player list.
/// </summary>
public enum PlayerType {
    Default,
    Boomerang,
    TimePlayer,
    LimitPlayer,
    Reverse,
    FlipFlop,
    Egyptian,
    DoublePairs,
    SpinAround,
    WallToWall,
    ThreePointLimit
}
