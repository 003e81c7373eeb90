/*
 * Plays each player type from the levels page and checks its motion through the ball's body
 * velocity and rotation and through its transform. Waits are in game seconds and fall between
 * taps, holds and releases. PlayLevel either starts a new player from the home page or, with
 * _start false, stays in the current game, so one test can switch types one after another. Counter
 * reads the in-game page's number for the types that count time or tries.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each player type played from the levels page: extreme level N plays PlayerType N - 1.
/// </summary>
public class PlayerTypeTests
{
    static BasePlayer Ball { get { return Play.Ball; } }

    static Vector2 Speed { get { return Ball.rb.velocity; } }

    /// <summary>
    /// A new player's start and home page first (_start), then the levels page and Play on extreme level _n.
    /// </summary>
    static void PlayLevel(int _n, bool _start = true)
    {
        if (_start)
        {
            Play.Start();
            Play.Run("click UIManager ChangePage 0");
        }
        // Page 2 is the level list; _n is joined into the spec to pick which selector's OnPlay
        // runs.
        Play.Run("click UIManager ChangePage 2", "click LevelSelectorExtreme#" + _n + " OnPlay");
    }

    /// <summary>
    /// The in-game page's seconds or tries.
    /// </summary>
    static string Counter()
    {
        return ((Text)Program.Find("InGamePage.currentTimeScore")).text;
    }

    [Fact]
    public void DefaultAlternatesSidesCapsItsSpeedAndANewBallWaitsForItsFirstTap()
    {
        PlayLevel(1);
        // The first tap jumps left and the second right, both upward.
        Play.Run("tap");
        Assert.True(Speed.x < 0f && Speed.y > 0f);
        Play.Run("tap");
        Assert.True(Speed.x > 0f && Speed.y > 0f);
        // After 4 s without taps the fall is capped: the ball drops 19.5 to 20.5 units over the
        // next second, so its speed holds near 20 per second.
        Play.Run("wait 4");
        float y = Ball.transform.position.y;
        Play.Run("wait 1");
        Assert.InRange(y - Ball.transform.position.y, 19.5f, 20.5f);

        // Back home and Play: the new player's ball is held until the first tap
        Play.Run("click UIManager ChangePage 0", "click GameManager PlayMainEndless", "click UIManager ChangePage 1", "wait 0.5");
        // The new ball sits exactly at (0, -2, 0) after half a second and rises only after a tap.
        Assert.Equal(new Vector3(0f, -2f, 0f), Ball.transform.position);
        Play.Run("tap", "wait 0.2");
        Assert.True(Ball.transform.position.y > -2f);
    }

    [Fact]
    public void BoomerangJumpsStraightUpAndEachTapTogglesTheSpin()
    {
        PlayLevel(2);
        // Boomerang spins on its own at first. A tap stops the spin and jumps straight up with x
        // held at 0, and the next tap starts the spin again.
        float angle = Ball.rb.rotation;
        Play.Run("wait 0.2");
        Assert.NotEqual(angle, Ball.rb.rotation);
        Play.Run("tap");
        angle = Ball.rb.rotation;
        float y = Ball.transform.position.y;
        Play.Run("wait 0.2");
        Assert.Equal(angle, Ball.rb.rotation);
        Assert.True(Ball.transform.position.y > y);
        Assert.Equal(0f, Ball.transform.position.x);
        Play.Run("tap", "wait 0.2");
        Assert.NotEqual(angle, Ball.rb.rotation);
    }

    [Fact]
    public void TimePlayerCountsDownGainsTimeOnDunksAndDiesAtZero()
    {
        PlayLevel(3);
        // One second in, the counter shows 4. A dunk after touching the rim takes it to 6, and a
        // clean dunk takes 6 to 10. From there the ball lives through 9.5 s and is dead by 10 s.
        Play.Run("wait 1");
        Assert.Equal("4", Counter());
        Play.Run("hit Rim", "enter Hoop", "wait 0.1");
        Assert.Equal("6", Counter());
        Play.Run("enter Hoop", "wait 0.1");
        Assert.Equal("10", Counter());
        Play.Run("wait 9.5");
        Assert.False(PlayerManager.isPlayerDead);
        Play.Run("wait 0.5");
        Assert.True(PlayerManager.isPlayerDead);
    }

    [Fact]
    public void LimitPlayerSpendsTriesStopsAtZeroAndADunkRefills()
    {
        PlayLevel(4);
        // The start tap is free, the play button's costs one of 5
        Assert.Equal("4", Counter());
        // Four more taps spend the rest, 4 to 0. At 0 a tap no longer lifts the ball, which keeps
        // falling.
        Play.Run("tap", "tap", "tap", "tap");
        Assert.Equal("0", Counter());
        Play.Run("wait 1");
        float y = Ball.transform.position.y;
        Play.Run("tap", "wait 0.1");
        Assert.True(Ball.transform.position.y < y);

        Play.Run("enter Hoop", "wait 0.1");
        // A dunk refills the tries to 5, and the next tap jumps again and costs one.
        Assert.Equal("5", Counter());
        Play.Run("tap");
        Assert.True(Speed.y > 0f);
        Assert.Equal("4", Counter());
    }

    [Fact]
    public void ReverseFallsUpTapsDownAndFlipsTheCameraBordersBothWays()
    {
        PlayLevel(5);
        CameraFollow2D cam = GameManager.Instance.playerManager.cameraFollow;
        // Reverse puts the upper border at 3 and the lower at -2. Switching back to the Default
        // level on level 1 swaps them to 2 and -3.
        Assert.Equal(3f, cam.upperBorder.localPosition.y);
        Assert.Equal(-2f, cam.lowwerBorder.localPosition.y);
        // Taps on every frame of the six that a physics step may skip
        for (int i = 0; i < 6; i++)
        {
            // Each 1.05 s wait lets the ball rise on its own, and each tap must send it downward.
            Play.Run("wait 1.05");
            Assert.True(Speed.y > 0f);
            Play.Run("tap");
            Assert.True(Speed.y < 0f);
        }

        Play.Run("click UIManager ChangePage 2", "click LevelSelectorExtreme#1 OnPlay");
        Assert.Equal(2f, cam.upperBorder.localPosition.y);
        Assert.Equal(-3f, cam.lowwerBorder.localPosition.y);
    }

    [Fact]
    public void FlipFlopKeepsRotatingAndEachTapReversesItAndJumps()
    {
        PlayLevel(6);
        // FlipFlop's rotation grows on its own. A tap jumps and reverses the spin, so the rotation
        // then decreases.
        float angle = Ball.rb.rotation;
        Play.Run("wait 0.2");
        Assert.True(Ball.rb.rotation > angle);
        Play.Run("wait 0.5", "tap");
        Assert.True(Speed.y > 0f);
        angle = Ball.rb.rotation;
        Play.Run("wait 0.2");
        Assert.True(Ball.rb.rotation < angle);
    }

    [Fact]
    public void EgyptianFallsSteadilyAndSwingsToABoundUntilATapSwingsItBack()
    {
        PlayLevel(7);
        // Egyptian swings to 45 degrees and stops there. It falls steadily: near y = -4 after one
        // second, and with a y speed of exactly -2 a second later. A tap swings it to -45.
        Play.Run("wait 1");
        Assert.InRange(Ball.rb.rotation, 44.9f, 45f);
        Assert.InRange(Ball.transform.position.y, -4.05f, -3.95f);
        Play.Run("wait 1");
        Assert.InRange(Ball.rb.rotation, 44.9f, 45f);
        Assert.Equal(-2f, Speed.y);
        Play.Run("tap", "wait 1");
        Assert.InRange(Ball.rb.rotation, -45f, -44.9f);
    }

    [Fact]
    public void DoublePairsRotatesBothPartsAndJumpsStraightUp()
    {
        PlayLevel(8);
        // Children 0 and 1 of the DoublePairVisual are the two parts. After 0.25 s one is at 20 to
        // 40 degrees and the other at 320 to 340, that is -40 to -20, so they turn opposite ways.
        Transform parts = Ball.GetComponentInChildren<DoublePairVisual>().transform;
        Transform left = parts.GetChild(0), right = parts.GetChild(1);
        Play.Run("wait 0.25");
        Assert.InRange(left.localEulerAngles.z, 20f, 40f);
        Assert.InRange(right.localEulerAngles.z, 320f, 340f);
        Play.Run("wait 1", "tap");
        // The tap jumps straight up, with no sideways speed.
        Assert.True(Speed.y > 0f);
        Assert.Equal(0f, Speed.x);
    }

    [Fact]
    public void SpinAroundRisesAndSpinsOneWayWhileHeldTheOtherWhenReleased()
    {
        PlayLevel(9);
        float y = Ball.transform.position.y;
        float angle = Ball.rb.rotation;
        Play.Run("wait 1");
        // SpinAround rises about 2 units in a second with no tap. Its rotation grows while
        // released and shrinks while held.
        Assert.InRange(Ball.transform.position.y - y, 1.9f, 2.1f);
        Assert.True(Ball.rb.rotation > angle);
        Play.Run("hold");
        angle = Ball.rb.rotation;
        Play.Run("wait 0.5");
        Assert.True(Ball.rb.rotation < angle);
        Play.Run("release");
        angle = Ball.rb.rotation;
        Play.Run("wait 0.5");
        Assert.True(Ball.rb.rotation > angle);
    }

    [Fact]
    public void WallToWallPushesAwayFromTheLastWallAndTurnsTheArrow()
    {
        Play.Start();
        // A player past the tutorial, whose ball is free to move sideways
        GameManager.Instance.userData.PlayedTutorial = true;
        PlayLevel(10, false);
        // The arrow's z angle follows the push direction: 180 while taps push left after a wall, 0
        // (taken modulo 360) while they push right.
        Transform arrow = ((GameObject)Program.Find("InGamePage.wallToWallArrow")).transform;
        Play.Run("tap");
        Assert.True(Speed.x > 0f);
        Play.Run("hit Wall", "tap");
        Assert.True(Speed.x < 0f);
        Assert.Equal(180f, arrow.eulerAngles.z, 2);
        // Without a new wall hit, the next tap keeps pushing the same way.
        Play.Run("wait 0.3", "tap");
        Assert.True(Speed.x < 0f);
        Play.Run("hit Wall", "tap");
        Assert.True(Speed.x > 0f);
        Assert.Equal(0f, arrow.eulerAngles.z % 360f, 2);

        // Muted sound leaves the wall's turn in place
        Play.Run("click SoundPopup MuteSound", "wait 1", "hit Wall", "tap");
        Assert.True(Speed.x < 0f);
        Assert.Equal(180f, arrow.eulerAngles.z, 2);
    }

    [Fact]
    public void ThreePointLimitZoneJumpsScoreNothingAndStayingKills()
    {
        PlayLevel(11);
        GameObject noMoreTaps = (GameObject)Program.Find("InGamePage.noMoreTaps");
        // A tap inside the three point zone still jumps, but it shows noMoreTaps, and a dunk then
        // earns no coins. Leaving the zone restores both.
        Play.Run("enter ThreePointLimit", "tap");
        Assert.True(Speed.y > 0f);
        Assert.True(noMoreTaps.activeSelf);
        Play.Run("enter Hoop");
        Assert.Equal(0, GameManager.Instance.LevelCollectCoins);

        Play.Run("exit ThreePointLimit", "tap", "enter Hoop");
        Assert.True(GameManager.Instance.LevelCollectCoins > 0);
        Assert.False(noMoreTaps.activeSelf);

        // Staying in the zone kills at about 5 s: alive after 4.9 s, dead 0.2 s later, with
        // noMoreTaps still shown. Starting another level hides it.
        Play.Run("enter ThreePointLimit", "tap", "stay ThreePointLimit 4.9");
        Assert.False(PlayerManager.isPlayerDead);
        Play.Run("stay ThreePointLimit 0.2");
        Assert.True(PlayerManager.isPlayerDead && noMoreTaps.activeSelf);
        Play.Run("wait 6");
        Assert.Equal(6, UIManager.Instance.currentPageIndex);
        PlayLevel(1, false);
        Assert.False(noMoreTaps.activeSelf);
    }

    [Fact]
    public void ASwitchedOutPlayerAndVisualArePooledAndComeBack()
    {
        PlayLevel(1);
        // Switching from level 1 to 2 deactivates the first player but hands its DefaultVisual to
        // the new one. Level 8 uses a DoublePairVisual and leaves that visual inactive. Level 1
        // then brings back the same player and visual objects.
        BasePlayer first = Ball;
        DefaultVisual oneBall = first.GetComponentInChildren<DefaultVisual>();
        PlayLevel(2, false);
        Assert.NotSame(first, Ball);
        Assert.False(first.gameObject.activeSelf);
        Assert.Same(oneBall, Ball.GetComponentInChildren<DefaultVisual>());

        PlayLevel(8, false);
        Assert.IsType<DoublePairVisual>(Ball.GetComponentInChildren<DefaultVisual>());
        Assert.False(oneBall.gameObject.activeInHierarchy);
        PlayLevel(1, false);
        Assert.Same(first, Ball);
        Assert.True(first.gameObject.activeSelf);
        Assert.Same(oneBall, Ball.GetComponentInChildren<DefaultVisual>());
    }
}
