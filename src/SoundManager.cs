/*
 * Plays one-shot sound effects through a single AudioSource, keeping one instance alive across
 * scene loads and reachable through a static accessor.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SoundManager : MonoBehaviour
{
    public AudioSource audioSource;

    public AudioClip buttonPressClip;
    public AudioClip startGameClip;     
    public AudioClip collisionClip;     
    public AudioClip laserKillClip;     
    public AudioClip playerSpawnClip;     
    public AudioClip redWarningClip;     
    public AudioClip obstacleClip;

    /// <summary>
    /// Set by the first Awake; Instance stays null until a SoundManager has awoken.
    /// </summary>
    private static SoundManager instance = null;
    public static SoundManager Instance
    {
        get { return instance; }
    }

    void Awake() {
        // A later copy, such as one in a reloaded scene, destroys its own GameObject and returns
        // early, so the first instance is never replaced.
        if (instance != null && instance != this)
        {
            Destroy(this.gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(this.gameObject); //Make this obj persist from scene to scene
    }

    public void PlayButtonPressAudio()
    {
        // PlayOneShot lets clips overlap on the shared source without cutting off one already
        // playing.
        audioSource.PlayOneShot(buttonPressClip);
    }

    public void PlayStartGameAudio()
    {        
        audioSource.PlayOneShot(startGameClip);
    }

    public void PlayCollisionAudio()
    {
        audioSource.PlayOneShot(collisionClip);
    }
    
    public void PlayLaserKillAudio()
    {
        audioSource.PlayOneShot(laserKillClip);
    }

    public void PlayerSpawnAudio()
    {
        audioSource.PlayOneShot(playerSpawnClip);
    }

    public void RedWarningAudio()
    {
        audioSource.PlayOneShot(redWarningClip);
    }

    public void ObstacleAudio()
    {
        audioSource.PlayOneShot(obstacleClip);
    }
}
