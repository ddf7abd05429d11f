/*
 * Plays background music and effects on two separate AudioSources, so stopping or pausing effects
 * leaves the music running.
 */
using UnityEngine;

public class SoundScript : MonoBehaviour
{
    public AudioSource music;
    public AudioSource sound;
    public float musicVolume;
    public float soundVolume;
    public AudioClip[] clips;

    // Use this for initialization
    void Start()
    {
    }

    public void PlayClip(int value)
    {
        // Indexes at or past clips.Length are ignored.
        if (value < clips.Length)
        {
            if (sound.isPlaying)
                sound.Stop();
            sound.clip = clips[value];
            sound.Play();
        }
    }
    public void StopSound()
    {
        sound.Stop();
    }
    public void PlayMusic()
    {
        // Skipping when the music is already playing keeps repeated PLAYMUSIC messages from
        // restarting the track.
        if (!music.isPlaying)
        {
            music.Play();
        }
    }
    public void StopMusic()
    {
        music.Stop();
    }
    public void PauseSound()
    {
        sound.Pause();
    }
}
