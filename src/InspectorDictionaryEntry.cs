using System;
using UnityEngine;

/// <summary>
/// One key and value of an InspectorDictionary, in a form the inspector can edit.
/// </summary>
[Serializable]
public class InspectorDictionaryEntry<TKey, TValue>
{
    [SerializeField]
    private TKey key;

    [SerializeField]
    private TValue value;

    public InspectorDictionaryEntry(TKey key, TValue value)
    {
        this.key = key;
        this.value = value;
    }

    public TKey Key
    {
        get { return this.key; }
    }

    public TValue Value
    {
        get { return this.value; }
    }
}
