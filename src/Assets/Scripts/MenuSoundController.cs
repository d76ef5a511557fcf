/*
 * Plays menu sounds round-robin through a pool of AudioSources, so several clips can overlap.
 */
using UnityEngine;

public class MenuSoundController : MonoBehaviour
{
    public AudioClip[] clips;
    public AudioSource[] pool;

    private int poolIndex;
    private static MenuSoundController _instance;

    public void playFromPool(AudioType type)
    {
        AudioSource source = pool[poolIndex];
        // With 3 sources, calls use 0, 1, 2, 0 and so on, and a busy source is restarted;
        // (int)type indexes clips.
        poolIndex = (poolIndex + 1) % pool.Length;
        source.clip = clips[(int)type];
        source.Play();
    }

    public static MenuSoundController instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<MenuSoundController>();
            }
            return _instance;
        }
    }
}
