using UnityEngine;

public class Bullet : MonoBehaviour
{
    /// <summary>
    /// Set the speed of the bullet
    /// </summary>
    /// <param name="bulletSpeed">The speed of the bullet</param>
    public void SetFire(float bulletSpeed)
    {
        // Always fires to the right, the direction the players run; the speed is not scaled by
        // anything else.
        GetComponent<Rigidbody2D>().velocity = bulletSpeed * Vector2.right;
    }

    /// <summary>
    /// Handle collisions with gameobject
    /// </summary>
    /// <param name="collision">Collider2D of the gameobject</param>
    public void OnTriggerEnter2D(Collider2D collision)
    {
        // Only obstacles use up a bullet; other triggers let it pass through.
        if (collision.CompareTag("Obstacle"))
        {
            // Obstacles without an IDamageable still destroy the bullet but take no damage.
            collision.gameObject.GetComponent<IDamageable>()?.GetDamage(1);
            Destroy(gameObject);
        }
    }

}
