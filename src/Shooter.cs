/*
 * Fires a randomly chosen bullet prefab when the player's shoot binding is pressed and ammunition
 * remains, using one round per shot. Start caches the sibling PlayerMovement and the active scene.
 * Fire later uses the scene to pick a base bullet speed and then adds the player's current speed.
 */
using UnityEngine;

[RequireComponent(typeof(PlayerMovement))]
public class Shooter : MonoBehaviour
{
    public GameObject[] bulletPrefabs;
    public AudioParam shootSound;

    [Space(10)]
    public Transform BulletSpawningPosition;

    [Tooltip("This speed is added to the player X movement speed.")]
    public float bulletSpeed;

    public float reloadSpeed;

    public int munitionsMax = 3;
    public int munitionsLeft;

    public ParticleSystem shootParticles;

    private PlayerMovement playerMovement;
    private UnityEngine.SceneManagement.Scene currentScene;

    void Start()
    {
        playerMovement = GetComponent<PlayerMovement>();

        // Ammunition starts full. Each Fire lowers it by one, and Update refuses to fire once it
        // reaches zero.
        munitionsLeft = munitionsMax;
        currentScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
    }

    void Update()
    {
        if (Input.GetKeyDown(playerMovement.bindings.shoot) && munitionsLeft > 0)
        {
            Fire();
        }
    }

    void Fire()
    {
        var bulletUsableSpeed = 0.0f;

        // Scenes not named here keep a base of 0, so their bullets move only at the player's
        // speed. For example, in a tutorial scene with currentSpeed 5, the bullet gets 20 + 5 =
        // 25.
        if (currentScene.name == "OnePlayerScene" || currentScene.name == "TwoPlayersScene")
            bulletUsableSpeed = bulletSpeed;
        else if (currentScene.name == "TutorialScene" || currentScene.name == "TwoPlayersTutorialScene")
            bulletUsableSpeed = 20.0f;

        bulletUsableSpeed += playerMovement.currentSpeed;

        GameObject bullet = Instantiate(bulletPrefabs[Random.Range(0, bulletPrefabs.Length)], BulletSpawningPosition.position, Quaternion.identity);
        Layers.PlaceSpritesOnSameLayer(bullet, gameObject);
        bullet.SetActive(true);
        bullet.layer = gameObject.layer;
        bullet.GetComponent<Bullet>()?.SetFire(bulletUsableSpeed);
        bullet.GetComponent<Rigidbody2D>().angularVelocity = Random.Range(-200.0f, 200.0f);
        munitionsLeft--;
        shootSound.Play(transform.position);

        if (shootParticles != null) shootParticles.Play();
    }
}
