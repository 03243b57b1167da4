using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's sounds from the AudioTypeDictionary beside it, each on an AudioSource of its
/// own, in a music or a sound-effect pool whose volume comes from the MusicVolume and SoundVolume
/// preferences. A sound with no sample in the dictionary plays a blank one.
/// </summary>
public class SoundManager : Singleton<SoundManager>
{
    /// <summary>A sound being played (or scheduled, or paused) on one source.</summary>
    private class Channel
    {
        public AudioType Type;
        public AudioSourcePoolType PoolType;
        public AudioSource Source;
        public float Volume;
        public float Fade = 1f;
        public int FadeCount;
        public float StartsAt;
        public bool Paused;
    }

    private AudioTypeDictionary audioTypes;
    private readonly Dictionary<AudioType, AudioSample> blankSamples = new Dictionary<AudioType, AudioSample>();
    private readonly Dictionary<AudioSourcePoolType, float> poolVolumes = new Dictionary<AudioSourcePoolType, float>();
    private readonly List<Channel> channels = new List<Channel>();
    private readonly List<AudioSource> idleSources = new List<AudioSource>();

    protected override void Awake()
    {
        base.Awake();
        this.audioTypes = this.GetOrAddComponent<AudioTypeDictionary>();
        this.poolVolumes[AudioSourcePoolType.Music] = PlayerPreference.MusicVolume.GetFloat(1f);
        this.poolVolumes[AudioSourcePoolType.SoundEffect] = PlayerPreference.SoundVolume.GetFloat(1f);
    }

    public void Play(AudioType type, float volume = 1f, int index = -1, double delay = 0, float speedRatio = 1f)
    {
        if (type == AudioType.None)
        {
            return;
        }

        AudioSample sample = this.GetSample(type);
        Channel channel = new Channel();
        channel.Type = type;
        channel.PoolType = sample.PoolType;
        channel.Volume = volume * sample.Volume;
        channel.StartsAt = Time.realtimeSinceStartup + (float)delay;
        channel.Source = this.TakeSource();
        channel.Source.clip = sample.GetClip(index);
        channel.Source.loop = sample.Loop;
        channel.Source.pitch = speedRatio;
        this.channels.Add(channel);
        this.ApplyVolume(channel);

        if (delay > 0)
        {
            channel.Source.PlayDelayed((float)delay);
        }
        else
        {
            channel.Source.Play();
        }
    }

    public void PlayUISelectSound()
    {
        this.Play(AudioType.UISelect);
    }

    /// <summary>
    /// Plays the intro, then the loop from the moment the intro ends.
    /// </summary>
    public void PlayStitched(AudioType intro, AudioType loop)
    {
        this.Play(intro);
        Channel introChannel = this.channels[this.channels.Count - 1];
        this.Play(loop, 1f, -1, introChannel.Source.clip.length / introChannel.Source.pitch);
    }

    /// <summary>
    /// Fades out what plays of one sound while the other (unless None) fades in, over the seconds.
    /// </summary>
    public void Crossfade(AudioType from, AudioType to, float seconds)
    {
        foreach (Channel channel in this.channels)
        {
            if (channel.Type == from && !channel.Paused)
            {
                this.StartCoroutine(this.FadeCoroutine(channel, 0f, seconds));
            }
        }

        if (to != AudioType.None)
        {
            this.Play(to);
            Channel channel = this.channels[this.channels.Count - 1];
            channel.Fade = 0f;
            this.ApplyVolume(channel);
            this.StartCoroutine(this.FadeCoroutine(channel, 1f, seconds));
        }
    }

    public void Stop(AudioType type)
    {
        for (int i = this.channels.Count - 1; i >= 0; i--)
        {
            if (this.channels[i].Type == type)
            {
                this.Release(i);
            }
        }
    }

    /// <summary>
    /// The sources on which the sound is playing now.
    /// </summary>
    public List<AudioSource> FindPlaying(AudioType type)
    {
        List<AudioSource> playing = new List<AudioSource>();
        foreach (Channel channel in this.channels)
        {
            if (channel.Type == type && channel.Source.isPlaying)
            {
                playing.Add(channel.Source);
            }
        }
        return playing;
    }

    /// <summary>
    /// Pauses what plays in the pool, or in every pool for None.
    /// </summary>
    public void PauseAll(AudioSourcePoolType poolType = AudioSourcePoolType.None)
    {
        foreach (Channel channel in this.channels)
        {
            if ((poolType == AudioSourcePoolType.None || channel.PoolType == poolType) && channel.Source.isPlaying)
            {
                channel.Source.Pause();
                channel.Paused = true;
            }
        }
    }

    public void Resume(AudioType type)
    {
        foreach (Channel channel in this.channels)
        {
            if (channel.Type == type && channel.Paused)
            {
                channel.Source.UnPause();
                channel.Paused = false;
            }
        }
    }

    /// <summary>
    /// Sets the volume of a pool (0 to 1), also for what plays in it now.
    /// </summary>
    public void SetVolume(AudioSourcePoolType poolType, float volume)
    {
        this.poolVolumes[poolType] = volume;
        foreach (Channel channel in this.channels)
        {
            if (channel.PoolType == poolType)
            {
                this.ApplyVolume(channel);
            }
        }
    }

    private AudioSample GetSample(AudioType type)
    {
        AudioSample sample = this.audioTypes.GetValue(type);
        if (sample == null && !this.blankSamples.TryGetValue(type, out sample))
        {
            bool music = type == AudioType.GameMusic || type == AudioType.MapMusic || type == AudioType.MenuMusic
                || type == AudioType.MenuLoop || type == AudioType.MenuIntro;
            sample = new AudioSample(music ? AudioSourcePoolType.Music : AudioSourcePoolType.SoundEffect, music && type != AudioType.MenuIntro);
            sample.Initialize();
            this.blankSamples[type] = sample;
        }
        return sample;
    }

    /// <summary>
    /// An idle source, after handing back the sources of the sounds that have ended.
    /// </summary>
    private AudioSource TakeSource()
    {
        for (int i = this.channels.Count - 1; i >= 0; i--)
        {
            Channel channel = this.channels[i];
            if (!channel.Paused && !channel.Source.isPlaying && Time.realtimeSinceStartup >= channel.StartsAt)
            {
                this.Release(i);
            }
        }

        if (this.idleSources.Count == 0)
        {
            AudioSource source = this.gameObject.AddComponent<AudioSource>();
            source.playOnAwake = false;
            return source;
        }

        AudioSource idle = this.idleSources[this.idleSources.Count - 1];
        this.idleSources.RemoveAt(this.idleSources.Count - 1);
        return idle;
    }

    private void Release(int channelIndex)
    {
        AudioSource source = this.channels[channelIndex].Source;
        source.Stop();
        this.channels.RemoveAt(channelIndex);
        this.idleSources.Add(source);
    }

    private void ApplyVolume(Channel channel)
    {
        float poolVolume;
        if (!this.poolVolumes.TryGetValue(channel.PoolType, out poolVolume))
        {
            poolVolume = 1f;
        }
        channel.Source.volume = channel.Volume * channel.Fade * poolVolume;
    }

    /// <summary>
    /// Moves the channel's fade to the target in real time; a faded-out channel stops. Ends early
    /// when the channel is stopped or given a newer fade meanwhile.
    /// </summary>
    private IEnumerator FadeCoroutine(Channel channel, float target, float seconds)
    {
        int fade = ++channel.FadeCount;
        float start = channel.Fade;
        float elapsed = 0f;
        while (elapsed < seconds)
        {
            yield return null;
            if (!this.channels.Contains(channel) || channel.FadeCount != fade)
            {
                yield break;
            }
            elapsed += Time.unscaledDeltaTime;
            channel.Fade = Mathf.Lerp(start, target, elapsed / seconds);
            this.ApplyVolume(channel);
        }

        if (target <= 0f && this.channels.Contains(channel))
        {
            this.Release(this.channels.IndexOf(channel));
        }
        else
        {
            channel.Fade = target;
            this.ApplyVolume(channel);
        }
    }
}
