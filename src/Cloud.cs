/*
 * Caches horizontal scroll data in Awake, before any horizontal move is computed.
 */
using UnityEngine;

public class Cloud : ActualMapElement
{	
	private void Awake()
    {
        InitScrollerHorizontal();
	}

    protected override void InitScrollerHorizontal()
    {
        base.InitScrollerHorizontal();
    }
}
