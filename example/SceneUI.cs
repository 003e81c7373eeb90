using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

/// <summary>
/// The UI of the scene: UIManager with its pages (by page number) and popups, blank widgets.
/// </summary>
public static partial class SceneBuilder
{
    #region UI
    static void BuildUI(GameManager _game)
    {
        UIManager ui = new GameObject("Canvas").AddComponent<UIManager>();
        Transform canvas = ui.transform;
        GameObject[] pages = new GameObject[16];

        pages[0] = PlainPage("HomePage", canvas, "PlayButton", "LevelsButton", "ModesButton", "ShopButton", "SoundButton", "VipButton");
        pages[1] = InGame(canvas).gameObject;
        LevelSelectorPage levels = Levels(canvas);
        pages[2] = levels.gameObject;
        pages[3] = Modes(canvas).gameObject;
        pages[4] = Shop(canvas).gameObject;
        pages[5] = Page<CreditPage>("CreditPage", canvas).gameObject;
        WinAPrizePage prize = Page<WinAPrizePage>("WinAPrizePage", canvas);
        GiftPage gift = Gift(canvas);
        pages[6] = GameOver(canvas, gift, prize).gameObject;
        WinPage win = Win(canvas);
        pages[7] = win.gameObject;
        pages[9] = gift.gameObject;
        Set(prize, "characterImage", Add<Image>("CharacterImage", Content(prize)));
        Set(prize, "characterName", Add<Text>("CharacterName", Content(prize)));
        pages[10] = prize.gameObject;
        pages[11] = Page<CreditModePage>("CreditModePage", canvas).gameObject;
        pages[15] = PlainPage("StartPage", canvas, "TapToStart");
        ui.pages = new List<GameObject>(pages);

        // Popups
        InformationPopup information = Popup<InformationPopup>("InformationPopup", canvas);
        Texts(information, "title", "info", "okText");
        Set(information, "onBtn", Add<Button>("OkButton", Content(information)));
        FetchPopup fetch = Popup<FetchPopup>("FetchPopup", canvas);
        Texts(fetch, "title", "info");
        ConfirmationPopup confirmation = Popup<ConfirmationPopup>("ConfirmationPopup", canvas);
        Texts(confirmation, "title", "info", "okText", "cancelText");
        Set(confirmation, "okBtn", Add<Button>("OkButton", Content(confirmation)));
        Set(confirmation, "cancelBtn", Add<Button>("CancelButton", Content(confirmation)));
        InvitePopup invite = Popup<InvitePopup>("InvitePopup", canvas);
        NotificationPopup notification = Popup<NotificationPopup>("NotificationPopup", canvas);
        Texts(notification, "uiTimeLeft");
        Set(notification, "container", Content(notification).gameObject);
        Set(notification, "yesBtn", Add<Button>("YesButton", Content(notification)));
        Set(notification, "noBtn", Add<Button>("NoButton", Content(notification)));
        UnlockLevelPopup unlock = Popup<UnlockLevelPopup>("UnlockLevelPopup", canvas);
        Set(unlock, "okButton", Add<Button>("WatchVideoButton", Content(unlock)));
        NextStarPopup nextStar = Popup<NextStarPopup>("NextStarPopup", canvas);
        Texts(nextStar, "title", "info", "currentScoreText", "nextScoreText");
        foreach (string star in new[] { "oneStar", "secondStar", "thridStar", "thirdStarContainer" })
        {
            Set(nextStar, star, Obj(star, Content(nextStar), false));
        }
        ReviewPopup review = Popup<ReviewPopup>("ReviewPopup", canvas);
        Set(review, "winPage", win);
        Texts(review, "uiAmount");
        VipPopup vip = Popup<VipPopup>("VipPopup", canvas);
        vip.levelSelector = levels;
        Button vipButton = Add<Button>("GetButton", Content(vip));
        Set(vip, "iapBtn", vipButton);
        IAPButton vipIap = vipButton.gameObject.AddComponent<IAPButton>();
        vipIap.productId = "vip";
        vipIap.onPurchaseComplete.AddListener(vip.OnGetButton);
        vipIap.onPurchaseFailed.AddListener(vip.OnIapBtnFailed);
        Sound(canvas);

        Set(ui, "informationPopup", information);
        Set(ui, "fetchPopup", fetch);
        Set(ui, "continuePopup", Continue(canvas));
        Set(ui, "invitePopup", invite);
        Set(ui, "notificationPopup", notification);
        Set(ui, "unlockLevelPopup", unlock);
        Set(ui, "vipPopup", vip);
        Set(ui, "hint", Obj("DoubleTapHint", canvas, false));
        ui.buyCharInfoPopup = Popup<MenuPopup>("BuyCharInfoPopup", canvas);
    }

    /// <summary>
    /// A page without a class of its own: hidden until UIManager shows it; its buttons are blank.
    /// </summary>
    static GameObject PlainPage(string _name, Transform _canvas, params string[] _buttons)
    {
        GameObject page = Obj(_name, _canvas, false);
        foreach (string button in _buttons)
        {
            Add<Button>(button, page.transform);
        }
        return page;
    }

    /// <summary>
    /// A page object (active, so it gets messages) with its hidden container.
    /// </summary>
    static T Page<T>(string _name, Transform _canvas) where T : AbstractMenuPage
    {
        T page = Add<T>(_name, _canvas);
        Set(page, "container", Obj("Container", page.transform, false));
        return page;
    }

    /// <summary>
    /// The container of a page, or the background of a popup, where the widgets go.
    /// </summary>
    static Transform Content(Component _owner)
    {
        return _owner.transform.GetChild(0);
    }

    /// <summary>
    /// A popup with its hidden background and open/close animation.
    /// </summary>
    static T Popup<T>(string _name, Transform _canvas) where T : MenuPopup
    {
        T popup = Add<T>(_name, _canvas);
        GameObject background = Obj("Background", popup.transform, false);
        Set(popup, "background", background);
        Set(popup, "anim", popup.gameObject.AddComponent<Animation>());
        return popup;
    }

    /// <summary>
    /// Blank Texts for the named fields, in the owner's content.
    /// </summary>
    static void Texts(Component _owner, params string[] _fields)
    {
        foreach (string field in _fields)
        {
            Set(_owner, field, Add<Text>(field, Content(_owner)));
        }
    }

    /// <summary>
    /// A coins counter whose ScoreAnimation counts up on its own Text.
    /// </summary>
    static ScoreAnimation Counter(string _name, Transform _parent)
    {
        ScoreAnimation counter = Add<ScoreAnimation>(_name, _parent);
        Set(counter, "scoreText", counter.gameObject.AddComponent<Text>());
        Set(counter, "anim", counter.gameObject.AddComponent<Animation>());
        return counter;
    }

    static Sprite Art(string _path)
    {
        return Resources.Load<Sprite>(_path);
    }
    #endregion

    #region Pages
    static InGamePage InGame(Transform _canvas)
    {
        InGamePage page = Page<InGamePage>("InGamePage", _canvas);
        Transform c = Content(page);
        Texts(page, "currentTimeScore", "uiCoins");
        Text score = Add<Text>("uiScore", c);
        score.gameObject.AddComponent<Shadow>();
        Set(page, "uiScore", score);
        Set(page, "scoreAnimation", score.gameObject.AddComponent<Animation>());
        Set(page, "best", Add<Animation>("BestScore", c, false));
        Set(page, "tutorial", Obj("Tutorial", c, false));
        Set(page, "tutBtn", Obj("TutorialButton", c, false));
        Set(page, "pausePage", Obj("PausePage", c, false));
        Set(page, "starAnimator", Add<Animator>("Star", c));
        Set(page, "perfect", Add<Animation>("PerfectShot", c, false));
        Set(page, "audioSource", Source(c, "BestScoreSound", null));
        Set(page, "noMoreTaps", Obj("NoMoreTaps", c, false));
        Set(page, "wallToWallArrow", Obj("WallToWallArrow", c, false));
        Set(page, "reversePass", Add<Animation>("ReversePass", c, false));
        Set(page, "reversePassAnimName", "ReversePass");
        Set(page, "newBestScoreColor", new Color(1f, 0.85f, 0.2f, 1f));
        Set(page, "newBestScoreShadowColor", new Color(0.6f, 0.3f, 0f, 0.5f));
        Set(page, "bestScoreSounds", new[] { Clip("Sounds/Best1"), Clip("Sounds/Best2") });
        return page;
    }

    /// <summary>
    /// The extreme levels, one per player type in PlayerType order, each unlocking the next.
    /// </summary>
    static LevelSelectorPage Levels(Transform _canvas)
    {
        LevelSelectorPage page = Page<LevelSelectorPage>("LevelSelectorPage", _canvas);
        page.levels = new List<LevelSelectorBase>();
        for (int i = 0; i <= 10; i++)
        {
            PlayerType type = (PlayerType)i;
            LevelSelectorExtreme level = Add<LevelSelectorExtreme>("ExtremeLevel" + (i + 1), Content(page));
            level.gameObject.AddComponent<Animation>();
            GameObject locked = Obj("Locked", level.transform);
            Set(level, "uiLockedGO", locked);
            Set(level, "uiUnlockedGO", Obj("Unlocked", level.transform));
            Set(level, "uiLevelDoneGO", Obj("Done", level.transform, false));
            Set(level, "uiLockImage", Obj("LockImage", locked.transform));
            Set(level, "uiUnlockableImage", Obj("UnlockableImage", locked.transform, false));
            Set(level, "level", "Levels/Extreme" + (i + 1));
            Set(level, "world", type == PlayerType.Reverse ? World.Reverse : World.Normal);
            Set(level, "PlayerVisual", type == PlayerType.DoublePairs ? PlayerVisuals.DoublePair : PlayerVisuals.OneBall);
            Set(level, "playerType", type);
            if (i > 0) Set(page.levels[i - 1], "unlockLevel", level);
            page.levels.Add(level);
        }
        return page;
    }

    static GamemodsPage Modes(Transform _canvas)
    {
        GamemodsPage page = Page<GamemodsPage>("GamemodsPage", _canvas);
        Set(page, "percentageSprite", Add<Image>("Percentage", Content(page)));
        Texts(page, "percentageText");
        page.modDataVect = new[] {
            Mode(PlayerType.TimePlayer, World.Normal, "Time"),
            Mode(PlayerType.LimitPlayer, World.Normal, "Limit"),
            Mode(PlayerType.Reverse, World.Reverse, "Reverse"),
            Mode(PlayerType.WallToWall, World.Normal, "WallToWall"),
            Mode(PlayerType.ThreePointLimit, World.Normal, "ThreePoint") };
        return page;
    }

    static ModData Mode(PlayerType _type, World _world, string _name)
    {
        return new ModData { playerType = _type, world = _world, levels = new[] {
            "Levels/" + _name + "1", "Levels/" + _name + "2", "Levels/" + _name + "3", "Levels/" + _name + "4" } };
    }

    static CharacterSelectPage Shop(Transform _canvas)
    {
        CharacterSelectPage page = Page<CharacterSelectPage>("CharacterSelectPage", _canvas);
        Transform c = Content(page);
        RectTransform container = new GameObject("Characters", typeof(RectTransform)).GetComponent<RectTransform>();
        container.SetParent(c, false);
        container.sizeDelta = new Vector2(1400f, 300f);
        container.gameObject.AddComponent<HorizontalLayoutGroup>().spacing = 20f;
        page.characterContainer = container;
        Set(page, "lockImage", Art("UI/Lock"));
        Set(page, "lockOFFImage", Art("UI/LockOff"));
        Set(page, "allImage", Art("UI/All"));
        Set(page, "allOFFImage", Art("UI/AllOff"));
        Set(page, "lockImageGO", Add<Image>("LockFilter", c));
        Set(page, "allImageGO", Add<Image>("AllFilter", c));
        Texts(page, "starsAmount", "characterName", "characterIndexText");
        Set(page, "animGo", Obj("SelectedBall", c));
        Set(page, "animBall", Add<Image>("SelectedBallImage", c));

        UICharacter character = new GameObject("UICharacter").AddComponent<UICharacter>();
        Set(character, "ballImage", Add<Image>("Ball", character.transform));
        Set(character, "backgroundImage", Add<Image>("Background", character.transform));
        Engine.MarkAsPrefab(character.gameObject);
        Set(page, "charPref", character);

        // The buy button: its click buys through IAPButton; the page unlocks a paid character.
        Button buy = Add<Button>("BuyButton", c);
        IAPButton iap = buy.gameObject.AddComponent<IAPButton>();
        iap.onPurchaseComplete.AddListener(page.OnTransactionSuccess);
        iap.onPurchaseFailed.AddListener(page.OnIapBtnFailed);
        Set(page, "iapBtn", iap);
        Set(page, "iapRealBtn", buy);
        Set(page, "playBtn", Add<Button>("PlayButton", c));
        Set(page, "vipBtn", Obj("VipButton", c, false));
        Set(page, "ballsAnimator", Add<Animator>("Balls", c));
        Set(page, "restoreButton", Obj("RestoreButton", c));
        Set(page, "removeAdsLabel", Obj("RemoveAdsLabel", c, false));
        return page;
    }

    static GiftPage Gift(Transform _canvas)
    {
        GiftPage page = Page<GiftPage>("GiftPage", _canvas);
        Transform c = Content(page);
        GameObject second = Obj("SecondPage", c, false);
        Set(page, "firstPage", Obj("FirstPage", c));
        Set(page, "secondPage", second);
        ScoreAnimation coins = Counter("headerCoins", c);
        Set(page, "headerCoins", coins.GetComponent<Text>());
        page.scoreAnim = coins;
        Set(page, "backButton", Obj("BackButton", c));
        GOEarnedLabel earned = Label<GOEarnedLabel>("EarnedLabel", second.transform, 0, true);
        Set(earned, "uiScore", Add<Text>("Coins", earned.transform));
        GOUntilNextLabel untilNext = UntilNext(second.transform);
        GODoubleGiftLabel doubleGift = Label<GODoubleGiftLabel>("DoubleGiftLabel", second.transform, 0);
        Set(doubleGift, "btnRef", Add<Button>("WatchVideoButton", doubleGift.transform));
        Set(doubleGift, "giftPage", page);
        Set(doubleGift, "untilNext", untilNext);
        Set(doubleGift, "earnedLabel", earned);
        Set(page, "earnedLabel", earned);
        Set(page, "doubleGift", doubleGift);
        Set(page, "untilNext", untilNext);
        Set(page, "untilNextTime", Add<Text>("untilNextTime", second.transform));
        Set(page, "anim", Add<Animation>("Gift", c));
        Set(page, "openedAnimation", Add<Animation>("OpenedGift", second.transform));
        Set(page, "giftParticle", new[] { Add<ParticleSystem>("Confetti", c), Add<ParticleSystem>("Sparks", c) });
        Set(page, "spinButton", Obj("OpenGiftButton", c));
        page.timesForFreeGift = new List<int> { 10, 30, 60, 120, 240 };
        return page;
    }

    static GameOverPage GameOver(Transform _canvas, GiftPage _gift, WinAPrizePage _prize)
    {
        GameOverPage page = Page<GameOverPage>("GameOverPage", _canvas);
        Transform c = Content(page);
        ScoreAnimation coins = Counter("uiCoins", c);
        Set(page, "uiCoins", coins.GetComponent<Text>());
        Set(page, "scoreAnim", coins);
        Texts(page, "currentScore", "bestScore");
        Set(page, "labeledScoreAnimation", Add<Animation>("NewBestScore", c, false));
        GOEarnedLabel earned = Label<GOEarnedLabel>("EarnedLabel", c, 0);
        Set(earned, "uiScore", Add<Text>("Coins", earned.transform));
        Set(page, "earnedLabel", earned);
        Set(page, "untilNext", UntilNext(c));
        Set(page, "starAnimator", Add<Animator>("Star", c));
        Set(page, "nativeShare", page.gameObject.AddComponent<NativeShare>());
        Set(page, "shareButton", Add<Button>("ShareButton", c));
        Set(page, "chTutorial", Obj("ChTutorial", c, false));

        // The loss cards, by priority
        GOWinAPrizeLabel winAPrize = Label<GOWinAPrizeLabel>("WinAPrizeLabel", c, 1);
        winAPrize.winAPrizePage = _prize;
        GOFreeGiftLabel freeGift = Label<GOFreeGiftLabel>("FreeGiftLabel", c, 2);
        freeGift.gameOverPage = page;
        freeGift.giftPage = _gift;
        GOFreeStarsLabel freeStars = Label<GOFreeStarsLabel>("FreeStarsLabel", c, 3);
        Set(freeStars, "btnRef", Add<Button>("WatchVideoButton", freeStars.transform));
        freeStars.gameOverPage = page;
        GOBuyCharacterLabel buy = Label<GOBuyCharacterLabel>("BuyCharacterLabel", c, 4);
        Set(buy, "characterImage", Add<Image>("Character", buy.transform));
        Button buyButton = Add<Button>("BuyButton", buy.transform);
        IAPButton iap = buyButton.gameObject.AddComponent<IAPButton>();
        iap.onPurchaseComplete.AddListener((Product _product) => buy.OnButton());
        iap.onPurchaseFailed.AddListener(buy.OnIapBtnFailed);
        Set(buy, "iapBtn", iap);
        Set(buy, "iapRealBtn", buyButton);
        Set(buy, "playBtn", Add<Button>("PlayButton", buy.transform, false));
        buy.charactersIds = new List<int> { 1, 3, 4, 5 };
        GOGiftTimerLabel giftTimer = Label<GOGiftTimerLabel>("GiftTimerLabel", c, 5);
        Set(giftTimer, "counterText", Add<Text>("Counter", giftTimer.transform));
        Set(giftTimer, "freeGift", freeGift);
        Set(giftTimer, "GameOverPage", page);
        GOSkipLevelLabel skip = Label<GOSkipLevelLabel>("SkipLevelLabel", c, 0);
        Set(skip, "btnRef", Add<Button>("WatchVideoButton", skip.transform));
        GameOverLabel tryModes = Label<GOTryModesLabel>("TryModesLabel", c, 6);
        GameOverLabel tryLevels = Label<GOTryLevelsLabel>("TryLevelsLabel", c, 7);
        GameOverLabel rate = Label<GORateUsLabel>("RateUsLabel", c, 8);
        GameOverLabel inviteFriends = Label<GOInviteFrindsLabel>("InviteFriendsLabel", c, 9);
        GameOverLabel newGame = Label<GOTryOurNewGame>("TryOurNewGameLabel", c, 10);

        page.labels = new List<GameOverLabel> { winAPrize, freeGift, freeStars, buy, giftTimer, tryModes, tryLevels, rate, inviteFriends, newGame };
        page.levelLabels = new List<GameOverLabel> { skip, winAPrize, freeGift, freeStars, buy, giftTimer, rate, inviteFriends, newGame };
        return page;
    }

    static WinPage Win(Transform _canvas)
    {
        WinPage page = Page<WinPage>("WinPage", _canvas);
        Transform c = Content(page);
        ScoreAnimation coins = Counter("uiCoins", c);
        Set(page, "uiCoins", coins.GetComponent<Text>());
        page.scoreAnim = coins;
        page.labels = new List<GameOverLabel> {
            Label<GOTryModesWinLabel>("TryModesWinLabel", c, 1),
            Label<GOTryLevelsWinLabel>("TryLevelsWinLabel", c, 2),
            Label<GoRatesUsWinLabel>("RateUsWinLabel", c, 3),
            Label<GOInviteFriendsWinLabel>("InviteFriendsWinLabel", c, 4),
            Label<GoTryNewGameWinLabel>("TryOurNewGameWinLabel", c, 5) };
        return page;
    }

    /// <summary>
    /// A hidden card with its entry animation.
    /// </summary>
    static T Label<T>(string _name, Transform _parent, int _priority, bool _active = false) where T : GameOverLabel
    {
        T label = Add<T>(_name, _parent, _active);
        label.PriorityLevel = _priority;
        Set(label, "anim", label.gameObject.AddComponent<Animation>());
        return label;
    }

    static GOUntilNextLabel UntilNext(Transform _parent)
    {
        GOUntilNextLabel label = Label<GOUntilNextLabel>("UntilNextLabel", _parent, 0);
        Set(label, "uiScore", Add<Text>("Coins", label.transform));
        return label;
    }
    #endregion

    #region Popups
    static ContinueCheckPopup Continue(Transform _canvas)
    {
        ContinueCheckPopup popup = Popup<ContinueCheckPopup>("ContinueCheckPopup", _canvas);
        Transform background = Content(popup);
        Transform content = Obj("Popup", background).transform;
        Set(popup, "backgroundContainer", background.gameObject);
        Set(popup, "popupContainer", content.gameObject);
        Set(popup, "uiTapText", Obj("TapToContinue", background, false));
        Set(popup, "uiTimer", Add<Text>("uiTimer", content));
        Set(popup, "progressBar", Add<Image>("ProgressBar", content));
        Set(popup, "okButton", Add<Button>("WatchVideoButton", content));
        return popup;
    }

    /// <summary>
    /// The sound popup: music and sound switches and one toggle per music track.
    /// </summary>
    static SoundPopup Sound(Transform _canvas)
    {
        SoundPopup popup = Popup<SoundPopup>("SoundPopup", _canvas);
        Transform c = Content(popup);
        Set(popup, "selectedColor", Color.white);
        Set(popup, "deselectedColor", new Color(1f, 1f, 1f, 0.4f));
        Set(popup, "musicOn", Obj("MusicOn", c));
        Set(popup, "musicOff", Obj("MusicOff", c, false));
        Set(popup, "soundOn", Obj("SoundOn", c));
        Set(popup, "soundOff", Obj("SoundOff", c, false));
        List<SpinToggle> toggles = new List<SpinToggle>();
        ToggleGroup group = c.gameObject.AddComponent<ToggleGroup>();
        for (int i = 1; i <= 3; i++)
        {
            SpinToggle toggle = Add<SpinToggle>("Track" + i, c);
            Toggle widget = toggle.gameObject.AddComponent<Toggle>();
            widget.group = group;
            int track = i - 1;
            widget.onValueChanged.AddListener((bool _on) => toggle.OnStateChange(track));
            Set(toggle, "label", Add<Text>("Label", toggle.transform));
            toggles.Add(toggle);
        }
        Set(popup, "toggleList", toggles);
        Set(popup, "inputField", Add<InputField>("DebugSound", c));
        return popup;
    }
    #endregion
}
