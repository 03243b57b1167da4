// C# Version 3.0
using System;
using System.Collections.Generic;

public abstract class SimpleBag<T> : AbstractBag<T>
{
    public abstract void Add(T item);

    public void AddRange(IEnumerable<T> items)
    {
        // Goes through the virtual Add, so each subclass's own bookkeeping runs for every item.
        foreach (T item in items) this.Add(item);
    }

    public abstract bool Remove(T item);

    public void RemoveRange(IEnumerable<T> items)
    {
        // Return values are ignored, so items that are not in the bag are skipped silently.
        foreach (T item in items) this.Remove(item);
    }
}
