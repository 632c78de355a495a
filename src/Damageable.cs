using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class Damageable : MonoBehaviour, IDamageable
{
    /// <summary>
    /// Gameobject for the instantiate explosion particle effect
    /// </summary>
    public GameObject explosion;
    
    /// <summary>
    /// Position of the explosion particle
    /// </summary>
    public Transform positionExplosion;

    /// <summary>
    /// Sound played on collision with this object
    /// </summary>
    public AudioParam explosionSound;

    /// <summary>
    /// Health of the obstacle
    /// </summary>
    public int health = 1;

    /// <summary>
    /// Method to damage the obstacle
    /// </summary>
    /// <param name="damage">Damage on the obstacle</param>
    public void GetDamage(int damage)
    {
        health -= damage;
        // Death at zero or below, so a hit bigger than the remaining health still kills in one
        // call.
        if(health <= 0)
        {
            GameObject go = Instantiate(explosion, positionExplosion.transform.position, positionExplosion.transform.rotation);
            // The explosion copies the obstacle's physics layer so it shows on the same lane.
            go.layer = this.gameObject.layer;

            //Set sorting layer
            string layerName = LayerMask.LayerToName(this.gameObject.layer);
            // Takes the rail index from the last character of the layer name, e.g. "layer2" gives
            // 2; names must end in a single digit.
            int layerIndex = int.Parse(layerName.Substring(layerName.Length - 1));

            Layers.PlaceSpritesInLayer(go, SpriteLayerType.Smoke, layerIndex);
            
            //Sound of the explosion of the obstacle
            explosionSound.Play(transform.position);

            // The explosion lives one second, long enough for its particles.
            Destroy(go, 1.0f);
            Destroy(gameObject);
        }
    }
}
