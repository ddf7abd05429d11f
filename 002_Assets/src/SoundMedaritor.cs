/*
 * Forwards sound messages to the SoundScript in soundScript, one method per message name; the
 * observers are registered in Awake, before any Start runs.
 */
using UnityEngine;

public class SoundMedaritor : MonoBehaviour
{
    public SoundScript soundScript;
    void Awake()
    {
        MessageCenter.Ins.AddObserver(this, "PLAYMUSIC");
        MessageCenter.Ins.AddObserver(this, "PLAYSOUND");
        MessageCenter.Ins.AddObserver(this, "PAUSESOUND");
        MessageCenter.Ins.AddObserver(this, "STOPMUSIC");
        MessageCenter.Ins.AddObserver(this, "STOPSOUND");
    }

    void HandleNotification(MSG msg)
    {
        switch (msg.name)
        {
            case "PLAYMUSIC":
                {
                    soundScript.PlayMusic();
                }
                break;
            case "PLAYSOUND":
                {
                    Debug.Log(msg.data);
                    // msg.data must be a boxed int; unboxing any other type, even a boxed long or
                    // float, throws InvalidCastException.
                    soundScript.PlayClip((int)msg.data);
                }
                break;
            case "PAUSESOUND":
                {
                    // Pauses only the effects source; the music keeps playing.
                    soundScript.PauseSound();
                }
                break;
            case "STOPMUSIC":
                {
                    soundScript.StopMusic();
                }
                break;
            case "STOPSOUND":
                {
                    soundScript.StopSound();
                }
                break;
        }
    }
}
