using System;
using UnityEngine;

/// <summary>
/// The clips of one sound (its variants), with the pool it plays in, whether it loops, and its
/// volume.
/// </summary>
[Serializable]
public class AudioSample
{
    [SerializeField]
    private AudioClip[] clips;

    [SerializeField]
    private AudioSourcePoolType poolType = AudioSourcePoolType.SoundEffect;

    [SerializeField]
    private bool loop;

    [SerializeField]
    private float volume = 1f;

    public AudioSample()
    {
    }

    public AudioSample(AudioSourcePoolType poolType, bool loop)
    {
        this.poolType = poolType;
        this.loop = loop;
    }

    public AudioSourcePoolType PoolType
    {
        get { return this.poolType; }
    }

    public bool Loop
    {
        get { return this.loop; }
    }

    public float Volume
    {
        get { return this.volume; }
    }

    /// <summary>
    /// Gives a sample without clips one blank clip, so that it can always play.
    /// </summary>
    public void Initialize()
    {
        if (this.clips == null || this.clips.Length == 0)
        {
            this.clips = new AudioClip[] { new AudioClip() };
        }
    }

    /// <summary>
    /// The variant at index (wrapping around), or a random one for a negative index.
    /// </summary>
    public AudioClip GetClip(int index)
    {
        Initialize();
        if (index < 0)
        {
            index = UnityEngine.Random.Range(0, this.clips.Length);
        }
        return this.clips[index % this.clips.Length];
    }
}
