/*
 * Plays the game-end, game-over and button clips through one audio source, each only while
 * DataController's Effect switch is true; Awake publishes the instance that other code calls.
 */
using UnityEngine;

public class SoundController : MonoBehaviour
{
    public static SoundController instance;

    public AudioSource audioSource;
    public AudioClip gameEnd;
    public AudioClip gameOver;
    public AudioClip button;

    void Awake()
    {
        instance = this;
    }

    public void PlayGameEnd()
    {
        Play(gameEnd);
    }

    public void PlayGameOver()
    {
        Play(gameOver);
    }

    public void PlayButton()
    {
        Play(button);
    }

    void Play(AudioClip clip)
    {
        // Sound effects play only while the saved switch is on.
        if (DataController.instance.Effect == true)
        {
            audioSource.PlayOneShot(clip);
        }
    }
}
