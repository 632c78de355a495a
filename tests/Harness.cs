using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh engine with the example's assets and scenes, at StartScene as the
/// program does, and plays it through clicks, keys and frames. Sounds and logs are captured.
/// </summary>
public abstract class Harness : IDisposable
{
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;

    protected Harness(bool start = true)
    {
        Console.SetOut(output);
        (StaticClass.playerLocked, StaticClass.score, StaticClass.player0Character) = (false, 0, null);
        (StaticClass.inputType0, StaticClass.inputType1) = (InputType.Keyboard, InputType.Keyboard);
        Scenes.Setup();
        if (start)
        {
            EngineHost.Start("StartScene");
            Run();
        }
    }

    public void Dispose() => Console.SetOut(console);

    protected static Assets Assets => Scenes.assets;

    protected static string Scene => SceneManager.GetActiveScene().name;

    protected int Count(string line) => output.ToString().Split(Environment.NewLine).Count(l => l == line);

    protected static GameObject Find(string name) => EngineHost.Live().FirstOrDefault(go => go.name == name);

    protected static T Get<T>(string name) => Find(name).GetComponent<T>();

    protected static string Text(string name) => Get<TextMeshProUGUI>(name).text;

    protected static void Click(params string[] buttons)
    {
        foreach (string name in buttons)
        {
            Assert.True(EngineHost.Click(Find(name)?.GetComponent<Button>()), name + " is not clickable");
        }
    }

    protected static void Key(KeyCode key)
    {
        EngineHost.Press(key);
        EngineHost.Frame();
    }

    protected static void Run(int frames = 1)
    {
        for (int i = 0; i < frames; i++)
        {
            EngineHost.Frame();
        }
    }

    /// <summary>
    /// Plays frames until the condition holds, at most max of them.
    /// </summary>
    protected static void RunUntil(Func<bool> condition, int max = 2000)
    {
        for (int i = 0; i < max && !condition(); i++)
        {
            EngineHost.Frame();
        }
        Assert.True(condition(), "not reached in " + max + " frames");
    }

    /// <summary>
    /// The world's patterns; bonuses off unless asked for.
    /// </summary>
    protected static void World(bool bonuses, params WorldPattern[] patterns)
    {
        Assets.world.patterns = patterns;
        if (!bonuses)
        {
            (Assets.world.bonusesSaturation, Assets.world.bigBonusesSaturation) = (0, 0);
        }
    }

    /// <summary>
    /// The Containers pattern with its rail 1 line only, the same whichever way it is mirrored.
    /// </summary>
    protected static WorldPattern RampLine()
    {
        Assets.containers.grid.grid.ForEach(c => (c.arr[0], c.arr[2]) = (ObstacleType.None, ObstacleType.None));
        return Assets.containers;
    }

    protected static void OnePlayer(string character = "Bear")
    {
        Click("Play", character, "Play");
        Run();
    }

    protected static float RailY(int rail) => WorldGenerator.Instance.GetRailY(rail);

    protected static string Layer(GameObject go) => LayerMask.LayerToName(go.layer);
}
