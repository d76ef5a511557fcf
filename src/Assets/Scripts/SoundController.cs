/*
 * Plays game audio: effects rotate through a pool of sources, the engine plays on engineSource
 * with a clip and pitch set by callers, and brakeSource starts and stops on request. A fade only
 * sets a flag, and Update acts on it each frame until the volume reaches zero and the source
 * stops.
 */
using UnityEngine;

public class SoundController : MonoBehaviour
{
    public AudioClip[] clips;
    public AudioClip[] engineClips;
    public AudioSource[] pool;
    public AudioSource engineSource;
    public AudioSource brakeSource;
    public float engineFadeDuration = 1f;

    private bool isEngineFading;
    private int poolIndex;
    private static SoundController _instance;

    public void playFromPool(AudioType type)
    {
        AudioSource source = pool[poolIndex];
        poolIndex = (poolIndex + 1) % pool.Length;
        source.clip = clips[(int)type];
        source.Play();
    }

    public void setCarEngineSound(int engineSoundID)
    {
        engineSource.clip = engineClips[engineSoundID];
    }

    public void startCarEngineSound()
    {
        // Cancels any fade in progress and resets the volume to 1, so an engine restarted after
        // fading is heard.
        isEngineFading = false;
        engineSource.volume = 1f;
        engineSource.Play();
    }

    public void setCarEngineSoundPitch(float pitch)
    {
        engineSource.pitch = pitch;
    }

    public void fadeOutCarEngineVolume()
    {
        isEngineFading = true;
    }

    public void startBrakeSound()
    {
        brakeSource.Play();
    }

    public void stopBrakeSound()
    {
        brakeSource.Stop();
    }

    public void endBrakeSound()
    {
        stopBrakeSound();
    }

    void Update()
    {
        if (isEngineFading)
        {
            // Lowers the volume by deltaTime/engineFadeDuration each frame, so from 1 it reaches 0
            // after engineFadeDuration seconds (at 1 s and 60 fps, about 0.0167 a frame);
            // MoveTowards clamps at 0, which lets the exact test below succeed.
            engineSource.volume = Mathf.MoveTowards(engineSource.volume, 0f, Time.deltaTime / engineFadeDuration);
            if (engineSource.volume == 0f)
            {
                isEngineFading = false;
                engineSource.Stop();
            }
        }
    }

    public static SoundController instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<SoundController>();
            }
            return _instance;
        }
    }
}
