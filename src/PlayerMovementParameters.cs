/*
 * Tuning values read by PlayerMovement; the slide, rail-change and blink times are compared
 * against elapsed seconds.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "PlayerMovementObj", menuName = "ScriptableObjects/PlayerMovementParameters")]
public class PlayerMovementParameters : ScriptableObject
{
    [Header("Hit")]
    [Min(0)]
    [Tooltip("When hitting an obstacle, the player speed will be taken back to its speed <this variable> seconds before the hit.")]
    public float hitDecreaseSpeedTime;

    // PERSONAL STATS
    [Header("Movement")]
    public float jumpHeight = 3.0f;
    /// <summary>
    /// The speed a player starts with: PlayerMovement sets currentSpeed to it in Start.
    /// </summary>
    public float initialSpeed = 5f;
    [Min(0)]
    public float accelerationIncrement = 0.005f;
    public float gravityScale = 10;
    /// <summary>
    /// Gravity multiplier while falling; gravityScale applies while rising and also sets the jump
    /// force.
    /// </summary>
    public float fallingGravityScale = 10;

    [Header("Slide")]
    public float minSlideTime = 0.5f;
    /// <summary>
    /// A slide lasts at least minSlideTime when the key is released early, and at most maxSlideTime
    /// when the key is held.
    /// </summary>
    public float maxSlideTime = 1f;

    [Header("Miscellaneous")]
    public float minRailChangeDelay = 0.1f;
    [Min(0)]
    [Tooltip("Time between two blinks when the player is in recovery mode.")]
    public float recoveryBlinkingTime = 0.2f;
    public Color recoveryBlinkingColor = Color.red;

    [Header("Camera Shaking")]
    [Min(0)]
    public float hitShakeAmount = 0.7f;
    public float hitShakeDuration = 1.5f;
    
    [Min(0)]
    public float landShakeAmount = 0.3f;
    public float landShakeDuration = 0.5f;
    
    [Min(0)]
    public float slideShakeAmount = 0.2f;
    public float slideShakeDuration = 0.5f;

}
