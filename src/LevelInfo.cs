using System;

/// <summary>
/// Description of one playable level: how it plays, what it loads, and who hears when it is
/// finished, lost, continued or unlocked.
/// </summary>
public class LevelInfo {
    #region FIELDS
    public World world;                     // Gravity direction of the level
    public PlayerType currentGameplay;      // Player type used in the level
    public PlayerVisuals visual;            // Ball visual used in the level
    public string level;                    // Level content name, as LevelLoader loads it
    public bool isendless;
    public bool isMode;
    public bool isExtreme;
    public int levelIndex;
    public bool topToBottom;                // Layer direction of the level

    private Action onFinish;
    private Action<int> onLose;
    private Action onContinue;
    private Action onUnlock;
    #endregion

    public LevelInfo(World _world, PlayerType _currentGameplay, PlayerVisuals _visual, string _level,
        bool _isendless, bool _isExtreme, bool _isMode, int _levelIndex, int _bestScore, bool _topToBottom,
        Action _onFinish, Action<int> _onLose, Action _onContinue, Action _onUnlock) {
        world = _world;
        currentGameplay = _currentGameplay;
        visual = _visual;
        level = _level;
        isendless = _isendless;
        isMode = _isMode;
        isExtreme = _isExtreme;
        levelIndex = _levelIndex;
        BestScore = _bestScore;
        topToBottom = _topToBottom;
        onFinish = _onFinish;
        onLose = _onLose;
        onContinue = _onContinue;
        onUnlock = _onUnlock;
    }

    /// <summary>
    /// Best score of this level, as given at creation and raised by the game over page.
    /// </summary>
    public int BestScore { get; set; }

    #region CALLBACKS
    public void OnFinish() {
        if (onFinish != null)
            onFinish();
    }

    /// <summary>
    /// _score is the raw collected amount, before dividing by the coin multiplier.
    /// </summary>
    public void OnLose(int _score) {
        if (onLose != null)
            onLose(_score);
    }

    public void OnContinue() {
        if (onContinue != null)
            onContinue();
    }

    public void OnUnlock() {
        if (onUnlock != null)
            onUnlock();
    }
    #endregion
}
