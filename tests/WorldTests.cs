/*
 * Builds worlds from pattern assets and inspects the spawned objects. It covers the level editor's
 * preview toggles, barrier positions from pattern spacing, the goal, rails and lamps, ramp lines
 * with merged colliders, bonus-line lengths, and the error for an unknown player id.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldTests : Harness
{
    public WorldTests() : base(false)
    {
    }

    static GameObject[] Under(string parent, string name) =>
        EngineHost.Live().Where(go => go.name == name && go.transform.parent?.name == parent).ToArray();

    static void Play()
    {
        // Starts the one-player scene directly and runs 7 times, so generation is done before
        // inspection.
        EngineHost.Start("OnePlayerScene");
        Run(7);
    }

    [Fact]
    public void LevelEditorPreviewsAPatternThenTheWorldAndClearsThem()
    {
        EngineHost.SetEditMode(true);
        EngineHost.Start("LevelEditor");
        var generator = Find("WorldGenerator").GetComponent<WorldGenerator>();
        Assets.containers.length = 24;
        EngineHost.SendMessage(Assets.containers, "OnValidate");
        // OnValidate resizes the pattern grid to length both when it grows (to 24) and when it
        // shrinks (to 18).
        Assert.Equal(24, Assets.containers.grid.grid.Count);
        Assets.containers.length = 18;
        EngineHost.SendMessage(Assets.containers, "OnValidate");
        Assert.Equal(18, Assets.containers.grid.grid.Count);

        generator.generatePattern = true;
        Run();
        // A pattern preview spawns two Container objects but no goal. Clearing the flag removes
        // the preview, and a world preview adds the goal and backgrounds until its flag is cleared
        // too.
        Assert.Equal(2, EngineHost.Live().Count(go => go.name.StartsWith("Container")));
        Assert.Null(Find("goal(Clone)"));
        generator.generatePattern = false;
        Run();
        Assert.Null(Find("world"));
        generator.generateWorld = true;
        Run();
        Assert.NotNull(Find("goal(Clone)"));
        Assert.NotNull(Find("backgrounds"));
        generator.generateWorld = false;
        Run();
        Assert.Null(Find("world"));
    }

    [Fact]
    public void PatternsFillTheGridWithTheirSpacingAndTheGoalEndsTheWorld()
    {
        World(false, Assets.barriers);
        Play();
        var barriers = EngineHost.Live().Where(go => go.GetComponent<GameObstacle>() != null).ToList();
        Assert.Equal(4 * 6, barriers.Count);
        // Six barrier columns per pattern repeat every 30 units, four times, shifted by 10. For
        // example, column 2 gives x = 12, 42, 72 and 102, for 24 barriers in all.
        Assert.All(barriers, b => Assert.Contains((int)b.transform.position.x - 10, new[] { 2, 4, 8, 12, 14, 18 }.SelectMany(c => new[] { c, c + 30, c + 60, c + 90 })));
        Assert.Equal(3, Under("rails", "rail0").Length + Under("rails", "rail1").Length + Under("rails", "rail2").Length);
        // Exactly three rails exist, and the goal closes the world at x = 150.
        Assert.Equal(150, Find("goal(Clone)").transform.position.x);
        Assert.NotEmpty(Under("backgroundLights", "lamp(Clone)"));
    }

    [Fact]
    public void ARampLineHoldsItsRampThenWholeContainersUnderOneCollider()
    {
        World(false, RampLine());
        Play();
        Transform line = Find("Container0").transform;
        var parts = Enumerable.Range(0, line.childCount).Select(i => line.GetChild(i).gameObject).ToList();
        Assert.Single(parts, p => p.name == "ramp(Clone)");
        var containers = parts.Where(p => p.name == "container(Clone)").ToList();
        Assert.Equal(2, containers.Count);
        // Each container's colliders are all triggers, so the line's collision comes from the
        // single square collider.
        Assert.All(containers, c => Assert.True(c.GetComponentsInChildren<Collider2D>().All(col => col.isTrigger)));
        Bounds merged = parts.Single(p => p.name == "square(Clone)").GetComponent<Collider2D>().bounds;
        Assert.Equal(containers.Max(c => c.transform.position.x) + 2, merged.max.x, 3);
        // The merged square reaches exactly 2 past the rightmost container's x, and at least 2
        // before the leftmost.
        Assert.True(merged.min.x <= containers.Min(c => c.transform.position.x) - 2);
        Assert.Equal("walkable1", Layer(line.GetChild(1).gameObject));
        Assert.Equal(4, EngineHost.Live().Count(go => go.name.StartsWith("Container")));
    }

    [Fact]
    public void BonusLinesAreBonusesLinesMaxLengthLong()
    {
        World(true);
        Assets.world.bonusesSaturation = 1;
        Play();
        var lines = EngineHost.Live().Where(go => go.name == "bonusLine").ToList();
        // With bonusesSaturation 1 there are 63 bonus lines (3 × 21). Each is full length, and
        // children 0 and 4 lie 4 units apart.
        Assert.Equal(3 * 21, lines.Count);
        Assert.All(lines, l => Assert.Equal(Assets.world.bonusesLinesMaxLength, l.transform.childCount));
        Assert.All(lines, l => Assert.Equal(4, l.transform.GetChild(4).position.x - l.transform.GetChild(0).position.x, 3));
    }

    [Fact]
    public void AnUnknownPlayerIdThrows()
    {
        var e = Assert.Throws<Exception>(() => Layers.SetPlayerLayer(new GameObject("Player"), 2, 0));
        // Player id 2 is rejected with an exception whose message names the id.
        Assert.Contains("2", e.Message);
    }
}
