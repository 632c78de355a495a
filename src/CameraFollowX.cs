using UnityEngine;

public class CameraFollowX : MonoBehaviour
{
    /// <summary>
    /// The object that the camera should follow.
    /// </summary>
    public Transform objectToFollow;

    /// <summary>
    /// An offset value applied to the x-axis position of the camera relative to the object it's following.
    /// </summary>
    public float offset = 5;

    /// <summary>
    /// Update the position of the camera
    /// </summary>
    void Update()
    {
        // Stays in place while no target is assigned, for example before the game manager has set
        // one.
        if (objectToFollow != null)
        {
            // Only x tracks the target; y and z keep the camera's own values, so lane changes
            // never move it vertically.
            transform.position = new Vector3(objectToFollow.transform.position.x + offset, transform.position.y, transform.position.z);
        }
    }
}
