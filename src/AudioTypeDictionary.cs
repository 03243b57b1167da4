/*
 * An inspector-editable mapping from AudioType to AudioSample.
 */
using System;
using UnityEngine;

[Serializable]
public class AudioTypeDictionaryEntry : InspectorDictionaryEntry<AudioType, AudioSample>
{
    public AudioTypeDictionaryEntry(AudioType key, AudioSample value) : base(key, value) { }
}

public class AudioTypeDictionary : InspectorDictionary<AudioTypeDictionaryEntry, AudioType, AudioSample>
{
    public override void ManualReset()
    {
        // Every entry needs a non-null Value, because Initialize is called on each one without a
        // check.
        foreach (AudioTypeDictionaryEntry entry in this.entries)
            entry.Value.Initialize();

    }
}
