using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// GameManager's continue, interstitial, best score and purchase rules, and the game over
/// page's reward card rules, played through the host.
/// </summary>
public class GameRuleTests
{
    static GameManager Game { get { return GameManager.Instance; } }

    /// <summary>
    /// A player whose saved best is _best and who has logged in _logins times before this start.
    /// </summary>
    static string StartWith(int _best, int _logins = 0)
    {
        string data = Play.Start();
        Game.userData.MaxScore = _best;
        Game.userData.TotalLogin = _logins;
        Play.Start(data);
        return data;
    }

    /// <summary>
    /// A main endless run with _stars stars, then death; true when the continue popup opens.
    /// </summary>
    static bool Die(int _stars)
    {
        if (Game.currentLevel == null) Play.StartEndless();
        else Play.Run("click GameOverPage OnRefreshButton");
        Play.Run("tap");
        for (int i = 0; i < _stars; i++) Play.Run("enter Star");
        Play.Run("hit obstacle", "wait 1.1");
        return UIManager.Instance.IsContinuePopupAvtive;
    }

    static void Lose(int _runs)
    {
        for (int i = 0; i < _runs; i++) Die(0);
    }

    /// <summary>
    /// Plays extreme level 1 and dies (_win false) or finishes it and continues.
    /// </summary>
    static void Extreme(bool _win = false)
    {
        Play.Run("click LevelSelectorExtreme OnPlay", "tap", _win ? "enter Finish" : "hit obstacle", "wait 2");
        if (_win) Play.Run("click WinPage OnContinueButton");
    }

    /// <summary>
    /// The reward cards the game over page shows.
    /// </summary>
    static GameOverLabel[] Cards()
    {
        return ((Component)Program.Find("GameOverPage")).GetComponentsInChildren<GameOverLabel>()
            .Where(l => !(l is GOUntilNextLabel)).ToArray();
    }

    static GameObject UntilNext()
    {
        return ((Component)Program.Find("GameOverPage.untilNext")).gameObject;
    }

    static bool Shown<T>() where T : GameOverLabel
    {
        return Cards().Any(l => l is T);
    }

    #region Continue
    [Fact]
    public void ContinueCountsNoobRunsOfFiveAndOthersFromTenButNotTheContinuedRun()
    {
        // A best above every run keeps the random offer out
        StartWith(20);
        Assert.False(Die(4));
        Assert.False(Die(5));
        Assert.False(Die(9));
        Assert.True(Die(10));
        Play.Run("click ContinueCheckPopup ShowAd", "wait 0.5", "click ContinueCheckPopup OnTap", "hit obstacle", "wait 1.1");
        Assert.False(UIManager.Instance.IsContinuePopupAvtive);
        Assert.Equal(6, UIManager.Instance.currentPageIndex);
        // The offer reset the count and the continued run added nothing
        Assert.False(Die(10));
        Assert.True(Die(5));
    }

    [Fact]
    public void RandomContinueNeedsAScoreFromTwoToNineOrFromTenAndAtLeastTheLevelBest()
    {
        // With the engine's fixed seed, the draws of both runs of 2 fall within the 80 in 100
        Play.Start();
        Assert.False(Die(1));
        Assert.True(Die(2));
        Play.Run("wait 5");
        Assert.True(Die(2));
        Play.Run("wait 5");
        Assert.True(Die(11));
        Play.Run("wait 5");
        Assert.False(Die(9));
    }
    #endregion

    #region Interstitials
    [Fact]
    public void InterstitialCounterShowsAtSixForBestsUpToFiveAndAtFourAbove()
    {
        // A lost extreme level adds two
        StartWith(5);
        Play.Run("click UIManager ChangePage 0", "click UIManager ChangePage 2");
        Extreme();
        Extreme();
        Assert.Equal(0, Play.Interstitials());
        Extreme();
        Assert.Equal(1, Play.Interstitials());

        // A finished level adds one
        StartWith(6);
        Play.Run("click UIManager ChangePage 0", "click UIManager ChangePage 2");
        Extreme(true);
        Extreme(true);
        Extreme();
        Assert.Equal(1, Play.Interstitials());
    }

    [Fact]
    public void InterstitialTimerRunsOnlyInGame()
    {
        Play.Start();
        // 11 s on the home page, then on the game over page; the counter stays under six
        Play.Run("click UIManager ChangePage 0", "wait 11", "click UIManager ChangePage 2");
        Extreme();
        Play.Run("wait 11");
        Extreme();
        Assert.Equal(0, Play.Interstitials());
    }

    [Fact]
    public void NewSessionRestartsTheInterstitialCounter()
    {
        Play.Start();
        Die(0);
        Play.Run("pause", "resume");
        Die(0);
        Assert.Equal(0, Play.Interstitials());
        Die(0);
        Assert.Equal(1, Play.Interstitials());
    }

    [Fact]
    public void NewBestAboveFiveLeavesTheInterstitialCounterAlone()
    {
        Play.Start();
        Die(1);
        // A best of 10 is offered a continue; the continued run's game over saves the moment
        Assert.True(Die(10));
        Play.Run("click ContinueCheckPopup ShowAd", "wait 0.5", "click ContinueCheckPopup OnTap", "hit obstacle", "wait 1.1");
        Assert.Contains("[kiip] moment new_high_score saved", SdkLog.lines);
        Assert.Equal(0, Play.Interstitials());
        // 3 from the first run's new best of 1 and 3 from this one
        Die(0);
        Assert.Equal(1, Play.Interstitials());
    }

    [Fact]
    public void DeclinedContinueSkipsTheDueInterstitialUntilTheNextGameOver()
    {
        StartWith(20);
        Die(10);
        Assert.True(Die(10));
        Play.Run("wait 5");
        Assert.Equal(6, UIManager.Instance.currentPageIndex);
        Assert.Equal(0, Play.Interstitials());
        Die(0);
        Assert.Equal(1, Play.Interstitials());
    }
    #endregion

    #region Best score and purchases
    [Fact]
    public void BestScoreOnlyRisesAndLeavesOutTheCoinMultiplier()
    {
        string data = Play.Start();
        // One star counts 2 coins and a score of 1
        Play.Run("click GameManager SetCoinModifier 2");
        Die(1);
        Assert.Equal(1, Game.BestScore);
        // A lower run, then a tie: no new best shown nor posted
        Die(0);
        Die(1);
        GameObject newBest = Play.Named((Component)Program.Find("GameOverPage"), "NewBestScore");
        Assert.False(newBest.activeSelf);
        Assert.Single(SdkLog.lines, l => l.StartsWith("[social] score"));
        Play.Start(data);
        Assert.Equal(1, Game.BestScore);
    }

    [Fact]
    public void BuyingACharacterShortOfCoinsUnlocksItAndLeavesZero()
    {
        string data = Play.Start();
        Game.AddFreeStars(50);
        Play.Run("click GameManager BuyCharacter 3");
        Assert.Equal(0, Game.TotalCoins);
        Play.Start(data);
        Assert.Equal(0, Game.TotalCoins);
        Assert.Contains(3, Game.userData.characters);
    }
    #endregion

    #region Reward cards
    [Fact]
    public void AtMostTwoCardsShowByPriorityOnEndlessAndLevelGameOvers()
    {
        Play.Start();
        Lose(3);
        Game.AddFreeStars(120);
        // The free stars card is due from the fourth game of a first session
        Lose(1);
        Assert.Equal(2, Cards().Length);
        Assert.True(Shown<GOWinAPrizeLabel>() && Shown<GOFreeGiftLabel>());
        Play.Run("click UIManager ChangePage 2");
        for (int i = 0; i < 3; i++) Extreme();
        Assert.Equal(2, Cards().Length);
        Assert.True(Shown<GOSkipLevelLabel>() && Shown<GOWinAPrizeLabel>());
    }

    [Fact]
    public void CoinsUntilNextShowOnEveryThirdGameOverAboveHalfThePrice()
    {
        string data = Play.Start();
        Game.AddFreeStars(60);
        Lose(3);
        Assert.False(UntilNext().activeSelf);
        Game.AddFreeStars(1);
        Play.Start(data);
        Lose(2);
        Assert.False(UntilNext().activeSelf);
        Lose(1);
        Assert.True(UntilNext().activeSelf);
        Assert.Equal("59", UntilNext().GetComponentInChildren<Text>(true).text);
    }

    [Fact]
    public void WinAPrizeNeedsThePriceAndALockedCharacterLeft()
    {
        Play.Start();
        Game.AddFreeStars(119);
        Lose(1);
        Assert.False(Shown<GOWinAPrizeLabel>());
        Game.AddFreeStars(1);
        Lose(1);
        Assert.True(Shown<GOWinAPrizeLabel>());
        // Every character but the VIP one owned
        foreach (int c in new[] { 1, 3, 4, 5 }) Game.UnlockCharacter(c);
        Lose(1);
        Assert.False(Shown<GOWinAPrizeLabel>());
    }

    [Fact]
    public void BuyCharacterCardShowsTwiceASessionOnlyWithUnownedCharacters()
    {
        string data = StartWith(0, 9);
        Game.userData.TotalGamesPlayed = 20;
        Lose(11);
        Assert.True(Shown<GOBuyCharacterLabel>());
        Lose(11);
        Assert.True(Shown<GOBuyCharacterLabel>());
        Lose(11);
        Assert.False(Shown<GOBuyCharacterLabel>());
        // A new session offers again, only the one character not owned
        foreach (int c in new[] { 1, 3, 4 }) Game.UnlockCharacter(c);
        Play.Start(data);
        Lose(11);
        Assert.True(Shown<GOBuyCharacterLabel>());
        Assert.Equal("character_ch5", ((UnityEngine.Purchasing.IAPButton)Program.Find("GOBuyCharacterLabel.iapBtn")).productId);
        Game.UnlockCharacter(5);
        Lose(11);
        Assert.False(Shown<GOBuyCharacterLabel>());
    }

    [Fact]
    public void InviteCardStopsAtABestOfTenOrFifteenLogins()
    {
        StartWith(9, 13);
        Lose(12);
        Assert.True(Shown<GOInviteFrindsLabel>());
        StartWith(10, 13);
        Lose(12);
        Assert.False(Shown<GOInviteFrindsLabel>());
        StartWith(9, 14);
        Lose(12);
        Assert.False(Shown<GOInviteFrindsLabel>());
    }

    [Fact]
    public void TryModesCardStopsAfterTwoSavedTapsOrOnceTheModesWereSeen()
    {
        string data = Play.Start();
        Game.userData.GameModeTaps = 1;
        Play.Start(data);
        Lose(14);
        Assert.True(Shown<GOTryModesLabel>());
        Game.userData.GameModeTaps = 2;
        Play.Start(data);
        Lose(14);
        Assert.False(Shown<GOTryModesLabel>());
        Game.userData.GameModeTaps = 1;
        Game.userData.DisplayModeLabel = false;
        Play.Start(data);
        Lose(14);
        Assert.False(Shown<GOTryModesLabel>());
    }

    [Fact]
    public void TryLevelsCardStopsAfterTenFinishedLevels()
    {
        Play.Start();
        for (int id = 1; id <= 9; id++) Game.userData.AddExtremeLevel(id);
        Lose(11);
        Assert.True(Shown<GOTryLevelsLabel>());
        Game.userData.AddExtremeLevel(10);
        Lose(11);
        Assert.False(Shown<GOTryLevelsLabel>());
    }
    #endregion
}
