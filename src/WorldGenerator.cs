/*
 * Builds a level for three parallel rails under one root "world" object: tiled rails, backgrounds
 * and props, obstacles, and bonuses. Init must run first, because it creates the root, sizes the
 * obstacle grid and builds the weighted obstacle lists that every later step reads. Obstacles are
 * planned on an ObstacleType grid of gridLength columns by 3 rails, filled from patterns.
 * GenObstacleGrid then spawns them, merging runs of container cells into lines that share one
 * solid collider. Bonuses are placed 0.1 seconds later by raycasting onto those colliders to find
 * flat stretches. Outside play mode, Update builds or removes the world according to the
 * generateWorld and generatePattern flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// Generates every GameObject in the world.
[ExecuteInEditMode]
public class WorldGenerator : MonoBehaviour
{
    /// <summary>
    /// Source of every tunable read here: level length, zone lengths, rail prefabs, weighted
    /// obstacle list, patterns, bonuses, backgrounds and props.
    /// </summary>
    public WorldParameters config;
    /// <summary>
    /// Prefab placed once at the far end of the level (x = xMax); nothing is placed when it is left
    /// empty.
    /// </summary>
    public GameObject gameWonCollider;
    public Material transparentLayersMaterial;
    [Tooltip("Put a 1x1 square here. (Unity doesn't provide a primitive type for squares. For the record, this is stupid.)")]
    public GameObject squarePrefab;

    /// <summary>
    /// One group object per rail, indexed by rail id 0 to 2, filled by GenerateRails.
    /// </summary>
    private GameObject[] rails;
    private List<GameObject> backgrounds;
    private GameObject backgroundsObj;
    private GameObject railsObject;
    private GameObject[] railsCollider;
    /// <summary>
    /// Level extent along x; Init sets xMin to 0 and xMax to config.length.
    /// </summary>
    private float xMin;
    private float xMax;
    /// <summary>
    /// Number of grid columns, one per world unit between the beginning and end zones. For example,
    /// length 200 with zones of 20 and 30 gives 150 columns.
    /// </summary>
    private int gridLength;
    /// <summary>
    /// For each obstacle type, indices into config.obstacles, with each index repeated by its
    /// ponderation, so a uniform pick from the list is a weighted pick.
    /// </summary>
    private Dictionary<ObstacleType, List<int>> typeIndexes;
    private Dictionary<ObstacleType, GenerationCondition> generationConditions;
    /// <summary>
    /// Root of everything generated; Update and the generators treat null as "no world exists".
    /// </summary>
    private GameObject worldGO;
    /// <summary>
    /// Extra distance that rails and backgrounds extend before xMin and beyond xMax; Init sets it
    /// to 50.
    /// </summary>
    private float bordersDrawDistance;
    /// <summary>
    /// Indexed [column, rail]. Column 0 sits at world x = config.beginningZoneLength once
    /// GenerateObject adds the zone offset.
    /// </summary>
    private ObstacleType[,] obstaclesGrid;

    public static WorldGenerator Instance { get; private set; }
    /// <summary>
    /// The first instance becomes Instance; any later one destroys its own GameObject, so the
    /// static always refers to the first.
    /// </summary>
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    #region editor
    [Header("Editor only")]
    public bool generateWorld = false;

    [Space(10)]
    public WorldPattern wp;
    public bool generatePattern = false;

    /// <summary>
    /// Runs only outside play mode, and does nothing while both flags are set. A world is built
    /// once while worldGO is null, and clearing both flags destroys it. GenerateWorld sets
    /// generateWorld itself, which keeps a world built from code alive here.
    /// </summary>
    private void Update()
    {
        // Scene generation in editor mode
        if(generatePattern && generateWorld)
        {
            return;
        }
        if (Application.isPlaying)
        {
            return;
        }

        if (generateWorld && worldGO == null)
        {
            GenerateWorld();
        }
        else if (generatePattern && worldGO == null)
        {
            GeneratePattern();
        }
        else if (!(generateWorld || generatePattern) && worldGO != null)
        {
            Utils.Destroy(worldGO);
        }
    }

    #endregion

    /// <summary>
    /// Builds rails plus the single pattern wp at column 0, with no scenery, bonuses or end
    /// collider. The pattern must not be longer than gridLength, or the array write inside
    /// FillGridWithAnother goes out of range.
    /// </summary>
    private void GeneratePattern()
    {
        if(worldGO != null)
        {
            Utils.Destroy(worldGO);
        }
        if(wp == null)
        {
            Debug.LogError("No pattern to generate");
            return;
        }
        // Init must come first: it recreates worldGO and the grid length and type lists used
        // below.
        Init();
        GenerateRails();
        obstaclesGrid = new ObstacleType[gridLength, 3];
        Utils.Fill2D(obstaclesGrid, ObstacleType.None);
        FillGridWithAnother(obstaclesGrid, wp, 0);
        GenObstacleGrid();
    }
    /// <summary>
    /// The order matters. Init creates worldGO and the lookup tables, and the obstacle step needs
    /// the rails' colliders in place, because the delayed bonus pass raycasts against them.
    /// </summary>
    public void GenerateWorld()
    {
        if(worldGO != null) {
            Utils.Destroy(worldGO);
        }
        Init();
        GenerateRails();
        GenerateGameWonCollider();
        GenerateScenery();
        GenerateObstacles();
        generateWorld = true;
    }
    /// <summary>
    /// Removes any world left over from edit mode when play starts.
    /// </summary>
    public void OnPlay()
    {
        if(worldGO != null) {
            Utils.Destroy(worldGO);
        }
    }
    /// <summary>
    /// config must be assigned before this runs.
    /// </summary>
    public void Init()
    {
        worldGO = new GameObject("world");
        xMin = 0;
        xMax = config.length;

        // The cast truncates, so a fractional remainder such as 150.7 gives 150 columns.
        gridLength = (int)(xMax - xMin - config.beginningZoneLength - config.endZoneLength);

        typeIndexes = new Dictionary<ObstacleType, List<int>>();
        foreach (ObstacleType type in Enum.GetValues(typeof(ObstacleType)))
        {
            typeIndexes.Add(type, new List<int>());
        }
        // Example: obstacles 0 and 2 share a type, with ponderations 3 and 1. Their list becomes
        // [0,0,0,2], so obstacle 0 is picked 75% of the time. A ponderation of 0 is never picked.
        for (int index = 0; index < config.obstacles.Length; index++)
        {
            List<int> indexes = typeIndexes[config.obstacles[index].obstacle.type];
            for (int i = 0; i < config.obstacles[index].ponderation; i++)
            {
                indexes.Add(index);
            }
        }
        // Maps each placeable type to the check that decides whether it may go at a grid cell.
        generationConditions = new Dictionary<ObstacleType, GenerationCondition>();
        generationConditions.Add(ObstacleType.LowBarrier, canPutLowBarrier);
        generationConditions.Add(ObstacleType.HighBarrier, canPutHighBarrier);
        generationConditions.Add(ObstacleType.Container, canBeginContainerLine);
        generationConditions.Add(ObstacleType.ContainerRamp, canBeginContainerLine);

        bordersDrawDistance = 50;
    }
    public void GenerateGameWonCollider()
    {
        if(gameWonCollider != null)
        {
            // Placed at the level's end, at y 0, under the world root.
            Instantiate(gameWonCollider, new Vector3(xMax, 0, 0), Quaternion.identity, worldGO.transform);
        }
    }

    /// <summary>
    /// For each rail, a throwaway instance is used to measure the prefab's collider. One copy is
    /// then stretched into a single long collider, and a row of collider-less sprite tiles covers
    /// the visible span. Example: length 200, border 50 and tile width 4 give (300 / 4) + 1 = 76
    /// tiles.
    /// </summary>
    public void GenerateRails(int length, Transform parent)
    {
        railsObject = new GameObject("rails");
        railsObject.transform.SetParent(parent);
        rails = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            int wallLayer = Layers.GetLayer(LayerType.Walkable, i);

            GameObject rail = Instantiate(config.rails[i], Vector3.zero, Quaternion.identity);
            Vector2 size = rail.GetComponent<Collider2D>().bounds.size;
            Vector2 center = rail.GetComponent<Collider2D>().bounds.center;
            // The measuring instance is only needed for its collider bounds.
            Utils.Destroy(rail);
            int railsNb = (int)((length + 2 * bordersDrawDistance) / size.x) + 1;

            GameObject railForGroup = new GameObject();
            railForGroup.name = "rail" + i;
            railForGroup.layer = wallLayer;
            GameObject railCollider = Instantiate(config.rails[i], Vector3.zero, Quaternion.identity);
            Utils.Destroy(railCollider.GetComponent<SpriteRenderer>());
            // Places the collider's top edge at the rail's height: top = yPos + center.y + size.y
            // / 2 = GetRailY(i).
            float yPos = GetRailY(i) - size.y / 2 - center.y;
            // Widened by railsNb so the single collider covers the full tiled span.
            railCollider.transform.localScale = Vector3.Scale(railCollider.transform.localScale, new Vector3(railsNb, 1, 1));
            // length / 2 is integer division, so a length of 201 centres the collider at xMin +
            // 100. z is set to the rail index so the rails sit at different depths.
            railCollider.transform.position = new Vector3(xMin + (length / 2), yPos, i);
            railCollider.layer = wallLayer;
            railCollider.transform.SetParent(railForGroup.transform);

            int invisibleColliderLayer = Layers.GetLayer(LayerType.Walkable, i);
            for (int j = 0; j < railsNb; j++)
            {
                // Tiles step by one tile width, starting bordersDrawDistance before xMin.
                float xPos = xMin - bordersDrawDistance + j * size.x;
                GameObject railObj = Instantiate(config.rails[i], new Vector3(xPos, yPos, i), Quaternion.identity);
                railObj.layer = invisibleColliderLayer;
                railObj.transform.SetParent(railForGroup.transform);
                // Tiles keep only their sprite; collisions come from the stretched copy.
                Utils.Destroy(railObj.GetComponent<Collider2D>());
                
            }
            rails[i] = railForGroup;
            rails[i].transform.SetParent(railsObject.transform);
            // Gives each rail's sprites the sorting order for its rail index.
            Layers.PlaceSpritesInLayer(rails[i], SpriteLayerType.Rail, i);
        }
    }
    private void GenerateRails()
    {
        GenerateRails((int)(xMax - xMin), worldGO.transform);
    }

    /// <summary>
    /// The rails are evenly spaced. For example, hozOffset -2 and railSpacing 1.5 put rail 2 at y =
    /// 1.
    /// </summary>
    public float GetRailY(int railId)
    {
        return config.hozOffset + railId * config.railSpacing;
    }

    /// <summary>
    /// The object's current y is kept as an offset above the rail, and z becomes the rail id,
    /// matching how rails are placed.
    /// </summary>
    public void MoveObjectOnRail(GameObject go, int railId, LayerType lt)
    {
        // Move Y
        go.transform.position = new Vector3(go.transform.position.x, GetRailY(railId) + go.transform.position.y, railId);

        // Move layers
        Layers.SetLayerRecursively(go, lt, railId);
    }
    /// <summary>
    /// Same placement as MoveObjectOnRail, but uses the player-specific layer and sprite sorting.
    /// The object must carry a PlayerMovement component.
    /// </summary>
    public void MovePlayerOnRail(GameObject player, int railId, int playerId)
    {
        // Move Y
        player.transform.position = new Vector3(player.transform.position.x, GetRailY(railId) + player.transform.position.y, railId);

        // Move layers
        Layers.SetPlayerLayer(player, playerId, railId);

        // Set current rail
        player.GetComponent<PlayerMovement>().SetCurrentRail(railId);

        // Move sprite layers
        Layers.PlaceSpritesInLayer(player, SpriteLayerType.Player, railId);
    }
    /// <summary>
    /// Removes every non-trigger collider in the hierarchy and keeps triggers. Containers use this
    /// because their solid surface is the merged square collider built in GenObstacleGrid.
    /// </summary>
    void DestroyLayersRecursively(GameObject go)
    {
        foreach(Collider2D col in go.GetComponentsInChildren<Collider2D>())
        {
            if (!col.isTrigger)
            {
                Utils.Destroy(col);
            }
        }
    }
    /// <summary>
    /// xOffset is a grid column and is shifted by the beginning zone to get world x. Walkable
    /// obstacles go on the Walkable layer and others on the Rail layer. The sprite layer chosen
    /// below replaces the Layer sorting applied by the other overload.
    /// </summary>
    public GameObject GenerateObject(Obstacle obstacle, int railId, float xOffset, Transform parent = null, bool deleteCollider = false)
    {
        float trueX = xOffset + config.beginningZoneLength;
        LayerType layerType = obstacle.isWalkable ? LayerType.Walkable : LayerType.Rail;
        GameObject obj = GenerateObject(obstacle.prefab, railId, obstacle.yOffset, trueX, layerType, parent);

        if (deleteCollider)
        {
            DestroyLayersRecursively(obj);
        }

        SpriteLayerType sprLayerType;
        switch (obstacle.type)
        {
            case ObstacleType.Container:
            case ObstacleType.ContainerRamp:
                sprLayerType = SpriteLayerType.Layer;
                break;
            default:
                sprLayerType = SpriteLayerType.Obstacle;
                break;
        }

        Layers.PlaceSpritesInLayer(obj, sprLayerType, railId);
        return obj;
    }
    /// <summary>
    /// Unlike the Obstacle overload, x here is absolute world x, while y is relative to the rail. z
    /// is set to the rail id, and the parent defaults to the world root.
    /// </summary>
    public GameObject GenerateObject(GameObject prefab, int railId, float yOffset, float xOffset, LayerType lt, Transform parent = null)
    {
        if(parent == null)
        {
            parent = worldGO.transform;
        }
        GameObject obj = Instantiate(prefab, new Vector3(xOffset, GetRailY(railId) + yOffset, railId), Quaternion.identity);
        obj.transform.SetParent(parent);

        Layers.SetLayerRecursively(obj, lt, railId);
        Layers.PlaceSpritesInLayer(obj, SpriteLayerType.Layer, railId);
        return obj;
    }
    /// <summary>
    /// Fills the whole grid from config.patterns and spawns it. GenerateBonuses is invoked by name
    /// 0.1 seconds later and raycasts against the colliders created here, so renaming it breaks
    /// this call.
    /// </summary>
    void GenerateObstacles()
    {
        obstaclesGrid = new ObstacleType[gridLength, 3];
        Utils.Fill2D(obstaclesGrid, ObstacleType.None);
        FillPatternObstacleGrid(obstaclesGrid, 0, gridLength, config.patterns.ToList());
        GenObstacleGrid();
        
        Invoke("GenerateBonuses", 0.1f);
    }


    /// <summary>
    /// A flat stretch on one rail. Each position holds a grid column as x and a surface height
    /// relative to the rail as y.
    /// </summary>
    struct BonusLine
    {
        public int railId;
        public List<Vector2> positions;
    };
    /// <summary>
    /// For each rail, scans runs where the height changes by less than 0.5 between neighbouring
    /// columns, capped at bonusesLinesMaxLength. Only runs that reach the cap are kept. Example
    /// with a cap of 5 on flat ground: columns 1 to 5 form one line. The outer j++ then moves the
    /// scan to column 7, so kept lines are at least one column apart. Column 0 never starts a line,
    /// because each check needs column j-1.
    /// </summary>
    private List<BonusLine> FindBonusLines(float[,] gridHeights)
    {
        List<BonusLine> lines = new List<BonusLine>();

        for (int i = 0; i < 3; i++)
        {
            for (int j = 1; j < gridLength; j++)
            {
                List<Vector2> pos = new List<Vector2>();
                float currentHeight = gridHeights[j, i];
                while(j < gridLength &&
                    Mathf.Abs(gridHeights[j,i] - gridHeights[j-1,i]) < 0.5f &&
                    pos.Count < config.bonusesLinesMaxLength
                ){
                    pos.Add(new Vector2(j, gridHeights[j,i]));
                    j++;
                }
                if(pos.Count == config.bonusesLinesMaxLength)
                {
                    lines.Add(new BonusLine(){railId = i, positions = pos});
                }
            }
        }
        return lines;
    }
    /// <summary>
    /// Casts a 10-unit ray down from 5 units above the rail, hitting only this rail's walkable and
    /// rail layers. It returns the hit height minus the rail height, which is about 0 on the bare
    /// rail and also 0 when nothing is hit. x is used directly as world x.
    /// </summary>
    private float GetYHeight(int x, int railId)
    {
        float railY = GetRailY(railId);
        float height = railY + 5f;
        int layerMask = Layers.GetLayerMask(
            (LayerType.Walkable, railId),
            (LayerType.Rail, railId)
            );
        RaycastHit2D hit = Physics2D.Raycast(new Vector2(x, height), Vector2.down,10f, layerMask);

        if (hit.collider != null)
        {
            return hit.point.y - railY;
        }
        return 0;
    }
    /// <summary>
    /// Bonus prefabs are used in order and repeat. With 3 prefabs, the positions get 0, 1, 2, 0, 1.
    /// Each bonus is placed 1 unit above the sampled surface.
    /// </summary>
    private void GenerateLine(BonusLine line, GameObject parent)
    {
        GameObject lineObj = new GameObject("bonusLine");
        lineObj.transform.parent = parent.transform;

        int i = 0;
        foreach (Vector2 pos in line.positions)
        {
            GameObject bonus = config.bonuses[i % config.bonuses.Length];
            float xPos = pos.x;
            float yPos = pos.y + 1f;
            GenerateObject(bonus, line.railId, yPos, xPos, LayerType.Reward, lineObj.transform);
            i++;
        }
    }
    /// <summary>
    /// One randomly chosen big bonus goes over the middle position; with 5 positions, index 2 is
    /// used.
    /// </summary>
    private void GenerateBigBonus(BonusLine line, GameObject parent)
    {
        GameObject bigBonus = config.bigBonuses[UnityEngine.Random.Range(0, config.bigBonuses.Length)];
        Vector3 pos = line.positions[line.positions.Count / 2];
        GenerateObject(bigBonus, line.railId, pos.y + 1f, pos.x, LayerType.Reward, parent.transform);
    }

    /// <summary>
    /// Returns early when the world was removed before the delayed call arrived. The heights
    /// sampled here come from physics colliders, so the obstacles must already exist.
    /// </summary>
    void GenerateBonuses()
    {
        if(worldGO == null)
        {
            return;
        }
        GameObject bonuses = new GameObject("bonuses");
        bonuses.transform.parent = worldGO.transform;
        float[,] gridHeights = new float[obstaclesGrid.GetLength(0), 3];
        for(int i = 0; i < 3; i++)
        {
            for (int x = 0; x < gridHeights.GetLength(0); x++)
            {
                gridHeights[x, i] = GetYHeight(x, i);
            }
        }
        List<BonusLine> bonusLines = FindBonusLines(gridHeights);
        foreach(BonusLine bonusLine in bonusLines)
        {
            // The two rolls are independent, so a line gets a big bonus with chance (1 -
            // bonusesSaturation) * bigBonusesSaturation. For example, 0.3 and 0.5 give 0.35.
            if (UnityEngine.Random.value < config.bonusesSaturation)
            {
                GenerateLine(bonusLine, bonuses);
            }
            else if (UnityEngine.Random.value < config.bigBonusesSaturation)
            {
                GenerateBigBonus(bonusLine, bonuses);
            }
        }
    }

    /// <summary>
    /// Picks random patterns until the remaining length fits none, then writes them left to right
    /// with spaceBetweenPatterns columns between them. Example: length 100, patterns of 30 and
    /// spacing 5 leave 65, then 30, then -5, giving three patterns at offsets 0, 35 and 70. The
    /// last one ends exactly at 100.
    /// </summary>
    void FillPatternObstacleGrid(ObstacleType[,] grid, int offset, int length, List<WorldPattern> patterns)
    {
        if(offset + length > grid.GetLength(0))
        {
            throw new Exception("Trying to fill obstacle grid outside of its bounds");
        }

        // Every entry is set to true below, so the only filter on the next pattern is its length.
        bool[,] patternJCanFollowI =
            new bool[config.patterns.Length, config.patterns.Length];

        // With no previous pattern (-1), every index is returned without the length filter.
        List<int> ValidNextPatterns(int maxLength, int currentPattern)
        {
            if(currentPattern == -1)
            {
                return Enumerable.Range(0, config.patterns.Length).ToList();
            }
            List<int> nextPatterns = new List<int>();
            for (int i = 0; i < config.patterns.Length; i++)
            {
                if (patternJCanFollowI[currentPattern, i] &&
                    config.patterns[i].length <= maxLength)
                {
                    nextPatterns.Add(i);
                }
            }
            return nextPatterns;
        }

        for (int i = 0; i < config.patterns.Length; i++)
        {
            for (int j = 0; j < config.patterns.Length; j++)
            {
                patternJCanFollowI[i, j] = true;
            }
        }


        List<int> patternsTaken = new List<int>();


        while (length > 0)
        {
            List<int> nextPatterns =
                ValidNextPatterns(
                    length,
                    patternsTaken.Count == 0 ? -1 : patternsTaken[^1]
                    );

            // No pattern fits the remaining columns, so the remaining columns stay None.
            if (nextPatterns.Count == 0)
            {
                break;
            }
            int nextPattern =
                nextPatterns[UnityEngine.Random.Range(0, nextPatterns.Count)];
            patternsTaken.Add(nextPattern);
            length -= config.patterns[nextPattern].length;
            length -= config.spaceBetweenPatterns;
        }
        for (int i = 0; i < patternsTaken.Count; i++)
        {
            // Each placement may come out mirrored, because the WorldPattern overload flips a
            // coin.
            FillGridWithAnother(grid, config.patterns[patternsTaken[i]], offset);
            offset += config.patterns[patternsTaken[i]].length;
            offset += config.spaceBetweenPatterns;
        }
    }

    /// <summary>
    /// Lays x and then y into a scratch grid. For each rail, it checks only the first obstacle of y
    /// against the placement rules, which look back up to 7 columns and can reach into x. An empty
    /// pattern is always accepted.
    /// </summary>
    bool PatternYCanFollowX(WorldPattern x, WorldPattern y)
    {
        if(x.length == 0 || y.length == 0)
        {
            return true;
        }
        int length = x.length + y.length;
        ObstacleType[,] grid = new ObstacleType[length, 3];
        FillGridWithAnother(grid, x, 0);
        FillGridWithAnother(grid, y, x.length);

        for (int i = 0; i < 3; i++)
        {
            bool obstacleEncountered = false;
            for (int j = x.length; j < length; j++)
            {
                switch (grid[j, i])
                {
                    case ObstacleType.HighBarrier:
                        if(!canPutHighBarrier(grid, j, i))
                        {
                            return false;
                        }
                        obstacleEncountered = true;
                        break;
                    case ObstacleType.LowBarrier:
                        if (!canPutLowBarrier(grid, j, i))
                        {
                            return false;
                        }
                        obstacleEncountered = true;
                        break;
                    case ObstacleType.ContainerRamp:
                        if (!canBeginContainerLine(grid, j, i))
                        {
                            return false;
                        }
                        obstacleEncountered = true;
                        break;
                    case ObstacleType.Container:
                        // A container continuing a run is accepted as is; only the first container
                        // of a run has to pass the line-start rule.
                        if (j > 0 && grid[j-1, i] != ObstacleType.Container)
                        {
                            if (!canBeginContainerLine(grid, j, i))
                            {
                                return false;
                            }
                        }
                        obstacleEncountered = true;
                        break;
                    case ObstacleType.None: break;
                }
                if (obstacleEncountered)
                {
                    break;
                }
            }
        }

        return true;
    }
    /// <summary>
    /// Overlays the subgrid starting at column offset. None cells leave the existing value, so
    /// obstacles from earlier fills are kept unless overwritten.
    /// </summary>
    void FillGridWithAnother(ObstacleType[,] grid, ObstacleType[,] subgrid, int offset)
    {
        if (offset + subgrid.GetLength(0) > grid.GetLength(0))
        {
            throw new Exception("Trying to fill obstacle grid outside of its bounds");
        }

        for (int i = 0; i < subgrid.GetLength(0); i++)
        {
            for (int j = 0; j < 3; j++)
            {
                ObstacleType type = subgrid[i, j];
                if (type != ObstacleType.None)
                {
                    grid[i + offset, j] = type;
                }
            }
        }
    }
    /// <summary>
    /// Half the time the pattern's Symmetric() grid is used instead. This overload has no bounds
    /// check, so offset plus pattern length must not exceed the grid's column count.
    /// </summary>
    void FillGridWithAnother(ObstacleType[,] grid, WorldPattern pattern, int offset)
    {
        ObstacleGrid patternGrid;
        if (UnityEngine.Random.Range(0f, 1f) < 0.5f)
        {
            patternGrid = pattern.grid;
        }
        else
        {
            patternGrid = pattern.Symmetric();
        }
        for (int i = 0; i < patternGrid.grid.Count; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                ObstacleType type = patternGrid[i, j];
                if (type != ObstacleType.None)
                {
                    grid[i + offset, j] = type;
                }
            }
        }
    }

    /// <summary>
    /// Fills columns with weighted random obstacles, continuing container runs found in the
    /// existing grid. Example: averageContainerLineLength 6 and minContainerLineLength 2 give a
    /// stop chance of 0.25. A run always reaches 2 columns and then continues each column with 75%
    /// chance. If the two settings are equal, the division gives infinity and runs stop exactly at
    /// the minimum.
    /// </summary>
    void FillRandomObstacleGrid(ObstacleType[,] grid, int offset, int length)
    {
        if (offset + length > grid.GetLength(0))
        {
            throw new Exception("Trying to fill obstacle grid outside of its bounds");
        }

        // Seeded from the existing grid, so a column just before offset can extend an earlier run.
        int[,] containerLengths = FindContainerLengths(grid);
        float containerStopChance =
            1.0f / (config.averageContainerLineLength - config.minContainerLineLength);

        for (int i = offset; i < offset + length; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                ObstacleType type;
                // Run length on this rail ending at the previous column; 0 means no container run
                // is open.
                int length0 = i > 0 ? containerLengths[i - 1, j] : 0;
                if (length0 != 0)
                {
                    if (length0 < config.minContainerLineLength ||
                        UnityEngine.Random.value > containerStopChance)
                    {
                        type = ObstacleType.Container;
                    }
                    else
                    {
                        type = ObstacleType.None;
                    }
                }
                else
                {
                    // Weights are saturations times 10, truncated, against a fixed 50 for None.
                    // For example, lowBarrierSaturation 0.5 alone gives 5 out of 55.
                    List<(ObstacleType, int)> ponderations =
                        new List<(ObstacleType, int)>();

                    if (canBeginContainerLine(grid, i, j))
                    {
                        // The ramp-or-container choice is made before weighting, so only one of
                        // the two enters the draw.
                        ObstacleType containerType =
                            (UnityEngine.Random.value < config.containerRampsProportion) ?
                            ObstacleType.ContainerRamp : ObstacleType.Container;
                        ponderations.Add(
                            (containerType, (int)(config.containersSaturation * 10))
                            );
                    }
                    if (canPutLowBarrier(grid, i, j))
                    {
                        ponderations.Add(
                            (ObstacleType.LowBarrier, (int)(config.lowBarrierSaturation * 10))
                            );
                    }
                    if (canPutHighBarrier(grid, i, j))
                    {
                        ponderations.Add(
                            (ObstacleType.HighBarrier, (int)(config.highBarrierSaturation * 10))
                            );
                    }
                    ponderations.Add((ObstacleType.None, 50));

                    type = ChooseObstacle(ponderations);
                }
                // Keeps run lengths matching FindContainerLengths: a ramp starts a run at 1, and
                // anything else ends it.
                switch (type)
                {
                    case ObstacleType.Container:
                        containerLengths[i, j] = length0 + 1;
                        break;
                    case ObstacleType.ContainerRamp:
                        containerLengths[i, j] = 1;
                        break;
                    default:
                        containerLengths[i, j] = 0;
                        break;
                }
                grid[i, j] = type;
            }
        }
    }

    /// <summary>
    /// Expands each weight into that many copies and picks one uniformly. The list must not end up
    /// empty; the caller always adds None with weight 50.
    /// </summary>
    ObstacleType ChooseObstacle(List<(ObstacleType, int)> ponderations)
    {
        List<ObstacleType> possibilities = new List<ObstacleType>();
        foreach ((ObstacleType type, int saturation) in ponderations)
        {
            for (int i = 0; i < saturation; i++)
            {
                possibilities.Add(type);
            }
        }
        return possibilities[UnityEngine.Random.Range(0, possibilities.Count)];
    }

    /// <summary>
    /// Runs in two passes. First it builds container lines, each with one merged collider and
    /// decorative containers. Then it spawns every other non-empty cell as a single obstacle.
    /// </summary>
    void GenObstacleGrid()
    {
        GameObject obstacles = new GameObject("Obstacles");
        obstacles.transform.parent = worldGO.transform;

        // Containers
        List<Container> lines = FindContainerLines(obstaclesGrid);

        int id = 0;
        foreach (Container line in lines)
        {
            // Create Container Line Parent
            GameObject containerLineObj = new GameObject("Container" + id);
            containerLineObj.transform.parent = obstacles.transform;

            float xOffset = 0;
            // Choose random container to generate
            int obsIndex = ChooseRandomObstacleOfType(ObstacleType.Container);
            Obstacle containerRef = config.obstacles[obsIndex].obstacle;

            ContainerColor color = containerRef.color;
            int rampIndex =
                ChooseRandomObstacleOfType(ObstacleType.ContainerRamp, color);
            Obstacle rampRef = config.obstacles[rampIndex].obstacle;

            // Example: a line of 10 columns with a ramp of width 2 and containers of width 3
            // leaves 8, which fits 2 containers starting 2 units in.
            float sizeRemaining = line.length;
            if (line.hasRamp)
            {
                xOffset += rampRef.width;
                // Generate Ramp at ramp y offset
                GenerateObject(rampRef, line.railId, line.beginningIndex + (rampRef.width / 2f), 
                    containerLineObj.transform, false);
                sizeRemaining -= rampRef.width;
            }
            else
            {
                // Without a ramp, the first container's centre is set half a width in, so its left
                // edge meets the line start.
                xOffset = containerRef.width / 2f;
            }
            int containerNb = (int)(sizeRemaining / containerRef.width);

            // A line too short for one container gets no containers; a ramp, if present, is
            // already spawned.
            if (containerNb == 0)
            {
                continue;
            }

            // Generate first container
            GameObject firstContainer =
                GenerateObject(containerRef, line.railId, line.beginningIndex + xOffset, 
                null, false);

            Collider2D firstContainerCol = firstContainer.GetComponent<Collider2D>();

            // Generate corresponding square collider
            GameObject squareCollider = Instantiate(squarePrefab);

            Utils.Destroy(squareCollider.GetComponent<SpriteRenderer>());
            // Distance from the container's pivot to its collider centre, reused for the last
            // container, which sits containerNb - 1 widths further along.
            float firstContainerBoundsCenterOffset = firstContainerCol.bounds.center.x - firstContainer.transform.position.x;
            // The left edge of the first collider, pulled back a quarter ramp width when a ramp
            // leads in.
            float containerLineStart = 
                firstContainer.transform.position.x + firstContainerBoundsCenterOffset 
                - (firstContainerCol.bounds.size.x / 2f) 
                - (line.hasRamp ? rampRef.width / 4f : 0f);
            float containerLineEnd = firstContainer.transform.position.x + 
                ((containerNb - 1) * containerRef.width) + firstContainerBoundsCenterOffset +
                (firstContainerCol.bounds.size.x / 2f);
            // squarePrefab is a 1x1 square, so its scale equals the collider size spanning
            // containerLineStart to containerLineEnd.
            squareCollider.transform.position = new Vector3((containerLineStart + containerLineEnd) / 2f,
                firstContainerCol.bounds.center.y, firstContainerCol.bounds.center.z);
            squareCollider.transform.localScale = new Vector3(
                containerLineEnd - containerLineStart, 
                firstContainerCol.bounds.size.y, 1f);
            squareCollider.transform.parent = containerLineObj.transform;
            int wallLayer = Layers.GetLayer(LayerType.Walkable, line.railId);
            squareCollider.layer = wallLayer;
            Utils.Destroy(firstContainer);

            // Instantiate containers
            for (int i = 0; i < containerNb; i++)
            {
                Obstacle container = config.obstacles[ChooseRandomObstacleOfType(ObstacleType.Container, color)].obstacle;
                GenerateObject(container, line.railId, line.beginningIndex + xOffset + (i * containerRef.width),
                    containerLineObj.transform, true);
            }
            id++;
        }
        // Barriers use the grid column as x and the grid rail as rail id; container cells were
        // handled above.
        for (int i = 0; i < gridLength; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                ObstacleType obsType = obstaclesGrid[i, j];
                if (obsType != ObstacleType.None &&
                    obsType != ObstacleType.Container &&
                    obsType != ObstacleType.ContainerRamp)
                {
                    int obstacleIndex = ChooseRandomObstacleOfType(obsType);

                    Obstacle obstacle = config.obstacles[obstacleIndex].obstacle;
                    GenerateObject(obstacle, j, i, obstacles.transform, false);
                }
            }
        }
    }

    /// <summary>
    /// On each rail, a run starts at a Container or ContainerRamp cell and extends over the
    /// following Container cells only. A ramp after containers therefore starts a new line.
    /// Example: C C R C N gives a 2-column line at column 0 and a ramped 2-column line at column 2.
    /// </summary>
    private List<Container> FindContainerLines(ObstacleType[,] grid)
    {
        List<Container> containerLines = new List<Container>();
        for (int i = 0; i < 3; i++)
        {
            int j = 0;
            while(j < gridLength)
            {
                ObstacleType type = grid[j, i];
                if(type == ObstacleType.Container || type == ObstacleType.ContainerRamp)
                {
                    int start = j;
                    j++;
                    while (j < gridLength && grid[j, i] == ObstacleType.Container)
                    {
                        j++;
                    }
                    containerLines.Add(new Container()
                    {
                        railId = i,
                        beginningIndex = start,
                        length = j - start,
                        hasRamp = type == ObstacleType.ContainerRamp
                    });
                }
                else
                {
                    j++;
                }
            }
            
        }
        return containerLines;
    }

    /// <summary>
    /// Counts consecutive container cells per rail, with a ramp restarting at 1. Example: R C C N C
    /// gives 1 2 3 0 1.
    /// </summary>
    private int[,] FindContainerLengths(ObstacleType[,] grid)
    {
        int[,] containerLengths = new int[grid.GetLength(0), 3];
        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < grid.GetLength(0); j++)
            {
                int length0 = j > 0 ? containerLengths[j - 1, i] : 0;
                switch (grid[j, i])
                {
                    case ObstacleType.Container:
                        containerLengths[j, i] = length0 + 1;
                        break;
                    case ObstacleType.ContainerRamp:
                        containerLengths[j, i] = 1;
                        break;
                    default:
                        containerLengths[j, i] = 0;
                        break;
                }
            }
        }
        return containerLengths;
    }
    /// <summary>
    /// Uses the weighted lists from Init. A colour filter keeps the weighting among the matching
    /// entries, and ContainerColor.Null means no filter. The list for the type must be non-empty.
    /// </summary>
    int ChooseRandomObstacleOfType(ObstacleType type, ContainerColor color = ContainerColor.Null)
    {
        if(color != ContainerColor.Null)
        {
            List<int> indexes = typeIndexes[type].Where(x => config.obstacles[x].obstacle.color == color).ToList();
            return indexes[UnityEngine.Random.Range(0, indexes.Count)];
        }
        return typeIndexes[type][UnityEngine.Random.Range(0, typeIndexes[type].Count)];
    }
    public delegate bool GenerationCondition(ObstacleType[,] grid, int i, int railId);
    /// <summary>
    /// Needs the 7 previous columns on the rail to be empty; columns before the grid start are not
    /// checked. Then no container or ramp may lie within minSpaceBetweenContainers - 1 columns
    /// back. That second check only adds anything when the setting exceeds 8.
    /// </summary>
    bool canBeginContainerLine(ObstacleType[,] grid, int i, int railId)
    {
        int length = grid.GetLength(0);
        for (int j = 1; j < 8; j++)
        {
            int k = i - j;
            if (k < 0 || k >= length)
            {
                break;
            }
            if(grid[k, railId] != ObstacleType.None)
            {
                return false;
            }
        }
        for(int j = 1; j < config.minSpaceBetweenContainers; j++)
        {
            if(j > i)
            {
                break;
            }
            ObstacleType type = grid[i - j, railId];
            if(type == ObstacleType.Container || type == ObstacleType.ContainerRamp)
            {
                return false;
            }
        }

        return true;
    }
    /// <summary>
    /// Allowed only when the 7 previous columns on this rail are empty; the check stops at the
    /// grid's start.
    /// </summary>
    bool canPutHighBarrier(ObstacleType[,] grid, int i, int railId)
    {
        int length = grid.GetLength(0);
        for (int j = 1; j < 8; j++)
        {
            int k = i - j;
            if (k < 0 || k >= length)
            {
                break;
            }
            if (grid[k, railId] != ObstacleType.None)
            {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Same 7-column look-back as canPutHighBarrier, so both barrier types follow one spacing rule.
    /// </summary>
    bool canPutLowBarrier(ObstacleType[,] grid, int i, int railId)
    {
        int length = grid.GetLength(0);
        for (int j = 1; j < 8; j++)
        {
            int k = i - j;
            if (k < 0 || k >= length)
            {
                break;
            }
            if (grid[k, railId] != ObstacleType.None)
            {
                return false;
            }
        }
        return true;
    }
    #region background
    /// <summary>
    /// Backgrounds are built before props; both need Init to have created worldGO.
    /// </summary>
    public void GenerateScenery()
    {
        GenerateBackgrounds();
        GenerateProps();
    }
    /// <summary>
    /// Tiles copies of one template across the level plus both borders, keeping the template's y
    /// and z. Example: xMax 200, border 50 and width 40 give ceil(300 / 40) = 8 copies, centred
    /// from x = -30 in steps of 40.
    /// </summary>
    void GenerateBackground(GameObject bg)
    {
        float zPos = bg.transform.position.z;
        float cameraPos = Camera.main.transform.position.x;
        SpriteRenderer spriteRenderer = bg.GetComponent<SpriteRenderer>();
        var sprite = spriteRenderer.sprite;
        float width = sprite.bounds.size.x * bg.transform.localScale.x;
        int copiesNb = Mathf.CeilToInt((xMax - (xMin) + (2 * bordersDrawDistance)) / width);


        for (int i = 0; i < copiesNb; i++)
        {
            float xPos = xMin - bordersDrawDistance + ((width * i)) + (width / 2);
            Vector3 pos = new Vector3(xPos, bg.transform.position.y, zPos);
            GameObject instance = Instantiate(bg, pos, Quaternion.identity, backgroundsObj.transform);
            backgrounds.Add(instance);
        }
    }
    /// <summary>
    /// Each child of config.backgrounds is a separate template, tiled on its own; the group is then
    /// attached to the world root.
    /// </summary>
    void GenerateBackgrounds()
    {
        backgrounds = new List<GameObject>();
        backgroundsObj = new GameObject("backgrounds");
        for (int i = 0; i < config.backgrounds.transform.childCount; i++)
        {
            GameObject bg = config.backgrounds.transform.GetChild(i).gameObject;
            GenerateBackground(bg);
        }
        backgroundsObj.transform.parent = worldGO.transform;
        backgroundsObj.transform.position = new Vector3(0f, 0f, 0f);
    }
    /// <summary>
    /// Patterns not marked Background count as foreground.
    /// </summary>
    void GenerateProps()
    {
        if(worldGO == null)
        {
            return;
        }
        List<PropPattern> backgroundPatterns = new List<PropPattern>();
        List<PropPattern> foregroundPatterns = new List<PropPattern>();
        foreach(PropPattern propPattern in config.propPatterns)
        {
            if(propPattern.propType == PropType.Background)
            {
                backgroundPatterns.Add(propPattern);
            }
            else
            {
                foregroundPatterns.Add(propPattern);
            }
        }
        GenerateBackgroundProps(backgroundPatterns);
        GenerateForegroundProps(foregroundPatterns);
        GenerateBackgroundLights();
    }

    /// <summary>
    /// Lights repeat from x 0 every backgroundLight.width units while below xMax, at z 4. The width
    /// must be positive for the loop to end.
    /// </summary>
    void GenerateBackgroundLights()
    {
        GameObject group = new GameObject("backgroundLights");
        group.transform.parent = worldGO.transform;
        float currentPos = 0;
        while(currentPos < xMax)
        {
            SpriteLayerType layerType = SpriteLayerType.BackgroundLights;
            float yOffset = config.backgroundLight.yOffset;
            Vector3 pos = new Vector3(currentPos, yOffset, 4);
            GameObject obj = Instantiate(config.backgroundLight.prefab, pos, Quaternion.identity, group.transform);
            Layers.PlaceSpritesInLayer(obj, layerType, -1);
            currentPos += config.backgroundLight.width;
        }
    }

    /// <summary>
    /// Every slot advances by the drawn pattern's width, even when the saturation roll leaves it
    /// empty. The jitter, drawn from -3 to 3, sets z and half of it offsets y. Half of the placed
    /// props are turned 180 degrees about y to face the other way.
    /// </summary>
    void GenerateForegroundProps(List<PropPattern> patterns)
    {
        int patternNb = patterns.Count;
        if(patternNb == 0)
        {
            return;
        }
        float amplitude = 3f;
        GameObject propGroup = new GameObject("foregroundProps");
        propGroup.transform.parent = worldGO.transform;
        float currentPos = 0;
        while (currentPos < xMax)
        {
            PropPattern pattern = patterns[UnityEngine.Random.Range(0, patternNb)];
            if (UnityEngine.Random.Range(0f, 1f) < config.foregroundPropsSaturation)
            {
                SpriteLayerType layerType = SpriteLayerType.ForegroundProps;
                float jitter = UnityEngine.Random.Range(-amplitude, amplitude);
                float yOffset = (pattern.yOffset) + (jitter / 2f);
                Vector3 pos = new Vector3(currentPos, yOffset, jitter);
                GameObject obj = Instantiate(pattern.prefab, pos, Quaternion.identity, propGroup.transform);
                Layers.PlaceSpritesInLayer(obj, layerType, -1);
                
                if (UnityEngine.Random.Range(0f, 1f) < 0.5f)
                {
                    obj.transform.Rotate(new Vector3(0f, 1f, 0f), 180f);
                }
            }
            currentPos += pattern.width;
        }
    }
    /// <summary>
    /// Redraws until the pick differs from the last diversity picks, with diversity = min(5, count
    /// - 1). With 3 patterns, each pick differs from the previous two; with 1 pattern, no check is
    /// made. Props sit relative to rail 2 at z 4, and pattern widths must be positive for the loop
    /// to end.
    /// </summary>
    void GenerateBackgroundProps(List<PropPattern> patterns)
    {
        int patternNb = patterns.Count;
        if (patternNb == 0)
        {
            return;
        }
        int diversity = Math.Min(5, patternNb - 1);
        List<int> indexes = new List<int>();
        GameObject propGroup = new GameObject("backgroundProps");
        propGroup.transform.parent = worldGO.transform;
        float currentPos = 0;
        while (currentPos < xMax)
        {
            int randomPiecePtn = -1;
            bool verified;
            do
            {
                randomPiecePtn = UnityEngine.Random.Range(0, patternNb);
                verified = true;
                // Walks back over at most the last diversity entries of the history.
                for (int i = indexes.Count - 1; i >= 0 && i > indexes.Count - diversity - 1; i--)
                {
                    if (randomPiecePtn == indexes[i])
                    {
                        verified = false;
                    }
                }
            } while (!verified);

            PropPattern pattern = patterns[randomPiecePtn];
            indexes.Add(randomPiecePtn);

            // Handle layer
            SpriteLayerType layerType = SpriteLayerType.BackgroundProps;

            // Handle position
            float yOffset = pattern.yOffset + GetRailY(2);
            float zOffset = 4;
            Vector3 pos = new Vector3(currentPos, yOffset, zOffset);

            // Create instance
            GameObject obj = Instantiate(pattern.prefab, pos, Quaternion.identity, propGroup.transform);
            Layers.PlaceSpritesInLayer(obj, layerType, -1);
            currentPos += pattern.width;
        }
    }

    #endregion

    /// <summary>
    /// A container run in grid units: it starts at column beginningIndex, and length counts every
    /// cell including the ramp cell.
    /// </summary>
    struct Container
    {
        public int railId;
        public int beginningIndex;
        public int length;
        public bool hasRamp;
    }
}
