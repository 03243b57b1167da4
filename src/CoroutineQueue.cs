/*
 * Runs queued enumerators one after another, advancing the current one a single MoveNext per
 * Update call. Values the enumerators yield are ignored, so nothing waits on them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CoroutineQueue : Queue<IEnumerator>
{
    public IEnumerator current;

    public CoroutineQueue() { }

    public CoroutineQueue(params IEnumerator[] startingIEnumerators)
    {
        foreach (var ienumerator in startingIEnumerators)
            this.Enqueue(ienumerator);
    }

    public CoroutineQueue(List<IEnumerator> startingIEnumerators)
    {
        foreach (var ienumerator in startingIEnumerators)
            this.Enqueue(ienumerator);
    }

    public void Update()
    {
        if (current != null && current.MoveNext())
            return;
        
        // A finished enumerator is replaced here, but the new one is first stepped on the next
        // Update call.
        if (this.Count != 0)
            current = this.Dequeue();
    }
}
