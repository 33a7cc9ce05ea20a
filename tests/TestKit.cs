using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a clean engine: no scene, no loaded assets, a seeded Random, its own
/// save folder, and the log captured.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "hex-tests", Guid.NewGuid().ToString("N"));
    readonly StringWriter m_Log = new StringWriter();
    readonly TextWriter m_Console = Console.Out;

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", SaveFolder);
        Host.Reset();
        NetworkHost.Reset();
        PlayGamesPlatform.ResetForHost();
        Localization.OnLocalizationSwitch = new UnityEvent();
        UnityEngine.Random.InitState(1);
        Console.SetOut(m_Log);
    }

    protected string Log => m_Log.ToString();

    /// <summary>
    /// Opens a scene as the start does.
    /// </summary>
    protected static void Open(string scene)
    {
        Program.Start(scene);
    }

    /// <summary>
    /// Runs typed commands, as the start reads them, and returns what the last one printed.
    /// </summary>
    protected static string Run(params string[] commands)
    {
        string output = string.Empty;
        foreach (string command in commands)
            Commands.Run(command, out output);
        return output;
    }

    protected static T Find<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    protected static T Load<T>(string path) where T : UnityEngine.Object
    {
        return Resources.Load<T>(path);
    }

    public void Dispose()
    {
        Console.SetOut(m_Console);
        Host.Reset();
        NetworkHost.Reset();
        if (Directory.Exists(SaveFolder))
            Directory.Delete(SaveFolder, true);
    }
}
