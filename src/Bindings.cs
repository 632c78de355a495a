/*
 * Holds keyboard keys as static fields: a One set on letter keys and a Two set on arrow keys, each
 * with direction and lock keys, plus one shared start key.
 */
using UnityEngine;

/// <summary>
/// Classe permettant de gérer les touches du clavier
/// </summary>
public class Bindings : ScriptableObject
{
    /// <summary>
    /// Static, so every Bindings asset and caller share these values rather than storing them per
    /// asset.
    /// </summary>
    public static KeyCode leftOne = KeyCode.A;
    public static KeyCode rightOne = KeyCode.D;
    public static KeyCode upOne = KeyCode.W;
    public static KeyCode downOne = KeyCode.S;
    public static KeyCode lockOne = KeyCode.O;

    public static KeyCode leftTwo = KeyCode.LeftArrow;
    public static KeyCode rightTwo = KeyCode.RightArrow;
    public static KeyCode upTwo = KeyCode.UpArrow;
    public static KeyCode downTwo = KeyCode.DownArrow;
    public static KeyCode lockTwo = KeyCode.P;

    public static KeyCode start = KeyCode.Space;
}
