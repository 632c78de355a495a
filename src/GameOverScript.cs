using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;

/// <summary>
/// Manages the functionality for the game over screen.
/// </summary>
public class GameOverScript : MonoBehaviour
{
    /// <summary>
    /// The sound to play when the player score is animated.
    /// </summary>
    public AudioParam scoreSound;

    /// <summary>
    /// The text UI element for displaying the player's score.
    /// </summary>
    public TextMeshProUGUI scoreText;

    /// <summary>
    /// The duration of the score roll in seconds.
    /// </summary>
    [Tooltip("The duration of the score roll in seconds.")]
    [Min(0)] public float rollDuration;

    /// <summary>
    /// Whether the score is currently being rolled.
    /// </summary>
    private bool isRolling = false;

    /// <summary>
    /// The time at which the score roll was started.
    /// </summary>
    private float startTime;

    /// <summary>
    /// Writes the score to the text UI element.
    /// </summary>
    /// <param name="score">The score to write.</param>
    public void WriteScore(long score)
    {
        // Zero-padded to seven digits, e.g. 42 shows as 0000042.
        scoreText.text = "Score : " + score.ToString("0000000");
    }
    
    /// <summary>
    /// Handles the restart button functionality.
    /// </summary>
    public void Restart_Button()
    {
        // Restart reopens the mode that was played, using the stored player count.
        if (StaticClass.playersCount == 2)
        {
            SceneManager.LoadScene(sceneName: "TwoPlayersScene");
        }
        else
        {
             SceneManager.LoadScene(sceneName: "OnePlayerScene");
        }
        
        // The sound goes through the persistent GlobalSound object, so it keeps playing after the
        // scene change.
        GlobalSound.Instance.PlayClickSound();
    }
    
    /// <summary>
    /// Handles the exit button functionality.
    /// </summary>
    public void Exit_Button()
    {
        SceneManager.LoadScene(sceneName: "StartScene");
        GlobalSound.Instance.PlayClickSound();
    }
    
    /// <summary>
    /// Updates the score roll animation.
    /// </summary>
    private void Update()
    {
        if (!isRolling)
            return;

        // Eases from 0 to the saved score; the clamp holds the value at the full score once
        // rollDuration has passed.
        long score =
            Mathf.RoundToInt(Mathf.Lerp(0f, StaticClass.score, Mathf.Clamp01((Time.time - startTime) / rollDuration)));

        // Ends the roll and plays the sound once, on the frame the full score is reached.
        if (score >= StaticClass.score)
        {
            score = StaticClass.score;
            isRolling = false;
            scoreSound.Play(transform.position);
        }

        WriteScore(score);
    }

    /// <summary>
    /// Initializes the game over screen.
    /// </summary>
    public void Start()
    {
        // Starts the roll when the scene loads, counting from this moment.
        isRolling = true;
        startTime = Time.time;
    }
}
