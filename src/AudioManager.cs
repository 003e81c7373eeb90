using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds every music and sound-effect source and switches them between full and zero volume as the
/// player's settings and pauses require.
/// </summary>
public class AudioManager : MonoBehaviour {

    [SerializeField] private List<AudioClip> backMusic; // Array with all backmusics.
    [SerializeField] private AudioSource backMusicSource; // Music source.
    [SerializeField] private AudioSource dieSound; // Die Jingle source.
    [SerializeField] private AudioSource starSound; // Star source.
    [SerializeField] private AudioSource jumpSound; // Jump source.
    [SerializeField] private AudioSource buttonSound; // Buttons sound source.
    [SerializeField] private AudioSource perfectShot; // Perfect Shot sound source
    [SerializeField] private AudioSource chain; // Chakra chain hit sound source
    [Range(0, 1)] [SerializeField] private float jumpSoundVolume;
    [SerializeField] private AudioSource[] audioSources;

    [Header("DebugSounds")] public List<DebugSoundList> debugSounds;

    private bool isSoundPlaying;
    private bool isSoundStopedByUser;
    private bool isMusicStopedByUser;
    
    #region UNITY METHODS

    // Anwake is using for give priority for AudioMenager class
    void Awake() {
        // OnDestroy removes these subscriptions, so the hub keeps no reference to this component
        // after it is destroyed. Subscribing in Awake runs before any Start, so events fired
        // during start-up are already heard.
        EventManager.Instance.onPlayerDeath += PlayerDeath;
        EventManager.Instance.onPlayerCoin += PlayerScored;
        EventManager.Instance.onPlayerJump += PlayerJump;
        EventManager.Instance.onChainHit += PlayChainSound;
        // Starts as true so IsSoundPlaying reports sound on until InitAudioManager applies the
        // saved setting.
        isSoundPlaying = true;
    }

    void OnDestroy() {
        EventManager.Instance.onPlayerDeath -= PlayerDeath;
        EventManager.Instance.onPlayerCoin -= PlayerScored;
        EventManager.Instance.onPlayerJump -= PlayerJump;
        EventManager.Instance.onChainHit -= PlayChainSound;
    }

    #endregion

    #region CUSTOM METHODS

    /// <summary>
    /// Applies the saved track and mute settings. The track index must be valid for backMusic, or
    /// the list indexer throws.
    /// </summary>
    public void InitAudioManager() {
        ChangeBackgroundMusic(GameManager.Instance.userData.MusicTrack);
        if (GameManager.Instance.userData.MusicOn) {
            UnmuteMusic();
        } else {
            MuteMusic();
        }

        if (GameManager.Instance.userData.SoundOn) {
            UnmuteSound();
        } else {
            MuteSound();
        }
        // Saved switches count as the player's own, so UnmuteAll after an ad keeps them off.
        isMusicStopedByUser = !GameManager.Instance.userData.MusicOn;
        isSoundStopedByUser = !GameManager.Instance.userData.SoundOn;
    }


    public bool IsMusicPlaying {
        get {
            // Music counts as playing only at exactly full volume, which only UnmuteMusic sets.
            // Any other volume set in the editor reads as not playing.
            return backMusicSource.volume == 1;
        }
    }

    public bool IsSoundPlaying {
        get { return isSoundPlaying; }
    }

    public bool IsSoundStopedByUser {
        get {
            return isSoundStopedByUser;
        }
        set {
            isSoundStopedByUser = value;
        }
    }

    public bool IsMusicStopedByUser {
        get {
            return isMusicStopedByUser;
        }
        set {
            isMusicStopedByUser = value;
        }
    }

    /// <summary>
    /// Mutes everything without touching the "stopped by user" flags, so UnmuteAll can later
    /// restore only what the player had left on.
    /// </summary>
    public void MuteAll() {
        MuteMusic();
        MuteSound();
    }

    public void UnmuteAll() {
        // A track or effect the player turned off stays muted even when the game unmutes
        // everything.
        if (!isMusicStopedByUser) {
            UnmuteMusic();
        }
        if (!isSoundStopedByUser) {
            UnmuteSound();
        }
    }

    public void MuteMusic() {
        backMusicSource.volume = 0;
        // Volume and mute are both set so either one alone keeps the music silent.
        backMusicSource.mute = true;
    }

    public void UnmuteMusic() {
        backMusicSource.volume = 1;
        backMusicSource.mute = false;
    }

    public void MuteSound() {
        // Effects are silenced by volume only, not by mute. They still play at zero volume, so
        // isPlaying stays accurate.
        dieSound.volume = 0;
        starSound.volume = 0;
        jumpSound.volume = 0;
        buttonSound.volume = 0;
        perfectShot.volume = 0;
        chain.volume = 0;

        // Extra sources listed in the inspector follow the same mute state as the named ones.
        foreach (AudioSource audioSource in audioSources) {
            audioSource.volume = 0;
        }

        isSoundPlaying = false;
    }

    public void UnmuteSound() {
        dieSound.volume = 1;
        starSound.volume = 1;
        // The jump sound uses its own volume from the inspector, in the range 0 to 1, instead of
        // full volume.
        jumpSound.volume = jumpSoundVolume;
        buttonSound.volume = 1;
        perfectShot.volume = 1;
        chain.volume = 1;
        foreach (AudioSource audioSource in audioSources) {
            audioSource.volume = 1;
        }

        isSoundPlaying = true;
    }

    /// <summary>
    /// Parses the id as an integer, so text that is not a number throws. The index must also be
    /// valid for debugSounds, and each entry needs at least five clips in the order music, die,
    /// star, jump, chain.
    /// </summary>
    public void DebugChangeSounds(string _id) {
        Debug.Log(_id);
        int index = int.Parse(_id);

        backMusicSource.Stop();
        backMusicSource.clip = debugSounds[index].sounds[0];
        backMusicSource.Play();

        dieSound.Stop();
        dieSound.clip = debugSounds[index].sounds[1];
        dieSound.Play();

        starSound.Stop();
        starSound.clip = debugSounds[index].sounds[2];
        starSound.Play();

        jumpSound.Stop();
        jumpSound.clip = debugSounds[index].sounds[3];
        jumpSound.Play();

        chain.Stop();
        chain.clip = debugSounds[index].sounds[4];
        chain.Play();
    }

    /// <summary>
    /// Method which change the background music based on input.
    /// </summary>
    /// <param name="_musicIndex"> Index of the music. </param>
    public void ChangeBackgroundMusic(int _musicIndex) {
        backMusicSource.Stop();
        backMusicSource.clip = backMusic[_musicIndex];
        backMusicSource.Play();
    }

    /// <summary>
    /// Method which play perfect shot sound.
    /// </summary>
    public void PlayPerfectShot() {
        perfectShot.Play();
    }

    #endregion

    #region LISTENERS

    /// <summary>
    /// Event listener attach to OnPlayerDeath Event
    /// </summary>
    private void PlayerDeath() {
        dieSound.Play();
    }

    public void PlayChainSound() {
        // Skips the hit if the chain clip is still sounding, so rapid hits never restart it and
        // cut it short.
        if (!chain.isPlaying) {
            chain.Play();
        }
    }
    /// <summary>
    /// Event listeners attach to OnPlayerCoin event
    /// </summary>
    private void PlayerScored(int _points) {
        starSound.Play();
    }

    private void PlayerJump() {
        jumpSound.Play();
    }

    #endregion


    #region BUTTON LISTENERS

    /// <summary>
    /// Method for the button which is using for click sound.
    /// </summary>
    public void PlayButtonSound() {
        buttonSound.Play();
    }

    #endregion
}
