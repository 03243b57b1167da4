// C# Version 5.0
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Draws without replacement. Each GetNext removes the drawn item from members, while backups keeps
/// every added item so the bag can start a new round.
/// </summary>
public class ShuffleBag<T> : RandomBag<T>
{
    protected List<T> backups;

    public ShuffleBag()
    {
        this.backups = new List<T>();
    }

    public ShuffleBag( int capacity )
        : base( capacity )
    {
        this.backups = new List<T>( capacity );
    }

    public ShuffleBag( IEnumerable<T> items )
        : this()
    {
        // AddRange calls the overridden Add, so each item lands in both members and backups.
        this.AddRange( items );
    }

    public ShuffleBag( params T[] items )
        : this()
    {
        this.AddRange( items );
    }

    public int BackupCount
    {
        get { return this.backups.Count; }
    }

    public override void Add( T item )
    {
        base.Add( item );
        this.backups.Add( item );
    }

    public override T GetNext()
    {
        // Example with A, B and C added: three draws empty members, and the fourth draw refills
        // from backups and starts a new round in random order.
        if ( this.members.Count < 1 && this.backups.Count > 0 )
        {
            this.Refill();
        }

        if ( this.members.Count > 0 )
        {
            int randomIndex = UnityEngine.Random.Range(0, this.members.Count);
            T nextItem = this.members[randomIndex];
            this.members.RemoveAt( randomIndex );
            return nextItem;
        }
        else
        {
            // Reached only when both lists are empty. The base class then logs its empty warning
            // and returns default(T).
            return base.GetNext();
        }
    }

    public override bool Remove( T item )
    {
        // Removes the item from both lists. The result is true if either list held it.
        bool success = base.Remove( item );
        bool successBackup = this.backups.Remove( item );
        return success || successBackup;
    }

    public void Refill()
    {
        // Members are cleared first so leftovers from a partial round are not duplicated.
        this.members.Clear();
        this.members.AddRange( this.backups );
    }
}
