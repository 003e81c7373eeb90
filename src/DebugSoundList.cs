using UnityEngine;

/// <summary>
/// One debug sound set, in the order music, die, star, jump, chain.
/// </summary>
[System.Serializable]
public class DebugSoundList {
    public AudioClip[] sounds;
}
