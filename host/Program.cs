// Host part, in place of the Unity player: starts at the loading scene, runs the frames and passes on the commands typed on standard input.
using System;
using System.Globalization;
using System.Linq;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// One command a line: a KeyCode name, a Rewired action name in quotes, "click NAME",
/// "wait SECONDS" or "screen". Keys, actions and clicks are followed by one simulated second of
/// frames. End of input or Application.Quit ends the program.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Start();

        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            Run(line.Trim());
        }

        // The end of input closes the game as its window would: Application.Quit.
        if (!Engine.QuitRequested)
        {
            Application.Quit();
        }
    }

    /// <summary>
    /// The game starts at the loading scene, as Unity would, and runs for a second.
    /// </summary>
    public static void Start()
    {
        Scenes.RegisterAll();
        SceneManager.LoadScene("LoadingScene");
        RunSeconds(1f);
    }

    /// <summary>
    /// Frames for that many simulated seconds, stopping once the game has quit.
    /// </summary>
    private static void RunSeconds(float seconds)
    {
        int frames = (int)Math.Ceiling(seconds / Engine.FrameStep - 1e-4);
        for (int i = 0; i < frames && !Engine.QuitRequested; i++)
        {
            Engine.RunFrame();
        }
    }

    public static void Run(string command)
    {
        if (command.Length == 0)
        {
            return;
        }

        if (command.StartsWith("\"") && command.EndsWith("\"") && command.Length > 1)
        {
            ReInput.PressAction(command.Substring(1, command.Length - 2));
            RunSeconds(1f);
        }
        else if (command.StartsWith("click "))
        {
            Click(command.Substring("click ".Length).Trim());
            RunSeconds(1f);
        }
        else if (command.StartsWith("wait ") && float.TryParse(command.Substring("wait ".Length), NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
        {
            RunSeconds(seconds);
        }
        else if (command == "screen")
        {
            PrintScreen();
        }
        else if (Enum.TryParse(command, false, out KeyCode key) && !char.IsDigit(command[0]))
        {
            Input.PressKey(key);
            RunSeconds(1f);
        }
        else
        {
            Console.WriteLine("Unknown command: " + command);
        }
    }

    /// <summary>
    /// Clicks the active Button (or flips the active Toggle) on the active object of that name.
    /// </summary>
    private static void Click(string name)
    {
        foreach (GameObject go in Engine.RootGameObjects().SelectMany(root => root.GetComponentsInChildren<Transform>()).Select(t => t.gameObject))
        {
            if (go.name != name || !go.activeInHierarchy)
            {
                continue;
            }
            Button button = go.GetComponent<Button>();
            if (button != null && button.isActiveAndEnabled)
            {
                if (button.IsInteractable())
                {
                    button.onClick.Invoke();
                }
                else
                {
                    Console.WriteLine(name + " is not interactable");
                }
                return;
            }
            Toggle toggle = go.GetComponent<Toggle>();
            if (toggle != null && toggle.isActiveAndEnabled)
            {
                if (toggle.IsInteractable())
                {
                    toggle.isOn = !toggle.isOn;
                }
                else
                {
                    Console.WriteLine(name + " is not interactable");
                }
                return;
            }
        }
        Console.WriteLine("No active button or toggle named " + name);
    }

    /// <summary>
    /// The scene's name, then every active Text with its object's name.
    /// </summary>
    private static void PrintScreen()
    {
        Console.WriteLine("Scene: " + SceneManager.GetActiveScene().name);
        foreach (GameObject root in Engine.RootGameObjects())
        {
            foreach (Text text in root.GetComponentsInChildren<Text>())
            {
                if (text.isActiveAndEnabled)
                {
                    Console.WriteLine(text.gameObject.name + ": " + text.text);
                }
            }
        }
    }
}
