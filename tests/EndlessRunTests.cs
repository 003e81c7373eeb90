/*
 * Drives the main endless mode through the Play helper, whose Run takes scripted steps. A step may
 * tap, enter or hit a named collider, click a method on a type, or wait some game seconds. The
 * tests then check scores, sounds, pages, saved values and logged SDK lines. Each test begins with
 * Play.Start, which returns a data location; passing that back to Play.Start restarts the game on
 * what was saved. The helpers read widgets by name under a UIManager page: page 1 holds the in-run
 * score and page 6 is the game over page.
 */
using System.Linq;
using Thinksquirrel.CShake;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;

/// <summary>
/// The main endless run from start to game over: scoring, jumps, death, continue, game over page.
/// </summary>
public class EndlessRunTests
{
    /// <summary>
    /// The search starts from the given page's transform, so a widget of the same name on another
    /// page is not the one returned.
    /// </summary>
    static Transform Widget(int _page, string _name)
    {
        return Play.Named(UIManager.Instance.pages[_page].transform, _name).transform;
    }

    static string Text(int _page, string _name)
    {
        return Widget(_page, _name).GetComponent<Text>().text;
    }

    /// <summary>
    /// Inactive children count too (the true argument), and the first source with the name wins;
    /// First throws when none matches, which fails the test.
    /// </summary>
    static AudioSource Sound(string _name)
    {
        return GameManager.Instance.audioManager.GetComponentsInChildren<AudioSource>(true).First(s => s.name == _name);
    }

    static BasePlayer Ball { get { return Play.Ball; } }

    [Fact]
    public void DunksAndStarsScoreWithThePerfectEffectAndTheStarSound()
    {
        Play.Start();
        Play.StartEndless();
        // A clean dunk on the first hoop scores 2 and shows the perfect effect.
        Play.Run("enter Hoop");
        Assert.Equal("2", Text(1, "uiScore"));
        Assert.True(Widget(1, "PerfectShot").gameObject.activeInHierarchy);

        // A dunk after touching the rim adds only 1, and the star adds 1, so 2 + 1 + 1 gives 4;
        // coins follow the score here.
        Play.Run("hit Rim", "enter Hoop", "enter Star", "wait 0.1");
        Assert.Equal("4", Text(1, "uiScore"));
        Assert.Equal("4", Text(1, "uiCoins"));
        // By the end of the 0.1 s wait, no StarScript is left in the scene, inactive objects
        // included.
        Assert.Empty(Engine.FindAll(typeof(StarScript), true));
        Assert.True(Sound("Star").isPlaying && Sound("Star").volume == 1f);

        // With sound muted the next star still scores (4 to 5), and the star source's volume reads
        // 0 instead of 1.
        Play.Run("click SoundPopup MuteSound", "enter Star");
        Assert.Equal("5", Text(1, "uiScore"));
        Assert.Equal(0f, Sound("Star").volume);

        // Destroyed listeners leave the event hub
        Object.Destroy(GameManager.Instance.audioManager.gameObject);
        Object.Destroy(Camera.main.gameObject);
        // The wait lets both destructions take effect before onPlayerDeath's invocation list is
        // searched for handlers on either object.
        Play.Run("wait 0.1");
        Assert.DoesNotContain(EventManager.Instance.onPlayerDeath.GetInvocationList(), d => d.Target is AudioManager || d.Target is PerlinShake);
    }

    [Fact]
    public void TapsJumpSidewaysInTurnAndTheCameraFollowsTheBall()
    {
        Play.Start();
        // ChangePage 0 shows the home page, where the ball idles; the tap and the half-second wait
        // must leave it at y = -2 to two decimals.
        Play.Run("click UIManager ChangePage 0", "tap", "wait 0.5");
        // The idle preview on the home page ignores taps
        Assert.True(Ball.gameObject.activeInHierarchy);
        Assert.Equal(-2f, Ball.transform.position.y, 2);

        Play.Run("click GameManager PlayMainEndless", "click UIManager ChangePage 1");
        // Each tap must reverse the horizontal direction. The product of the new and previous x
        // velocities is negative only when they point opposite ways, and the y velocity must point
        // up.
        float side = Ball.rb.velocity.x;
        for (int i = 0; i < 8; i++)
        {
            Play.Run("wait 0.2", "tap");
            Assert.True(Ball.rb.velocity.x * side < 0f && Ball.rb.velocity.y > 0f);
            side = Ball.rb.velocity.x;
        }
        Play.Run("wait 0.3");
        // After eight rising jumps the camera has followed the ball above y = 2. A further second
        // without taps must bring the ball below the height it had then.
        Assert.True(Camera.main.transform.position.y > 2f);
        float top = Ball.transform.position.y;
        Play.Run("wait 1");
        Assert.True(Ball.transform.position.y < top);

        // A second shake before the first ends still leaves the camera where it rested
        Play.Run("hit obstacle", "wait 2");
        // The death and the 2 s wait give the camera a settled position, which two overlapping
        // PlayShake calls must return it to.
        Vector3 rest = Camera.main.transform.position;
        Play.Run("click PerlinShake PlayShake", "wait 0.1", "click PerlinShake PlayShake", "wait 1");
        Assert.Equal(rest, Camera.main.transform.position);
    }

    [Fact]
    public void DeathShowsTheRunOnTheGameOverPageAndSavesTheBest()
    {
        string data = Play.Start();
        Play.StartEndless();
        Play.Run("enter Star", "hit obstacle");
        Assert.True(Sound("Die").isPlaying);
        // Death plays the Die sound, shakes the camera exactly once, and replaces the ball's
        // Sprite child with a DieFx child.
        Assert.Equal(1, Camera.main.GetComponent<CameraShake>().shakeCount);
        Assert.DoesNotContain(Ball.GetComponentsInChildren<Transform>(), t => t.name == "Sprite");
        Assert.Contains(Ball.GetComponentsInChildren<Transform>(), t => t.name == "DieFx");

        // The switch to the game over page falls between 0.9 s and 1.1 s after death: page 1 at
        // 0.9 s, page 6 after 0.2 s more.
        Play.Run("wait 0.9");
        Assert.Equal(1, UIManager.Instance.currentPageIndex);
        Play.Run("wait 0.2");
        Assert.Equal(6, UIManager.Instance.currentPageIndex);
        Assert.Equal("1", Text(6, "currentScore"));
        Assert.Equal("1", Text(6, "uiCoins"));
        // The single star scored 1, so the score and the coins both read 1, and the score goes to
        // the Default Normal leaderboard as the logged social line.
        Assert.Contains("[social] score 1 reported to leaderboard best_score_Default_Normal", SdkLog.lines);

        // After the restart the saved best of 1 is loaded. The next run's 0 does not replace it,
        // and the page shows it as BEST 1.
        Play.Start(data);
        Assert.Equal(1, GameManager.Instance.BestScore);
        Play.StartEndless();
        Play.Run("hit obstacle", "wait 1.1");
        Assert.Equal(6, UIManager.Instance.currentPageIndex);
        Assert.Equal("0", Text(6, "currentScore"));
        Assert.Equal("BEST 1", Text(6, "bestScore"));
    }

    [Fact]
    public void ContinueAfterAVideoRespawnsTheBallOnceARun()
    {
        Play.Start();
        Play.StartEndless();
        // Six clean dunks make 12 points before the death. This time the continue popup appears,
        // and its timer reads 4 after the 1.1 s wait.
        Play.Run("enter Hoop", "enter Hoop", "enter Hoop", "enter Hoop", "enter Hoop", "enter Hoop", "hit obstacle", "wait 1.1");
        Assert.True(UIManager.Instance.IsContinuePopupAvtive);
        Assert.Equal("4", ((Text)Program.Find("ContinueCheckPopup.uiTimer")).text);

        // Offline, the internet check opens the information popup instead of an ad. After OK and
        // going online, ShowAd revives the ball.
        Play.Run("offline", "click ContinueCheckPopup CheckInternetAndShowAd", "wait 0.1");
        Assert.Equal("No Internet Connection", ((Text)Program.Find("InformationPopup.title")).text);
        Play.Run("click InformationPopup OnOkBtn", "online", "click ContinueCheckPopup ShowAd", "wait 0.5");
        Assert.False(PlayerManager.isPlayerDead);
        // The ball respawns 4 units below the death layer's top edge: its y plus half its
        // LayerSize, minus 4.
        float y = GameManager.Instance.deathLayer.transform.position.y + GameManager.Instance.deathLayer.LayerSize / 2 - 4f;
        Assert.Equal(y, Ball.transform.position.y, 2);
        // The respawned ball ignores an ordinary tap and stays put; only the popup's OnTap sends
        // it up.
        Play.Run("tap", "wait 0.5");
        Assert.Equal(y, Ball.transform.position.y, 2);
        Play.Run("click ContinueCheckPopup OnTap", "wait 0.3");
        Assert.True(Ball.transform.position.y > y);

        // A second death goes straight to page 6, so the continue is offered once per run. The
        // score of 12 carries over from before the continue.
        Play.Run("hit obstacle", "wait 1.1");
        Assert.Equal(6, UIManager.Instance.currentPageIndex);
        Assert.Equal("12", Text(6, "currentScore"));
        // The run's coins are added to the balance once
        Assert.Equal(12, GameManager.Instance.TotalCoins);
    }

    [Fact]
    public void GameOverButtonsRetryShareShopAndHome()
    {
        Play.Start();
        // SceneBuilder.Set writes blurStartTime on the camera's CameraFollow2D by field name
        // before the run starts.
        SceneBuilder.Set(Camera.main.GetComponent<CameraFollow2D>(), "blurStartTime", 2f);
        Play.StartEndless();
        Play.Run("enter Star", "hit obstacle", "wait 1.1", "wait 1");
        BlurOptimized blur = Camera.main.GetComponent<BlurOptimized>();
        // One second into the game over page the blur is part way, between 1 and 2. A second later
        // it is enabled at 3, and the banner ad is the last SDK line.
        Assert.InRange(blur.blurSize, 1f, 2f);
        Play.Run("wait 1");
        Assert.True(blur.enabled && blur.blurSize == 3f);
        Assert.Equal("[ads] banner banner-unit shown", SdkLog.lines.Last());

        // Sharing puts the score of 1 into the text and disables the share button until about 3 s
        // later.
        Play.Run("click GameOverPage OnShareScoreButton");
        Assert.Contains("[share] screenshot with text: Can you beat this high score? #1 #DunkALot", SdkLog.lines);
        Button share = (Button)Program.Find("GameOverPage.shareButton");
        Assert.False(share.interactable);
        Play.Run("wait 3.1");
        Assert.True(share.interactable);

        // The log is cleared so that the hidden-banner line can only come from leaving for the
        // store.
        SdkLog.lines.Clear();
        Play.Run("click GameOverPage OnStoreButton", "wait 1.1");
        Assert.Equal(4, UIManager.Instance.currentPageIndex);
        Assert.Contains("[ads] banner banner-unit hidden", SdkLog.lines);
        Assert.False(blur.enabled);
        // OnCharacterPage also leads to page 4, the shop; returning to page 6 turns the blur back
        // on within 2.1 s.
        Play.Run("click UIManager ChangePage 6", "click GameOverPage OnCharacterPage");
        Assert.Equal(4, UIManager.Instance.currentPageIndex);
        Play.Run("click UIManager ChangePage 6", "wait 2.1");
        Assert.True(blur.enabled);

        // Retry starts a fresh run on page 1 with a living ball and the score at 0. Home from the
        // next game over goes to page 0.
        Play.Run("click UIManager ChangePage 6", "click GameOverPage OnRefreshButton", "tap", "wait 0.3");
        Assert.Equal(1, UIManager.Instance.currentPageIndex);
        Assert.False(PlayerManager.isPlayerDead);
        Assert.Equal("0", Text(1, "uiScore"));
        Play.Run("hit obstacle", "wait 1.1", "click GameOverPage OnHomeButton");
        Assert.Equal(0, UIManager.Instance.currentPageIndex);
    }
}
