using UnityEngine;

/// <summary>
/// Social calls and scores manager: leaderboards and the store initialisation.
/// </summary>
public class SocialManager : MonoBehaviour {
    [SerializeField] private string leaderboardId = "best_score";   // Board id; the game type and world are appended
    public bool iapStoreInitialized;        // True once the store is ready

    private void Start() {
        TryInitIap();
    }

    /// <summary>
    /// Posts a best score to the leaderboard of its game type and world
    /// </summary>
    public void PostToLeaderboard(int _score, PlayerType _type, World _world) {
        string board = leaderboardId + "_" + _type.ToString("g") + "_" + _world.ToString("g");
        Social.ReportScore(_score, board, (bool _success) => {
            Debug.Log("Score posted to " + board + ": " + _success);
        });
    }

    /// <summary>
    /// Initialises the store (the store stand-in is ready at once) and tells the listeners
    /// </summary>
    public void TryInitIap() {
        iapStoreInitialized = true;
        EventBridge.EventManagerBridge.Instance.SendOnStoreInitialized();
    }
}
