using UnityEngine;

[System.Serializable]
public struct AudioParam
{
    /// <summary>
    /// An array of audio clips to pick from when playing the audio.
    /// </summary>
    public Audio[] clips;

    /// <summary>
    /// Retrieves a randomly selected audio clip from the array of clips.
    /// </summary>
    /// <value><see cref="Audio"/></value>
    public Audio? audio
    {
        get
        {
            // An empty array gives null so callers play nothing; a null array would throw here.
            if (clips.Length == 0) return null;

            // The int overload of Random.Range excludes the maximum, so every index from 0 to
            // Length-1 can be picked.
            return clips[Random.Range(0, clips.Length)];
        }
    }

    /// <summary>
    /// Given a position, play the random audio clip at that position.
    /// </summary>
    /// <param name="position">The position the audio will be played at.</param>
    public void Play(Vector3 position)
    {
        // Each read of audio draws a new random clip, so read it once into a and use that copy.
        if(audio is Audio a)
            AudioSource.PlayClipAtPoint(a.clip, position, a.volume);
    }

    /// <summary>
    ///  Play the randomly-selected audio clip using the specified AudioSource component.
    /// </summary>
    /// <param name="source">The AudioSource to use for playing the audio clip.</param>
    public void Play(AudioSource source)
    {
        if(audio is Audio a)
          source.PlayOneShot(a.clip, a.volume);
    }

    /// <summary>
    /// Play the randomly-selected audio clip using GlobalSound.Instance.audioSource.
    /// </summary>
    public void PlayGlobal()
    {
        // Assumes a GlobalSound object already exists; Instance is null before its Awake has run.
        if(audio is Audio a)
            GlobalSound.Instance.audioSource.PlayOneShot(a.clip, a.volume);
    }
}
