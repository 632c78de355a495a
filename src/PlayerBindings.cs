/*
 * Per-player key assignments stored in an asset; PlayerMovement reads these key codes and uses
 * them as keys in its input buffer.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "PlayerBindingsObject", menuName = "ScriptableObjects/PlayerBindings")]
public class PlayerBindings : ScriptableObject
{
    public KeyCode jump = KeyCode.Space;
    public KeyCode left = KeyCode.D;
    public KeyCode right = KeyCode.Q;
    public KeyCode slide = KeyCode.LeftControl;
    public KeyCode shoot = KeyCode.E;
}
