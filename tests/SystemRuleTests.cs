/*
 * Checks the game's underlying rules through the Play harness. Gift waits are read back as the
 * minutes until OpenGiftTimer. Saved data is checked by restarting on the value returned by the
 * first Play.Start. The tests also cover the extreme levels' unlock order, offline handling of
 * purchases and ads, switching pooled players between worlds, and the ThreePointLimit zone's timer
 * and scoring. The small helpers here all act on GameManager.Instance and scene objects looked up
 * by name.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The rules under the jobs: gift waits, saved data, the extreme levels' unlock order, the network
/// check, player pooling and worlds, and the ThreePointLimit zone.
/// </summary>
public class SystemRuleTests
{
    /// <summary>
    /// Read through GameManager.Instance each time, so after Play.Start the helper already refers
    /// to the reloaded user data.
    /// </summary>
    static UserData User { get { return GameManager.Instance.userData; } }

    /// <summary>
    /// The ball's world height, used to tell which start position a level placed the player at.
    /// </summary>
    static float Y { get { return Play.Ball.transform.position.y; } }

    /// <summary>
    /// Opens a ready gift from a freshly shown gift page; the minutes until the next one.
    /// </summary>
    static double OpenGift()
    {
        // Setting the timer to now makes the gift ready to open.
        User.OpenGiftTimer = DateTime.Now;
        // Going to page 0 first means the gift page is shown fresh and picks up the ready gift.
        Play.Run("click UIManager ChangePage 0", "click UIManager ChangePage 9", "click GiftPage OpenGiftButton", "wait 1");
        // For example, a wait of 240 minutes set by the gift comes back as 240 after rounding off
        // the second spent in the steps.
        return Math.Round((User.OpenGiftTimer - DateTime.Now).TotalMinutes);
    }

    /// <summary>
    /// Plays extreme level _n from the levels page, finishes it and continues.
    /// </summary>
    static void Win(int _n)
    {
        // Entering Finish wins the level. Continuing leaves the win page, so the next Win can
        // start from the levels page again.
        Play.Run("click LevelSelectorExtreme#" + _n + " OnPlay", "wait 0.5", "enter Finish", "wait 1", "click WinPage OnContinueButton");
    }

    static bool Shown(string _spec) { return ((GameObject)Program.Find(_spec)).activeInHierarchy; }

    /// <summary>
    /// The popup counts as open when its first child is active.
    /// </summary>
    static bool InfoOpen { get { return ((Component)Program.Find("InformationPopup")).transform.GetChild(0).gameObject.activeSelf; } }

    #region Gift
    [Fact]
    public void GiftWaitsStepUpTheListHoldItsLastStepAndRestartFromAnUnknownOne()
    {
        Play.Start();
        User.FirstGiftOpened = true;
        User.LastTimeFreeGift = 120;
        // A wait of 120 steps up to 240. At 240 it stays there, and LastTimeFreeGift saves the
        // step in use.
        Assert.Equal(240, OpenGift());
        Assert.Equal(240, OpenGift());
        Assert.Equal(240, User.LastTimeFreeGift);
        // A wait the list no longer holds starts again from its first step
        User.LastTimeFreeGift = 45;
        // 45 is not in the list of steps, so the wait starts again at 30.
        Assert.Equal(30, OpenGift());
    }

    [Fact]
    public void FromTheTenthLoginTheGiftWaitIsFixedAndTheListStaysWhereItWas()
    {
        Play.Start();
        User.FirstGiftOpened = true;
        User.LastTimeFreeGift = 10;
        User.TotalLogin = 9;
        // At login 9 the list still applies, so a previous wait of 10 steps up to 30.
        Assert.Equal(30, OpenGift());
        User.TotalLogin = 10;
        // From login 10 the wait is a fixed 120. LastTimeFreeGift keeps the 30 from before instead
        // of taking 120.
        Assert.Equal(120, OpenGift());
        Assert.Equal(30, User.LastTimeFreeGift);
    }
    #endregion

    [Fact]
    public void WhatTheGameSavesComesBackOnTheNextStart()
    {
        string data = Play.Start();
        OpenGift();
        Play.StartEndless();
        Play.Run("tap", "enter DoubleTap", "stay DoubleTap 1.1", "hit obstacle", "wait 2");
        int games = User.TotalGamesPlayed;
        DateTime saved = User.OpenGiftTimer;

        Play.Start(data);
        Assert.Equal(saved, User.OpenGiftTimer);
        // The first gift's wait of 10 was saved.
        Assert.Equal(10, User.LastTimeFreeGift);
        Assert.False(User.FisrtTimeInDoubleTap);
        // The second Play.Start is the second login.
        Assert.Equal(2, User.TotalLogin);
        // A new session counts no game
        Assert.Equal(games, User.TotalGamesPlayed);
    }

    [Fact]
    public void ASecondGameManagerGoesAndLeavesTheSavedCoinsToTheFirst()
    {
        string data = Play.Start();
        // An extra GameManager is created. GameManager.Instance still adds the coins, and after
        // the restart the 125 plus one star give 126.
        new GameObject("GameManager").AddComponent<GameManager>();
        GameManager.Instance.AddFreeStars(125);
        Play.StartEndless();
        Play.Run("enter Star", "hit obstacle", "wait 2");
        Play.Start(data);
        Assert.Equal(126, GameManager.Instance.TotalCoins);
    }

    [Fact]
    public void AnObstacleOutsideALayerStillReportsTheDeath()
    {
        Play.Start();
        Play.Run("click UIManager ChangePage 0", "click UIManager ChangePage 2", "click LevelSelectorExtreme#1 OnPlay");
        GameObject obstacle = new GameObject("obstacle");
        obstacle.tag = "obstacle";
        // The collision is sent straight to the ball from a new object that has only the obstacle
        // tag and a collider. The death must still appear in the analytics log.
        Play.Ball.SendMessage("OnCollisionEnter2D", new Collision2D(obstacle.AddComponent<BoxCollider2D>()), SendMessageOptions.DontRequireReceiver);
        Assert.Contains(SdkLog.lines, l => l.StartsWith("[analytics] norsatra.PlayerDeath"));
    }

    [Fact]
    public void FinishingALowerLevelAgainNeverLowersTheUnlockedLevel()
    {
        string data = Play.Start();
        User.UnlockedExtremeLevel = 2;
        // SetupData makes the level selectors show the raised unlock before Win(2).
        Play.Run("click UIManager ChangePage 0", "click UIManager ChangePage 2", "click LevelSelectorPage SetupData");
        Win(2);
        Assert.Equal(3, User.UnlockedExtremeLevel);
        // Winning level 1 again leaves the unlock at 3.
        Win(1);
        Assert.Equal(3, User.UnlockedExtremeLevel);

        Play.Start(data);
        Play.Run("click UIManager ChangePage 0", "click UIManager ChangePage 2");
        // After the restart, levels 1 and 2 are marked done, 3 is unlocked but not done, and 4
        // shows as unlockable.
        Assert.True(Shown("LevelSelectorExtreme#1.uiLevelDoneGO") && Shown("LevelSelectorExtreme#2.uiLevelDoneGO"));
        Assert.True(Shown("LevelSelectorExtreme#3.uiUnlockedGO") && !Shown("LevelSelectorExtreme#3.uiLevelDoneGO"));
        Assert.True(Shown("LevelSelectorExtreme#4.uiUnlockableImage"));
    }

    #region Network
    [Fact]
    public void ABuyPressOfflineAsksForTheNetworkUnlessThePurchaseEndsFirst()
    {
        Play.Start();
        Play.Run("click UIManager ChangePage 0", "click UIManager ChangePage 4", "click CharacterSelectPage OnSwitchChar 1", "wait 1");
        // The 0.1 s wait lets the network check answer with the popup.
        Play.Run("offline", "click CharacterSelectPage OnIapBtnPressed", "wait 0.1");
        Assert.True(InfoOpen);
        Assert.Equal("No Internet Connection", ((Text)Program.Find("InformationPopup.title")).text);
        Play.Run("click InformationPopup OnOkBtn", "wait 1");
        Assert.False(InfoOpen);

        // Paid before the answer: the purchase cancels the pending check
        Play.Run("click CharacterSelectPage OnIapBtnPressed");
        ((IAPButton)Program.Find("CharacterSelectPage.iapBtn")).TestCompletePurchase();
        Play.Run("wait 1");
        Assert.False(InfoOpen);
    }

    [Fact]
    public void AdsStartedOfflineRetrySilentlyAndStartOnceTheNetworkIsBack()
    {
        Play.Start();
        Play.Run("offline", "wait 6");
        // Six seconds offline bring neither an initialisation log line nor an error popup.
        Assert.DoesNotContain(SdkLog.lines, l => l.Contains("initialised"));
        Assert.False(InfoOpen);
        Play.Run("online", "wait 5");
        // Once the network is back, mobile ads initialise exactly once, not once per failed retry.
        Assert.Single(SdkLog.lines, l => l.Contains("mobile ads initialised"));

        // A video closed early while offline still rewards, once
        int rewards = 0;
        EventManager.Instance.onAdsRewarded += () => rewards++;
        AdsManagerDemo ads = GameManager.Instance.adsManager;
        ads.callback = () => { };
        ads.HandleRewardBasedVideoOpened(null, EventArgs.Empty);
        ads.HandleRewardBasedVideoClosed(null, EventArgs.Empty);
        Play.Run("offline", "wait 0.1");
        // The video is closed without a reward callback from the SDK, yet going offline afterwards
        // still raises exactly one reward.
        Assert.Equal(1, rewards);
    }

    [Fact]
    public void AGameOverStartedOfflineCountsTheGameWithNoBannerYet()
    {
        Play.Start();
        Play.Run("offline");
        Play.StartEndless();
        Play.Run("tap", "hit obstacle", "wait 2");
        // Even with no connection, the death reaches page 6 and counts one game played.
        Assert.Equal(6, UIManager.Instance.currentPageIndex);
        Assert.Equal(1, User.TotalGamesPlayed);
    }
    #endregion

    #region Player manager
    [Fact]
    public void BordersFlipOnlyWhenTheWorldChangesAndEachWorldHasItsStart()
    {
        Play.Start();
        Transform upper = GameManager.Instance.playerManager.cameraFollow.upperBorder;
        // The home page's preview is in the normal world already
        Play.Run("click UIManager ChangePage 0", "click UIManager ChangePage 2", "click LevelSelectorExtreme#1 OnPlay");
        // Level 1 puts the upper border at 2 and the ball at −2.
        Assert.Equal(2f, upper.localPosition.y);
        Assert.Equal(-2f, Y);
        Play.Run("click UIManager ChangePage 2", "click LevelSelectorExtreme#5 OnPlay");
        // Level 5 starts the ball at −4.
        Assert.Equal(-4f, Y);
        Play.Run("wait 0.5", "click UIManager ChangePage 2", "click LevelSelectorExtreme#5 OnPlay");
        // The border reads 3 only after half a second and a replay of level 5 in the same world.
        Assert.Equal(3f, upper.localPosition.y);
        Assert.Equal(-4f, Y);
        Play.Run("click UIManager ChangePage 2", "click LevelSelectorExtreme#1 OnPlay");
        Assert.Equal(-2f, Y);
    }

    [Fact]
    public void AVisualLeftByASpinningPlayerComesBackUpright()
    {
        Play.Start();
        Play.Run("click UIManager ChangePage 0", "click UIManager ChangePage 2", "click LevelSelectorExtreme#2 OnPlay", "wait 0.3");
        Transform visual = Play.Ball.GetComponentInChildren<DefaultVisual>().transform;
        Assert.NotEqual(0f, visual.eulerAngles.z);
        Play.Run("click UIManager ChangePage 2", "click LevelSelectorExtreme#1 OnPlay");
        // The rotation from the spinning player on level 2 is cleared once level 1 uses the visual
        // again.
        Assert.Equal(0f, visual.localEulerAngles.z);
    }

    [Fact]
    public void APooledPlayerNoLongerAnswersTheGameEvents()
    {
        Play.Start();
        Play.Run("click UIManager ChangePage 0", "click UIManager ChangePage 2", "click LevelSelectorExtreme#1 OnPlay",
            "click UIManager ChangePage 2", "click LevelSelectorExtreme#2 OnPlay", "wait 0.3", "hit obstacle");
        // The player in play stops where it died
        Assert.Equal(Vector2.zero, Play.Ball.rb.velocity);
        // The dead player is halted with zero velocity and zero gravity.
        Assert.Equal(0f, Play.Ball.rb.gravityScale);
        // Nor the finish: each player switched out leaves it
        foreach (int level in new[] { 6, 7, 8, 1 }) Play.Run("click UIManager ChangePage 2", "click LevelSelectorExtreme#" + level + " OnPlay");
        // After four more level switches, onFinishLevel holds no player other than Play.Ball.
        Assert.DoesNotContain(EventManager.Instance.onFinishLevel.GetInvocationList(), d => d.Target is BasePlayer && d.Target != Play.Ball);
    }
    #endregion

    #region ThreePointLimit
    static void PlayThreePoint()
    {
        Play.Start();
        // Extreme level 11 is the one used for every ThreePointLimit test.
        Play.Run("click UIManager ChangePage 0", "click UIManager ChangePage 2", "click LevelSelectorExtreme#11 OnPlay");
    }

    [Fact]
    public void AZoneDunkCountsByWhereTheJumpStarted()
    {
        PlayThreePoint();
        Play.Run("tap", "enter ThreePointLimit", "enter Hoop");
        int coins = GameManager.Instance.LevelCollectCoins;
        Assert.True(coins > 0);
        // A jump started after leaving the zone scores nothing at the hoop. The jump before it
        // started inside the zone and scored.
        Play.Run("tap", "exit ThreePointLimit", "enter Hoop");
        Assert.Equal(coins, GameManager.Instance.LevelCollectCoins);
    }

    [Fact]
    public void ZoneTimeCountsFromTheLastEntry()
    {
        PlayThreePoint();
        // Two 3 s stays add up to 6 s, but the exit and re-entry reset the count. After the second
        // stay the player is still alive, and 2.1 s more, 5.1 s since the last entry, kills it.
        Play.Run("enter ThreePointLimit", "stay ThreePointLimit 3", "exit ThreePointLimit", "enter ThreePointLimit", "stay ThreePointLimit 3");
        Assert.False(PlayerManager.isPlayerDead);
        Play.Run("stay ThreePointLimit 2.1");
        Assert.True(PlayerManager.isPlayerDead);
    }

    [Fact]
    public void ARetryAfterDyingInTheZoneStartsFreeToScore()
    {
        PlayThreePoint();
        // 5.1 s in the zone ends in death and then the game over page.
        Play.Run("enter ThreePointLimit", "tap", "stay ThreePointLimit 5.1", "wait 2");
        Assert.Equal(6, UIManager.Instance.currentPageIndex);
        Play.Run("click GameOverPage OnRefreshButton", "tap", "enter Hoop");
        // After the retry the dunk scores again, so the zone state from the death is not carried
        // over.
        Assert.True(GameManager.Instance.LevelCollectCoins > 0);
    }
    #endregion
}
