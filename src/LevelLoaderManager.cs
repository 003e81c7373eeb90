using UnityEngine;

/// <summary>
/// Level holder for the scenes other than the main one (build index != 0).
/// </summary>
public class LevelLoaderManager : MonoBehaviour {
    public static LevelInfo currentLevel;   // Level played in those scenes
}
