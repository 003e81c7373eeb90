/// <summary>
/// One game mode on the modes page: its player type, world and level names.
/// </summary>
[System.Serializable]
public class ModData {
    public PlayerType playerType;
    public World world;
    public string[] levels;
}
