using UnityEngine;
using UnityEngine.SceneManagement;

public class EndTutorial : MonoBehaviour
{
    /// <summary>
    /// Handle collisions with gameobject
    /// </summary>
    /// <param name="collision">Collider2D of the gameobject</param>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Any collider ends the tutorial, not only players.
        SceneManager.LoadScene("TransitionScene");
    }
}
