// C# Version 5.0
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Draws uniformly at random with replacement. GetNext leaves the chosen item in members, so the
/// same item can come up on consecutive draws.
/// </summary>
public class RandomBag<T> : SimpleBag<T>
{
    protected List<T> members;

    public RandomBag()
    {
        this.members = new List<T>();
    }

    public RandomBag( int initialCapacity )
    {
        this.members = new List<T>( initialCapacity );
    }

    public RandomBag( IEnumerable<T> initialItems )
        : this()
    {
        this.members.AddRange( initialItems );
    }

    /// <summary>
    /// The cast makes this call the IEnumerable constructor, so the array's elements are added one
    /// by one and the array itself is not added as an item.
    /// </summary>
    public RandomBag( params T[] initialItems )
        : this( initialItems as IEnumerable<T> )
    {
    }

    public override int Count
    {
        get { return this.members.Count; }
    }

    public override T GetNext()
    {
        if ( this.members.Count > 0 )
        {
            // The int overload of Range excludes the upper bound, so with 3 items the index is 0,
            // 1 or 2.
            int randomIndex = UnityEngine.Random.Range(0, this.members.Count);
            T nextItem = this.members[randomIndex];
            return nextItem;
        }
        else
        {
            // An empty bag logs a warning and returns default(T), which is null for reference
            // types, instead of throwing.
            string warning = string.Format( "{0} of type {1} is empty!", this.GetType(), typeof( T ) );
            Debug.LogWarning( warning );
            return default( T );
        }
    }

    public override void Add( T item )
    {
        this.members.Add( item );
    }

    public override bool Remove( T item )
    {
        return this.members.Remove( item );
    }
}
