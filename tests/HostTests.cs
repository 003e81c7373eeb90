/*
 * Runs the game through its host. One test plays a run, then restarts on the saved data to show
 * that coins persist. The other test feeds Program.Main a command file and checks what it prints
 * to the console.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class HostTests
{
    [Fact]
    public void StartTapDieAndRestartKeepsTheSavedCoins()
    {
        string data = Play.Start();
        // A new player starts on page 15, not on the home page.
        Assert.Equal(15, UIManager.Instance.currentPageIndex);
        Play.StartEndless();
        float startY = GameManager.Instance.playerManager.currentPlayer.transform.position.y;
        Play.Run("tap", "wait 0.3");
        Assert.True(GameManager.Instance.playerManager.currentPlayer.transform.position.y > startY);
        Assert.False(PlayerManager.isPlayerDead);

        Play.Run("enter Hoop", "hit obstacle", "wait 2");
        Assert.True(PlayerManager.isPlayerDead);
        // Either the game over page or the continue popup is accepted after death.
        Assert.True(UIManager.Instance.currentPageIndex == 6 || UIManager.Instance.IsContinuePopupAvtive);
        int coins = GameManager.Instance.TotalCoins;
        Assert.True(coins > 0);

        Play.Start(data);
        Assert.Equal(coins, GameManager.Instance.TotalCoins);
    }

    [Fact]
    public void CommandFileRunsEachLineAndReportsUnknownOnes()
    {
        string data = Play.NewData();
        string script = Path.Combine(data, "commands.txt");
        File.WriteAllLines(script, new[] { "jump", "click NoSuchType Do", "click UIManager ChangePage 0", "quit", "tap" });
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        // Console output goes into the writer during Main and is restored in finally, so a
        // throwing Main does not leave later tests writing into it.
        Console.SetOut(output);
        try
        {
            Program.Main(new[] { "--data", data, script });
        }
        finally
        {
            Console.SetOut(console);
        }
        string[] lines = output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries);
        Assert.Contains("unknown command: jump", output.ToString());
        Assert.Contains("unknown type: NoSuchType", output.ToString());
        // The start status and one after each command before quit
        Assert.Equal(4, Array.FindAll(lines, l => l.StartsWith("page=")).Length);
        // The last status shows page 0 from ChangePage 0, since tap comes after quit and never
        // runs.
        Assert.StartsWith("page=0 ", Array.FindLast(lines, l => l.StartsWith("page=")));
    }
}
