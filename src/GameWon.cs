using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class GameWon : MonoBehaviour
{
    /// <summary>
    /// The game event to be raised when the player completes the game.
    /// </summary>
    public GameEvent gameWonEvent;
    
    /// <summary>
    /// Called when a 2D collider enters the trigger on this game object.
    /// </summary>
    /// <param name="collision">The collider that entered the trigger.</param>
    public void OnTriggerEnter2D(Collider2D collision)
    {
        // Any player reaching the goal wins for both.
        if (collision.CompareTag("Player"))
        {
            // Passed through a shared event asset so the goal does not need a reference to the
            // game manager.
            gameWonEvent.Raise();
        }
    }
}
