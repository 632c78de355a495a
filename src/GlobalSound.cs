using UnityEngine;

[RequireComponent(typeof(AudioSource))]
/// <summary>
/// This class allow to add global sounds in the game
/// </summary>
public class GlobalSound : MonoBehaviour
{
    /// <summary>
    /// The AudioClip to be played when the user clicks on an UI element.
    /// </summary>
    public AudioParam clickSound;

    /// <summary>
    /// The singleton instance of the GlobalSound class.
    /// </summary>
    public static GlobalSound Instance { get; private set; }

    /// <summary>
    /// The AudioSource component of the GlobalSound object.
    /// </summary>
    public AudioSource audioSource { get; private set; }

    /// <summary>
    /// Called when the object is initialized.
    /// </summary>
    private void Awake()
    {
        // The first instance persists across scenes; copies in later scenes destroy themselves.
        if (Instance == null)
        {
            Instance = this;
            // Persisting lets click sounds finish while the next scene loads.
            DontDestroyOnLoad(gameObject);
            audioSource = GetComponent<AudioSource>();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Sounds play through the persistent AudioSource, so they are not cut off by scene changes.
    /// </summary>
    public void PlayClickSound()
    {
        clickSound.Play(audioSource);
    }
}
