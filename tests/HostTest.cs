using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the example host afresh in the main menu, with empty PlayerPrefs, and drives it
/// with the host's own commands.
/// </summary>
public abstract class HostTest
{
    protected HostTest()
    {
        PlayerPrefs.DeleteAll();
        Host.Start();
    }

    protected static TCS_MenuHandlerMainMenu Menu => TCS_MenuHandlerMainMenu.Instance;

    protected static void Run(params string[] commands)
    {
        foreach (string command in commands)
            Host.Execute(command);
    }

    /// <summary>Runs the commands and returns what the engine logged meanwhile.</summary>
    protected static string Log(params string[] commands)
    {
        TextWriter console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try
        {
            Run(commands);
        }
        finally
        {
            Console.SetOut(console);
        }
        return log.ToString();
    }

    protected static bool Shown(string name) => Host.Find(name).activeSelf;

    protected static string TextOf(string name) => Host.Find(name).GetComponent<Text>().text;
}
