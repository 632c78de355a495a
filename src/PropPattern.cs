/*
 * Data asset for one prop kind: its prefab, type, vertical offset and width, used for placement.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Prop", menuName = "ScriptableObjects/PropPattern")]
public class PropPattern : ScriptableObject
{
    public GameObject prefab;    
    public float yOffset;
    public PropType propType;
    public float width;
}
