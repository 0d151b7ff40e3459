using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is static state: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the example's scenes as the program does, with the settings in a file of the test's own.
/// </summary>
public static class Play
{
    /// <summary>
    /// Level 1's two targets: stretch the clay up, then widen it at the lower target's height.
    /// </summary>
    public static readonly string[] Level1 = { "frames 2", "drag 540 500 540 1700 20", "frames 200", "drag 750 700 1050 700", "frames 200" };

    /// <summary>
    /// A new start of the program; keepSettings is a restart with the settings saved before.
    /// </summary>
    public static string Start(string scene = "Game", bool keepSettings = false, int seed = 1)
    {
        if (!keepSettings)
        {
            PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), $"prefs-{Guid.NewGuid()}.txt");
        }
        UnityEngine.Random.InitState(seed);
        return Capture(() => Host.Start(scene));
    }

    /// <summary>
    /// Runs the commands; returns what the program printed.
    /// </summary>
    public static string Run(params string[] commands) => Capture(() => Array.ForEach(commands, Host.Run));

    private static string Capture(Action action)
    {
        var printed = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(printed);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return printed.ToString();
    }

    /// <summary>
    /// The screen dump's line for the named object, or null while it is not shown.
    /// </summary>
    public static string Line(string name) => Engine.Dump().Split('\n').FirstOrDefault(l => l.TrimStart().StartsWith(name + " at "));

    /// <summary>
    /// Runs frames one at a time until the screen dump holds text.
    /// </summary>
    public static bool Until(string text, int maxFrames = 1500)
    {
        for (int i = 0; i < maxFrames && !Engine.Dump().Contains(text); i++)
        {
            Run("frames 1");
        }
        return Engine.Dump().Contains(text);
    }

    public static int Saved(string key) => PlayerPrefs.GetInt(key, -1);
}
