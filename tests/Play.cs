using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the host's scene and plays host commands, as a player would.
/// </summary>
static class Play
{
    /// <summary>
    /// A new, empty data folder (a new player).
    /// </summary>
    public static string NewData()
    {
        string dir = Path.Combine(Path.GetTempPath(), "dunk-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>
    /// Starts the game on the data folder (a new player's when none is given) and returns it;
    /// the stand-ins' log then holds only what happens after start-up.
    /// </summary>
    public static string Start(string _data = null)
    {
        _data = _data ?? NewData();
        SceneBuilder.Build(_data);
        SdkLog.lines.Clear();
        return _data;
    }

    /// <summary>
    /// Runs host commands, one a line.
    /// </summary>
    public static void Run(params string[] _commands)
    {
        foreach (string command in _commands)
        {
            Program.Execute(command);
        }
    }

    /// <summary>
    /// Runs host commands and returns what they printed.
    /// </summary>
    public static string Printed(params string[] _commands)
    {
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try
        {
            Run(_commands);
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    /// <summary>
    /// The object of that name under _root, active or not.
    /// </summary>
    public static GameObject Named(Component _root, string _name)
    {
        return _root.GetComponentsInChildren<Transform>(true).First(t => t.name == _name).gameObject;
    }

    /// <summary>
    /// Interstitials the ads stand-in showed since its log was last cleared.
    /// </summary>
    public static int Interstitials()
    {
        return SdkLog.lines.Count(l => l.Contains("interstitial") && l.Contains("shown"));
    }

    /// <summary>
    /// The ball of the current player.
    /// </summary>
    public static BasePlayer Ball { get { return GameManager.Instance.playerManager.currentPlayer; } }

    /// <summary>
    /// From start-up to the main endless run on the in-game page.
    /// </summary>
    public static void StartEndless()
    {
        Run("click UIManager ChangePage 0", "click GameManager PlayMainEndless", "click UIManager ChangePage 1");
    }
}
