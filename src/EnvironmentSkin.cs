using UnityEngine;

/// <summary>
/// Environment art that goes with a character. Characters with an environment of their own use a
/// subclass.
/// </summary>
public class EnvironmentSkin : ScriptableObject {
    public RuntimeAnimatorController starUIController;     // Animator of the star icons in the UI
}
