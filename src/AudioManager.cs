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
        PlayWithPitch(clip, 1f);
    }

    public void PlayWithPitch(AudioClip clip, float pitch)
    {
        audioSource.pitch = pitch;
        audioSource.PlayOneShot(clip, GameSettings.volume);
    }

    public void PlayClick()
    {
        Play(clickClip);
    }
}
