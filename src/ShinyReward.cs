/*
 * Bobs the object 0.2 above and below its start height with a π-second period, with the phase
 * shifted by its x position.
 */
using UnityEngine;

public class ShinyReward : MonoBehaviour
{
    float originY;
    void Start()
    {
        originY = transform.position.y;
    }

    void FixedUpdate()
    {
        var y = originY + Mathf.Sin(Time.time * 2f + transform.position.x) * 0.2f;
        transform.position = new Vector3(transform.position.x, y, transform.position.z);
    }
}
