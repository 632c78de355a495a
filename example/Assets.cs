/*
 * Builds every asset the game scripts receive, once. Field initialisers run first and make the
 * placeholder prefabs, the shared clip table and the key bindings. The constructor then adds
 * behaviour components to those prefabs and builds the two obstacle patterns with Pattern. Last,
 * it gathers rails, obstacles, patterns, bonuses and props into the WorldParameters held in world.
 * Because initialisers run before the constructor body, every prefab field already exists when the
 * constructor wires it. Sound can only resolve names that are present in clips.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The assets that src/ is given in the engine (clips, ScriptableObjects, prefabs), made once before the
/// first scene loads. Art is a blank placeholder: a sprite is only a size.
/// </summary>
public class Assets
{
    /// <summary>
    /// One clip per sound name, keyed by that name. Sound looks names up here, so a name missing
    /// from this list throws KeyNotFoundException.
    /// </summary>
    public readonly Dictionary<string, AudioClip> clips = new[]
    {
        "click", "jump", "slide", "rail", "hit", "death", "coin", "speed", "shoot", "explosion", "score", "reappear",
    }.ToDictionary(n => n, n => new AudioClip { name = n });

    public readonly PlayerMovementParameters moveParams = new PlayerMovementParameters { hitDecreaseSpeedTime = 2 };
    public readonly RuntimeAnimatorController bear = new RuntimeAnimatorController { name = "Bear" };
    public readonly RuntimeAnimatorController rat = new RuntimeAnimatorController { name = "Rat" };
    public readonly GameEvent gameWon = new GameEvent { name = "GameWon" };

    /// <summary>
    /// Each set is jump, slide, left, right, shoot, in the parameter order of Bindings. Set 0 goes
    /// to the first player in Scenes and set 1 to the second.
    /// </summary>
    public readonly PlayerBindings keyboard0 = Bindings(KeyCode.W, KeyCode.S, KeyCode.A, KeyCode.D, KeyCode.E);
    public readonly PlayerBindings keyboard1 = Bindings(KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.P);
    public readonly PlayerBindings controller0 = Bindings(KeyCode.Joystick1Button0, KeyCode.Joystick1Button1, KeyCode.Joystick1Button4, KeyCode.Joystick1Button5, KeyCode.Joystick1Button2);
    public readonly PlayerBindings controller1 = Bindings(KeyCode.Joystick2Button0, KeyCode.Joystick2Button1, KeyCode.Joystick2Button4, KeyCode.Joystick2Button5, KeyCode.Joystick2Button2);

    /// <summary>
    /// Three rails named rail0 to rail2, each 10 by 1 with a solid, non-trigger collider.
    /// </summary>
    public readonly GameObject[] rails = Enumerable.Range(0, 3).Select(i => Prefab("rail" + i, 10, 1, false)).ToArray();
    public readonly GameObject square = Prefab("square", 1, 1, false);
    public readonly GameObject container = Prefab("container", 4, 2, false);
    public readonly GameObject ramp = Prefab("ramp", 4, 1, false);
    /// <summary>
    /// Set in the constructor, since Barrier is an instance method using Sound and explosion, which
    /// a field initialiser cannot reach.
    /// </summary>
    public readonly GameObject lowBarrier;
    public readonly GameObject highBarrier;
    public readonly GameObject coin = Prefab("coin", 0.5f, 0.5f, true);
    public readonly GameObject speedBonus = Prefab("speed bonus", 0.8f, 0.8f, true);
    public readonly GameObject bullet = Prefab("bullet", 0.3f, 0.3f, true);
    public readonly GameObject explosion = new GameObject("explosion");
    public readonly GameObject goal = Prefab("goal", 1, 20, true);
    public readonly GameObject backgrounds = new GameObject("backgrounds");
    /// <summary>
    /// A null trigger means decorations get a sprite but no collider.
    /// </summary>
    public readonly GameObject tree = Prefab("tree", 3, 5, null);
    public readonly GameObject bush = Prefab("bush", 2, 1, null);
    public readonly GameObject lamp = Prefab("lamp", 1, 4, null);

    public readonly WorldPattern barriers;
    public readonly WorldPattern containers;
    public readonly WorldParameters world;

    public Assets()
    {
        // The side is a child trigger at local x -2, which is half of the container's width of 4.
        // It carries its own GameObstacle of type Container.
        GameObject side = Prefab("Side", 0.2f, 1.8f, true);
        side.transform.SetParent(container.transform);
        side.transform.localPosition = new Vector3(-2, 0, 0);
        side.AddComponent<GameObstacle>().obstacleType = ObstacleType.Container;

        explosion.AddComponent<ParticleSystem>();
        explosion.AddComponent<Renderer>();
        // Both barriers are 0.5 by 1 triggers tagged Obstacle; only the high barrier also gets an
        // Animator and HighBarrierAnimate.
        lowBarrier = Barrier("low barrier", ObstacleType.LowBarrier);
        highBarrier = Barrier("high barrier", ObstacleType.HighBarrier);
        highBarrier.AddComponent<Animator>();
        highBarrier.AddComponent<HighBarrierAnimate>();

        // AddComponent returns the new component, so its first field is set inline, and
        // GetComponent then reaches that same component for the second field.
        coin.AddComponent<CollectibleScore>().bonus = 100;
        coin.GetComponent<CollectibleScore>().collectSound = Sound("coin");
        coin.AddComponent<ShinyReward>();
        speedBonus.AddComponent<CollectibleSpeed>().speedBonus = 1;
        speedBonus.GetComponent<CollectibleSpeed>().collectSound = Sound("speed");
        speedBonus.AddComponent<ShinyReward>();
        bullet.AddComponent<Rigidbody2D>().gravityScale = 0;
        bullet.AddComponent<Bullet>();
        goal.AddComponent<GameWon>().gameWonEvent = gameWon;

        // Two backgrounds under one parent: background0 at z 10, background1 at z 5.
        for (int i = 0; i < 2; i++)
        {
            GameObject bg = Prefab("background" + i, 20, 10, null);
            bg.transform.SetParent(backgrounds.transform);
            bg.transform.localPosition = new Vector3(0, 0, i == 0 ? 10 : 5);
        }
        // Tree and bush get random spreads of 1 in x, 0.3 in y, 10 in angle and 0.2 in scale; the
        // lamp gets no Prop.
        foreach (GameObject prop in new[] { tree, bush })
        {
            Prop p = prop.AddComponent<Prop>();
            (p.xRandom, p.yRandom, p.angleRandom, p.scaleRandom) = (1f, 0.3f, 10f, 0.2f);
        }

        // One entry per obstacle type the patterns use. For the container (height 2), the ramp and
        // the low barrier (height 1), yOffset is half the prefab's height; the high barrier sits
        // at 1.5.
        var obstacles = new[]
        {
            new Obstacle { prefab = container, type = ObstacleType.Container, isWalkable = true, width = 4, yOffset = 1, color = ContainerColor.Redish },
            new Obstacle { prefab = ramp, type = ObstacleType.ContainerRamp, isWalkable = true, width = 4, yOffset = 0.5f, color = ContainerColor.Redish },
            new Obstacle { prefab = lowBarrier, type = ObstacleType.LowBarrier, yOffset = 0.5f },
            new Obstacle { prefab = highBarrier, type = ObstacleType.HighBarrier, yOffset = 1.5f },
        };
        // Two barriers per rail, 10 columns apart, low and high alternating. For example, rail 0
        // has a low barrier at column 4 and a high one at 14.
        barriers = Pattern("Barriers", (0, 4, ObstacleType.LowBarrier), (0, 14, ObstacleType.HighBarrier),
            (1, 8, ObstacleType.LowBarrier), (1, 18, ObstacleType.HighBarrier),
            (2, 2, ObstacleType.HighBarrier), (2, 12, ObstacleType.LowBarrier));
        // Range(4, 8) yields the 8 columns 4 to 11 on rail 0. Rail 1 has a ramp at column 2 and
        // then containers in columns 3 to 13. Rail 2 has one low barrier at column 16. Every
        // column stays below 20, the grid length that Pattern builds.
        var containerCells = Enumerable.Range(4, 8).Select(c => (0, c, ObstacleType.Container))
            .Append((1, 2, ObstacleType.ContainerRamp))
            .Concat(Enumerable.Range(3, 11).Select(c => (1, c, ObstacleType.Container)))
            .Append((2, 16, ObstacleType.LowBarrier));
        containers = Pattern("Containers", containerCells.ToArray());

        // Gathers the parts built above; each obstacle is wrapped in an ObstacleConfig with the
        // same second argument, 1.
        world = new WorldParameters
        {
            name = "WorldParameters",
            rails = rails,
            backgrounds = backgrounds,
            obstacles = obstacles.Select(o => new ObstacleConfig(o, 1)).ToArray(),
            patterns = new[] { barriers, containers },
            bonuses = new[] { coin },
            bigBonuses = new[] { speedBonus },
            propPatterns = new[]
            {
                new PropPattern { prefab = tree, propType = PropType.Background, width = 6, yOffset = 1.5f },
                new PropPattern { prefab = bush, propType = PropType.Foreground, width = 5, yOffset = -5 },
            },
            backgroundLight = new PropPattern { prefab = lamp, width = 15, yOffset = 3 },
            length = 150,
        };
    }

    /// <summary>
    /// Each call makes a new AudioParam holding one clip at volume 1, so no two objects share an
    /// AudioParam.
    /// </summary>
    public AudioParam Sound(string clip)
    {
        return new AudioParam { clips = new[] { new Audio { clip = clips[clip], volume = 1 } } };
    }

    static PlayerBindings Bindings(KeyCode jump, KeyCode slide, KeyCode left, KeyCode right, KeyCode shoot)
    {
        return new PlayerBindings { jump = jump, slide = slide, left = left, right = right, shoot = shoot };
    }

    /// <summary>
    /// An object with a blank sprite of its size and, unless trigger is null, a box collider of that size.
    /// </summary>
    public static GameObject Prefab(string name, float width, float height, bool? trigger)
    {
        var go = new GameObject(name);
        go.AddComponent<SpriteRenderer>().sprite = new Sprite(width, height);
        // The pattern binds only when trigger has a value: true makes a trigger, false a solid
        // collider, and null no collider at all.
        if (trigger is bool isTrigger)
        {
            BoxCollider2D box = go.AddComponent<BoxCollider2D>();
            box.size = new Vector2(width, height);
            box.isTrigger = isTrigger;
        }
        return go;
    }

    GameObject Barrier(string name, ObstacleType type)
    {
        GameObject go = Prefab(name, 0.5f, 1, true);
        go.tag = "Obstacle";
        go.AddComponent<GameObstacle>().obstacleType = type;
        Damageable d = go.AddComponent<Damageable>();
        (d.health, d.explosion, d.positionExplosion, d.explosionSound) = (1, explosion, go.transform, Sound("explosion"));
        return go;
    }

    /// <summary>
    /// A pattern 20 columns long; each cell is (rail, column, type).
    /// </summary>
    static WorldPattern Pattern(string name, params (int rail, int col, ObstacleType type)[] cells)
    {
        // The grid is column-major: 20 columns, each an array of three cells indexed by rail, all
        // None until cells overwrite them.
        var grid = new ObstacleGrid { grid = new List<column>() };
        for (int c = 0; c < 20; c++)
        {
            grid.grid.Add(new column { arr = new[] { ObstacleType.None, ObstacleType.None, ObstacleType.None } });
        }
        // A later cell at the same rail and column overwrites an earlier one. A column of 20 or
        // more throws from the list indexer, and a rail above 2 throws from the array indexer.
        foreach (var (rail, col, type) in cells)
        {
            grid.grid[col].arr[rail] = type;
        }
        return new WorldPattern { name = name, length = 20, grid = grid };
    }
}
