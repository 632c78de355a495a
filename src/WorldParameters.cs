/*
 * A ScriptableObject asset, created from the editor's asset menu, that holds world-generation
 * settings: prefab arrays for rails, bonuses, weighted obstacles, fixed patterns and props, plus
 * numeric tuning for track length, rail spacing, zone lengths and random saturation levels. It has
 * no logic of its own; it only stores values, and their meaning comes from the code that reads the
 * asset.
 */
using UnityEngine;

[CreateAssetMenu (fileName = "WorldParametersObject", menuName = "ScriptableObjects/WorldParameters", order = 1)]
public class WorldParameters : ScriptableObject {

    [Header("Prefabs")]
    [Space(20)]
    [Tooltip ("There should be one per line minimum.")]
    public GameObject[] rails;

    [Header("Backgrounds")]
    [Space(20)]
    public GameObject backgrounds;

    [Header("Obstacles")]
    public ObstacleConfig[] obstacles;
    
    [Header("Pattern Generation")]
    [Space(20)]
    public WorldPattern[] patterns;

    [Header("Bonuses")]
    [Space(20)]
    public GameObject[] bonuses;
    public GameObject[] bigBonuses;

    [Header("Props")]
    [Space(20)]
    public PropPattern[] propPatterns;
    public PropPattern backgroundLight;

    [Header("General")]
    [Range(0.1f, 5f)]
    public float railSpacing = 2.5f;
    [Range(-5f, 0f)]
    public float hozOffset = -3.9f;
    public float length = 300f;
    public float beginningZoneLength = 10f;
    public float endZoneLength = 10f;
    public int spaceBetweenPatterns = 10;
    public int bonusesLinesMaxLength = 5;
    [Range(0f, 1f)]
    public float bonusesSaturation = 0.5f; 
    [Range(0f, 1f)]
    public float bigBonusesSaturation = 0.5f; 

    /// <summary>
    /// Both this header and the one below it attach to averageContainerLineLength, so the inspector
    /// shows them stacked above that field.
    /// </summary>
    [Header("Random Generation")]
    [Space(20)]

    [Header("Random Generation/Containers")]
    [Tooltip ("This is in Unity units, not in container count. \r\n" +
    "    For instance, a container of width 4 which for we want a 10-average line length,\r\n" +
    "    requires a 40 average line length here.")]
    [Range(4, 200)]
    public int averageContainerLineLength = 5;
    [Range(2, 200)]
    [Tooltip("As for averageContainerLineLength, this is in Unity units, not in container count.")]
    public int minContainerLineLength = 5;
    [Range(2, 40)]
    public int minSpaceBetweenContainers = 10;

    [Range(0f, 1f)]
    public float containersSaturation = 0.5f;
    [Tooltip("Random Generation/Proportion of container lines beginning by a ramp.")]
    [Range(0f, 1f)]
    public float containerRampsProportion = 0.5f; 

    [Header("Random Generation/Other Obstacles")]
    [Range(0f, 1f)]

    public float lowBarrierSaturation = 0.5f;
    [Range(0f, 1f)]
    public float highBarrierSaturation = 0.5f;
    /// <summary>
    /// Unlike the other saturation fields, no Range attribute limits this one in the inspector.
    /// </summary>
    public float foregroundPropsSaturation = 0.5f;

}

[System.Serializable]
public struct ObstacleConfig {
    public Obstacle obstacle;
    [Tooltip("coefficient to ponder probability of finding this object among objects of the same type")]
    [Min (1)]
    public int ponderation;

    /// <summary>
    /// Assigns both fields as given; the Min(1) limit only affects inspector edits, so a
    /// ponderation of zero or less passed here is kept.
    /// </summary>
    public ObstacleConfig(Obstacle obstacle, int ponderation) {
        this.obstacle = obstacle;
        this.ponderation = ponderation;
    }
}
