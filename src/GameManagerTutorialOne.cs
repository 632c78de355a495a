using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManagerTutorialOne : MonoBehaviour, GameManagerInterface
{
    /// <summary>
    /// Objects in the game containing every rail
    /// </summary>
    public GameObject[] layersObjects;

    /// <summary>
    /// The player gameobject
    /// </summary>
    public GameObject player;
    
    /// <summary>
    /// The PlayerCamera object
    /// </summary>
    public GameObject playCamera;

    /// <summary>
    /// The prefab of the world
    /// </summary>
    public GameObject world;

    /// <summary>
    /// The animator controller for the bear
    /// </summary>
    public RuntimeAnimatorController bearAnimatorController;

    /// <summary>
    /// The animator controller for the rat
    /// </summary>
    public RuntimeAnimatorController ratAnimatorController;

    /// <summary>
    /// The keyboard bindings for the player.
    /// </summary>
    public PlayerBindings keyboarsBindings;

    /// <summary>
    /// The controller bindings for the player.
    /// </summary>
    public PlayerBindings controllerBindings;
    
    /// <summary>
    /// The animator controller for the player
    /// </summary>
    private Animator playerAnimatorController;

    /// <summary>
    /// The instance of the game.
    /// </summary>
    public static GameManagerTutorialOne Instance { get; private set; }

    /// <summary>
    /// The score of the game
    /// </summary>
    /// <returns>Score of the player</returns>
    public long GetScore()
    {
        //Not used in tutorial
        return 0;
    }

    public void SetScore(long score)
    {
        //Not used in tutorial
    }

    void Start()
    {
        // Registers as the global manager so pickups and the score display reach this tutorial.
        StaticClass.gm = this;

        //Init objects on their rail
        for (int i = 0; i < 3; i++)
        {
            // Only the first three rail objects are placed, so layersObjects needs at least three
            // entries.
            WorldGenerator.Instance.MoveObjectOnRail(layersObjects[i], i, LayerType.Walkable);
        }

        // Rails are built before the sprites are sorted and the player is placed on a rail.
        WorldGenerator.Instance.GenerateRails(500, world.transform);

        PlaceObstaclesOnLayers();

        //Getting the player animation controller
        playerAnimatorController = player.GetComponent<Animator>();

        // Runs last because it needs the animator fetched just above.
        LaunchTutorialScene();
    }

    /// <summary>
    /// Places each rail's sprites in the appropriate layer and index.
    /// </summary>
    private void PlaceObstaclesOnLayers()
    {
        //Placing each spriteRenderer of the game in there index layer and there rail
        for (int i = 0; i < layersObjects.Length; i++)
        {
            PlaceSpritesOnLayers(layersObjects[i], i);
        }
    }

    /// <summary>
    /// Set all the spritesOrdering to the appropriate layer.
    /// </summary>
    private void PlaceSpritesOnLayers(GameObject go, int railId)
    {
        var spriteRenderers = go.GetComponentsInChildren<SpriteRenderer>();
        foreach (var spriteRenderer in spriteRenderers)
        {
            // Sorting layers are named "layer" plus the rail index, e.g. "layer0" for rail 0.
            spriteRenderer.sortingLayerName = "layer" + railId; //Apply on layer
        }
    }

    /// <summary>
    /// Initialize the instance of the game
    /// </summary>
    private void Awake()
    {
        // Keeps only the first manager; duplicates remove themselves.
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
            return;
        }
    }

    /// <summary>
    /// Method that is called when a player dies in the tutorial.
    /// </summary>
    /// <param name="id">The ID of the player who died.</param>
    public void OnPlayerDie(int id)
    {
        // Reloading the scene
        SceneManager.LoadScene("TutorialScene");
    }
    
    /// <summary>
    /// Sets up the single player from the menu choices, then starts world generation.
    /// </summary>
    public void LaunchTutorialScene()
    {
        // Set the animator controller based on the player's selected character.
        if (StaticClass.player0Character == "Bear")
        {
            playerAnimatorController.runtimeAnimatorController = bearAnimatorController;
        }
        else
        {
            playerAnimatorController.runtimeAnimatorController = ratAnimatorController;
        }

        // Set the player bindings based on the player's selected input type.
        if (StaticClass.inputType0 == InputType.Keyboard)
        {
            // Any other input type leaves the bindings set on the prefab.
            player.GetComponent<PlayerMovement>().bindings = keyboarsBindings;
        }
        else if (StaticClass.inputType0 == InputType.Controller)
        {
            player.GetComponent<PlayerMovement>().bindings = controllerBindings;
        }

        // The one player starts on the middle rail, index 1, with id 0.
        WorldGenerator.Instance.MovePlayerOnRail(player, 1, 0);

        playCamera.GetComponent<CameraFollowX>().objectToFollow = player.transform;
        //Attach die event
        player.GetComponent<Player>().OnDie += this.OnPlayerDie;

        // Init and scenery run after the player is placed on its rail.
        WorldGenerator.Instance.Init();
        WorldGenerator.Instance.GenerateScenery();
    }
}
