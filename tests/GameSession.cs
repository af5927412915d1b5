using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Starts the game as the host does (loading scene, then frames) in a save folder of its own, and
/// plays host commands, for the jobs' tests.
/// </summary>
public static class GameSession
{
    /// <summary>Starts from the loading scene; a null folder is a new player.</summary>
    public static string Start(string persistentDataPath = null)
    {
        Engine.Reset();
        // The level picked so far is static: back to a new process's values.
        UserDataManager.CurrentChapter = 1;
        UserDataManager.CurrentLevel = 1;
        string path = persistentDataPath ?? Directory.CreateTempSubdirectory("game-test").FullName;
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", path);
        Program.Start();
        return path;
    }

    /// <summary>Host commands, one after the other.</summary>
    public static void Play(params string[] commands)
    {
        foreach (string command in commands)
        {
            Program.Run(command);
        }
    }

    /// <summary>Host commands, returning what the game wrote to standard output meanwhile.</summary>
    public static string PlayAndLog(params string[] commands)
    {
        return Log(() => Play(commands));
    }

    /// <summary>What the game wrote to standard output while the action ran.</summary>
    public static string Log(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return log.ToString();
    }

    public static string SceneName => SceneManager.GetActiveScene().name;

    /// <summary>The text of the active Text on the object of that name, or null.</summary>
    public static string TextOf(string name)
    {
        Text text = Engine.RootGameObjects()
            .SelectMany(root => root.GetComponentsInChildren<Text>())
            .FirstOrDefault(t => t.gameObject.name == name);
        return text == null ? null : text.text;
    }

    /// <summary>The first live component of that type.</summary>
    public static T Find<T>() where T : Component
    {
        return Engine.RootGameObjects().Select(root => root.GetComponentInChildren<T>(true)).FirstOrDefault(c => c != null);
    }
}
