/*
 * Runs one player on a three-rail runner, handling forward speed, jumping, sliding, rail changes
 * and hits. Update records key presses into the keyDown buffer. FixedUpdate reads that buffer,
 * applies physics in order (ground check, slide, jump, speed, rail move) and then clears it, so a
 * press made in a frame with no physics step waits for the next one. Hits start recovery, during
 * which any obstacle is fatal, and Heal ends it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(Player))]
[RequireComponent(typeof(AudioSource))]
public class PlayerMovement : MonoBehaviour
{
    public CameraShake cameraShake;

    [Header("Key Binding")]
    [HideInInspector]
    public PlayerBindings bindings;

    public PlayerMovementParameters moveParams;

    // SOUND
    [Header("Sound")]
    public AudioParam jumpSound;
    public AudioParam slideSound;
    public AudioParam changeRailSound;
    public AudioParam hitSound;

    public ParticleSystem slideParticles;

    // MOVEMENT

    [SerializeField]
    private bool isGrounded;
    [SerializeField]
    private bool isSliding;
    public float currentSpeed { get; private set; }
    private float slideStartTime;
    private float lastRailChangeTime;
    private float lastJumpTime;
    private float distToGround;
    /// <summary>
    /// Extra forward force added each physics step in HandleSpeed; it grows by
    /// accelerationIncrement per step, shrinks on hits and rises through AddSpeed.
    /// </summary>
    private float acceleration;
    private bool accelerate;

    private Scene currentScene;

    // COMPONENTS

    private Rigidbody2D rigidBody;
    private Animator animator;
    private PolygonCollider2D polygonCollider;
    private Player playerComponent;
    private AudioSource audioSource;

    // OBSTACLES
    private float lastTimeHit;
    private bool isInRecovery;
    private bool isRed;
    private float spriteBlinkingTimer;

    // laner que sur 2 keydown pour éviter d'aller de gauche à droite en un seul appui
    Dictionary<KeyCode, bool> keyDown =  new Dictionary<KeyCode, bool>();

    /// <summary>
    /// Rail index, 0 to 2; it selects the layer names used for ground checks and rail-change
    /// collisions.
    /// </summary>
    int currentRail = 1;

    void Start()
    {
        rigidBody = GetComponent<Rigidbody2D>();
        animator = GetComponent<Animator>();
        distToGround = GetComponent<Collider2D>().bounds.extents.y;
        currentSpeed = moveParams.initialSpeed;
        acceleration = 0;
        currentScene = SceneManager.GetActiveScene();
        lastJumpTime = Time.time;
        playerComponent = GetComponent<Player>();
        audioSource = GetComponent<AudioSource>();
        isInRecovery = false;
        accelerate = currentScene.name != "TutorialScene" && currentScene.name != "TwoPlayersTutorialScene";
    }
    public int GetCurrentRail()
    {
        return currentRail;
    }

    public void SetCurrentRail(int rail)
    {
        currentRail = rail;
    }

    /// <summary>
    /// Keeps the player's height above the rail so a jump continues: with the current rail at y 0,
    /// the player at y 1.5 and the target rail at y -3, the new y is -1.5. The clamp keeps targets
    /// within 0 to 2, so at an edge the target is the current rail.
    /// </summary>
    private void MoveRail(int direction)
    {
        var currentRailY = WorldGenerator.Instance.GetRailY(currentRail);

        var delta = this.transform.position.y - currentRailY; // hauteur du joueur par rapport au rail, ne pas recentrer (marche pas en jump)

        var newRail = currentRail + direction;
        newRail = Mathf.Clamp(newRail, 0, 2);

        var newRailY = WorldGenerator.Instance.GetRailY(newRail);

        var newPlayerY = newRailY + delta;

        var newPos = new Vector3(this.transform.position.x, newPlayerY, newRail);

        int mask = Layers.GetLayerMask((LayerType.Rail, newRail), (LayerType.Walkable, newRail));
        // The move happens only if a small circle at the target point touches nothing on that
        // rail's Rail or Walkable layers; otherwise the player stays put and takes a hit. TakeHit
        // does not check recovery, so a blocked move is never fatal.
        if (Physics2D.OverlapCircle(newPos, 0.05f, mask) == null)
        {
            currentRail = newRail;
            Layers.SetPlayerLayer(this.gameObject, playerComponent.id, newRail);

            this.transform.position = newPos;

            Layers.PlaceSpritesInLayer(this.gameObject, SpriteLayerType.Player, currentRail);
        }
        else
        {
            TakeHit();
        }
    }

    /// <summary>
    /// Handles jump movements.
    /// </summary>
    private void HandleJump()
    {
        // The 0.2 s gap blocks a second jump in the steps right after takeoff, while the ground
        // ray can still reach the ground.
        if (Time.time - lastJumpTime > 0.2f && isGrounded && IsKeyDown(bindings.jump))
        {
            float gravity = Physics2D.gravity.y * moveParams.gravityScale;
            // The launch speed for height h under gravity g is sqrt(2gh). With gravity -9.81,
            // gravityScale 10 and jumpHeight 3, this gives sqrt(588.6) ≈ 24.3, as a velocity
            // change for a body of mass 1.
            float jumpForce = Mathf.Sqrt(moveParams.jumpHeight * -2f * gravity);

            rigidBody.AddForce(Vector2.up * jumpForce, ForceMode2D.Impulse);

            animator.SetTrigger("jumpTrigger");

            lastJumpTime = Time.time;
            jumpSound.Play(audioSource);
        }
        else if (rigidBody.velocity.y >= 0)
        {
            // Rising uses gravityScale and falling uses fallingGravityScale, so the fall can be
            // set heavier than the rise.
            rigidBody.gravityScale = moveParams.gravityScale;
        }
        else if (rigidBody.velocity.y < 0)
        {
            rigidBody.gravityScale = moveParams.fallingGravityScale;
        }
    }

    /// <summary>
    /// Handles slide movements.
    /// </summary>
    private void HandleSlide()
    {
        if (!isSliding && IsKeyDown(bindings.slide))
        {
            isSliding = true;
            animator.SetTrigger("slideTrigger");
            animator.SetBool("isSliding", isSliding);
            slideStartTime = Time.time;
            slideSound.Play(audioSource);
            cameraShake.Shake(moveParams.slideShakeAmount, moveParams.slideShakeDuration);
            slideParticles.Play();
        }
        else if (isSliding)
        {
            var slidingTime = Time.time - slideStartTime;
            // A slide ends once minSlideTime has passed and the key is released, or after
            // maxSlideTime whatever the key does. The held check reads Input directly, not the
            // buffer.
            if ((slidingTime > moveParams.minSlideTime && !Input.GetKey(bindings.slide)) ||
                slidingTime > moveParams.maxSlideTime)
            {
                isSliding = false;
                animator.SetBool("isSliding", isSliding);
                slideParticles.Stop();
            }
        }
    }

    private void UpdateIsGrounded()
    {
        int walkable_mask = Layers.GetLayerMask((LayerType.Walkable, currentRail));
        // Only the current rail's Walkable layer counts as ground, so platforms on other rails
        // don't ground the player.
        bool newIsGrounded = Physics2D.Raycast(transform.position, Vector2.down, distToGround + 0.2f, walkable_mask);

        if (newIsGrounded && !isGrounded)
            cameraShake.Shake(moveParams.landShakeAmount, moveParams.landShakeDuration);

        isGrounded = newIsGrounded;
        animator.SetBool("isGrounded", isGrounded);
    }

    private void HandleSpeed()
    {
        // The x velocity is reset to currentSpeed every step, so the force below adds only one
        // step's worth rather than piling up; currentSpeed itself stays at initialSpeed.
        rigidBody.velocity = new Vector2(currentSpeed, rigidBody.velocity.y);
        rigidBody.AddForce(Vector2.right * (5 + acceleration), ForceMode2D.Force);
    }

    private void HandleRailMove()
    {
        // A held stick refills the buffer every frame, so this delay sets how quickly rail changes
        // repeat.
        if (lastRailChangeTime + moveParams.minRailChangeDelay > Time.time)
            return;
        if (IsKeyDown(bindings.left))
        {
            MoveRail(-1);
            lastRailChangeTime = Time.time;
            changeRailSound.Play(audioSource);
        }
        if (IsKeyDown(bindings.right))
        {
            MoveRail(+1);
            lastRailChangeTime = Time.time;
            changeRailSound.Play(audioSource);

        }
    }

    void HandleInputs()
    {
        // Stick input on the ChangeRail0 or ChangeRail1 axis is stored under the left or right key
        // code, so keyboard and stick share one buffer entry.
        if (Input.GetKeyDown(bindings.left) || Input.GetAxis("ChangeRail" + playerComponent.id) < 0)
        {
            keyDown[bindings.left] = true;
        }
        if (Input.GetKeyDown(bindings.right) || Input.GetAxis("ChangeRail" + playerComponent.id) > 0)
        {
            keyDown[bindings.right] = true;
        }
        if (Input.GetKeyDown(bindings.jump))
        {
            keyDown[bindings.jump] = true;
        }
        if (Input.GetKeyDown(bindings.slide))
        {
            keyDown[bindings.slide] = true;
        }
    }

    bool IsKeyDown(KeyCode key)
    {
        return keyDown.ContainsKey(key) && keyDown[key];
    }

    private void FixedUpdate()
    {
        UpdateIsGrounded();
        HandleSlide();
        HandleJump();
        HandleSpeed();
        HandleRailMove();

        // mange l'input du clavier
        keyDown.Clear();

        if (accelerate) {
            acceleration += moveParams.accelerationIncrement;
        }
    }
    private void Update()
    {
        HandleInputs();
        HandleRecovery();

        animator.SetFloat("hspeed", rigidBody.velocity.x);
        animator.SetFloat("vspeed", rigidBody.velocity.y);
    }

    private void HandleRecovery()
    {
        if(!isInRecovery)
            return;
        spriteBlinkingTimer += Time.deltaTime;
        if(spriteBlinkingTimer >= moveParams.recoveryBlinkingTime){
            spriteBlinkingTimer = 0;
            if(isRed)
                GetComponent<SpriteRenderer>().color = Color.white;
            else
                GetComponent<SpriteRenderer>().color = moveParams.recoveryBlinkingColor;
            isRed = !isRed;
        }
    }
    private void TakeHit()
    {
        lastTimeHit = Time.time;
        if(accelerate) {
            // Acceleration grows by accelerationIncrement on each of about 50 steps per second at
            // Unity's default fixed timestep, so this removes roughly hitDecreaseSpeedTime seconds
            // of growth: 0.005 × 50 × 2 = 0.5 for 2 s. The result is floored at 0.
            acceleration = Mathf.Max(0, acceleration - (moveParams.accelerationIncrement * 50f * moveParams.hitDecreaseSpeedTime));
        }
        isInRecovery = true;
        hitSound.Play(audioSource);
        if (cameraShake != null)
            cameraShake.Shake(moveParams.hitShakeAmount, moveParams.hitShakeDuration);
    }

    public void TakeObstacle(ObstacleType obstacleType)
    {
        // Any obstacle met while still in recovery kills, whatever its type.
        if(isInRecovery)
        {
            playerComponent.Die();
            return;
        }
        switch (obstacleType)
        {
            // Containers and total barriers kill at once; other types cost a hit and start
            // recovery.
            case ObstacleType.Container:
            case ObstacleType.TotalBarrier:
                playerComponent.Die();
                break;
            case ObstacleType.ContainerRamp:
            case ObstacleType.HighBarrier:
            case ObstacleType.None:
            default:
                TakeHit();
                break;
        }
    }

    public void AddSpeed(float speed)
    {
        acceleration += speed;
    }

    public void Heal()
    {
        if(!isInRecovery)
           return;
        isInRecovery = false;
        GetComponent<SpriteRenderer>().color = Color.white;
    }
}
