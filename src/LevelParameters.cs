using UnityEngine;

/// <summary>
/// Level bundle of a levels page.
/// </summary>
public class LevelParameters : ScriptableObject {
}
