using UnityEngine;

/// <summary>
/// Class which is for all events in the game.
/// </summary>
public class EventManager {

    /// <summary>
    /// Event delegate which is for sending player created event.
    /// </summary>
    /// <param name="_playerManager"> Created player. </param>
    public delegate void OnPlayerCreated(PlayerManager _playerManager);

    /// <summary>
    /// Event delegate which is for sending player death event.
    /// </summary>
    public delegate void OnPlayerDeath();

    /// <summary>
    /// Event delegate which is for sending player death event with the layer it happened on.
    /// </summary>
    public delegate void OnPlayerDeathWithLayer(string _layerName);

    /// <summary>
    /// Event delegate which is for sending finish level event.
    /// </summary>
    public delegate void OnFinishLevel();

    /// <summary>
    /// Event delegate which is for sending player collecting coins event.
    /// </summary>
    /// <param name="_point"> Points of the coins. </param>
    public delegate void OnPlayerCoin(int _point);

    /// <summary>
    /// Event delegate which is for sending player jump event.
    /// </summary>
    public delegate void OnPlayerJump();

    /// <summary>
    /// Event delegate which is for sending change character event. 
    /// </summary>
    /// <param name="_object"> Some gameObject. </param>
    public delegate void OnGameObjectDel(Transform _object);

    /// <summary>
    /// Event delegate which is for sending change Skin event.
    /// </summary>
    /// <param name="_skin"> New player skin. </param>
    public delegate void OnChangeSkin(PlayerSkin _skin);

    /// <summary>
    /// Event delegate which is for start game event.
    /// </summary>
    /// <param name="_info"> Level Info </param>
    public delegate void OnStarGame(LevelInfo _info, bool _main);
    
    /// <summary>
    /// Event delegate which is for visual change event.
    /// </summary>
    /// <param name="_currentVisual"> Current player visuals. </param>
    public delegate void OnPlayerVisualChanged(PlayerVisuals _currentVisual);

    /// <summary>
    /// Event delegate which is for Ads rewarded Event.
    /// </summary>
    public delegate void OnAdsRewarded();

    /// <summary>
    /// Event delegate which is kiip currency reward event.
    /// </summary>
    /// <param name="quantity"> How much. </param>
    public delegate void OnKiipCurrencyReward(int quantity);

    /// <summary>
    /// Event delegate which is restore complete event.
    /// </summary>
    /// <param name="_prodId"> Product id which is bought. </param>
    public delegate void OnRestoreComplete(string _prodId);

    /// <summary>
    /// Event delegate which is for player perfect event.
    /// </summary>
    /// <param name="_perfect"> Is perfect? </param>
    public delegate void OnPlayerPerfect(bool _perfect);

    /// <summary>
    /// Event delegate which is for time player event.
    /// </summary>
    /// <param name="_time"></param>
    public delegate void OnTimePlayerTime(float _time);

    /// <summary>
    /// Event delegate which is for the ball entering or leaving the three point limit zone.
    /// </summary>
    /// <param name="_isInside"></param>
    public delegate void OnThreePointLimit(bool _isInside);

    /// <summary>
    /// Event delegate which player jump limited.
    /// </summary>
    public delegate void OnThreePointLimitCantJump();

    /// <summary>
    /// Event delegate which is for player hit wall event.
    /// </summary>
    public delegate void OnPlayerHitWall();

    /// <summary>
    /// Event delegate for rim explode event.
    /// </summary>
    public delegate void OnRimExplode(Vector3 _explodePosition, Texture _dieTex);

    /// <summary>
    /// Event delegate which is for Underpass event.
    /// </summary>
    public delegate void OnUnderpass();

    /// <summary>
    /// Event delegate for chain hit event.
    /// </summary>
    public delegate void OnChainHit();

    /// <summary>
    /// Event delegate for restoring succesfull event.
    /// </summary>
    public delegate void OnRestoreSuccessfull();

    /// <summary>
    /// A plain C# singleton, created lazily on first access and never reset, so subscribers stay
    /// attached across scene loads.
    /// </summary>
    private static EventManager instance;

    /// <summary>
    /// Event method which will be set to playerSpawner class
    /// </summary>
    public OnPlayerCreated onPlayerCreated;
    /// <summary>
    /// Event method which will be set to playerSpawner class, PlayerManager class.
    /// </summary>
    public OnPlayerDeath onPlayerDeath;
    /// <summary>
    /// Event method which will be set to playerSpawner class, PlayerManager class.
    /// </summary>
    public OnPlayerDeathWithLayer onPlayerDeathWithLayer;
    /// <summary>
    /// Event method which will be set to PlayerSpawner class.
    /// </summary>
    public OnFinishLevel onFinishLevel;
    /// <summary>
    /// Event method which will be set to PlayerManager class.
    /// </summary>
    public OnPlayerCoin onPlayerCoin;
    /// <summary>
    /// Event method which will be set to PlayerManager class.
    /// </summary>
    public OnPlayerJump onPlayerJump;
    /// <summary>
    /// Event method which will be set to Pooling class.
    /// </summary>
    public OnGameObjectDel onChangeCharacter;
    /// <summary>
    /// Event method which will be set to UI class.
    /// </summary>
    public OnChangeSkin onChangeSkin;
    /// <summary>
    /// Event method which will be set to start game button, UI, Pooling class.
    /// </summary>
    public OnStarGame onStartGame;
    /// <summary>
    /// Event method which will be set to Visual changer button.
    /// </summary>
    public OnPlayerVisualChanged onPlayerVisualChanged;
    /// <summary>
    /// Event method which will be set to Badge Ads.
    /// </summary>
    public OnAdsRewarded onAdsRewarded;
    /// <summary>
    /// Event method which will be set to Kiip.
    /// </summary>
    public OnKiipCurrencyReward onKiipCurrencyReward;
    /// <summary>
    /// Event method which will be set to restore button.
    /// </summary>
    public OnRestoreComplete onRestoreComplete;
    /// <summary>
    /// Event method wich will be set to player and updateLocalHighScore.
    /// </summary>
    public OnPlayerPerfect onPlayerPerfect;
    /// <summary>
    /// Event method which will be set to player and UIManager
    /// </summary>
    public OnTimePlayerTime onTimePlayerTime;
    /// <summary>
    /// Event will be sent to UIManager
    /// </summary>
    public OnThreePointLimit onThreePointLimit;
    /// <summary>
    /// Event will be sent to UIManager
    /// </summary>
    public OnPlayerHitWall onPlayerHitWall;
    /// <summary>
    /// Event will be sent to UIManager
    /// </summary>
    public OnThreePointLimitCantJump onThreePointLimitCantJump;
    /// <summary>
    /// Event will be sent to RimManager
    /// </summary>
    public OnRimExplode onRimExplode;
    /// <summary>
    /// Event will be sent to TrainCameraTrigger and UIManager.
    /// </summary>
    public OnUnderpass onUnderpass;
    /// <summary>
    /// Event will be sent to Chain and AudioManager.
    /// </summary>
    public OnChainHit onChainHit;
    /// <summary>
    /// Event will be sent to GameManager
    /// </summary>
    public OnRestoreSuccessfull onRestoreSuccessfull;

    /// <summary>
    /// Singleton method
    /// </summary>
    private EventManager() {

    }

    #region CUSTOM METHODS

    /// <summary>
    /// Method for creating singleton pattern from this class
    /// </summary>
    public static EventManager Instance {
        get {
            // This null check is not thread-safe. It relies on being accessed only from Unity's
            // main thread.
            if (instance == null) {
                instance = new EventManager();
            }

            return instance;
        }
    }

    /// <summary>
    /// Method which will trigger all chain hit events.
    /// </summary>
    public void SendOnChainHit() {
        // Every Send method checks for null first, because invoking a delegate with no subscribers
        // throws.
        if (onChainHit != null) {
            onChainHit();
        }
    }

    /// <summary>
    /// Method which will trigger underpass event
    /// </summary>
    public void SendUnderpassEvent() {
        if (onUnderpass != null) {
            onUnderpass();
        }
    }
    
    /// <summary>
    /// Method which will trigger rim explode event.
    /// </summary>
    public void SendOnRimExplode(Vector3 _explodePosition, Texture _dieTex) {
        if (onRimExplode != null) {
            onRimExplode(_explodePosition, _dieTex);
        }
    }

    /// <summary>
    /// This method will trigger player cant jump event.
    /// </summary>
    public void SendCantJump() {
        if (onThreePointLimitCantJump != null) {
            onThreePointLimitCantJump();
        }
    }

    /// <summary>
    /// Method which will trigger onThreePointLimit event.
    /// </summary>
    /// <param name="_isInside"> Is the ball inside the zone. </param>
    public void SendOnThreePointLimit(bool _isInside) {
        if (onThreePointLimit != null) {
            onThreePointLimit(_isInside);
        }
    }

    /// <summary>
    /// Method which will trigger send player time event.
    /// </summary>
    /// <param name="_time"> Measured time. </param>
    public void SendTimePlayerTime(float _time) {
        if (onTimePlayerTime != null) {
            onTimePlayerTime(_time);
        }
    }

    /// <summary>
    /// Method used for trigger updateLocalHighScore delegate.
    /// </summary>
    /// <param name="_perfect"> Is perfect jump. </param>
    public void SendPlayerPerfect(bool _perfect) {
        if (onPlayerPerfect != null) {
            onPlayerPerfect(_perfect);
        }
    }

    /// <summary>
    /// Method which will trigger onRestoreComplete.
    /// </summary>
    /// <param name="_prodId"> Product identifier. </param>
    public void SendOnRestoreComplete(string _prodId) {
        if (onRestoreComplete != null) {
            onRestoreComplete(_prodId);
        }
    }
    
    /// <summary>
    /// Method which will trigger onRestoreSuccessfull.
    /// </summary>
    public void SendOnRestoreSuccessfull() {
        if (onRestoreSuccessfull != null) {
            onRestoreSuccessfull();
        }
    }

    /// <summary>
    /// Method which will trigger onAdsRewarded event.
    /// </summary>
    public void SendOnAdsRewarded() {
        if (onAdsRewarded != null) {
            // Logs only when someone is listening. A reward event with no subscribers is dropped
            // silently.
            Debug.Log("Video Ad event sent");
            onAdsRewarded();
            
        }
    }

    /// <summary>
    /// Method which will trigger player death event.
    /// </summary>
    public void SendPlayerDeathEvent() {
        if (onPlayerDeath != null) {
            onPlayerDeath();
        }
    }

    /// <summary>
    /// Method which will trigger player death event with the layer it happened on.
    /// </summary>
    public void SendPlayerDeathWithLayerEvent(string _layerName = "") {
        // An empty layer name is the default when the caller gives none.
        if (onPlayerDeathWithLayer != null) {
            onPlayerDeathWithLayer(_layerName);
        }
    }

    /// <summary>
    /// Method which will trigger PlayerCoin event.
    /// </summary>
    /// <param name="_points"> Points of the coins. </param>
    public void SendPlayerCoinEvent(int _points) {
        if (onPlayerCoin != null) {
            onPlayerCoin(_points);
        }
    }

    /// <summary>
    /// Method for sending a new created player.
    /// </summary>
    /// <param name="_playerManager"> Created player. </param>
    public void SendPlayerCreatedEvent(PlayerManager _playerManager) {
        if (onPlayerCreated != null) {
            onPlayerCreated(_playerManager);
        }
    }

    /// <summary>
    /// Method which is for triggering start game event.
    /// </summary>
    /// <param name="_levelInfo"> Level Info </param>
    public void SendOnStartGameEvent(LevelInfo _levelInfo, bool _main) {
        if (onStartGame != null) {
            onStartGame(_levelInfo, _main);
        }
    }

    /// <summary>
    /// Event for visual changer event.
    /// </summary>
    /// <param name="_playerVisual"> player visual. </param>
    public void SendOnPlayerVisualEvent(PlayerVisuals _playerVisual) {
        if (onPlayerVisualChanged != null) {
            onPlayerVisualChanged(_playerVisual);
        }
    }
    
    /// <summary>
    /// Method which will trigger FinishLevel event.
    /// </summary>
    public void SendOnFinishLevelEvent() {
        if (onFinishLevel != null) {
            onFinishLevel();
        }
    }

    /// <summary>
    /// Method which will create a new player character based on input.
    /// </summary>
    /// <param name="_transform"> Transform of the new character. </param>
    public void SendChangeCharacter(Transform _transform) {
        if (onChangeCharacter != null) {
            onChangeCharacter(_transform);
        }
    }

    /// <summary>
    /// Method for sending the OnPlayerJump event
    /// </summary>
    public void SendOnPlayerJumpEvent() {
        if (onPlayerJump != null) {
            onPlayerJump();
        }
    }

    /// <summary>
    /// Method which will change the player skin based on input.
    /// </summary>
    /// <param name="_skin"> New player skin. </param>
    public void SendChangeSkin(PlayerSkin _skin) {
        if (onChangeSkin != null) {
            onChangeSkin(_skin);
        }
    }

    /// <summary>
    /// Method which will trigger OnKiipCurrencyReward event.
    /// </summary>
    /// <param name="quantity"> How much. </param>
    public void SendOnKiipCurrencyReward(int quantity) {
        if (onKiipCurrencyReward != null) {
            Debug.Log("Coins added" + quantity);
            // Stars are granted only while at least one listener is subscribed, and they are added
            // before the listeners run. So listeners already see the new total, and with no
            // listener the reward is lost.
            GameManager.Instance.AddFreeStars(quantity);
            onKiipCurrencyReward(quantity);
        }
    }

    /// <summary>
    /// Method which will trigger player hit wall event.
    /// </summary>
    public void SendOnPlayerHitWall() {
        if (onPlayerHitWall != null) {
            onPlayerHitWall();
        }
    }

    #endregion
}
