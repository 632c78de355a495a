using UnityEngine;

public class StaticClass : MonoBehaviour
{
    /// <summary>
    /// Static fields keep their values across scene loads, so every scene reads one shared state.
    /// </summary>
    public static int playersCount;

    public static long score = 0;

    public static GameManagerInterface gm;

    public static bool playerLocked = false;

    public static string player0Character;
    public static string player1Character;

    // Input for controlling the game (PlayerMovement, dashing)
    // Two values, for each players
    public static InputType inputType0 = InputType.Keyboard;
    /// <summary>
    /// Index 0 is player one and index 1 is player two; both start as keyboard.
    /// </summary>
    public static InputType inputType1 = InputType.Keyboard;
}
