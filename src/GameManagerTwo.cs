using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Awake reads WorldGenerator from this same object, so it must be present.
/// </summary>
[RequireComponent(typeof(WorldGenerator))]

/// <summary>
/// Class that manage the game in the 2 players mode
/// </summary>
public class GameManagerTwo : MonoBehaviour, GameManagerInterface
{
    /// <summary>
    /// Player1
    /// </summary>
    public GameObject player0;

    /// <summary>
    /// Player2
    /// </summary>
    public GameObject player1;

    /// <summary>
    /// Game event triggered when the game is won
    /// </summary>
    public GameEvent gameWonEvent;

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
    /// Sound played when a player reappears
    /// </summary>
    public AudioParam reapparitionSound;

    /// <summary>
    /// The PlayerCamera object
    /// </summary>
    public GameObject playCamera;


    /// <summary>
    /// WordGenerator script (attached to the same object as this script)
    /// </summary>
    private WorldGenerator worldGenerator;

    /// <summary>
    /// Animator of player0
    /// </summary>
    private Animator player0AnimatorController;

    /// <summary>
    /// Animator of player1
    /// </summary>
    private Animator player1AnimatorController;

    /// <summary>
    /// True if the player0 is died
    /// </summary>
    private bool playerZeroDied;

    /// <summary>
    /// True if the player1 is died
    /// </summary>
    private bool playerOneDied;

    /// <summary>
    /// used for the respawn mechanic
    /// </summary>
    private float timerRespawn;

    /// <summary>
    /// Alternates the opacity for the blnking effect on player respawn
    /// </summary>
    private float spriteBlinkingMiniDuration = 0.2F;

    /// <summary>
    /// used for the blinking effect on respawn
    /// </summary>
    private float spriteBlinkingTimer;

    /// <summary>
    /// The instance of the game
    /// </summary>
    public static GameManagerTwo Instance { get; private set; }

    /// <summary>
    /// Score of the player 
    /// </summary>
    public long score { get; private set; }

    /// <summary>
    /// The score of the game
    /// </summary>
    /// <returns>Score of the player</returns>
    public long GetScore()
    {
        // The score counts fixed steps with both players alive, not seconds.
        return score;
    }

    public void SetScore(long score)
    {
        this.score = score;
    }
    /// <summary>
    /// Registers as the global manager so pickups add to this score.
    /// </summary>
    void Start()
    {
        StaticClass.gm = this;

        playerZeroDied = false;
        playerOneDied = false;

        // Subscribed to a shared asset; OnDestroy removes it when the scene unloads.
        gameWonEvent.OnEventRaised += this.OnGameWon;

        player0AnimatorController = player0.GetComponent<Animator>();
        player1AnimatorController = player1.GetComponent<Animator>();

        // Runs after the animators are fetched, because LaunchPlayingScene uses them.
        LaunchPlayingScene();
    }

    /// <summary>
    /// Initialized the instance of the game
    /// </summary>
    private void Awake()
    {
        // Only the first instance keeps its WorldGenerator reference; duplicates are destroyed.
        if (Instance == null)
        {
            Instance = this;
            worldGenerator = GetComponent<WorldGenerator>();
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
        // When one player dies the camera follows the survivor.
        if (id == 0)
        {
            playerZeroDied = true;
            player0.SetActive(false);
            ///Camera follow player 2 when die
            playCamera.GetComponent<CameraFollowX>().objectToFollow = player1.transform;
        }

        if (id == 1)
        {
            playerOneDied = true;
            player1.SetActive(false);
            ///Camera follow player 1 when die
            playCamera.GetComponent<CameraFollowX>().objectToFollow = player0.transform;
        }

        // Checked after each death; the game ends only once both are down.
        ManageDeath();
    }

    /// <summary>
    /// Errors are only logged; a missing camera or player still throws further down.
    /// </summary>
    public void LaunchPlayingScene()
    {
        //Error camera not assign
        if (playCamera == null)
            Debug.LogError("No camera found in the playing scene");

        //Error can't instanciate player
        if (player0 == null || player1 == null)
            Debug.LogError("Missing a player in the playing scene");

        //Generate world and player choices
        worldGenerator.GenerateWorld();

        // Set the player positions on the railway.
        worldGenerator.MovePlayerOnRail(player0, 1, 0);
        // Both players start on the middle rail, index 1, told apart by their ids.
        worldGenerator.MovePlayerOnRail(player1, 1, 1);

        // Set the player animations according to their character.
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

        // Set the player bindings according to their input type.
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

        // Set the player IDs and attach their death events to the OnPlayerDie function.
        var player = player0.GetComponent<Player>();
        // The id is set before subscribing so OnDie reports the id that OnPlayerDie checks.
        player.id = 0;
        player.OnDie += this.OnPlayerDie;

        var player2 = player1.GetComponent<Player>();
        player2.id = 1;
        player2.OnDie += this.OnPlayerDie;

        //Have the camera following player1
        playCamera.GetComponent<CameraFollowX>().objectToFollow = player0.transform;
    }

    /// <summary>
    /// Charge game over scene if the two player are died
    /// </summary>
    private void ManageDeath()
    {
        // Stores the score in a static so it survives loading the game over scene.
        if ((playerZeroDied) && (playerOneDied))
        {
            //save the score of this 2 player game
            StaticClass.score = score;
            //charge the game over scene
            SceneManager.LoadScene("GameOverScene");
        }
    }

    /// <summary>
    /// Update in fixed upate
    /// </summary>
    public void FixedUpdate()
    {
        ///If player0 died and player1 stayed alived
        if (playerZeroDied && (playerOneDied == false))
        {
            // Under FixedUpdate Time.deltaTime is the fixed step; blink from 3 to 5 seconds,
            // respawn after 5.
            timerRespawn += Time.deltaTime;

            if (timerRespawn > 3 && timerRespawn < 5)
            {
                BlinkingEffect(1); ///Blinking effect on respawn player
            }
            else if (timerRespawn > 5) ///Respawn the player
            {
                // Makes sure the blinking partner ends up visible.
                player1.GetComponent<SpriteRenderer>().enabled = true;
                Respawn(0);
            }
        }
        ///If player0 stayed alived and player1 died
        else if ((playerZeroDied == false) && (playerOneDied))
        {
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
        ///If the players are all 2 alived
        else if ((playerOneDied == false) && (playerZeroDied == false))
        {
            // One point per fixed step, so the score grows with the physics rate, e.g. 50 per
            // second at a 0.02 step.
            score += 1;
        }
    }

    /// <summary>
    /// Method responsible of the player respawn
    /// </summary>
    /// <param name="id">Id of the dead player</param>
    private void Respawn(int id)
    {
        // Reset so the next death starts counting again from zero.
        timerRespawn = 0; //Reset the timer for the respawn

        GameObject playerDead;
        GameObject playerAlive;
        AudioSource audioSource;
        if (id == 0)
        {
            playerDead = player0;
            playerAlive = player1;

            // Clearing the flag stops the next fixed step calling Respawn again.
            playerZeroDied = false;
            audioSource = player0.GetComponent<AudioSource>();
        }
        else
        {
            playerDead = player1;
            playerAlive = player0;

            playerOneDied = false;
            audioSource = player1.GetComponent<AudioSource>();
        }

        //Place the dead player2 at the same location as the alive player1
        int rail = playerAlive.GetComponent<PlayerMovement>().GetCurrentRail();
        // 2 units behind and 3 above the partner, then snapped onto the partner's rail.
        playerDead.transform.position = playerAlive.transform.position + new Vector3(-2, 3.0f, 0);
        worldGenerator.MovePlayerOnRail(playerDead, rail, id);

        // Enabled before the sound plays; PlayOneShot on a disabled object produces no sound.
        playerDead.SetActive(true);

        reapparitionSound.Play(audioSource);
    }

    /// <summary>
    /// Manage blinking effect on respawn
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

        // Toggles visibility every 0.2 seconds while the blink window lasts.
        spriteBlinkingTimer += Time.deltaTime;
        if (spriteBlinkingTimer >= spriteBlinkingMiniDuration)
        {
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

    /// <summary>
    /// Charge score screen
    /// </summary>
    private void OnGameWon()
    {
        // Saved before the scene change because this object is unloaded with it.
        StaticClass.score = this.score;
        SceneManager.LoadScene("GameWonScene");
    }

    /// <summary>
    /// Unsubscribes from the shared game-won event, so it no longer reaches this destroyed manager
    /// </summary>
    private void OnDestroy()
    {
        gameWonEvent.OnEventRaised -= this.OnGameWon;
    }
}
