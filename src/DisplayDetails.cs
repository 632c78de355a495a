using TMPro;
using UnityEngine;

public class DisplayDetails : MonoBehaviour
{
    /// <summary>
    /// Text display for the score
    /// </summary>
    public TextMeshProUGUI scoreText;

    /// <summary>
    /// Update the score text
    /// </summary>
    void Update()
    {
        // Rebuilt every frame from the active game manager.
        scoreText.text = "Score: " + StaticClass.gm.GetScore();
    }
}
