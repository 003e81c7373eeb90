/*
 * Runs the player side of gameplay. As each level starts it swaps between pooled player bodies and
 * pooled visual shells, puts the chosen skin on them, and moves player and camera back on a
 * restart or a checkpoint continue. EventManager callbacks drive most of the flow: onStartGame
 * picks the body and visual for the level, onPlayerDeath sets the death flag and shakes the
 * camera, onFinishLevel hides the visual and onPlayerPerfect sets the coin multiplier. Bodies and
 * shells that go out of use are parked under poolContainer and kept in dictionaries keyed by their
 * enum, so each kind is instantiated at most once. The static isPlayerDead flag is shared with the
 * time and wall-to-wall bodies, which skip taps while it is true.
 */
using UnityEngine;
using System.Collections.Generic;
using CameraShake = Thinksquirrel.CShake.CameraShake;

// Player Manager MonoBehaviour
// Controls everything related gameplay. Also chances and controls player types.
public class PlayerManager : MonoBehaviour {
    /// <summary>
    /// Prefabs indexed by the integer value of PlayerType, so their order must match that enum.
    /// SetPlayerType instantiates from this list only when the pool has no body of that type.
    /// </summary>
    [SerializeField] private List<BasePlayer> playerTypes;
    [SerializeField] private Vector3 startPositon;
    /// <summary>
    /// Normal-world offset subtracted in ResetPlayerFromCheckpoint. Its reverse counterpart has the
    /// opposite sign, so the respawn height lands 4 units past the death layer's reference point
    /// the other way.
    /// </summary>
    [SerializeField] private Vector3 checkpointOffset = new Vector3(0, 4, 0);
    [SerializeField] private Vector3 reverseStartPosition = new Vector3(0, -4, 0);
    [SerializeField] private Vector3 reverseCheckpointOffset = new Vector3(0, -4, 0);
    [SerializeField] private GameObject poolContainer;
    [SerializeField] private CameraShake cameraShake;
    /// <summary>
    /// Visual shell prefabs indexed by the integer value of PlayerVisuals, read by SetVisual when
    /// the pool has no shell of that kind.
    /// </summary>
    [SerializeField] private List<BaseVisualPlayer> playerVisuals;
    /// <summary>
    /// Indexed by currentSkin; GetLockedCharacters and userData.characters use the same index
    /// space.
    /// </summary>
    public List<PlayerSkin> playerSkins;
    public int onFlameStart = 3;
    /// <summary>
    /// Skin id that GetVipCharacter looks up and GetLockedCharacters leaves out.
    /// </summary>
    public PlayerSkins VipCharacterID = PlayerSkins.Ch2;

    /// <summary>
    /// Loaded from userData in Start before any body exists. OnStartGame compares it with the
    /// level's gameplay to decide whether to swap bodies.
    /// </summary>
    public PlayerType currentPlayerType { get; private set; }
    /// <summary>
    /// Reports the tries count only while the active body is a LimitPlayer; every other type
    /// reports 0.
    /// </summary>
    public int GetCurrentTries
    {
        get
        {
            if(currentPlayerType == PlayerType.LimitPlayer)
            {
                return (currentPlayer as LimitPlayer).currentTries;
            }
            else
            {
                return 0;
            }
        }
    }

    PlayerVisuals currentVisual;
    public int currentSkin;
    public BasePlayer currentPlayer;
    BaseVisualPlayer currentPlayerVisual = null;
    public CameraFollow2D cameraFollow;
    public Vector3 cameraStartPosition;

    /// <summary>
    /// Holds bodies that have been swapped out. Entries stay after reuse, which is why every Add is
    /// guarded by ContainsKey.
    /// </summary>
    Dictionary<PlayerType, BasePlayer> playersPool;
    Dictionary<PlayerVisuals, BaseVisualPlayer> visualsPool;
    /// <summary>
    /// True until the first OnStartGame builds both body and visual; after that, a start only swaps
    /// what changed.
    /// </summary>
    bool firstTimeStarted;
    /// <summary>
    /// Set by ReverseWorld for the current world; stays zero until a Normal or Reverse world is
    /// first seen.
    /// </summary>
    Vector3 currentStartPosition;
    Vector3 currentCheckpointOffset;

    /// <summary>
    /// Set by EnterTutorialMode. The next OnStartGame only clears it and returns, leaving the idle
    /// body untouched.
    /// </summary>
    bool tutorialMode;

    /// <summary>
    /// None means no world has been applied yet, so the first ReverseWorld call sets offsets
    /// without mirroring the camera borders.
    /// </summary>
    World previousWorld = World.None;
    /// <summary>
    /// Static and shared: this class, TimePlayer and WallToWall all read and write it, and those
    /// bodies ignore taps while it is true.
    /// </summary>
    public static bool isPlayerDead = false;
    /// <summary>
    /// Doubled by a perfect event and kept until the next perfect report.
    /// </summary>
    [HideInInspector] public int coinMultiplier = 1;

    #region Start

    /// <summary>
    /// Subscribes to the four gameplay events in Awake, so the handlers are in place before Start
    /// runs on objects of the same scene.
    /// </summary>
    void Awake()
    {
        EventManager.Instance.onStartGame += OnStartGame;
        EventManager.Instance.onPlayerDeath += OnPlayerDeath;
        EventManager.Instance.onFinishLevel += OnFinishLevel;
        EventManager.Instance.onPlayerPerfect += OnPlayerPerfect;
    }

	/// <summary>
	/// Reads the saved skin index (0 without a GameManager), creates both pools and finds the
	/// follow script on the main camera. The saved index must lie within playerSkins, otherwise the
	/// SendChangeSkin indexing below throws.
	/// </summary>
	void Start ()
    {
        if (GameManager.Instance != null)
        {
            currentSkin = GameManager.Instance.userData.CurrentCharacter;
        }
        else
        {
            currentSkin = 0;
        }

        playersPool = new Dictionary<PlayerType, BasePlayer>();
        visualsPool = new Dictionary<PlayerVisuals, BaseVisualPlayer>();
        cameraFollow = Camera.main.gameObject.GetComponent<CameraFollow2D>();
        firstTimeStarted = true;
        // Starts as dead so taps are ignored until a level starts.
        isPlayerDead = true;
        EventManager.Instance.SendPlayerCreatedEvent(this);
        EventManager.Instance.SendChangeSkin(playerSkins[currentSkin]);
        if (GameManager.Instance != null)
        {
            // Only the type is recorded here; no body is built until OnStartGame or
            // AttachVisualFromMainPage.
            currentPlayerType = GameManager.Instance.userData.CurrentPlayerType;
        }
	}

    #endregion

    #region Skins Logic

    /// <summary>
    /// Direct index into playerSkins; an id outside its range throws.
    /// </summary>
    public PlayerSkin GetPlayerSkin(int _skinId)
    {
        return playerSkins[_skinId];
    }

    /// <summary>
    /// Linear search for the first skin whose storeId matches. No match returns 0, which looks the
    /// same as a match at the first skin.
    /// </summary>
    public int GetSkinIdByStoreId(string _storeId)
    {
        for (int i = 0; i < playerSkins.Count; i++)
        {
            if (playerSkins[i].storeId == _storeId)
            {
                return i;
            }
        }
        return 0;
    }

    #endregion

    #region Attach / Detach, Visual, Camera

    // On Start Game -> Set Player Type / Attach Visual to Player / Set Visual 
    public void OnStartGame(LevelInfo _level, bool _main)
    {
        // A start that follows EnterTutorialMode is used up here: the flag is cleared and nothing
        // is rebuilt.
        if (tutorialMode)
        {
            tutorialMode = false;
            return;
        }
        else
        {
            isPlayerDead = false;

            // Runs before any SetPlayerType so the new body is placed at this world's start
            // position.
            ReverseWorld(_level.world);

            bool isClassChanged = currentPlayerType != _level.currentGameplay;
            bool isVisualChanged = currentVisual != _level.visual;

            // The first start builds everything whatever the comparisons above say, since no body
            // or visual exists yet.
            if (firstTimeStarted)
            {
                SetPlayerType(_level.currentGameplay);
                SetVisual(_level.visual);
                AttachVisualToPlayer();
                firstTimeStarted = false;
                currentPlayer.OnTap();
            }
            else
            {
                // Same body, same visual and not from the main page: the body is only moved back,
                // given its visual again and tapped.
                if (!isClassChanged && !isVisualChanged && !_main)
                {
                    ResetPlayer();
                    currentPlayer.OnTap();
                    tutorialMode = false;
                    return;
                }
                else
                {
                    // A body change keeps the shell but detaches it first, so the old body is
                    // pooled bare. A visual change alone swaps shells and relies on ResetPlayer
                    // below to attach the new one. The third branch is reached when both changed
                    // off the main page. From the main page, with both changed or with nothing
                    // changed, nothing is swapped and only the skin and reset below run.
                    if (isClassChanged && !isVisualChanged)
                    {
                        DetachVisualFromPlayer();
                        SetPlayerType(_level.currentGameplay);
                    }
                    else if (!isClassChanged && isVisualChanged)
                    { 
                        SetVisual(_level.visual);
                    }
                    else if(!_main)
                    {
                        SetPlayerType(_level.currentGameplay);
                        SetVisual(_level.visual);
                    }
                    // The tap comes before ResetPlayer, whose AttachVisualToPlayer moves the body
                    // back to the start and calls ActivatePlayer.
                    currentPlayer.OnTap();
                    currentPlayerVisual.ChangeSkin(playerSkins[currentSkin].ballSkin, playerSkins[currentSkin].dieParticleTexture);
                    EventManager.Instance.SendChangeSkin(playerSkins[currentSkin]);
                    ResetPlayer();
                }
            }
        }
    }

    /// <summary>
    /// Acts only when the world differs from previousWorld. It picks that world's start position
    /// and checkpoint offset. Unless this is the first world seen, it also mirrors the camera
    /// borders across y = 0 by swapping them and negating their y: lower at -5 and upper at 8
    /// become lower at -8 and upper at 5. Both directions apply the same mirror, so going Normal,
    /// Reverse, Normal restores the borders.
    /// </summary>
    void ReverseWorld(World _world)
    {
        if(_world == World.Reverse && _world != previousWorld)
        {
            
            currentCheckpointOffset = reverseCheckpointOffset;
            currentStartPosition = reverseStartPosition;
            if (previousWorld != World.None)
            {
                Vector3 upperPosition = new Vector3(cameraFollow.lowwerBorder.transform.localPosition.x,
                    -cameraFollow.lowwerBorder.transform.localPosition.y, cameraFollow.lowwerBorder.transform.localPosition.z);

                Vector3 lowwerPositon = new Vector3(cameraFollow.upperBorder.transform.localPosition.x,
                    -cameraFollow.upperBorder.transform.localPosition.y, cameraFollow.upperBorder.transform.localPosition.z);

                cameraFollow.lowwerBorder.transform.localPosition = lowwerPositon;
                cameraFollow.upperBorder.transform.localPosition = upperPosition;

                Debug.Log(cameraFollow.lowwerBorder.transform.localPosition);
                Debug.Log(cameraFollow.upperBorder.transform.localPosition);
            }
        }
        else if(_world == World.Normal && _world != previousWorld)
        {
            currentCheckpointOffset = checkpointOffset;
            currentStartPosition = startPositon;

            if (previousWorld != World.None)
            {
                Vector3 lowwerPosition = new Vector3(cameraFollow.lowwerBorder.transform.localPosition.x,
                    -cameraFollow.lowwerBorder.transform.localPosition.y, cameraFollow.lowwerBorder.transform.localPosition.z);

                Vector3 upperPositon = new Vector3(cameraFollow.upperBorder.transform.localPosition.x,
                    -cameraFollow.upperBorder.transform.localPosition.y, cameraFollow.upperBorder.transform.localPosition.z);

                cameraFollow.lowwerBorder.transform.localPosition = upperPositon;
                cameraFollow.upperBorder.transform.localPosition = lowwerPosition;
            }
        }

        // Recorded for any world value, so a repeat of the same world skips all of the above.
        previousWorld = _world;
    }

    /// <summary>
    /// Releases the follow target and snaps the camera to cameraStartPosition; called before the
    /// outgoing body is pooled.
    /// </summary>
    void DetachCameraFromPlayer()
    {
        cameraFollow.DetachTarget(cameraStartPosition);
        cameraFollow.transform.position = cameraStartPosition;
    }

    void AttachCameraToPlayer()
    {
        cameraFollow.AttachTarget(currentPlayer.rb, cameraStartPosition);
    }

    void OnPlayerDeath()
    {
        PlayerManager.isPlayerDead = true;
        cameraShake.Shake();
    }

    /// <summary>
    /// Hides only the shell; the body object stays active.
    /// </summary>
    void OnFinishLevel()
    {
        currentPlayerVisual.DeactivateVisualPlayer();
    }

    /// <summary>
    /// Pools the outgoing body under its current type, strips its visual, deactivates it and
    /// unsubscribes it. It then takes a pooled body or instantiates a prefab, parents it here,
    /// moves it to currentStartPosition, subscribes it, announces it and points the camera at its
    /// rigidbody. No visual is attached here; callers do that afterwards.
    /// </summary>
    void SetPlayerType(PlayerType _gameplay)
    {
        if (currentPlayer != null)
        {
            DetachCameraFromPlayer();
            // Dictionary.Add throws on a duplicate key, and a reused body is still in the pool.
            if (!playersPool.ContainsKey(currentPlayerType))
            {
                playersPool.Add(currentPlayerType, currentPlayer);
            }
            currentPlayer.transform.SetParent(poolContainer.transform, false);
            currentPlayer.DetachVisual();
            currentPlayer.DeactivatePlayer();
            currentPlayer.UnregisterToEvents();
        }

        if (playersPool.ContainsKey(_gameplay))
        {
            currentPlayer = playersPool[_gameplay];
        }
        else
        {
           // Casts the enum to an index into playerTypes.
           currentPlayer = Instantiate(playerTypes[(int)_gameplay]);
        }

        currentPlayer.transform.SetParent(this.transform, false);
        currentPlayer.transform.position = currentStartPosition;
        currentPlayerType = _gameplay;
        currentPlayer.RegisterToEvents();
        EventManager.Instance.SendChangeCharacter(currentPlayer.transform);
        AttachCameraToPlayer();
    }

    /// <summary>
    /// Pools the outgoing shell through DetachVisualFromPlayer, then fetches or instantiates the
    /// new one and records its kind. The shell is neither attached nor activated here.
    /// </summary>
    void SetVisual(PlayerVisuals _visual)
    {
        if (currentPlayerVisual != null)
        {
            DetachVisualFromPlayer();
        }

        if (visualsPool.ContainsKey(_visual))
        {
            currentPlayerVisual = visualsPool[_visual];
        }
        else
        {
            currentPlayerVisual = Instantiate(playerVisuals[(int)_visual]);
        }
        currentVisual = _visual;
    }

    /// <summary>
    /// Applies the current skin's ball and death-particle textures, binds the shell to the body,
    /// activates the body and then broadcasts the skin. Needs both currentPlayer and
    /// currentPlayerVisual to be set.
    /// </summary>
    void AttachVisualToPlayer()
    {
        currentPlayerVisual.ChangeSkin(playerSkins[currentSkin].ballSkin, playerSkins[currentSkin].dieParticleTexture);
        currentPlayer.AttachVisual(currentPlayerVisual);
        currentPlayer.ActivatePlayer();

        EventManager.Instance.SendChangeSkin(playerSkins[currentSkin]);
    }

    /// <summary>
    /// Prepares the body for the home page. The world is applied first so SetPlayerType places the
    /// body at the right start position. Then come visual, body, skin and an idle pose, with no
    /// ActivatePlayer call. isPlayerDead ends true, so the time and wall-to-wall bodies ignore taps
    /// there.
    /// </summary>
    public void AttachVisualFromMainPage(LevelInfo _level)
    {
        ReverseWorld(_level.world);
        SetVisual(_level.visual);
        SetPlayerType(_level.currentGameplay);
        AttachCameraToPlayer();
        currentPlayerVisual.ChangeSkin(playerSkins[currentSkin].ballSkin, playerSkins[currentSkin].dieParticleTexture);
        currentPlayer.AttachVisual(currentPlayerVisual);

        EventManager.Instance.SendChangeSkin(playerSkins[currentSkin]);
        currentPlayer.EnterIdleState();
        PlayerManager.isPlayerDead = true;
    }

    /// <summary>
    /// Unbinds and hides the shell, pools it under currentVisual, parks it under poolContainer and
    /// clears any rotation a body left on it.
    /// </summary>
    public void DetachVisualFromPlayer()
    {
        currentPlayer.DetachVisual();
        currentPlayerVisual.DeactivateVisualPlayer();
        if (!visualsPool.ContainsKey(currentVisual))
        {
            visualsPool.Add(currentVisual, currentPlayerVisual);
        }
        currentPlayerVisual.transform.SetParent(poolContainer.transform, false);
        currentPlayerVisual.transform.rotation = Quaternion.Euler(0, 0, 0);
    }

    #endregion

    /// <summary>
    /// Puts body and camera back at their start positions and reattaches the visual, which also
    /// reactivates the body. Does nothing before the first body exists.
    /// </summary>
    public void ResetPlayer()
    {
        if (currentPlayer != null)
        {
            currentPlayer.transform.position = currentStartPosition;
            cameraFollow.transform.position = cameraStartPosition;
            AttachVisualToPlayer();
        }
    }

    /// <summary>
    /// The idle pose freezes the body; the flag makes the next OnStartGame a no-op.
    /// </summary>
    public void EnterTutorialMode()
    {
        if (currentPlayer != null)
        {
            tutorialMode = true;
            
            currentPlayer.EnterIdleState();
        }
    }

    /// <summary>
    /// Continues after a death. It clears the death flag and moves body and camera to one y value,
    /// keeping their x and z. That y is the death layer's y plus half its LayerSize minus the
    /// world's checkpoint offset. A layer at 10 with size 6 gives 10 + 3 - 4 = 9 in the normal
    /// world and 10 + 3 + 4 = 17 in the reverse world. Without a death layer the y is 0.
    /// </summary>
    public void ResetPlayerFromCheckpoint()
    {
        if (currentPlayer != null)
        {
            PlayerManager.isPlayerDead = false;

            Vector3 deathLayerOffset = Vector3.zero;

            if (GameManager.Instance.deathLayer != null)
            {
                deathLayerOffset = GameManager.Instance.deathLayer.transform.position
                    + new Vector3(0, GameManager.Instance.deathLayer.LayerSize / 2, 0) - currentCheckpointOffset;
            }

            currentPlayer.transform.position = new Vector3(currentPlayer.transform.position.x, 
                deathLayerOffset.y, 
                currentPlayer.transform.position.z);
            cameraFollow.transform.position = new Vector3(cameraFollow.transform.position.x, 
                deathLayerOffset.y, 
                cameraFollow.transform.position.z);
            AttachVisualToPlayer();
            currentPlayer.EnterIdleState();
            // Logs the continue together with the score at that moment.
            UnityEngine.Analytics.Analytics.CustomEvent("about5.ContinueFromCheckPoint", 
                new Dictionary<string, object> { { "CurrentScore", GameManager.Instance.ActualScore } });

        }
    }

    public void ExitIdleState()
    {
        if (currentPlayer != null)
        {
            currentPlayer.ExitIdleState();
        }
    }

    /// <summary>
    /// Index in playerSkins of the first skin whose skinId equals VipCharacterID, or 0 if there is
    /// none.
    /// </summary>
    public int GetVipCharacter()
    {
        int count = 0;

        foreach (var skin in playerSkins)
        {
            if (skin.skinId == VipCharacterID)
            {
                return count;
            }
            count++;
        }
        return 0;
    }
    
    /// <summary>
    /// The body's ExitIdleState restores gravity and, for the time and wall-to-wall bodies, already
    /// taps once. The flag is then cleared and one more tap follows.
    /// </summary>
    public void ExitTutorialMode()
    {
        if (currentPlayer != null)
        {
            currentPlayer.ExitIdleState();
            PlayerManager.isPlayerDead = false;
            currentPlayer.OnTap();
        }
    }

    /// <summary>
    /// Indices of skins missing from the owned list, leaving out the VIP skin so it never counts as
    /// locked. Empty when every skin is owned.
    /// </summary>
    public List<int> GetLockedCharacters()
    {
        List<int> lockedChars = new List<int>();

        for (int i = 0; i < playerSkins.Count; i++)
        {
            if (!GameManager.Instance.userData.characters.Contains(i))
            {
                if(playerSkins[i].skinId != VipCharacterID)
                {
                    lockedChars.Add(i);
                }
            }
        }

        return lockedChars;
    }

    /// <summary>
    /// A perfect sets the multiplier to 2; any other report sets it back to 1.
    /// </summary>
    void OnPlayerPerfect(bool _perfect)
    {
        if (_perfect)
        {
            coinMultiplier = 2;
        }
        else
        {
            coinMultiplier = 1;
        }
    }
}
