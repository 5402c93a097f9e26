using UnityEngine;

/// <summary>
/// Plays the game's sounds at the saved volume; the object is kept across scene loads.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public static AudioManager instance;

    public AudioSource audioSource;
    public AudioClip clickClip;

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void Play(AudioClip clip)
    {
        audioSource.PlayOneShot(clip, GameSettings.volume);
    }

    public void PlayWithPitch(AudioClip clip, float pitch)
    {
        audioSource.pitch = pitch;
        Play(clip);
    }

    public void PlayClick()
    {
        Play(clickClip);
    }
}
