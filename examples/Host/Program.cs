using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The engine's part and no more: creates the scene's one object with Singleton on it, runs frames
/// at 60 a second and takes commands from standard input, one a line, echoing each.
/// </summary>
public static class Host
{
    public const float FrameTime = 1f / 60f;

    /// <summary> The tags of what show places on the play field. </summary>
    private static readonly string[] FieldTags = { "Player", "Enemy", "Coin", "Item" };

    public static void Main()
    {
        Boot();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!Execute(line, Console.Out))
            {
                return;
            }
        }
        EngineHost.ApplicationQuit();
    }

    /// <summary>
    /// Starts the game as the engine would load its scene, then runs its first frame.
    /// </summary>
    public static void Boot()
    {
        new GameObject("Singleton").AddComponent<Singleton>();
        EngineHost.RunFrame(FrameTime);
    }

    public static void Wait(float seconds)
    {
        for (int i = Mathf.RoundToInt(seconds * 60); i > 0; i--)
        {
            EngineHost.RunFrame(FrameTime);
        }
    }

    /// <summary>
    /// The topmost active object of that name: the last one drawn, since later siblings and later
    /// views draw on top.
    /// </summary>
    public static GameObject Find(string name)
    {
        GameObject found = null;
        foreach (GameObject obj in EngineHost.SceneObjects())
        {
            if (obj.name == name && obj.activeInHierarchy)
            {
                found = obj;
            }
        }
        return found;
    }

    /// <summary>
    /// Taps the topmost active object of that name, then runs one frame; returns what went wrong,
    /// or null.
    /// </summary>
    public static string Click(string name)
    {
        GameObject target = Find(name);
        if (target == null)
        {
            return "no active object named " + name;
        }
        string problem = EngineHost.Click(target) ? null : name + " takes no click";
        EngineHost.RunFrame(FrameTime);
        return problem;
    }

    /// <summary>
    /// Runs one command line; returns false on quit.
    /// </summary>
    public static bool Execute(string line, TextWriter output)
    {
        output.WriteLine("> " + line);
        string[] args = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (args.Length == 0)
        {
            return true;
        }
        string arg = args.Length > 1 ? string.Join(" ", args, 1, args.Length - 1) : "";
        float x, y;
        int seed;
        KeyCode key;
        switch (args[0])
        {
            case "wait":
                if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out x))
                {
                    Wait(x);
                }
                else
                {
                    output.WriteLine("usage: wait S");
                }
                break;
            case "touch":
                if (args.Length == 3 && float.TryParse(args[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
                    && float.TryParse(args[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
                {
                    EngineHost.Touch(new Vector2(x, y));
                }
                else
                {
                    output.WriteLine("usage: touch X Y");
                }
                break;
            case "release":
                EngineHost.Release();
                break;
            case "click":
                string problem = Click(arg);
                if (problem != null)
                {
                    output.WriteLine(problem);
                }
                break;
            case "key":
                if (Enum.TryParse(arg, out key))
                {
                    EngineHost.PressKey(key);
                    EngineHost.RunFrame(FrameTime);
                }
                else
                {
                    output.WriteLine("unknown key " + arg);
                }
                break;
            case "background":
                EngineHost.ApplicationPause(true);
                break;
            case "foreground":
                EngineHost.ApplicationPause(false);
                break;
            case "seed":
                if (int.TryParse(arg, out seed))
                {
                    UnityEngine.Random.InitState(seed);
                }
                else
                {
                    output.WriteLine("usage: seed N");
                }
                break;
            case "show":
                Show(output);
                break;
            case "quit":
                EngineHost.ApplicationQuit();
                return false;
            default:
                output.WriteLine("unknown command " + args[0]);
                break;
        }
        return true;
    }

    /// <summary>
    /// The screen: every active Text as name: text, every active Button and Toggle with its state,
    /// every Slider's value, and where the play field's tanks, balls, coins and items are, in the
    /// screen points that touch takes.
    /// </summary>
    public static void Show(TextWriter output)
    {
        foreach (GameObject obj in EngineHost.SceneObjects())
        {
            if (!obj.activeInHierarchy)
            {
                continue;
            }
            if (Array.IndexOf(FieldTags, obj.tag) >= 0)
            {
                Vector3 at = Camera.main.WorldToScreenPoint(obj.transform.position);
                output.WriteLine("[" + obj.tag + " " + obj.name + " at " + Mathf.RoundToInt(at.x) + " " + Mathf.RoundToInt(at.y) + "]");
            }
            Text text = obj.GetComponent<Text>();
            if (text != null)
            {
                output.WriteLine(obj.name + ": " + text.text);
            }
            Button button = obj.GetComponent<Button>();
            if (button != null)
            {
                output.WriteLine("[button " + obj.name + (button.interactable ? "]" : " (not interactable)]"));
            }
            Toggle toggle = obj.GetComponent<Toggle>();
            if (toggle != null)
            {
                output.WriteLine("[toggle " + obj.name + (toggle.isOn ? " on]" : " off]"));
            }
            Slider slider = obj.GetComponent<Slider>();
            if (slider != null)
            {
                output.WriteLine("[slider " + obj.name + " " + slider.value.ToString("F2", CultureInfo.InvariantCulture) + "]");
            }
        }
    }
}
