/// <summary>
/// One endless level: the level content name and the player type it is played with.
/// </summary>
[System.Serializable]
public class LevelsAndModes {
    public string levelName;
    public PlayerType playerType;
}
