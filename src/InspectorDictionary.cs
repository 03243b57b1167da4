using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A dictionary whose entries are edited in the inspector. It is a singleton per entry, key and
/// value type, so Singleton&lt;InspectorDictionary&lt;...&gt;&gt;.Instance finds the concrete subclass.
/// </summary>
public class InspectorDictionary<TEntry, TKey, TValue> : Singleton<InspectorDictionary<TEntry, TKey, TValue>>
    where TEntry : InspectorDictionaryEntry<TKey, TValue>
{
    [SerializeField]
    protected List<TEntry> entries;

    private Dictionary<TKey, TValue> lookup;

    protected override void Awake()
    {
        base.Awake();
        ManualReset();
    }

    /// <summary>
    /// Rebuilds the lookup from the entries.
    /// </summary>
    public virtual void ManualReset()
    {
        this.lookup = null;
    }

    /// <summary>
    /// The value stored under the key; the default (null for objects) when there is none.
    /// </summary>
    public TValue GetValue(TKey key)
    {
        if (this.lookup == null)
        {
            this.lookup = new Dictionary<TKey, TValue>();
            foreach (TEntry entry in this.entries)
            {
                this.lookup[entry.Key] = entry.Value;
            }
        }

        TValue value;
        return this.lookup.TryGetValue(key, out value) ? value : default(TValue);
    }
}
