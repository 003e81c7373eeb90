/// <summary>
/// Visual of the ball. The order is the index of PlayerManager's visual list.
/// </summary>
public enum PlayerVisuals {
    OneBall,
    DoublePair
}
