/*
 * Keeps a global pool of fully 3D audio sources for one-shot or looping effects. In play mode
 * only, Awake registers this instance and creates sourcesCount child sources. The static Play
 * overloads then send each clip to the first idle source, at the player's position or at a given
 * one.
 */
using UnityEngine;

public class SfxManager : MonoBehaviour
{
    public static SfxManager instance;
    [System.NonSerialized]public AudioSource[] sources;
    public int sourcesCount = 5;

    private void Awake()
    {
        if (instance != null)
        {
            // A second manager only logs an error; it still replaces the instance.
            Debug.LogError("Duplicate SFX Manager");
        }

        instance = this;

        if (Application.isPlaying)
        {
            // Mathf.Max keeps a negative sourcesCount from making a negative array size; the loop
            // then runs zero times.
            sources = new AudioSource[Mathf.Max(0, sourcesCount)];
            for (int i = 0; i < sourcesCount; i++)
            {
                sources[i] = CreateAudioSource();
            }
        }
    }

    private AudioSource CreateAudioSource()
    {
        // Each source has its own child object, so each plays at its own position.
        var source = new GameObject("Sfx Source").AddComponent<AudioSource>();
        source.transform.parent = transform;
        source.spatialBlend = 1;
        return source;

    }

    private AudioSource PlayOnFreeSource(AudioClip clip, Vector3 position, float volume, bool loop)
    {
        if (clip == null) return null;

        foreach (var source in sources)
        {
            if (source.isPlaying == false)
            {
                source.transform.position = position;
                source.clip = clip;
                source.loop = loop;
                source.volume = volume;
                source.Play();
                return source;
            }
        }

        // When every source is busy, a random one is taken over and its current sound is cut off.
        AudioSource s = sources[Random.Range(0, sources.Length)];
        s.transform.position = position;
        s.clip = clip;
        s.loop = loop;
        s.volume = volume;
        s.Play();
        return s;
    }

    public static AudioSource Play(AudioClip clip, float volume = 1, bool loop = false)
    {
        return instance.PlayOnFreeSource(clip, World.playerController.transform.position, volume, loop);
    }

    public static AudioSource Play(AudioClip clip, Vector3 position, float volume = 1, bool loop = false)
    {
        return instance.PlayOnFreeSource(clip, position, volume, loop);
    }
}
