/*
 * Data asset describing one kind of obstacle for world generation: its prefab, type, whether it
 * can be walked on, width, vertical offset and container color.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ObstacleObject", menuName = "ScriptableObjects/Obstacle")]
public class Obstacle : ScriptableObject
{
    public GameObject prefab;
    public ObstacleType type;

    [Tooltip("If true, this object can be walked on.")]
    public bool isWalkable;
    [Tooltip("Used for containers to place them next to each other.")]
    public float width;
    [Tooltip("This determines how the object is placed during world generation.")]
    public float yOffset;


    [Header("Only for containers or container ramps.")]
    public ContainerColor color;
}
