using UnityEngine;

public class CollectibleSpeed : MonoBehaviour
{
    /// <summary>
    /// Speed gained by the player
    /// </summary>
    public float speedBonus;

    /// <summary>
    /// Sound played on collision with this object
    /// </summary>
    public AudioParam collectSound;

    /// <summary>
    /// Called when a collider2D enter in trigger mode on this object
    /// </summary>
    /// <param name="collision">The collider2D that collide with this object</param>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            collectSound.Play(transform.position);

            // Assumes every object tagged Player has a PlayerMovement on the root; otherwise this
            // throws.
            var playerMovement = collision.gameObject.GetComponent<PlayerMovement>();
            playerMovement.AddSpeed(speedBonus);
            playerMovement.Heal();

            // Player is searched among the children as well, and must exist because it is used
            // without a null check.
            var player = collision.gameObject.GetComponentInChildren<Player>();
            // Heal particles are optional on the prefab.
            if (player.healParticles != null)
            {
                player.healParticles.Play();
            }

            Destroy(gameObject);
        }
    }
}
