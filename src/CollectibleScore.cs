using UnityEngine;

public class CollectibleScore : MonoBehaviour
{
    /// <summary>
    /// The bonus points awarded when this collectible score item is collected.
    /// </summary>
    public int bonus;

    /// <summary>
    /// The sound played when this collectible score item is collected.
    /// </summary>
    public AudioParam collectSound;

    /// <summary>
    /// Called when a collider2D enter in trigger mode on this object
    /// </summary>
    /// <param name="collision">The collider2D that collide with this object</param>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Only players collect; bullets and obstacles pass through.
        if (collision.gameObject.CompareTag("Player"))
        {
            collectSound.Play(transform.position);
            
            // Goes through StaticClass.gm so the same pickup works in any game mode; the tutorial
            // managers ignore the new score.
            StaticClass.gm.SetScore(StaticClass.gm.GetScore() + bonus);
            // Destroyed after the sound, which plays at a point and so outlives this object.
            Destroy(gameObject);
        }
    }
}
