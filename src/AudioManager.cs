/*
 * Plays clips on a chosen AudioSource from canali, setting pitch, volume and clip each time, and
 * plays nothing while muto is true. The one-argument overload uses channel 0 and skips the clip
 * while that channel is busy.
 */
using UnityEngine;

public class AudioManager : Singleton<AudioManager>
{
    public bool muto;
    public AudioSource[] canali;

    public void Play(AudioClip clip, float pitch = 1.0f, float randomPitch = 0, float volume = 1.0f, int channel = 0, bool waitForComplete = false)
    {
        if (muto)
            return;

        if (waitForComplete && canali[channel].isPlaying)
            return;

        // Example: pitch 1 with randomPitch 0.1 ends between 0.9 and 1.1.
        if (randomPitch != 0)
            pitch += Random.Range(-randomPitch, randomPitch);


        canali[channel].pitch = pitch;
        canali[channel].volume = volume;
        canali[channel].clip = clip;

        canali[channel].Play();
    }

    public void SetMuto()
    {

    }

    public void Play(AudioClip clip)
    {
        Play(clip, 1.0f, 0f, 1f, 0, true);
    }
}
