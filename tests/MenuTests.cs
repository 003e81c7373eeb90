/*
 * Tests the menu pages through the host: the character shop, the win-a-prize and gift rewards, the
 * chained extreme levels, and the win page's cards. Widgets are reached with Program.Find specs
 * such as "Type.field" or "Type#n.field". Commands such as "click Type Method args" call the same
 * methods the buttons do. Most tests keep the data from Play.Start and restart on it to prove that
 * choices, unlocks and coins were saved.
 */
using System.Threading;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    static string Txt(string _spec) { return ((Text)Program.Find(_spec)).text; }

    static bool On(string _spec)
    {
        object o = Program.Find(_spec);
        // Find may return a GameObject or a Component; a component is judged by its object, and
        // activeInHierarchy also needs every parent to be active.
        return (o as GameObject ?? ((Component)o).gameObject).activeInHierarchy;
    }

    /// <summary>
    /// The popup's background, which its Open shows.
    /// </summary>
    static bool Open(string _type) { return ((Component)Program.Find(_type)).transform.GetChild(0).gameObject.activeSelf; }

    static int PageIndex { get { return UIManager.Instance.currentPageIndex; } }

    [Fact]
    public void ShopSwipesFiltersBuysAndPlaysAnOwnedSkin()
    {
        string data = Play.Start();
        // Unlocking character 1 gives the player two skins, which is what the filtered list later
        // counts as 2/2 and what Play then saves as current.
        GameManager.Instance.UnlockCharacter(1);
        Play.Run("click UIManager ChangePage 0", "click UIManager ChangePage 4", "wait 1");
        Assert.Equal("1/6", Txt("CharacterSelectPage.characterIndexText"));
        // A hold and a release 200 units to the left swipe the carousel, and OnSwitchChar 1 steps
        // once more. The skin reached is Ice, sold as character_ch3, so only the purchase button
        // shows.
        Play.Run("hold", "release -200 0", "wait 1", "click CharacterSelectPage OnSwitchChar 1", "wait 1");
        Assert.Equal("Ice", Txt("CharacterSelectPage.characterName"));
        Assert.True(On("CharacterSelectPage.iapBtn") && !On("CharacterSelectPage.playBtn"));
        Assert.Equal("character_ch3", ((IAPButton)Program.Find("CharacterSelectPage.iapBtn")).productId);
        // The purchase does not complete. The real button is disabled for about 3 s and then
        // enabled again, and skin 3 stays unowned.
        Play.Run("click CharacterSelectPage OnIapBtnPressed", "click CharacterSelectPage.iapBtn PurchaseProduct", "wait 0.5");
        Assert.False(((Button)Program.Find("CharacterSelectPage.iapRealBtn")).interactable);
        Play.Run("wait 3");
        Assert.True(((Button)Program.Find("CharacterSelectPage.iapRealBtn")).interactable);
        Assert.DoesNotContain(3, GameManager.Instance.userData.characters);
        // Four more steps reach the last of the six skins, where only the VIP button shows.
        Play.Run("click CharacterSelectPage OnSwitchChar 1", "click CharacterSelectPage OnSwitchChar 1", "click CharacterSelectPage OnSwitchChar 1",
            "click CharacterSelectPage OnSwitchChar 1", "wait 1");
        Assert.Equal("6/6", Txt("CharacterSelectPage.characterIndexText"));
        Assert.True(On("CharacterSelectPage.vipBtn") && !On("CharacterSelectPage.iapBtn") && !On("CharacterSelectPage.playBtn"));
        // DebugAddCoins makes the star balance read 100, and OnInfoIapButton opens the buy info
        // popup. After OnLockButton and a swipe, the list counts 2/2.
        Play.Run("click CharacterSelectPage DebugAddCoins", "click CharacterSelectPage OnInfoIapButton", "click CharacterSelectPage OnLockButton", "wait 1");
        Assert.Equal("100", Txt("CharacterSelectPage.starsAmount"));
        Assert.True(UIManager.Instance.buyCharInfoPopup.transform.GetChild(0).gameObject.activeSelf);
        Play.Run("hold", "release -200 0", "wait 1");
        Assert.Equal("2/2", Txt("CharacterSelectPage.characterIndexText"));
        // Play from the filtered list picks character 1, and OnAllButton brings back the full list
        // at 1/6.
        Play.Run("click CharacterSelectPage OnPlayBtn", "click UIManager ChangePage 4", "click CharacterSelectPage OnAllButton", "wait 1");
        Assert.Equal("1/6", Txt("CharacterSelectPage.characterIndexText"));
        Play.Run("click CharacterSelectPage OnHomePage");
        Assert.Equal(0, PageIndex);
        // The restart shows that the skin chosen with Play was saved as CurrentCharacter.
        Play.Start(data);
        Assert.Equal(1, GameManager.Instance.userData.CurrentCharacter);
    }

    [Fact]
    public void WinAPrizeSpendsThePriceOnALockedSkinAndHidesItsCard()
    {
        string data = Play.Start();
        // With 130 stars and a run that scores nothing, the prize leaves a balance of 10, so it
        // costs 120.
        GameManager.Instance.AddFreeStars(130);
        Play.StartEndless();
        Play.Run("tap", "hit obstacle", "wait 3");
        Assert.Equal(6, PageIndex);
        Assert.True(On("GOWinAPrizeLabel"));
        Play.Run("click GOWinAPrizeLabel OnButton", "wait 1");
        Assert.Equal(10, PageIndex);
        Assert.Equal(10, GameManager.Instance.TotalCoins);
        // The prize is the first owned skin besides 0; skin 2 must never be the one drawn.
        int won = GameManager.Instance.userData.characters.Find(c => c != 0);
        Assert.NotEqual(2, won);
        Assert.Equal(GameManager.Instance.playerManager.playerSkins[won].name, Txt("WinAPrizePage.characterName"));
        Play.Run("click UIManager ChangePage 6");
        // Once the prize is taken, its card no longer shows on page 6.
        Assert.False(On("GOWinAPrizeLabel"));
        Play.Start(data);
        Assert.Contains(won, GameManager.Instance.userData.characters);
        Assert.Equal(10, GameManager.Instance.TotalCoins);
    }

    [Fact]
    public void GiftPaysFirstThenLaterAmountsDoublesByVideoAndAsksForNotifications()
    {
        string data = Play.Start();
        // The first gift pays 125 after the 8 s opening. The next gift is under 10 minutes away,
        // shown as 00:09:5x once a few seconds have passed.
        Play.Run("click UIManager ChangePage 0", "click UIManager ChangePage 9", "click GiftPage OpenGiftButton", "wait 8");
        Text earned = ((Component)Program.Find("GiftPage.earnedLabel")).GetComponentInChildren<Text>();
        Assert.Equal(125, GameManager.Instance.TotalCoins);
        Assert.Equal("125", earned.text);
        Assert.Equal("125", Txt("GiftPage.headerCoins"));
        Assert.Matches("^00:09:5[0-9]$", Txt("GiftPage.untilNextTime"));
        Assert.False(Open("NotificationPopup"));
        // Doubling by video adds another 125, making 250, and the label reads 2x125.
        Play.Run("click GODoubleGiftLabel OnButton", "wait 1");
        Assert.Equal(250, GameManager.Instance.TotalCoins);
        Assert.Equal("2x125", earned.text);

        // After the restart, OnBackButton on the gift page returns to page 2.
        Play.Start(data);
        Play.Run("click UIManager ChangePage 0", "click UIManager ChangePage 9", "click GiftPage OnBackButton");
        Assert.Equal(2, PageIndex);
        // This gift pays 25 (250 to 275), the wait grows to under 30 minutes, and this time the
        // notification popup opens.
        Play.Run("click UIManager ChangePage 9", "click GiftPage OpenGiftButton", "wait 1");
        Assert.Equal(275, GameManager.Instance.TotalCoins);
        Assert.Matches("^00:29:5[0-9]$", Txt("GiftPage.untilNextTime"));
        Assert.True(Open("NotificationPopup"));
        // Yes closes the popup within 4 s, and NotificationPopupStatus is saved as 2.
        Play.Run("click NotificationPopup OnYesButton", "wait 4");
        Assert.False(Open("NotificationPopup"));
        Play.Start(data);
        Assert.Equal(2, GameManager.Instance.userData.NotificationPopupStatus);
    }

    [Fact]
    public void LevelsChainPlaysWinsUnlocksLosesAndEndsOnTheCreditsPage()
    {
        string data = Play.Start();
        // Extreme level 1 plays the Default type on page 1. Reaching Finish opens the win page 7,
        // and Continue returns to the level list on page 2.
        Play.Run("click UIManager ChangePage 0", "click UIManager ChangePage 2", "click LevelSelectorExtreme#1 OnPlay", "wait 0.5");
        Assert.Equal(1, PageIndex);
        Assert.Equal(PlayerType.Default, GameManager.Instance.currentLevel.currentGameplay);
        Play.Run("enter Finish", "wait 1");
        Assert.Equal(7, PageIndex);
        Play.Run("click WinPage OnContinueButton");
        Assert.Equal(2, PageIndex);

        Play.Start(data);
        Play.Run("click UIManager ChangePage 0", "click UIManager ChangePage 2", "wait 1");
        // After one win, level 1 shows done, 2 unlocked, 3 unlockable and 4 locked. A locked
        // level's button opens no popup, while level 3's is unlocked through the ads option, which
        // makes 4 unlockable.
        Assert.True(On("LevelSelectorExtreme#1.uiLevelDoneGO") && On("LevelSelectorExtreme#2.uiUnlockedGO"));
        Assert.True(On("LevelSelectorExtreme#3.uiUnlockableImage") && On("LevelSelectorExtreme#4.uiLockImage"));
        Play.Run("click LevelSelectorExtreme#4 OnLockButton");
        Assert.False(Open("UnlockLevelPopup"));
        Play.Run("click LevelSelectorExtreme#3 OnLockButton", "click UnlockLevelPopup OnAdsOkBtn", "wait 1");
        Assert.True(On("LevelSelectorExtreme#3.uiUnlockedGO") && On("LevelSelectorExtreme#4.uiUnlockableImage"));
        Assert.Equal(3, GameManager.Instance.userData.UnlockedExtremeLevel);
        // Setting UnlockedExtremeLevel to 11 and calling SetupData opens the later levels; level 8
        // plays DoublePairs with its own visual.
        GameManager.Instance.userData.UnlockedExtremeLevel = 11;
        Play.Run("click LevelSelectorPage SetupData", "click LevelSelectorExtreme#8 OnPlay", "wait 0.5");
        Assert.IsType<DoublePairs>(GameManager.Instance.playerManager.currentPlayer);
        Assert.True(On("DoublePairs.visual") && Program.Find("DoublePairs.visual") is DoublePairVisual);
        // Losing a level shows the free gift card on the game over page.
        Play.Run("hit obstacle", "wait 3");
        Assert.Equal(6, PageIndex);
        Assert.True(On("GOFreeGiftLabel"));
        // Winning level 11 sends Continue to the credits page 11 instead of the list, and its
        // HomeButton goes to page 0.
        Play.Run("click UIManager ChangePage 2", "click LevelSelectorExtreme#11 OnPlay", "wait 0.5", "enter Finish", "wait 1", "click WinPage OnContinueButton");
        Assert.Equal(11, PageIndex);
        Play.Run("click CreditModePage HomeButton");
        Assert.Equal(0, PageIndex);
    }

    [Fact]
    public void WinPageShowsItsCardsByWinsAndTheReviewPaysAfterTheStoreVisit()
    {
        Play.Start();
        Play.Run("click UIManager ChangePage 0", "click UIManager ChangePage 2");
        // Ten wins on level 1 in a row: the invite card shows only after the 6th and the rate card
        // only after the 10th, which is left open for the review.
        for (int win = 1; win <= 10; win++)
        {
            Play.Run("click LevelSelectorExtreme#1 OnPlay", "wait 0.5", "enter Finish", "wait 1");
            Assert.Equal(win == 6, On("GOInviteFriendsWinLabel"));
            Assert.Equal(win == 10, On("GoRatesUsWinLabel"));
            if (win < 10) Play.Run("click WinPage OnContinueButton");
        }
        int coins = GameManager.Instance.TotalCoins;
        // GoToReview leaves for the store. Pause, more than 4 s of real time and resume stand for
        // the visit. After the wait the review pays 200 coins, sets Rated and Reviewed, and closes
        // both the card and the popup.
        Play.Run("click GoRatesUsWinLabel OnButton", "click ReviewPopup OpenPopup", "click ReviewPopup GoToReview", "pause");
        Thread.Sleep(4100);
        Play.Run("resume", "wait 10");
        Assert.True(GameManager.Instance.userData.Rated && GameManager.Instance.userData.Reviewed);
        Assert.False(On("GoRatesUsWinLabel") || Open("ReviewPopup"));
        Assert.Equal(coins + 200, GameManager.Instance.TotalCoins);
        Assert.Equal((coins + 200).ToString(), Txt("WinPage.uiCoins"));
    }
}
