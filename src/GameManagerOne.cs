/*
 * Runs a single-player round. Awake keeps one instance and caches the world generator. Start
 * caches the player's components, subscribes to the win event and calls LaunchPlayingScene, which
 * builds the world, places the player and picks its animator, input bindings and camera target
 * from the choices held in StaticClass. Each physics step adds to the score, and death or winning
 * copies the score into StaticClass before loading the matching end scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(WorldGenerator))]
public class GameManagerOne : MonoBehaviour, GameManagerInterface
{
    public GameObject player;
    public GameEvent gameWonEvent;
    private WorldGenerator worldGenerator;
    public RuntimeAnimatorController bearAnimatorController;
    public RuntimeAnimatorController ratAnimatorController;
    private Animator playerAnimatorController;
    public PlayerBindings keyboarsBindings;
    public PlayerBindings controllerBindings;
    public GameObject playCamera;
    private Player playerComponent;
    private PlayerMovement playerMovement;

    /// <summary>
    /// Set by the first manager to wake; any later manager destroys its own game object.
    /// </summary>
    public static GameManagerOne Instance { get; private set; }

    public long score { get; private set; }

    public long GetScore()
    {
        return score;
    }

    public void SetScore(long score)
    {
        this.score = score;
    }

    private void Start()
    {
        playerComponent = player.GetComponent<Player>();
        playerMovement = player.GetComponent<PlayerMovement>();
        StaticClass.gm = this;
        isAlive = true;
        gameWonEvent.OnEventRaised += OnGameWon;
        // Must be cached before LaunchPlayingScene runs, because that method assigns this
        // animator's controller.
        playerAnimatorController = player.GetComponent<Animator>();
        LaunchPlayingScene();
    }

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            worldGenerator = GetComponent<WorldGenerator>();
        }
        else Destroy(gameObject);
    }

    public void OnPlayerDie(int id)
    {
        StaticClass.score = score;
        SceneManager.LoadScene("GameOverScene");
    }

    public void LaunchPlayingScene()
    {
        worldGenerator.GenerateWorld();
        worldGenerator.MovePlayerOnRail(player, 1, 0);

        //careful, we assume that player0 is bear
        if (StaticClass.player0Character == "Bear")
        {
            playerAnimatorController.runtimeAnimatorController = bearAnimatorController;
        }
        else
        {
            playerAnimatorController.runtimeAnimatorController = ratAnimatorController;
        }

        //careful, we assume that player0 is the main player, in playerInput
        if (StaticClass.inputType0 == InputType.Keyboard)
            player.GetComponent<PlayerMovement>().bindings = keyboarsBindings;
        else if (StaticClass.inputType0 == InputType.Controller) player.GetComponent<PlayerMovement>().bindings = controllerBindings;

        playerComponent = player.GetComponent<Player>();
        playerComponent.id = 0;
        playerComponent.OnDie += OnPlayerDie;

        if (playCamera == null) Debug.LogError("No camera found in the playing scene");
        if (player == null) Debug.LogError("No player found in the playing scene");
        playCamera.GetComponent<CameraFollowX>().objectToFollow = player.transform;
    }

    private bool isAlive = true;

    private void FixedUpdate()
    {
        if (isAlive)
        {
            // Speed is raised to the power 1.5 and rounded, so faster movement scores more than
            // proportionally: a speed of 4 adds 8 per step, and a speed of 9 adds 27.
            score += Mathf.RoundToInt(Mathf.Pow(playerMovement.currentSpeed, 1.5f));
        }
    }

    private void OnGameWon()
    {
        // Uses the same hand-off as OnPlayerDie, copying the score into StaticClass before the
        // scene changes.
        StaticClass.score = score;
        SceneManager.LoadScene("GameWonScene");
    }

    private void OnDestroy()
    {
        // Removes the handler added in Start so the event stops calling this destroyed manager.
        gameWonEvent.OnEventRaised -= OnGameWon;
    }
}
