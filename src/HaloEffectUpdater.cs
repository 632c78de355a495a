/*
 * Each frame, feeds the player's position into two shared materials so shader effects can follow
 * the player. The halo material gets viewport coordinates, which run 0 to 1 across the camera
 * view, and the transparency material gets raw world coordinates. Only one instance is kept in
 * Instance; any later copy destroys its own object in Awake.
 */
using UnityEngine;

public class HaloEffectUpdater : MonoBehaviour
{
    public static HaloEffectUpdater Instance { get; private set; }
    public GameObject player;
    public Camera cam;
    [Tooltip("This sprite renderer should have the halo effect material.")]
    public SpriteRenderer haloLightRenderer;
    [Tooltip("This sprite renderer should have the transparency material.")]
    public SpriteRenderer transparencyRenderer;
    /// <summary>
    /// These are shared materials, so every renderer using them sees the same _PlayerPosition.
    /// </summary>
    private Material haloLightSharedMat;
    private Material transparencySharedMat;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }   
    
    void Start()
    {
        haloLightSharedMat = haloLightRenderer.GetComponent<SpriteRenderer>().sharedMaterial;
        transparencySharedMat = transparencyRenderer.GetComponent<SpriteRenderer>().sharedMaterial;
    }

    void Update()
    {
        if (player != null && cam != null)
        {
            // Convert the player's world position to viewport coordinates
            Vector3 viewportPosition = cam.WorldToViewportPoint(player.transform.position);

            // Update the PlayerPosition property in the shader
            haloLightSharedMat.SetVector("_PlayerPosition", viewportPosition);
            transparencySharedMat.SetVector("_PlayerPosition", player.transform.position);

        }
    }
}
