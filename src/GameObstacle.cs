/*
 * Passes this object's obstacle type to the PlayerMovement of any Player-tagged collider entering
 * its trigger.
 */
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class GameObstacle : MonoBehaviour
{
    public ObstacleType obstacleType;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            other.GetComponent<PlayerMovement>().TakeObstacle(obstacleType);
        }
    }
}
