/*
 * Reacts to the ball's 2D trigger and collision contacts by the other collider's tag. Finish,
 * star, hoop, button and wake-up triggers go to their components or to EventManager events, and
 * solid contacts play sounds and raise wall-hit, chain-hit and death events. A DoubleTap zone runs
 * a stay timer that shows a hint, capped per session and over the user's lifetime. A
 * ThreePointLimit zone reports entry and exit and counts time inside it towards death. touchedRim
 * links rim collisions to the next hoop trigger to decide whether a dunk is perfect, and build
 * index 0 reads the level from GameManager while other scenes read it from LevelLoaderManager.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CollisionTrigger : MonoBehaviour
{
    /// <summary>
    /// Clips are swapped into the single audioSource before each Play, so a new rim, wall or tramp
    /// contact restarts that one source with its clip.
    /// </summary>
    public AudioClip wallSound;
    public AudioClip rimSound;
    public AudioClip platformSound;
    public AudioClip trampoulineSound;

    public AudioSource audioSource;

    #region Timer Counter
    /// <summary>
    /// Seconds spent inside the current DoubleTap zone; reset on every entry and compared with
    /// currentTimerBound.
    /// </summary>
    float doubleTapTimer;
    /// <summary>
    /// Hints shown since Awake or the last resume from pause; no hint shows once it reaches
    /// timesCurrentSession.
    /// </summary>
    int timerCurrentSessioncounter;
    /// <summary>
    /// Seconds to stay in a DoubleTap zone before the hint; timerFirstTimeBound applies instead
    /// while the user's first-time flag is set.
    /// </summary>
    int timerBound = 6;
    int timerFirstTimeBound = 1;
    /// <summary>
    /// No hint shows once userData.DoubleTapTimesViewed is at or above this value.
    /// </summary>
    int timesToHide = 4;
    int timesCurrentSession = 2;

    /// <summary>
    /// Realtime stamp of the last wall event sent; 0 means none yet and lets the first hit through
    /// both debounce checks.
    /// </summary>
    float timeLastHitWall;
    int currentTimerBound;
    /// <summary>
    /// Seconds accumulated in a ThreePointLimit zone; cleared on entry and exit and compared with
    /// GameManager.deathTime.
    /// </summary>
    float timeInZone;
    #endregion

    /// <summary>
    /// A dunk is perfect when the ball touched no rim since the last dunk.
    /// </summary>
    bool touchedRim;

    #region MonoBehaviourMethods
    private void Awake()
    {
        timerCurrentSessioncounter = 0;
    }
    #endregion
    #region Methods
    /// <summary>
    /// The tags are tested as an else-if chain, so only the first match acts. The two
    /// ThreePointLimit branches differ only in where the current level is read from.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D _other)
    {
        if (_other.tag == "Finish")
        {
            EventManager.Instance.SendOnFinishLevelEvent();
        }
        else if (_other.tag == "Star")
        {
            _other.GetComponent<StarScript>().CollectStar();
            EventManager.Instance.SendPlayerCoinEvent(1);
        }
        else if (_other.tag == "Hoop")
        {
            Dunk();
        }
        else if(_other.tag == "Button")
        {
            _other.GetComponent<LevelButton>().OnBallEnter();
        }
        else if(_other.tag == "WakeUp")
        {
            _other.GetComponent<AnimationWakeUp>().OnWakeUp();
        }
        else if(_other.tag == "WakeUpWithPause")
        {
            _other.GetComponent<AnimationWakeUp>().StartAnim();
        }
        else if (_other.tag == "DoubleTap")
        {
            // A first-timer waits 1 s for the hint and anyone else waits 6 s; the timer restarts
            // on each entry.
            if (GameManager.Instance.userData.FisrtTimeInDoubleTap)
            {
                currentTimerBound = timerFirstTimeBound;
            }
            else
            {
                currentTimerBound = timerBound;
            }
            doubleTapTimer = 0;
        }
        else if(SceneManager.GetActiveScene().buildIndex == 0 && _other.tag == "ThreePointLimit" && GameManager.Instance.currentLevel.currentGameplay == PlayerType.ThreePointLimit)
        {
            // Tells listeners the ball is inside the zone (DefaultPlayer then clears canJump) and
            // restarts the time-in-zone count.
            EventManager.Instance.SendOnThreePointLimit(true);
            timeInZone = 0;
        }
        else if(SceneManager.GetActiveScene().buildIndex != 0 && _other.tag == "ThreePointLimit" && LevelLoaderManager.currentLevel.currentGameplay == PlayerType.ThreePointLimit)
        {
            EventManager.Instance.SendOnThreePointLimit(true);
            timeInZone = 0;
        }
    }

    /// <summary>
    /// Sorts solid contacts by tag in four passes: sounds and events, rim tracking, obstacle death,
    /// then a second wall-hit path.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D _other)
    {
        // Sounds and the events in this block are skipped when the user muted audio or no
        // GameManager exists; a wall hit is then handled further down.
        if(GameManager.Instance != null && !GameManager.Instance.audioManager.IsSoundStopedByUser)
        {
            if (_other.collider.tag == "Rim")
            {
                audioSource.clip = rimSound;
                audioSource.Play();
            }
            else if (_other.collider.tag == "Wall")
            {
                audioSource.clip = platformSound;
                audioSource.Play();

                float currentTime = Time.realtimeSinceStartup;
                // Sends at most one wall event per 0.05 s of real time. For example, hits at 1.00
                // s and 1.03 s send one event, and a hit at 1.10 s sends another.
                if (timeLastHitWall == 0 || (currentTime - timeLastHitWall) > 0.05f)
                {
                    timeLastHitWall = currentTime;
                    EventManager.Instance.SendOnPlayerHitWall();
                }
                Debug.Log("Collision with wall");
            }
            else if (_other.collider.tag == "Platform")
            {


                // A platform contact plays only when nothing is playing, so it never cuts off a
                // rim, wall or tramp sound already under way.
                if (!audioSource.isPlaying)
                {
                    audioSource.clip = platformSound;
                    audioSource.Play();
                }
                Debug.Log("Collision with Platform");
            }
            else if (_other.collider.tag == "Tramp")
            {
                audioSource.clip = trampoulineSound;
                audioSource.Play();

            }
            else if (_other.collider.tag == "Chain")
            {
                EventManager.Instance.SendOnChainHit();
            }
        }

        // Set regardless of the sound settings; Dunk clears it only when it scores, so any rim
        // touch since the last scored dunk spoils the next perfect.
        if (_other.collider.tag == "Rim")
        {
            touchedRim = true;
        }

        if(_other.collider.tag == "obstacle")
        {
            // The isPlayerDead check keeps a second obstacle contact from sending death again.
            if (!PlayerManager.isPlayerDead)
            {
                EventManager.Instance.SendPlayerDeathEvent();
                if(GameManager.Instance != null)
                {
                    // The obstacle's parent LayerPrefab is stored on GameManager and its name goes
                    // out with the death event; with no GameManager the name sent is null.
                    GameManager.Instance.deathLayer = _other.collider.gameObject.GetComponentInParent<LayerPrefab>();
                }
                
                EventManager.Instance.SendPlayerDeathWithLayerEvent( GameManager.Instance != null && GameManager.Instance.deathLayer != null ? GameManager.Instance.deathLayer.name : null );
            }
            
        }

        // Outside scene 0, or when the block above was skipped, a wall hit is handled here with a
        // 0.5 s window; both blocks share timeLastHitWall, so whichever runs first stamps the time.
        // The sound plays here only when no GameManager tells whether the user muted it.
        if(SceneManager.GetActiveScene().buildIndex != 0 || GameManager.Instance == null || GameManager.Instance.audioManager.IsSoundStopedByUser)
        {
            if(_other.collider.tag == "Wall")
            {
                if (GameManager.Instance == null)
                {
                    audioSource.clip = platformSound;
                    audioSource.Play();
                }

                float currentTime = Time.realtimeSinceStartup;
                // For example, with hits at 2.0 s and 2.3 s only the first sends an event, and a
                // hit at 2.6 s sends again.
                if (timeLastHitWall == 0 || (currentTime - timeLastHitWall) > 0.5f)
                {
                    timeLastHitWall = currentTime;
                    EventManager.Instance.SendOnPlayerHitWall();
                }
                Debug.Log("Collision with wall");
            }
        }
    }
    /// <summary>
    /// Runs every physics step while inside a trigger. The DoubleTap and ThreePointLimit checks are
    /// independent ifs, not an else-if chain.
    /// </summary>
    private void OnTriggerStay2D(Collider2D _other)
    {
        if (_other.tag == "DoubleTap")
        {
            // The timer advances only while both the lifetime count and the per-session count
            // leave room.
            if (GameManager.Instance.userData.DoubleTapTimesViewed < timesToHide && timerCurrentSessioncounter < timesCurrentSession)
            {
                doubleTapTimer += Time.deltaTime;
                // Once the bound is reached, the first-time flag clears, the session count rises
                // and the hint shows. The zone object is then destroyed, so each zone shows the
                // hint once.
                if (doubleTapTimer >= currentTimerBound)
                {
                    if (GameManager.Instance.userData.FisrtTimeInDoubleTap)
                    {
                        GameManager.Instance.userData.FisrtTimeInDoubleTap = false;
                    }
                    timerCurrentSessioncounter++;
                    UIManager.Instance.DisplayHint();
                    Destroy(_other.gameObject);
                }
            }
        }
        // Time counts in fixed steps, and death is checked only while alive, so staying in the
        // zone after death sends nothing more.
        if (_other.tag == "ThreePointLimit" && (SceneManager.GetActiveScene().buildIndex == 0 ? GameManager.Instance.currentLevel : LevelLoaderManager.currentLevel).currentGameplay == PlayerType.ThreePointLimit)
        {
            timeInZone += Time.fixedDeltaTime;
            if (!PlayerManager.isPlayerDead)
            {
                CheckForDeath();
            }
        }
    }
    /// <summary>
    /// Leaving the zone tells listeners the ball is outside, so DefaultPlayer allows jumps again,
    /// and the time-in-zone count is cleared.
    /// </summary>
    private void OnTriggerExit2D(Collider2D _other)
    {
        if (_other.tag == "WakeUpWithPause")
        {
            _other.GetComponent<AnimationWakeUp>().StopAnim();
        }
        else if (SceneManager.GetActiveScene().buildIndex == 0 && _other.tag == "ThreePointLimit" && GameManager.Instance.currentLevel.currentGameplay == PlayerType.ThreePointLimit)
        {
            EventManager.Instance.SendOnThreePointLimit(false);
            timeInZone = 0;
        }
        else if (SceneManager.GetActiveScene().buildIndex != 0 && _other.tag == "ThreePointLimit" && LevelLoaderManager.currentLevel.currentGameplay == PlayerType.ThreePointLimit)
        {
            EventManager.Instance.SendOnThreePointLimit(false);
            timeInZone = 0;
        }
    }
    /// <summary>
    /// Resuming the app (status false) resets the per-session hint count, so hints may show again.
    /// </summary>
    private void OnApplicationPause(bool _status)
    {
        if (!_status)
        {
            timerCurrentSessioncounter = 0;
        }
    }

    /// <summary>
    /// Scores a dunk; in ThreePointLimit a jump from inside the zone scores nothing.
    /// </summary>
    private void Dunk()
    {
        // Reads canScore by casting the current player to DefaultPlayer; on this early return
        // touchedRim stays set and no coins are sent.
        if (GameManager.Instance.currentLevel.currentGameplay == PlayerType.ThreePointLimit && !((DefaultPlayer)GameManager.Instance.playerManager.currentPlayer).canScore)
        {
            return;
        }
        // The rim flag is cleared before coins are sent, with the player manager's coinMultiplier
        // as the amount.
        EventManager.Instance.SendPlayerPerfect(!touchedRim);
        touchedRim = false;
        EventManager.Instance.SendPlayerCoinEvent(GameManager.Instance.playerManager.coinMultiplier);
    }

    /// <summary>
    /// Sends death once timeInZone reaches deathTime. For example, a deathTime of 3 with 0.02 s
    /// steps fires after about 150 steps in the zone.
    /// </summary>
    private void CheckForDeath()
    {
        if (timeInZone >= GameManager.Instance.deathTime)
        {
            EventManager.Instance.SendPlayerDeathEvent();
        }
    }
    #endregion
}
