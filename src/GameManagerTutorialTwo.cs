using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManagerTutorialTwo : MonoBehaviour, GameManagerInterface
{
    /// <summary>
    /// Objects in the game containing every rail
    /// </summary>
    public GameObject[] layersObjects;

    /// <summary>
    /// First player gameobject
    /// </summary>
    public GameObject player0;

    /// <summary>
    /// Second player gameobject
    /// </summary>
    public GameObject player1;

    /// <summary>
    /// The animator controller for the bear
    /// </summary>
    public RuntimeAnimatorController bearAnimatorController;

    /// <summary>
    /// The animator controller for the rat
    /// </summary>
    public RuntimeAnimatorController ratAnimatorController;

    /// <summary>
    /// The keyboard bindings for the player 0.
    /// </summary>
    public PlayerBindings keyboarsBindings0;

    /// <summary>
    /// The controller bindings for the player 0.
    /// </summary>
    public PlayerBindings controllerBindings0;

    /// <summary>
    /// The keyboard bindings for the player 1.
    /// </summary>
    public PlayerBindings keyboarsBindings1;

    /// <summary>
    /// The controller bindings for the player 1.
    /// </summary>
    public PlayerBindings controllerBindings1;

    /// <summary>
    /// The PlayerCamera object
    /// </summary>
    public GameObject playCamera;

    /// <summary>
    /// The prefab of the world
    /// </summary>
    public GameObject world;

    /// <summary>
    /// Animator of player0
    /// </summary>
    private Animator player0AnimatorController;

    /// <summary>
    /// Animator of player1
    /// </summary>
    private Animator player1AnimatorController;

    /// <summary>
    /// Is player0 dead
    /// </summary>
    private bool playerZeroDied;

    /// <summary>
    /// Is player1 dead
    /// </summary>
    private bool playerOneDied;

    /// <summary>
    /// Used for the respawn mechanic
    /// </summary>
    private float timerRespawn;

    /// <summary>
    /// Used for the blinking effect on respawn
    /// </summary>
    private float spriteBlinkingTimer;

    /// <summary>
    /// Alternates the opacity for the blnking effect on player respawn
    /// </summary>
    private float spriteBlinkingMiniDuration = 0.2F;

    /// <summary>
    /// The instance of the game.
    /// </summary>
    public static GameManagerTutorialTwo Instance { get; private set; }

    /// <summary>
    /// The score of the game
    /// </summary>
    /// <returns>Score of the player</returns>
    public long GetScore()
    {
        //Not used in tutorial 2
        return 0;
    }

    public void SetScore(long score)
    {
        //Not used in tutorial 2
    }

    void Start()
    {
        // Registers as the global manager so collectibles and displays find it.
        StaticClass.gm = this;

        // Rails must exist before objects and players are moved onto them.
        WorldGenerator.Instance.GenerateRails(500, world.transform);

        player0AnimatorController = player0.GetComponent<Animator>();
        player1AnimatorController = player1.GetComponent<Animator>();

        PlaceObstaclesOnLayers();

        playerZeroDied = false;
        playerOneDied = false;

        LaunchTutorialScene();
    }

    /// <summary>
    /// Placing each rail object in there index layer and there rail
    /// </summary>
    private void PlaceObstaclesOnLayers()
    {
        // Each rail object i goes on rail i and sorting layer i, so the array order follows the
        // rails.
        for (int i = 0; i < layersObjects.Length; i++)
        {
            // Place the object on the rail
            WorldGenerator.Instance.MoveObjectOnRail(layersObjects[i], i, LayerType.Walkable);

            //Place sprites of the platforms
            Layers.PlaceSpritesInLayer(layersObjects[i], SpriteLayerType.Layer, i);
        }
    }

    /// <summary>
    /// Initialize the instance of the game
    /// </summary>
    private void Awake()
    {
        // Only the first instance survives; later copies destroy themselves.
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
    /// Method triggered when a player died
    /// </summary>
    /// <param name="id">Id of the player</param>
    public void OnPlayerDie(int id)
    {
        // The camera switches to the surviving partner so the view keeps moving.
        if (id == 0)
        {
            playerZeroDied = true;
            player0.SetActive(false);
            ///Camera follow player 2 when die
            playCamera.GetComponent<CameraFollowX>().objectToFollow = player1.transform;
        }

        // Both checks run so any id other than 0 or 1 changes nothing.
        if (id == 1)
        {
            playerOneDied = true;
            player1.SetActive(false);
            ///Camera follow player 1 when die
            playCamera.GetComponent<CameraFollowX>().objectToFollow = player0.transform;
        }

        ManageDeath();
    }

    /// <summary>
    /// Restart the tutorial if the 2 players died
    /// </summary>
    private void ManageDeath()
    {
        // The tutorial restarts only when both are down; one death waits for a respawn in
        // FixedUpdate.
        if ((playerZeroDied) && (playerOneDied))
        {
            SceneManager.LoadScene("TwoPlayersTutorialScene");
        }
    }

    /// <summary>
    /// Player 1 always gets the other character, so the two never share an animator controller.
    /// </summary>
    public void LaunchTutorialScene()
    {
        if (StaticClass.player0Character == "Bear")
        {
            player0AnimatorController.runtimeAnimatorController = bearAnimatorController;
            player1AnimatorController.runtimeAnimatorController = ratAnimatorController;
        }
        else
        {
            player0AnimatorController.runtimeAnimatorController = ratAnimatorController;
            player1AnimatorController.runtimeAnimatorController = bearAnimatorController;
        }

        if (StaticClass.inputType0 == InputType.Keyboard)
        {
            player0.GetComponent<PlayerMovement>().bindings = keyboarsBindings0;
        }
        else if (StaticClass.inputType0 == InputType.Controller)
        {
            player0.GetComponent<PlayerMovement>().bindings = controllerBindings0;
        }

        if (StaticClass.inputType1 == InputType.Keyboard)
        {
            player1.GetComponent<PlayerMovement>().bindings = keyboarsBindings1;
        }
        else if (StaticClass.inputType1 == InputType.Controller)
        {
            player1.GetComponent<PlayerMovement>().bindings = controllerBindings1;
        }

        // The players start on the outer rails, 2 and 0, keeping them apart.
        WorldGenerator.Instance.MovePlayerOnRail(player0, 2, 0);
        WorldGenerator.Instance.MovePlayerOnRail(player1, 0, 1);

        playCamera.GetComponent<CameraFollowX>().objectToFollow = player0.transform;

        //Attach die event
        var player = player0.GetComponent<Player>();
        var player2 = player1.GetComponent<Player>();
        // Ids are set before subscribing so OnDie reports 0 or 1 matching the checks in
        // OnPlayerDie.
        player.id = 0;
        player.OnDie += this.OnPlayerDie;
        player2.id = 1;
        player2.OnDie += this.OnPlayerDie;

        WorldGenerator.Instance.Init();
        WorldGenerator.Instance.GenerateScenery();
    }

    /// <summary>
    /// Time.deltaTime returns the fixed step inside FixedUpdate, so the timer counts seconds.
    /// </summary>
    public void FixedUpdate()
    {
        ///If player0 died and player1 stayed alived
        if (playerZeroDied && (playerOneDied == false))
        {
            // For 3 to 5 seconds the surviving partner blinks, after 5 the dead one returns; the
            // first 3 seconds do nothing.
            timerRespawn += Time.deltaTime;

            if (timerRespawn > 3 && timerRespawn < 5)
            {
                BlinkingEffect(1); ///Blinking effect on respawn player
            }
            else if (timerRespawn > 5) ///Respawn the player
            {
                // Forces the blinking partner visible, since the blink may have stopped on a
                // hidden frame.
                player1.GetComponent<SpriteRenderer>().enabled = true;
                Respawn(0);
            }
        }
        //If player0 stayed alived and player1 died
        else if ((playerZeroDied == false) && (playerOneDied))
        {
            // Same timing as the branch above, with the roles swapped.
            timerRespawn += Time.deltaTime;
            if (timerRespawn > 3 && timerRespawn < 5)
            {
                BlinkingEffect(0); ///Blinking effect on respawn player
            }
            else if (timerRespawn > 5) ///Respawn the player
            {
                player0.GetComponent<SpriteRenderer>().enabled = true;
                Respawn(1);
            }
        }
    }

    /// <summary>
    /// Method responsible of the player respawn
    /// </summary>
    /// <param name="id">Id of the dead player</param>
    private void Respawn(int id)
    {
        // Reset first so the next death starts counting again from zero.
        timerRespawn = 0; //Reset the timer for the respawn

        GameObject playerDead;
        GameObject playerAlive;
        if (id == 0)
        {
            playerDead = player0;
            playerAlive = player1;

            // Clearing the flag stops FixedUpdate calling Respawn again on the next step.
            playerZeroDied = false;
        }
        else
        {
            playerDead = player1;
            playerAlive = player0;

            playerOneDied = false;
        }

        //Place the dead player2 at the same location as the alive player1
        int rail = playerAlive.GetComponent<PlayerMovement>().GetCurrentRail();
        // Places the returning player 2 units behind and 3 above the partner so they don't
        // overlap.
        playerDead.transform.position = playerAlive.transform.position + new Vector3(-2, 3.0f, 0);
        // Moved onto the partner's current rail, keeping its own id.
        WorldGenerator.Instance.MovePlayerOnRail(playerDead, rail, id);

        // Enabled last, once its position is set.
        playerDead.SetActive(true);
    }

    /// <summary>
    /// Gives a blinking effect while the player respawn
    /// </summary>
    /// <param name="id">Id of the dead player</param>
    private void BlinkingEffect(int id)
    {
        GameObject player;
        if (id == 0)
        {
            player = player0;
        }
        else
        {
            player = player1;
        }

        // The sprite flips every 0.2 seconds, about ten toggles over the two-second blink window.
        spriteBlinkingTimer += Time.deltaTime;
        if (spriteBlinkingTimer >= spriteBlinkingMiniDuration)
        {
            // The timer restarts at zero, so any time past 0.2 seconds is dropped.
            spriteBlinkingTimer = 0;
            if (player.GetComponent<SpriteRenderer>().enabled == true)
            {
                player.GetComponent<SpriteRenderer>().enabled = false; //make player sprite transparent
            }
            else
            {
                player.GetComponent<SpriteRenderer>().enabled = true;//make player sprite visible
            }
        }
    }
}
