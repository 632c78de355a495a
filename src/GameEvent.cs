using UnityEngine;

/// <summary>
/// Event manager class for a Game
/// </summary>
[CreateAssetMenu(fileName = "GameEventObject", menuName = "ScriptableObjects/GameEvent")]
public class GameEvent : ScriptableObject
{
    /// <summary>
    /// Delegate for an event
    /// </summary>
    public delegate void Event();

    /// <summary>
    /// Event that can be executed or added to
    /// </summary>
    public event Event OnEventRaised;

    /// <summary>
    /// Raise the event if it exists
    /// </summary>
    public void Raise()
    {
        // Without subscribers the event is null, and invoking it would throw.
        if (OnEventRaised != null) OnEventRaised();
    }
}
