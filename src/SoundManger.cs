/*
 * Plays four named clips through one AudioSource. Each public method passes its clip to Play, and
 * Awake stores the component in the static instance.
 */
using UnityEngine;

public class SoundManger : MonoBehaviour
{
    public AudioSource source;

    public AudioClip engine;
    public AudioClip star;
    public AudioClip starShowed;
    public AudioClip miss;

    public static SoundManger instance = null;

    void Awake ()
    {
        instance = this;
    }

    public void EngineSound()
    {
        Play(engine);
    }

    public void StarSound()
    {
        Play(star);
    }

    public void PlayStarShowed()
    {
        Play(starShowed);
    }

    public void PlayMissSound()
    {
        Play(miss);
    }

    // Sounds play only while the setting that OnSoundOnOff toggles is ON.
    void Play(AudioClip clip)
    {
        // The check is an exact match on "ON". An unset SOUND key reads as an empty string, so it
        // stays silent.
        if(PlayerPrefs.GetString("SOUND")=="ON")
        {
            source.PlayOneShot(clip);
        }
    }
}
