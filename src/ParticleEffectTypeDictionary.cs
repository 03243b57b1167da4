/*
 * Binds ParticleEffectType keys to ParticleSystem values in an inspector-editable dictionary. The
 * concrete subclasses give Unity non-generic types it can serialize.
 */
using System;
using UnityEngine;

[Serializable]
public class ParticleEffectTypeDictionaryEntry : InspectorDictionaryEntry<ParticleEffectType, ParticleSystem>
{
    public ParticleEffectTypeDictionaryEntry(ParticleEffectType key, ParticleSystem value) : base(key, value) { }
}

public class ParticleEffectTypeDictionary : InspectorDictionary<ParticleEffectTypeDictionaryEntry, ParticleEffectType, ParticleSystem>
{
}
