/// <summary>
/// Menu pages, valued as the index UIManager.ChangePage takes.
/// </summary>
public enum Page {
    Home = 0,
    InGame = 1,
    Levels = 2,
    Shop = 4
}
