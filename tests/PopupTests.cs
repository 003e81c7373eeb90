/*
 * Checks the popups and secondary pages through the host and its saved data: mode completion,
 * sound settings, credit and invite links, the VIP purchase and a paid skin. Links the game opens
 * show up as "[OpenURL] ..." lines in what Play.Printed returns for the commands it runs.
 * Purchases are completed with IAPButton's TestCompletePurchase.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The modes page, the sound popup, credits, invite, VIP and a paid skin, played through the host.
/// </summary>
public class PopupTests
{
    static T Widget<T>(string _spec)
    {
        // An object of another type than T makes the cast throw, which fails the test.
        return (T)Program.Find(_spec);
    }

    [Fact]
    public void ModesPageShowsCompletionOverAllModesAndHidesTheModesCard()
    {
        string data = Play.Start();
        // Counting "0,1" as two finished levels and "2" as one gives 3 of 20, which is 15% and a
        // fill of 0.15.
        PlayerPrefs.SetString("ModInfo_TimePlayer_Normal", "0,1");
        PlayerPrefs.SetString("ModInfo_Reverse_Reverse", "2");
        Play.Start(data);
        Play.Run("click UIManager ChangePage 0", "click UIManager ChangePage 3");
        // 3 of 5 modes x 4 levels
        Assert.Equal("15%", Widget<Text>("GamemodsPage.percentageText").text);
        Assert.Equal(0.15f, Widget<Image>("GamemodsPage.percentageSprite").fillAmount, 3);
        // The visit is saved: after the restart PlayedModes is set and the modes label is turned
        // off.
        Play.Run("click GamemodsPage GoHome");
        Assert.Equal(0, UIManager.Instance.currentPageIndex);

        Play.Start(data);
        Assert.True(GameManager.Instance.userData.PlayedModes);
        Assert.False(GameManager.Instance.userData.DisplayModeLabel);
    }

    [Fact]
    public void SoundPopupMutesPicksATrackAndKeepsTheChoice()
    {
        string data = Play.Start();
        // Toggle#2 picks Music/Track2, which is saved as MusicTrack 1, so the saved value counts
        // tracks from 0.
        Play.Run("click UIManager ChangePage 0", "click SoundPopup OpenPopup", "click SoundPopup MuteMusic",
            "click SoundPopup MuteSound", "click Toggle#2 set_isOn true");
        AudioSource music = Engine.FindAll(typeof(AudioSource), true).Cast<AudioSource>().First(s => s.name == "BackMusic");
        Assert.True(music.mute);
        Assert.Equal("Music/Track2", music.clip.name);
        // Only the chosen track's label is white.
        Assert.Equal(Color.white, Widget<Text>("SpinToggle#2.label").color);
        Assert.NotEqual(Color.white, Widget<Text>("SpinToggle#1.label").color);
        // A debug entry of 0 swaps in the Debug/Music clip.
        Play.Run("click InputField set_text 0", "click SoundPopup OnDebugSoundChanged 0");
        Assert.Equal("Debug/Music", music.clip.name);

        Play.Start(data);
        Assert.Equal(1, GameManager.Instance.userData.MusicTrack);
        Play.Run("click SoundPopup OpenPopup");
        // Both mutes survive the restart. Unmuting then plays music and sound again and saves
        // MusicOn and SoundOn.
        Assert.True(Widget<GameObject>("SoundPopup.musicOff").activeSelf);
        Assert.True(Widget<GameObject>("SoundPopup.soundOff").activeSelf);
        Play.Run("click SoundPopup UnmuteMusic", "click SoundPopup UnmuteSound");
        Assert.True(GameManager.Instance.audioManager.IsMusicPlaying && GameManager.Instance.audioManager.IsSoundPlaying);
        Assert.True(GameManager.Instance.userData.MusicOn && GameManager.Instance.userData.SoundOn);
    }

    [Fact]
    public void CreditPagesOpenTheirLinksAndGoBack()
    {
        Play.Start();
        foreach (string page in new[] { "5 CreditPage", "11 CreditModePage" })
        {
            // Each entry is a page index and the type on that page, split at the space.
            string[] p = page.Split(' ');
            Play.Run("click UIManager ChangePage 0", "click UIManager ChangePage " + p[0]);
            // Only the start of each link is checked.
            string printed = Play.Printed("click " + p[1] + " OnFacebookBtn", "click " + p[1] + " OnInstagramBtn", "click " + p[1] + " OnCheckOutButton");
            Assert.Contains("[OpenURL] fb://page/", printed);
            Assert.Contains("[OpenURL] instagram://user?username=", printed);
            Assert.Contains("[OpenURL] https://play.google.com/store/apps/developer?id=", printed);
            Play.Run("click " + p[1] + " HomeButton");
            Assert.Equal(0, UIManager.Instance.currentPageIndex);
        }
    }

    [Fact]
    public void InvitePopupSendsTheInviteEverywhere()
    {
        Play.Start();
        Play.Run("click UIManager ChangePage 0", "click UIManager OpenInvitePopup");
        string printed = Play.Printed("click InvitePopup OnFacebookButton", "click InvitePopup OnEmailButton", "click InvitePopup OnSMSBUtton",
            "click InvitePopup OnWhatsAppButton", "click InvitePopup OnViberButton", "click InvitePopup OnTelegramButton");
        string invite = Widget<InvitePopup>("InvitePopup").inviteLink;
        Assert.Contains("[facebook] app invite https://fb.me/", printed);
        // Each share address must be followed by the popup's inviteLink and a newline. Carriage
        // returns are removed first, so the check holds with either line ending.
        foreach (string address in new[] { "mailto:?subject=SpinToFit2&body=", "sms:?&body=", "whatsapp://send?text=", "viber://forward?text=", "tg://msg?text=" })
        {
            Assert.Contains("[OpenURL] " + address + invite + "\n", printed.Replace("\r", ""));
        }
    }

    [Fact]
    public void VipPurchaseUnpaidGivesTheButtonBackAndPaidUnlocksEverything()
    {
        string data = Play.Start();
        Play.Run("click UIManager ChangePage 0", "click UIManager ChangePage 4", "click CharacterSelectPage OnVIPButton", "click VipPopup OnIapBtnPressed");
        Button get = Widget<Button>("VipPopup.iapBtn");
        Assert.False(get.interactable);
        // The unpaid purchase is logged, and the button is given back within 2.5 s.
        Assert.Contains("[billing] vip not paid", Play.Printed("click IAPButton#3 PurchaseProduct", "wait 2.5"));
        Assert.True(get.interactable);

        // A completed VIP purchase unlocks every extreme level at once. After the restart, ads are
        // removed, coins are tripled and the VIP character is owned.
        get.GetComponent<IAPButton>().TestCompletePurchase();
        Assert.All(Engine.FindAll(typeof(LevelSelectorExtreme), true), l => Assert.False(((LevelSelectorExtreme)l).locked));
        Play.Start(data);
        GameManager game = GameManager.Instance;
        Assert.True(game.AdsRemoved);
        Assert.Equal(3, game.CoinMultiplier);
        Assert.Contains(game.playerManager.GetVipCharacter(), game.userData.characters);
        Assert.All(Engine.FindAll(typeof(LevelSelectorExtreme), true), l => Assert.False(((LevelSelectorExtreme)l).locked));
    }

    [Fact]
    public void PaidSkinIsUnlockedAndTheShopOffersPlay()
    {
        string data = Play.Start();
        Play.Run("click UIManager ChangePage 0", "click UIManager ChangePage 4", "click CharacterSelectPage OnSwitchChar 1", "wait 1");
        // One step from the first skin reaches Fireball, sold as character_ch1, with no play
        // button.
        Assert.Equal("Fireball", Widget<Text>("CharacterSelectPage.characterName").text);
        Assert.False(Widget<Button>("CharacterSelectPage.playBtn").gameObject.activeSelf);
        IAPButton buy = Widget<IAPButton>("CharacterSelectPage.iapBtn");
        Assert.Equal("character_ch1", buy.productId);

        // Completing the purchase shows play and hides buy within 0.5 s, and the skin id for
        // character_ch1 is saved.
        buy.TestCompletePurchase();
        Play.Run("wait 0.5");
        Assert.True(Widget<Button>("CharacterSelectPage.playBtn").gameObject.activeSelf);
        Assert.False(buy.gameObject.activeSelf);
        Play.Start(data);
        Assert.Contains(GameManager.Instance.playerManager.GetSkinIdByStoreId("character_ch1"), GameManager.Instance.userData.characters);
    }
}
