// C# Version 3.0
using System;

public abstract class AbstractBag<T>
{
    public abstract int Count { get; }

    /// <summary>
    /// Subclasses decide whether drawing an item also removes it from the bag.
    /// </summary>
    public abstract T GetNext();
}
