/*
 * Runs the game in a console. Main builds everything through Scenes.Setup, then either runs the
 * level-editor preview or loads StartScene and reads commands until end of input or quit. Each
 * trimmed line is split into a command word and the rest, and Run passes it to EngineHost (clicks,
 * key presses, frames, pads, axes) or prints state through Show and Tree. An exception from one
 * command is printed and the loop goes on, so a bad argument never ends the session.
 */
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The start: a console host doing the engine's part. It loads StartScene, plays frames and takes typed
/// commands; `edit [LENGTH]` runs the level editor's preview instead.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        // Invariant culture makes the numbers printed with 0.00 and read by float.Parse use a dot,
        // whatever the machine's locale.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        // Must run first: it resets the engine and registers the scenes that Start and Edit load.
        Scenes.Setup();
        EngineHost.SceneLoaded += name => Console.WriteLine("scene: " + name);
        if (args.Length > 0 && args[0] == "edit")
        {
            // A second argument must be an integer, or int.Parse throws; this happens outside the
            // try below.
            Edit(args.Length > 1 ? int.Parse(args[1]) : (int?)null);
            return;
        }
        EngineHost.Start("StartScene");
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            try
            {
                // Split into at most two parts. For "axis Horizontal 1", words[1] is "Horizontal
                // 1", which the axis case splits again.
                Run(line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries));
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e);
            }
        }
    }

    /// <summary>
    /// Returns the first live object with that name, or null when none matches.
    /// </summary>
    static GameObject Find(string name) => EngineHost.Live().FirstOrDefault(go => go.name == name);

    static void Run(string[] words)
    {
        string arg = words.Length > 1 ? words[1] : null;
        // An empty line splits into no words, so FirstOrDefault gives null and the line does
        // nothing.
        switch (words.FirstOrDefault())
        {
            case null:
                break;
            case "click":
                // When no object has the name, ?. passes null instead of throwing; whenever Click
                // returns false, the message is printed.
                if (!EngineHost.Click(Find(arg)?.GetComponent<Button>()))
                {
                    Console.WriteLine($"{arg}: no live, clickable button of that name; nothing happens");
                }
                break;
            case "key":
                // The key is pressed and then one frame is played so scripts see the press. The
                // name must match a KeyCode member exactly, e.g. "key Space", or Enum.Parse
                // throws.
                EngineHost.Press(Enum.Parse<KeyCode>(arg));
                EngineHost.Frame();
                break;
            case "run":
                // "run" alone plays one frame; "run 10" plays ten.
                for (int i = arg == null ? 1 : int.Parse(arg); i > 0; i--)
                {
                    EngineHost.Frame();
                }
                break;
            case "show":
                Show();
                break;
            case "tree":
                GameObject go = Find(arg);
                if (go == null)
                {
                    Console.WriteLine(arg + ": no live object of that name");
                }
                // Tree returns at once for null, so after the message nothing more is printed.
                Tree(go, "");
                break;
            case "pad":
                EngineHost.PlugPad(arg);
                break;
            case "axis":
                // Needs a name and a value, e.g. "axis Horizontal 1"; a missing value throws on
                // the index and is reported by Main's catch.
                EngineHost.SetAxis(arg.Split(' ')[0], float.Parse(arg.Split(' ')[1]));
                break;
            default:
                Console.WriteLine("commands: click NAME, key KEY, run [N], show, tree NAME, pad NAME, axis NAME VALUE, quit");
                break;
        }
    }

    static string Place(GameObject go) =>
        $"{go.transform.position.x:0.00} {go.transform.position.y:0.00} {LayerMask.LayerToName(go.layer)}";

    static void Show()
    {
        Console.WriteLine($"scene {UnityEngine.SceneManagement.SceneManager.GetActiveScene().name}, time {Time.time:0.00}, timeScale {Time.timeScale}");
        foreach (GameObject go in EngineHost.Live().ToList())
        {
            foreach (Component c in go.GetComponents<Component>())
            {
                // Each component hits only the first matching case. Objects with a Rigidbody2D
                // print position and layer; an EventSystem prints only when something is selected.
                switch (c)
                {
                    case TextMeshProUGUI t:
                        Console.WriteLine($"  text {go.name}: {t.text}");
                        break;
                    case Button b:
                        Console.WriteLine($"  button {go.name}: {(b.interactable ? "clickable" : "not clickable")}");
                        break;
                    case Image i:
                        Console.WriteLine($"  image {go.name}: {i.fillAmount:0.00}");
                        break;
                    case Rigidbody2D:
                        Console.WriteLine($"  {go.name}: {Place(go)}");
                        break;
                    case EventSystem e when e.currentSelectedGameObject != null:
                        Console.WriteLine($"  selected: {e.currentSelectedGameObject.name}");
                        break;
                }
            }
        }
    }

    static void Tree(GameObject go, string indent)
    {
        // Null and inactive objects are skipped together with their whole subtree.
        if (go == null || !go.activeInHierarchy)
        {
            return;
        }
        Console.WriteLine($"{indent}{go.name} {Place(go)}");
        for (int i = 0; i < go.transform.childCount; i++)
        {
            Tree(go.transform.GetChild(i).gameObject, indent + "  ");
        }
    }

    /// <summary>
    /// The level editor in edit mode: resizes the Containers pattern when a length is given, previews it,
    /// then the whole world, then turns both off.
    /// </summary>
    static void Edit(int? length)
    {
        EngineHost.SetEditMode(true);
        EngineHost.Start("LevelEditor");
        WorldGenerator generator = Find("WorldGenerator").GetComponent<WorldGenerator>();
        // Setting the length and sending OnValidate imitates the editor changing the field. The
        // Containers pattern is the generator's wp, set in LevelEditor, so the first line below
        // shows the new length.
        if (length is int l)
        {
            Scenes.assets.containers.length = l;
            EngineHost.SendMessage(Scenes.assets.containers, "OnValidate");
        }
        Console.WriteLine($"pattern {generator.wp.name}: length {generator.wp.length}, {generator.wp.grid.grid.Count} columns");
        // Each flag is set, a frame is played so the generator reacts, and the flag is cleared
        // with another frame. The final line reports whether the object named world is gone after
        // both are off.
        generator.generatePattern = true;
        EngineHost.Frame();
        Console.WriteLine("pattern preview:");
        Tree(Find("world"), "  ");
        generator.generatePattern = false;
        EngineHost.Frame();
        generator.generateWorld = true;
        EngineHost.Frame();
        Console.WriteLine("world preview:");
        Tree(Find("world"), "  ");
        generator.generateWorld = false;
        EngineHost.Frame();
        Console.WriteLine(Find("world") == null ? "both off: no preview left" : "both off: the preview is still there");
    }
}
