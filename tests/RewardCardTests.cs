/*
 * Drives the game through the Play harness to check which game over card each sequence of deaths
 * brings up, and what tapping that card does. Get and Card find scene components. Shown reads
 * whether a card is visible. Lose repeats the tap, die and wait steps that every test builds on,
 * so each run must end on the game over page before the next one. The later tests cover
 * interstitial counting, app pause and resume as sessions, sound settings saved across a restart,
 * and the double-tap hint.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The game over's reward cards (one test per group sharing a path), interstitials, pause and
/// sessions, saved sound settings and the double-tap hint.
/// </summary>
public class RewardCardTests
{
    /// <summary>
    /// The scene's component of that type.
    /// </summary>
    static T Get<T>(int _n = 1) where T : Component
    {
        // Program.Find is given the type name plus "#" and a one-based index, so
        // Get<LevelSelectorExtreme>(2) asks for "LevelSelectorExtreme#2".
        return (T)Program.Find(typeof(T).Name + "#" + _n);
    }

    /// <summary>
    /// The game over page's card of that type.
    /// </summary>
    static T Card<T>() where T : Component
    {
        // Passing true to GetComponentInChildren includes inactive children, so a hidden card is
        // still found and Shown can report false for it.
        return Get<GameOverPage>().GetComponentInChildren<T>(true);
    }

    static bool Shown<T>() where T : Component
    {
        // activeInHierarchy is used rather than activeSelf, so a card whose parent is inactive
        // also counts as hidden.
        return Card<T>().gameObject.activeInHierarchy;
    }

    /// <summary>
    /// Main endless runs that die at once, each ending on the game over page.
    /// </summary>
    static void Lose(int _runs)
    {
        for (int i = 0; i < _runs; i++)
        {
            // The first run has no level yet and starts endless play. Every later run restarts
            // from the game over page the previous run ended on, so this helper needs each run to
            // finish there.
            if (GameManager.Instance.currentLevel == null) Play.StartEndless();
            else Play.Run("click GameOverPage OnRefreshButton");
            // The 2-second wait gives the death time to reach the game over page before the caller
            // checks the cards.
            Play.Run("tap", "hit obstacle", "wait 2");
        }
    }


    [Fact]
    public void CountedCardsLeadToTheGiftLevelsInviteAndModes()
    {
        string data = Play.Start();
        // The very first game over already offers the free gift card.
        Lose(1);
        Assert.True(Shown<GOFreeGiftLabel>());
        Play.Run("click GOFreeGiftLabel OnButton");
        Assert.Equal(9, UIManager.Instance.currentPageIndex);
        // The counts add up: 1 death brings the gift card, 11 the levels card, 12 the invite card
        // and 14 the modes card.
        Lose(10);
        Assert.True(Shown<GOTryLevelsLabel>());
        Play.Run("click GOTryLevelsLabel OnButton");
        Assert.Equal(2, UIManager.Instance.currentPageIndex);
        Lose(1);
        Assert.True(Shown<GOInviteFrindsLabel>());
        Play.Run("click GOInviteFrindsLabel OnButton");
        Assert.True(Get<InvitePopup>().transform.GetChild(0).gameObject.activeSelf);
        Play.Run("click UIManager CloseInvitePopup");
        Lose(2);
        Assert.True(Shown<GOTryModesLabel>());
        Play.Run("click GOTryModesLabel OnButton");
        Assert.Equal(3, UIManager.Instance.currentPageIndex);
        // Restarting with the string from the first Play.Start reloads what the game saved during
        // the test, so GameModeTaps holds the one click on the modes card.
        Play.Start(data);
        Assert.Equal(1, GameManager.Instance.userData.GameModeTaps);
    }

    [Fact]
    public void FreeStarsVideoPaysAndShowsTheCoinsUntilNextCharacter()
    {
        Play.Start();
        GameManager.Instance.AddFreeStars(80);
        // Up to four deaths are allowed before the free stars card must appear.
        for (int i = 0; i < 4 && !Shown<GOFreeStarsLabel>(); i++) Lose(1);
        Assert.True(Shown<GOFreeStarsLabel>());
        Play.Run("click GOFreeStarsLabel OnButton", "wait 1");
        // The 80 coins granted plus the 25 the video pays give 105. The earned card then shows 25
        // and the until-next card shows 15.
        Assert.Equal(105, GameManager.Instance.TotalCoins);
        Assert.False(Shown<GOFreeStarsLabel>());
        Assert.True(Shown<GOEarnedLabel>());
        Assert.Equal("25", Card<GOEarnedLabel>().GetComponentInChildren<Text>().text);
        Assert.True(Shown<GOUntilNextLabel>());
        Assert.Equal("15", Card<GOUntilNextLabel>().GetComponentInChildren<Text>().text);
    }

    [Fact]
    public void GiftThenPrizeThenGiftTimerTurningIntoTheFreeGift()
    {
        Play.Start();
        Lose(1);
        Play.Run("click GOFreeGiftLabel OnButton", "click GiftPage OpenGiftButton", "wait 2");
        // Opening the first gift brings the total to 125 coins.
        Assert.Equal(125, GameManager.Instance.TotalCoins);
        Lose(1);
        Assert.True(Shown<GOWinAPrizeLabel>());
        Play.Run("click GOWinAPrizeLabel OnButton");
        Assert.Equal(10, UIManager.Instance.currentPageIndex);
        // The prize takes 125 − 5 = 120 coins and adds a second character.
        Assert.Equal(5, GameManager.Instance.TotalCoins);
        Assert.Equal(2, GameManager.Instance.userData.characters.Count);
        Lose(1);
        Assert.True(Shown<GOGiftTimerLabel>());
        // The timer text must be just under ten minutes, between 00:09:50 and 00:09:59.
        Assert.Matches(@"^00:09:5\d$", Card<GOGiftTimerLabel>().GetComponentInChildren<Text>().text);
        // Moving the gift time one second into the past lets the next frame swap the timer card
        // for the free gift card.
        GameManager.Instance.userData.OpenGiftTimer = DateTime.Now.AddSeconds(-1);
        Play.Run("wait 0.1");
        Assert.False(Shown<GOGiftTimerLabel>());
        Assert.True(Shown<GOFreeGiftLabel>());
    }

    [Fact]
    public void RateUsAndTryOurNewGameOpenTheStore()
    {
        string data = Play.Start();
        Lose(10);
        Assert.True(Shown<GORateUsLabel>());
        Assert.Contains("[OpenURL] market://", Play.Printed("click GORateUsLabel OnButton"));
        // The interstitial of this game over made the next return one from an ad
        Play.Run("pause", "resume", "wait 0.2", "pause");
        // Thread.Sleep spends 4.1 s of wall-clock time while the app is paused. The resume that
        // follows must count as a new session, taking TotalLogin to 2, and leave the rate card
        // hidden.
        Thread.Sleep(4100);
        Play.Run("resume");
        Assert.False(Shown<GORateUsLabel>());
        Assert.Equal(2, GameManager.Instance.userData.TotalLogin);
        Lose(2);
        Assert.True(Shown<GOTryOurNewGame>());
        Assert.Contains("[OpenURL] market://", Play.Printed("click GOTryOurNewGame OnButton"));
        Play.Start(data);
        Assert.True(GameManager.Instance.userData.Rated);
    }

    [Fact]
    public void SkipLevelAfterThreeDeathsUnlocksTheNextLevel()
    {
        Play.Start();
        Play.Run("click UIManager ChangePage 0", "click UIManager ChangePage 2");
        for (int i = 0; i < 3; i++)
        {
            // Three deaths on the first extreme level bring up the skip card.
            Play.Run("click LevelSelectorExtreme OnPlay", "tap", "hit obstacle", "wait 2");
        }
        Assert.True(Shown<GOSkipLevelLabel>());
        Play.Run("click GOSkipLevelLabel OnButton", "wait 1");
        Assert.Equal(2, GameManager.Instance.userData.UnlockedExtremeLevel);
        Assert.False(Get<LevelSelectorExtreme>(2).locked);
    }

    [Fact]
    public void BuyCharacterPurchaseAnswersUnpaidAndTheButtonComesBack()
    {
        Play.Start();
        // These counters are raised beforehand so that the eleven deaths below lead to the buy
        // character card.
        GameManager.Instance.userData.TotalLogin = 10;
        GameManager.Instance.userData.TotalGamesPlayed = 20;
        Lose(11);
        Assert.True(Shown<GOBuyCharacterLabel>());
        Button buy = Play.Named(Card<GOBuyCharacterLabel>(), "BuyButton").GetComponent<Button>();
        Play.Run("click GOBuyCharacterLabel OnIapBtnPressed", "click GOBuyCharacterLabel.iapBtn PurchaseProduct", "wait 1");
        // The buy button stays disabled while the purchase is pending. When the SDK answers that
        // the product is not paid, the button is enabled again and no character is added.
        Assert.False(buy.interactable);
        Play.Run("wait 1.5");
        Assert.Contains(SdkLog.lines, l => l.Contains("not paid"));
        Assert.True(buy.interactable);
        Assert.Single(GameManager.Instance.userData.characters);
    }
    [Fact]
    public void InterstitialsShowWhenTheCountersAllowNotTwiceInARowNorWithAdsRemoved()
    {
        Play.Start();
        AudioSource music = Play.Named(Get<AudioManager>(), "BackMusic").GetComponent<AudioSource>();
        // Runs of 11 s pass the 10 s interstitial timer
        Play.StartEndless();
        Play.Run("tap", "wait 11", "hit obstacle", "wait 2");
        Assert.Equal(1, Play.Interstitials());
        // Background music must not be left muted once the interstitial is over.
        Assert.False(music.mute);
        Play.Run("click GameOverPage OnRefreshButton", "tap", "wait 11", "hit obstacle", "wait 2");
        // The second game over in a row shows no interstitial, even though its run also passed the
        // timer.
        Assert.Equal(1, Play.Interstitials());
        Play.Run("click GameOverPage OnRefreshButton", "tap", "wait 11", "hit obstacle", "wait 2");
        Assert.Equal(2, Play.Interstitials());
        Play.Run("click GameManager RemoveAds");
        Lose(4);
        // Once ads are removed, four more deaths add no interstitial.
        Assert.Equal(2, Play.Interstitials());
    }

    [Fact]
    public void PauseStopsTimeAndComingBackStartsASessionUnlessFromAnAd()
    {
        Play.Start();
        Play.StartEndless();
        Play.Run("tap", "tap", "click InGamePage OnPauseGame");
        Transform ball = GameManager.Instance.playerManager.currentPlayer.transform;
        float y = ball.position.y;
        Play.Run("wait 1");
        // While paused, one second of waiting leaves the ball exactly where it was.
        Assert.Equal(y, ball.position.y);
        Play.Run("click InGamePage OnResumeGame", "wait 0.2");
        Assert.NotEqual(y, ball.position.y);
        Play.Run("pause");
        Assert.True(Play.Named(Get<InGamePage>(), "PausePage").activeSelf);
        Play.Run("resume");
        // An app pause opens the pause page, and the resume after it counts as a new login that is
        // saved to PlayerPrefs.
        Assert.Equal(2, PlayerPrefs.GetInt("TotalLogin"));
        Play.Run("click InGamePage OnResumeGame", "hit obstacle", "wait 2");
        Lose(1);
        // Two game overs in a row give one interstitial.
        Assert.Equal(1, Play.Interstitials());
        Play.Run("pause", "resume", "wait 0.2");
        // The first resume after that ad is treated as a return from the ad and does not count a
        // login. The next pause and resume counts one, giving 3.
        Assert.Equal(2, GameManager.Instance.userData.TotalLogin);
        Play.Run("pause", "resume");
        Assert.Equal(3, GameManager.Instance.userData.TotalLogin);
    }

    [Fact]
    public void SavedSoundSettingsApplyAtStartAndTheDoubleTapHintShowsOnce()
    {
        string data = Play.Start();
        // The toggle is switched on before OnStateChange 2 so that the restart picks Music/Track3.
        Get<SpinToggle>(3).GetComponent<Toggle>().isOn = true;
        Play.Run("click SoundPopup MuteMusic", "click SoundPopup MuteSound", "click SpinToggle#3 OnStateChange 2");
        Play.Start(data);
        AudioManager audio = Get<AudioManager>();
        AudioSource music = Play.Named(audio, "BackMusic").GetComponent<AudioSource>();
        Assert.True(music.mute);
        Assert.Equal("Music/Track3", music.clip.name);
        Assert.Equal(0f, Play.Named(audio, "Star").GetComponent<AudioSource>().volume);
        Lose(2);
        Assert.True(Play.Interstitials() > 0);
        // The interstitials leave the saved mute on music and the star sound at volume 0.
        Assert.True(music.mute);
        Assert.Equal(0f, Play.Named(audio, "Star").GetComponent<AudioSource>().volume);

        Play.Run("click GameOverPage OnRefreshButton", "tap", "enter DoubleTap", "stay DoubleTap 1.1");
        GameObject hint = Play.Named(Get<UIManager>(), "DoubleTapHint");
        Assert.True(hint.activeSelf);
        // Staying 1.1 s in the DoubleTap zone shows the hint and saves 0 under
        // FirstTimeInDoubleTap. The second time through, the hint stays hidden.
        Assert.Equal(0, PlayerPrefs.GetInt("FirstTimeInDoubleTap"));
        hint.SetActive(false);
        Play.Run("enter DoubleTap", "stay DoubleTap 1.1");
        Assert.False(hint.activeSelf);
    }
}
