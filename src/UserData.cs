/*
 * LoadData must run before anything else: it fills every cached field, creates the characters and
 * levelFinished lists that UnlockCharacter and AddExtremeLevel add to, and picks mainEndless from
 * the list given to the constructor. After that, getters read only the cached fields, while
 * setters and the list methods write PlayerPrefs through the private Save helpers, which flush
 * each change. GetModInfo builds ModInfo objects lazily and keeps them in a cache that LoadData
 * empties.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's saved data. Every value lives in PlayerPrefs: LoadData reads them all, with the
/// defaults of a new player, and each setter stores its value and saves at once.
/// </summary>
public class UserData {
    #region KEYS
    private const string MAX_SCORE = "MaxScore";
    private const string TOTAL_COINS = "TotalCoins";
    private const string COIN_MULTIPLIER = "CoinMultiplier";
    private const string CURRENT_PLAYER_TYPE = "CurrentPlayerType";
    private const string TOTAL_GAMES_PLAYED = "TotalGamesPlayed";
    private const string TOTAL_LOGIN = "TotalLogin";
    private const string REMOVE_ADS = "RemoveAds";
    private const string PLAYED_TUTORIAL = "PlayedTutorial";
    private const string COMPLETED_CH_TUTORIAL = "CompletedChTutorial";
    private const string CHARACTERS = "Characters";
    private const string CURRENT_CHARACTER = "CurrentCharacter";
    private const string FIRST_TIME_DOUBLE_TAP = "FirstTimeInDoubleTap";
    private const string DOUBLE_TAP_TIMES_VIEWED = "DoubleTapTimesViewed";
    private const string MUSIC_ON = "MusicOn";
    private const string SOUND_ON = "SoundOn";
    private const string MUSIC_TRACK = "MusicTrack";
    private const string OPEN_GIFT_TIMER = "OpenGiftTimer";
    private const string FIRST_GIFT_OPENED = "FirstGiftOpened";
    private const string LAST_TIME_FREE_GIFT = "LastTimeFreeGift";
    private const string NOTIFICATION_POPUP_STATUS = "NotificationPopupStatus";
    private const string RATED = "Rated";
    private const string REVIEWED = "Reviewed";
    private const string GAME_MODE_TAPS = "GameModeTaps";
    private const string DISPLAY_MODE_LABEL = "DisplayModeLabel";
    private const string PLAYED_MODES = "PlayedModes";
    private const string LEVEL_FINISHED = "LevelFinished";
    private const string UNLOCKED_EXTREME_LEVEL = "UnlockedExtremeLevel";
    private const string MOD_INFO = "ModInfo_";
    #endregion

    #region FIELDS
    /// <summary>
    /// Held from the constructor and read only by LoadData to choose mainEndless; null or empty
    /// leaves mainEndless empty.
    /// </summary>
    private List<LevelsAndModes> endlessListNames;      // Endless level of each player type
    /// <summary>
    /// Cache of GetModInfo results by PlayerPrefs key, so each key is parsed once; LoadData clears
    /// it.
    /// </summary>
    private Dictionary<string, ModInfo> modInfos = new Dictionary<string, ModInfo>();

    public List<int> characters;            // Owned characters, as indexes into PlayerManager.playerSkins
    public List<int> levelFinished;         // Finished extreme levels, by id

    private int maxScore;
    private int totalCoins;
    private int coinMultiplier;
    private PlayerType currentPlayerType;
    private string mainEndless;
    private int totalGamesPlayed;
    private int totalLogin;
    private bool removeAds;
    private bool playedTutorial;
    private bool completedChTutorial;
    private int currentCharacter;
    private bool fisrtTimeInDoubleTap;
    private int doubleTapTimesViewed;
    private bool musicOn;
    private bool soundOn;
    private int musicTrack;
    /// <summary>
    /// Kept in PlayerPrefs as the text of DateTime.ToBinary, since PlayerPrefs has no 64-bit
    /// integer; FromBinary in LoadData turns it back.
    /// </summary>
    private DateTime openGiftTimer;
    private bool firstGiftOpened;
    private int lastTimeFreeGift;
    private int notificationPopupStatus;
    private bool rated;
    private bool reviewed;
    private int gameModeTaps;
    private bool displayModeLabel;
    private bool playedModes;
    private int unlockedExtremeLevel;
    #endregion

    public UserData(List<LevelsAndModes> _endlessListNames) {
        endlessListNames = _endlessListNames;
    }

    /// <summary>
    /// Reads every saved value. A new player owns character 0, has music and sound on, a gift
    /// ready at once, a coin multiplier of 1 and the first extreme level unlocked.
    /// </summary>
    public void LoadData() {
        maxScore = PlayerPrefs.GetInt(MAX_SCORE, 0);
        totalCoins = PlayerPrefs.GetInt(TOTAL_COINS, 0);
        coinMultiplier = PlayerPrefs.GetInt(COIN_MULTIPLIER, 1);
        // The saved int is cast back without a check, so a number with no PlayerType member still
        // loads as that raw value.
        currentPlayerType = (PlayerType)PlayerPrefs.GetInt(CURRENT_PLAYER_TYPE, (int)PlayerType.Default);
        totalGamesPlayed = PlayerPrefs.GetInt(TOTAL_GAMES_PLAYED, 0);
        totalLogin = PlayerPrefs.GetInt(TOTAL_LOGIN, 0);
        removeAds = LoadBool(REMOVE_ADS, false);
        playedTutorial = LoadBool(PLAYED_TUTORIAL, false);
        completedChTutorial = LoadBool(COMPLETED_CH_TUTORIAL, false);
        // The default "0" parses to the list [0], the starting character; levelFinished below
        // starts empty instead.
        characters = LoadList(CHARACTERS, "0");
        currentCharacter = PlayerPrefs.GetInt(CURRENT_CHARACTER, 0);
        fisrtTimeInDoubleTap = LoadBool(FIRST_TIME_DOUBLE_TAP, true);
        doubleTapTimesViewed = PlayerPrefs.GetInt(DOUBLE_TAP_TIMES_VIEWED, 0);
        musicOn = LoadBool(MUSIC_ON, true);
        soundOn = LoadBool(SOUND_ON, true);
        musicTrack = PlayerPrefs.GetInt(MUSIC_TRACK, 0);
        // No saved time means the gift is ready now
        openGiftTimer = PlayerPrefs.HasKey(OPEN_GIFT_TIMER) ?
            DateTime.FromBinary(long.Parse(PlayerPrefs.GetString(OPEN_GIFT_TIMER))) : DateTime.Now;
        firstGiftOpened = LoadBool(FIRST_GIFT_OPENED, false);
        lastTimeFreeGift = PlayerPrefs.GetInt(LAST_TIME_FREE_GIFT, 0);
        notificationPopupStatus = PlayerPrefs.GetInt(NOTIFICATION_POPUP_STATUS, 0);
        rated = LoadBool(RATED, false);
        reviewed = LoadBool(REVIEWED, false);
        gameModeTaps = PlayerPrefs.GetInt(GAME_MODE_TAPS, 0);
        displayModeLabel = LoadBool(DISPLAY_MODE_LABEL, true);
        playedModes = LoadBool(PLAYED_MODES, false);
        levelFinished = LoadList(LEVEL_FINISHED, string.Empty);
        unlockedExtremeLevel = PlayerPrefs.GetInt(UNLOCKED_EXTREME_LEVEL, 1);
        // Drops cached ModInfo objects so GetModInfo rereads their lists from PlayerPrefs after a
        // reload.
        modInfos.Clear();

        // The main endless level is the endless level of the current player type, else the first
        mainEndless = string.Empty;
        // Example: with entries for types P and Q in that order and a saved type Q, mainEndless is
        // Q's levelName; a type with no entry falls back to the first entry, and the first match
        // wins if a type appears twice.
        if (endlessListNames != null && endlessListNames.Count > 0) {
            mainEndless = endlessListNames[0].levelName;
            foreach (LevelsAndModes endless in endlessListNames) {
                if (endless.playerType == currentPlayerType) {
                    mainEndless = endless.levelName;
                    break;
                }
            }
        }
    }

    #region SCORE AND COINS
    public int MaxScore {
        get { return maxScore; }
        // Like every setter here, updates the field and then writes and flushes PlayerPrefs, so
        // each assignment costs a save; values go in unchecked, a negative score included.
        set { maxScore = value; SaveInt(MAX_SCORE, value); }
    }

    public int TotalCoins {
        get { return totalCoins; }
        set { totalCoins = value; SaveInt(TOTAL_COINS, value); }
    }

    public int CoinMultiplier {
        get { return coinMultiplier; }
        set { coinMultiplier = value; SaveInt(COIN_MULTIPLIER, value); }
    }

    public bool RemoveAds {
        get { return removeAds; }
        set { removeAds = value; SaveBool(REMOVE_ADS, value); }
    }
    #endregion

    #region SESSIONS
    public int TotalGamesPlayed {
        get { return totalGamesPlayed; }
        set { totalGamesPlayed = value; SaveInt(TOTAL_GAMES_PLAYED, value); }
    }

    public int TotalLogin {
        get { return totalLogin; }
        set { totalLogin = value; SaveInt(TOTAL_LOGIN, value); }
    }

    public bool PlayedTutorial {
        get { return playedTutorial; }
        set { playedTutorial = value; SaveBool(PLAYED_TUTORIAL, value); }
    }

    /// <summary>
    /// Read-only: it changes only when LoadData reads the key again.
    /// </summary>
    public bool CompletedChTutorial {
        get { return completedChTutorial; }
    }

    public bool FisrtTimeInDoubleTap {
        get { return fisrtTimeInDoubleTap; }
        set { fisrtTimeInDoubleTap = value; SaveBool(FIRST_TIME_DOUBLE_TAP, value); }
    }

    /// <summary>
    /// Read-only like CompletedChTutorial; set only by LoadData.
    /// </summary>
    public int DoubleTapTimesViewed {
        get { return doubleTapTimesViewed; }
    }

    public bool Rated {
        get { return rated; }
        set { rated = value; SaveBool(RATED, value); }
    }

    public bool Reviewed {
        get { return reviewed; }
        set { reviewed = value; SaveBool(REVIEWED, value); }
    }
    #endregion

    #region CHARACTERS
    /// <summary>
    /// Stored as given; the code here does not check that it is among characters.
    /// </summary>
    public int CurrentCharacter {
        get { return currentCharacter; }
        set { currentCharacter = value; SaveInt(CURRENT_CHARACTER, value); }
    }

    /// <summary>
    /// Adds the character to the owned ones, once.
    /// </summary>
    public void UnlockCharacter(int _index) {
        // The Contains check keeps the list free of repeats, so the saved text never lists an
        // index twice; the whole list is rewritten, e.g. [0, 3] becomes "0,3". Needs LoadData
        // first, which creates the list.
        if (!characters.Contains(_index)) {
            characters.Add(_index);
            SaveList(CHARACTERS, characters);
        }
    }
    #endregion

    #region AUDIO
    public bool MusicOn {
        get { return musicOn; }
        set { musicOn = value; SaveBool(MUSIC_ON, value); }
    }

    public bool SoundOn {
        get { return soundOn; }
        set { soundOn = value; SaveBool(SOUND_ON, value); }
    }

    public int MusicTrack {
        get { return musicTrack; }
        set { musicTrack = value; SaveInt(MUSIC_TRACK, value); }
    }
    #endregion

    #region GIFT
    /// <summary>
    /// When the next gift can be opened.
    /// </summary>
    public DateTime OpenGiftTimer {
        get { return openGiftTimer; }
        // The getter returns the cached value, so a new time is seen at once and also after a
        // reload.
        set { openGiftTimer = value; SaveString(OPEN_GIFT_TIMER, value.ToBinary().ToString()); }
    }

    public bool FirstGiftOpened {
        get { return firstGiftOpened; }
        set { firstGiftOpened = value; SaveBool(FIRST_GIFT_OPENED, value); }
    }

    /// <summary>
    /// Minutes of the last gift wait.
    /// </summary>
    public int LastTimeFreeGift {
        get { return lastTimeFreeGift; }
        set { lastTimeFreeGift = value; SaveInt(LAST_TIME_FREE_GIFT, value); }
    }

    /// <summary>
    /// 0 not asked yet, 1 refused, 2 accepted.
    /// </summary>
    public int NotificationPopupStatus {
        get { return notificationPopupStatus; }
        set { notificationPopupStatus = value; SaveInt(NOTIFICATION_POPUP_STATUS, value); }
    }
    #endregion

    #region LEVELS AND MODES
    /// <summary>
    /// Read-only; LoadData reads it and uses it to pick MainEndless, which is not updated until the
    /// next LoadData.
    /// </summary>
    public PlayerType CurrentPlayerType {
        get { return currentPlayerType; }
    }

    /// <summary>
    /// Level name of the main endless level.
    /// </summary>
    public string MainEndless {
        // Empty when the constructor got no endless levels.
        get { return mainEndless; }
    }

    public int GameModeTaps {
        get { return gameModeTaps; }
        set { gameModeTaps = value; SaveInt(GAME_MODE_TAPS, value); }
    }

    public bool DisplayModeLabel {
        get { return displayModeLabel; }
        set { displayModeLabel = value; SaveBool(DISPLAY_MODE_LABEL, value); }
    }

    public bool PlayedModes {
        get { return playedModes; }
        set { playedModes = value; SaveBool(PLAYED_MODES, value); }
    }

    /// <summary>
    /// Highest unlocked extreme level id; levels above it are locked.
    /// </summary>
    public int UnlockedExtremeLevel {
        get { return unlockedExtremeLevel; }
        set { unlockedExtremeLevel = value; SaveInt(UNLOCKED_EXTREME_LEVEL, value); }
    }

    /// <summary>
    /// Marks the extreme level as finished, once.
    /// </summary>
    public void AddExtremeLevel(int _id) {
        // Same once-only rule as UnlockCharacter, saved as comma-separated ids.
        if (!levelFinished.Contains(_id)) {
            levelFinished.Add(_id);
            SaveList(LEVEL_FINISHED, levelFinished);
        }
    }

    /// <summary>
    /// Unlocks every extreme level.
    /// </summary>
    public void UnlockAllLevels() {
        // int.MaxValue is above any int id, so every level counts as unlocked; the setter saves
        // it.
        UnlockedExtremeLevel = int.MaxValue;
    }

    /// <summary>
    /// Saved progress of the mode played with _playerType in _world.
    /// </summary>
    public ModInfo GetModInfo(PlayerType _playerType, World _world) {
        // The key joins the prefix with the string forms of both arguments, so each pair gets its
        // own saved list.
        string key = MOD_INFO + _playerType + "_" + _world;
        ModInfo info;
        // The first call for a key reads and parses its list; later calls return the same object
        // until LoadData clears the cache, so callers share it.
        if (!modInfos.TryGetValue(key, out info)) {
            info = new ModInfo(LoadList(key, string.Empty));
            modInfos.Add(key, info);
        }
        return info;
    }
    #endregion

    #region PLAYER PREFS
    private bool LoadBool(string _key, bool _default) {
        // Only a stored 1 reads as true; any other int, 2 included, reads as false.
        return PlayerPrefs.GetInt(_key, _default ? 1 : 0) == 1;
    }

    /// <summary>
    /// Reads a comma-separated list of ints.
    /// </summary>
    private List<int> LoadList(string _key, string _default) {
        List<int> list = new List<int>();
        // RemoveEmptyEntries turns an empty string into an empty list and skips doubled commas, so
        // "1,,2" gives [1, 2]; an item that is not an int makes int.Parse throw.
        foreach (string item in PlayerPrefs.GetString(_key, _default).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            list.Add(int.Parse(item));
        return list;
    }

    private void SaveInt(string _key, int _value) {
        PlayerPrefs.SetInt(_key, _value);
        // Flushes to storage at once instead of leaving the change in memory.
        PlayerPrefs.Save();
    }

    private void SaveBool(string _key, bool _value) {
        // true is stored as 1 and false as 0, the form LoadBool reads back.
        SaveInt(_key, _value ? 1 : 0);
    }

    private void SaveString(string _key, string _value) {
        PlayerPrefs.SetString(_key, _value);
        PlayerPrefs.Save();
    }

    private void SaveList(string _key, List<int> _list) {
        // Joins the ints with commas, the text LoadList splits again: [0, 3] gives "0,3", and an
        // empty list gives an empty string.
        SaveString(_key, string.Join(",", _list));
    }
    #endregion
}
