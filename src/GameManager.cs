using System.Collections.Generic;
using Facebook.Unity;
using Fabric.Answers;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

/// <summary>
/// Main game logic class
/// All the instructions regarding UI, particles, sounds and gameplay in the game will be processed here
/// </summary>
public class GameManager : MonoBehaviour {
    // SINGLETON
    private static GameManager instance;                        // SINGLETON RELATED
    public delegate void OnCheckInternetDel();
	// Refer to this object for accessing public variables not related to the player. It is a singleton
	public static GameManager Instance { get { return instance; } }
    #region GLOBAL
    public List<LevelsAndModes> endlessListNames;       // Lis of all endless levels
	public LevelInfo MainEndlessLevel;                  // Main endless mode
    
    public SocialManager social;                        // Social Calls and Scores Manager
    public AdsManagerDemo adsManager;                        // Ads manager
    public NetworkAvailable network;                    // Check internet connection

    [Header("Checkpoint Conditions")]
    public int FirstGiftCoins = 125;
    public int GiftCoins = 25;
    public int CoinsToBuyCharacter = 120;               // Needed coins to buy a character in the store
    
    public LayerPrefab deathLayer;                      // Layer prefab monitor on player death
    public int noobMaxScore = 5;
    public int noobContinueMinScore = 5;
    public int continueNoobCheckPointLostGames = 2;
    public int coninueMinScore = 10;
    public int continueChekPointsLostGames = 2;
    public int noobInterstitialShowRate;
	public int normalInterstitialShowRate;
	public int noobInterstitialScore;
	[HideInInspector]
	public bool skipInterstitial;
	public int InterstitialGameOverIncrement = 3;
	public int InterstitialExtremeIncrement = 2;
	public int InterstitialModeIncrement = 3;
	private int lostGamesCounter;
    public float deathTime = 5f;                        // Time until the camera start looking for player on death
    private bool fromCheckpoint;
    #endregion

    #region LOCAL
    private int playedGames;                            // This counter determines notification display and Interstitials display
    private int interstitialsDisplayCounter;
    [SerializeField] private int storeBtnAnimStartSession = 2;
    [SerializeField] private int storeBtnAnimEndSession = 8;
	[SerializeField] private int firstCheckPointThreshold = 2;
	[SerializeField] private float firstPercentChance = 80f;
	[SerializeField] private int secondCheckPointThreshold = 10;
	[SerializeField] private float secondPercentChance = 100f;
    public int LevelCollectedCoins;                     // Coins collected during the play
    public ParticleSystem starsParticle;                // Particle displayed under score. Not longer needed
    [SerializeField] private LevelLoader levelLoader;   // Instancer and loader of a level
    [SerializeField] private EnvironmentManager environment;   // Handler for endless so we can reset position
    public AudioManager audioManager;                   // Audio Manager
    public PlayerManager playerManager;                 // Player Manager
    public LevelInfo currentLevel;                      // Current level loaded
    public UserData userData;                           // Data
    public LevelParameters currentPageLevel;            // Level bundle
    public bool FromGame;                               // determine if we clicked Back button from game scene
    public bool fromTutorial;                           // True if player is playing tutorial
    #endregion

    #region REGION FIELDS
    private int totalCoins;                             // Obtained Coins
    private int levelCollectCoins;                      // The points collected on one level
    private int levelSavedCoins;                        // The points of this level already added to the total
    private int bestScore;                              // The best score achieved
    private int nextTreshold;							// Next check Point
    [SerializeField] private string levelsForKiip;                      // levels for kiip, comma separated. Extreme levels start with "e"
	private float interTimeCounter;						// Time counter
	private bool lastWasInterstitial;					// To check if the last time was an interstitial
    public bool newBestScore;
    #endregion

	// Save Data on app start
    private void Awake() {
        Debug.unityLogger.logEnabled = false;
        FB.Init( delegate {Debug.Log("FB Logged in: " + FB.IsInitialized); }, null, null);
		// SINGLETON
		if (instance == null)
			instance = this;
		else {
			Destroy (this.gameObject);
			return;
		}
		// DATA BASE
        userData = new UserData(endlessListNames);
        userData.LoadData();

		bestScore = userData.MaxScore;
		totalCoins = userData.TotalCoins;

        CoinMultiplier = userData.CoinMultiplier;
		// SYSTEM
		QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 60;
        // EVENTS SUSCRIPTION
        EventManager.Instance.onPlayerCreated += OnPlayerCreated;
        EventManager.Instance.onPlayerCoin += OnPlayerCollectCoin;
        EventManager.Instance.onPlayerDeath += OnPlayerDead;
        EventManager.Instance.onStartGame += OnStartGame;
        EventManager.Instance.onFinishLevel += OnLevelFinish;
        EventManager.Instance.onPlayerDeathWithLayer += CheckPlayerDead;
        Input.multiTouchEnabled = false;
    }

	// Setup settings and Menu page
    private void Start() {
        // Load Tutorial sprites
        Resources.LoadAll("Textures/ui/Tutorial", typeof(Texture2D));
        // Setup Main Endlles
        MainEndlessLevel = new LevelInfo(World.Normal, userData.CurrentPlayerType, PlayerVisuals.OneBall,
			Instance.userData.MainEndless, true, false, false, 0, 
            BestScore, true, null, (int _score) => {
                // Scores are stored multiplied by CoinMultiplier, so the raw endless score is
                // divided back before comparing; with a multiplier of 2, a raw 30 becomes a best
                // of 15.
                if (_score / CoinMultiplier > BestScore)
					BestScore = _score / CoinMultiplier;
                UIManager.Instance.ChangePage(6);
			}, null, null);
		UIManager.Instance.ChangePage(15);
        audioManager.InitAudioManager();
    }

    public void PlayMainEndless () {
        EventManager.Instance.SendOnStartGameEvent(MainEndlessLevel, true);
	}

    /// <summary>
    /// Load default level called by back button
    /// </summary>
    public void LoadDefault () {
        levelLoader.LoadLevel(MainEndlessLevel.level, true, 0, true, null);
        environment.ResetPosition();
	}

	// COIN PROPERTIES
    public int CoinMultiplier { get; private set; }
    #region GAME RELATED PROPERTIES
    public int PlaysLost { get; private set; }
    public int PlaysWon { get; private set; }
    public int PlayedGames
    {
        // The setter adds one to the saved total on every assignment, whatever the value, so only
        // use it with ++.
        get { return playedGames; }
        private set { 
			playedGames = value;
            userData.TotalGamesPlayed++;
        }
    }
    /// <summary>
    /// True on odd login counts from storeBtnAnimStartSession through storeBtnAnimEndSession. With
    /// the defaults 2 and 8, that is logins 3, 5 and 7.
    /// </summary>
    public bool PlayBtnAnim { get { return userData.TotalLogin >= storeBtnAnimStartSession &&
                        userData.TotalLogin % 2 == 1 && !(userData.TotalLogin > storeBtnAnimEndSession); } }
    #endregion
	public int TotalCoins { get { return totalCoins; } }
	public int LevelCollectCoins { get { return levelCollectCoins; } }
	/// <summary>
	/// Integer division: with CoinMultiplier 3 and 10 collected, the score is 3. A multiplier of
	/// zero would throw here.
	/// </summary>
	public int ActualScore { get { return levelCollectCoins / CoinMultiplier; } }
	/// <summary>
	/// Get and save if new best reached
	/// </summary>
	public int BestScore { get { return bestScore; } 
        // Only a higher value is stored and posted, so lower or equal assignments are ignored.
        // This needs currentLevel to be set when a new best is reached.
        set {
            if (value > bestScore) {
                bestScore = value;
                userData.MaxScore = bestScore;
                social.PostToLeaderboard(bestScore, currentLevel.currentGameplay, currentLevel.world);
            }
        }
    }

	public void RemoveAds () { userData.RemoveAds = true; }
	public bool AdsRemoved { get { return userData.RemoveAds; } }

    /// <summary>
    /// Buy chosen "_index" character and leave it as current user skin
    /// </summary>
    /// <param name="_index"></param>
	public void BuyCharacter(int _index) {
        UnlockCharacter(_index);
		// Set the total coins
		totalCoins -= CoinsToBuyCharacter;
		// The balance is clamped at zero rather than refused. The character is unlocked even when
		// coins are short.
		if (totalCoins <= 0)
			totalCoins = 0;
		userData.TotalCoins = totalCoins;
	}

    public void UnlockCharacter(int _index) {
        userData.UnlockCharacter(_index);
    }

    /// <summary>
    /// Add given amount to saved and current balance
    /// </summary>
    /// <param name="_freeStars"></param>
	public void AddFreeStars (int _freeStars) {
		totalCoins += _freeStars;
		userData.TotalCoins = totalCoins;
    }

    public void SetLevelTarget (Transform _target) {
        levelLoader.target = _target;
    }

    /// <summary>
    /// Selects player skin
    /// </summary>
    /// <param name="_index"></param>
	public void SetPlayerSkin (int _index) {
        playerManager.currentSkin = _index;
		userData.CurrentCharacter = _index;
	}

    #region EVENTS
    /// <summary>
    /// Reset variables, load and level, and set start variables
    /// </summary>
    /// <param name="_levelInfo"></param>
    /// <param name="_main"></param>
    void OnStartGame (LevelInfo _levelInfo, bool _main) {
        FromGame = true;
        // The main endless level is loaded by LoadDefault, so only other levels clear and reload
        // here.
        if (!_main) {
            levelLoader.Clear();
            levelLoader.LoadLevel(_levelInfo.level, _levelInfo.topToBottom, 0, true, null);
		}
        levelCollectCoins = 0;
        levelSavedCoins = 0;
        currentLevel = _levelInfo;
    }
    /// <summary>
    /// Things to do after level completion or endless death based on level properties
    /// </summary>
	void OnLevelFinish () {
		if (currentLevel == null)
			return;
		// GAme won
		if (!fromTutorial)
            PlaysWon++;
		// Analytics for level
		CheckFinishLevel();
		// SAVE COINS
		totalCoins += levelCollectCoins - levelSavedCoins;
		levelSavedCoins = levelCollectCoins;
		userData.TotalCoins = totalCoins;
		// Endless or level specific actions
        if (!fromTutorial)
        {
		    UIManager.Instance.ChangePage(7);
            PlayedGames++;
			interstitialsDisplayCounter++;
        } else {
            // For tutorial finish
            currentLevel.OnFinish();
            fromTutorial = false;
            userData.PlayedTutorial = true;
        }
        CheckKiipReward();
	}
    private void CheckFinishLevel () {
		if (currentLevel == null)
			return;
		Analytics.CustomEvent ("norsatra.LevelFinished", new Dictionary<string, object>(){
			{"GameMode", currentLevel.currentGameplay.ToString("g")},
			{"Level", currentLevel.levelIndex},
			{"IsMode", currentLevel.isMode},
			{"IsExtreme", currentLevel.isExtreme},
		});
		if (currentLevel.levelIndex == 10 && !currentLevel.isMode && !currentLevel.isExtreme) {
            FB.LogAppEvent("Level10Complete");
            Answers.LogCustom("Level10Complete", null);
        }
    }
	/// <summary>
	/// Event from playermanager telling that a new player has been created
	/// </summary>
	/// <param name="_playerMan"></param>
	void OnPlayerCreated (PlayerManager _playerMan) {
		playerManager = _playerMan;
	}
	void OnPlayerDead () {
		// Save Points
		totalCoins += levelCollectCoins - levelSavedCoins;
		levelSavedCoins = levelCollectCoins;
		userData.TotalCoins = totalCoins;
        // The one-second delay lets the death animation play before the continue popup or game
        // over appears.
        Invoke("AfterPlayerDeath", 1);
	}
	void CheckPlayerDead ( string _layerName) {
		if (currentLevel != null) {
			if (currentLevel.isendless == true) {
				// Endless Analytics
				Analytics.CustomEvent("norsatra.EndlessPlayerDeath", new Dictionary<string, object>() {
					{"GameMode", currentLevel.currentGameplay.ToString("g")},
					{"LayerIndex", _layerName}, {"CurrentScore", ActualScore}, {"BestScore", BestScore},
					{"CurrentCharacter", playerManager.playerSkins[playerManager.currentSkin].name},
					{"CurrentSkin", currentLevel.visual.ToString()}
				});
				Answers.LogCustom("EndlessPlayerDeath", new Dictionary<string, object>() {
					{"GameMode", currentLevel.currentGameplay.ToString("g")},
					{"LayerIndex", _layerName}, {"CurrentScore", ActualScore}, {"BestScore", BestScore},
					{"CurrentCharacter", playerManager.playerSkins[playerManager.currentSkin].name},
					{"CurrentSkin", currentLevel.visual.ToString()}
				});
				FB.LogAppEvent("EndlessPlayerDeath", null, new Dictionary<string, object>() {
					{"GameMode", currentLevel.currentGameplay.ToString("g")},
					{"LayerIndex", _layerName},
					{"CurrentScore", ActualScore}, {"BestScore", BestScore},
					{"CurrentCharacter", playerManager.playerSkins[playerManager.currentSkin].name},
					{"CurrentSkin", currentLevel.visual.ToString()}
				});
				if (ActualScore == 10 && !currentLevel.isMode) {
                    FB.LogAppEvent("EndlessScore10");
                    Answers.LogCustom("EndlessScore10", null);
                }
			} else {
				Analytics.CustomEvent("norsatra.PlayerDeath", new Dictionary<string, object>() {
					{"GameMode", currentLevel.currentGameplay.ToString("g")},
					{"Level", currentLevel.levelIndex}, {"IsMode", currentLevel.isMode}, {"IsExtreme", currentLevel.isExtreme},
					{"CurrentCharacter", playerManager.playerSkins[playerManager.currentSkin].name},
					{"CurrentSkin", currentLevel.visual.ToString()}
				});
				Answers.LogCustom("PlayerDeath", new Dictionary<string, object>() {
					{"GameMode", currentLevel.currentGameplay.ToString("g")},
					{"Level", currentLevel.levelIndex}, {"IsMode", currentLevel.isMode}, {"IsExtreme", currentLevel.isExtreme},
					{"CurrentCharacter", playerManager.playerSkins[playerManager.currentSkin].name},
					{"CurrentSkin", currentLevel.visual.ToString()}
				});
				FB.LogAppEvent("PlayerDeath", null, new Dictionary<string, object>() {
					{"GameMode", currentLevel.currentGameplay.ToString("g")},
					{"Level", currentLevel.levelIndex}, {"IsMode", currentLevel.isMode}, {"IsExtreme", currentLevel.isExtreme},
					{"CurrentCharacter", playerManager.playerSkins[playerManager.currentSkin].name},
					{"CurrentSkin", currentLevel.visual.ToString()}
				});
			}
		}
	}
	void OnPlayerCollectCoin (int _points) {
		// Each pickup is scaled at collection time, so a later multiplier change does not rescale
		// coins already collected in this run.
		levelCollectCoins += _points * CoinMultiplier;
	}
	public void SetCoinModifier (int _value) {
        CoinMultiplier = _value;
        userData.CoinMultiplier = _value;
    }
	#endregion
	#region CHECKPOINTS
	void AfterPlayerDeath () {
		if (!fromCheckpoint)
		{
			if (currentLevel.isendless && currentLevel.world != World.Reverse)	// This checkpoint counter only increments if continue endless
			{
				// Only endless runs outside the Reverse world that reach the minimum score count
				// toward the continue offer. Noob runs use the lower noob minimum.
				if ((!isNoob() && ActualScore >= coninueMinScore) || isNoob() && ActualScore >= noobContinueMinScore)
					lostGamesCounter++;
			}
		}
		// Once a continue is granted, fromCheckpoint stays set until GameOver runs, so the same
		// run can't count again or get a second random offer.
		if (ContinueDefaultCheck() || ContinueSecondCheck())
		{
			lostGamesCounter = 0;
			fromCheckpoint = true;
			skipInterstitial = false;
            UIManager.Instance.OpenCheckpointContinuePopup(playerManager.ResetPlayerFromCheckpoint, GameOver, playerManager.ExitIdleState);
            return;
		}
		skipInterstitial = false;
		GameOver();
	}
	bool ContinueDefaultCheck() {
		if ((!isNoob() && lostGamesCounter >= continueChekPointsLostGames)  ||
			(isNoob() && lostGamesCounter >= continueNoobCheckPointLostGames))
			return true;
		return false;
	}
	bool ContinueSecondCheck() {
		Debug.Log("Current level best: " + currentLevel.BestScore);
		if (fromCheckpoint) {
			Debug.Log("from checkpoint");
			return false;
		}
		float chance;
		// Chance for second threshold
		if (ActualScore >= firstCheckPointThreshold && ActualScore < secondCheckPointThreshold && ActualScore >= currentLevel.BestScore) {
			chance = Random.Range(0, 100);
			Debug.Log("First chance: " + chance);
			// Random.Range(int, int) returns 0 to 99. The check excludes 0, so with 80 the chance
			// is 80 in 100, and with 100 it is 99 in 100.
			if (0 < chance && chance <= firstPercentChance) {
				nextTreshold = secondCheckPointThreshold;
				return true;
			}
			Debug.Log("Check false");
			return false;
		} else if (ActualScore >= currentLevel.BestScore && ActualScore >= secondCheckPointThreshold) {
			chance = Random.Range(0, 100);
			Debug.Log("Second chance: " + chance);
			if (0 < chance && chance <= secondPercentChance) {
				Debug.Log("Check true");
				return true;
			}
			Debug.Log("Check false");
			return false;
		}
		Debug.Log("Check false");
		return false;
	}
	#endregion
	/// <summary>
	/// The interstitial timer only advances on UI page 1 while no ad is showing.
	/// </summary>
	void Update () {
		// ADS COUNTER
		if (UIManager.Instance.currentPageIndex == (int)Page.InGame && !adsManager.isShowing)
			interTimeCounter += Time.deltaTime;
	}
	[SerializeField] private float interShowSeconds = 10f;
	[SerializeField] private bool useDelayInterstitial = true;
	bool HasShowInterNoob() {
		// Precedence: && binds tighter than ||, so the tutorial guard applies only to the counter
		// test. An elapsed timer shows an ad even during the tutorial.
		if (interTimeCounter >= interShowSeconds || interstitialsDisplayCounter >= noobInterstitialShowRate
			&& !fromTutorial) {
			// With the delay on, two interstitials never follow in a row. The else branch in
			// GameOver clears lastWasInterstitial on the next game that shows no ad.
			if (!useDelayInterstitial)
				return true;
			else if (!lastWasInterstitial)
					return true;
		}
		return false;
	}
	bool HasShowInter() {
		if (interTimeCounter >= interShowSeconds || interstitialsDisplayCounter >= normalInterstitialShowRate 
			&& !fromTutorial) {
			if (!useDelayInterstitial)
				return true;
			else if (!lastWasInterstitial)
					return true;
		}
		return false;
	}
    /// <summary>
    /// Resets environment and controls ads counter or invoke countdown
    /// </summary>
    void GameOver () {
        Debug.Log("End game ");

        if (!fromTutorial)
            PlaysLost++;
        currentLevel.OnLose(levelCollectCoins);

        // A new best above 5 takes the reward-moment path instead. That game adds nothing to the
        // played count or the ad counter and shows no interstitial.
        if (newBestScore && bestScore > 5) {
            newBestScore = false;
            Debug.Log("New high score");
            adsManager.saveKIIPMoment("new_high_score");
        } else {
        if (!fromTutorial) {
			PlayedGames++;
			if (currentLevel.isExtreme) {
				interstitialsDisplayCounter += InterstitialExtremeIncrement;
            }
            else if (currentLevel.isMode) {
				interstitialsDisplayCounter += InterstitialModeIncrement;
            } else {
				interstitialsDisplayCounter += InterstitialGameOverIncrement;
			}
            Debug.Log(interstitialsDisplayCounter);
        }

        // Players whose best is at most noobInterstitialScore use the noob show rate. The rest use
        // the normal rate.
        if (isInterstitialNoob()) {
			if (HasShowInterNoob()) {
				// A pending skip uses up this one ad opportunity, and the counters keep climbing,
				// so the next game over shows the ad.
				if (skipInterstitial) {
					skipInterstitial = false;
				} else {
					adsManager.ShowInterstitial();
					interstitialsDisplayCounter = 0;
					interTimeCounter = 0f;
					lastWasInterstitial = true;
				}
			} else if (lastWasInterstitial)
				lastWasInterstitial = false;
		} else {
			if (HasShowInter()) {
				if (skipInterstitial) {
					skipInterstitial = false;
				} else {
					adsManager.ShowInterstitial();
					interstitialsDisplayCounter = 0;
					interTimeCounter = 0f;
					lastWasInterstitial = true;
				}
			} else if (lastWasInterstitial)
				lastWasInterstitial = false;

		}
        }
		// Cleared last so the next run can be offered a checkpoint continue again.
		fromCheckpoint = false;
	}
	bool isNoob() {
		return ActualScore <= noobMaxScore;
    }
	bool isInterstitialNoob() {
		return BestScore <= noobInterstitialScore;
	}

    #region LOCAL NOTIFICATIONS
    public void RegisterGiftNotification () {
        // No notif. for this
    }
    public void RegisterReminderNotifications() {
        // notif. registers, called from game pause event
        Debug.Log("Registering");
    }
    public void CancelLocalNotifications() {
    }
	void OnApplicationPause(bool _status) {
		// Start new session
		if (_status == false) {
			// Restore AD timer
			if (adsManager.fromAds) {
				interstitialsDisplayCounter = 0;
				interTimeCounter = 0;
				// Avoid ad played on return back
				Invoke ("ResetFromAds", 0.1f);
				Debug.Log("reset interstitials");
			} else {
// Reset login flag
				PlaysLost = 0;
				playedGames = 0;
				PlaysWon = 0;
				userData.TotalLogin++;
				// Reset ad timer
				interstitialsDisplayCounter = 0;
				interTimeCounter = 0;
				CancelLocalNotifications();
				Debug.Log("Reset played games");
			}
		} else
        RegisterReminderNotifications();
    }
	void ResetFromAds () {
		adsManager.fromAds = false;
	}
	#endregion

	#region KIIP
	void CheckKiipReward () {
		if (!string.Equals(levelsForKiip, string.Empty)) {
            // Entries must match exactly, with no trimming, so "e3" matches extreme level 3 and "
            // 3" matches nothing.
            string[] views = levelsForKiip.Split(new string[] { "," }, System.StringSplitOptions.None);
			foreach (string levelString in views) {
				if (currentLevel.isExtreme) {
                    if (string.Equals(levelString, "e" + currentLevel.levelIndex.ToString())) {
                        adsManager.saveKIIPMoment("level_complete");
                        Debug.Log("End extremee" + currentLevel.levelIndex.ToString());
                    }
                } else if (string.Equals(levelString, currentLevel.levelIndex.ToString())) {
                    adsManager.saveKIIPMoment("level_complete");
                    Debug.Log("End normal " + currentLevel.levelIndex.ToString());
                }
			}
		}
	}
	#endregion
}
