// C# Version 3.0
using System;

/// <summary>
/// Pairs a target with a float weight. Both are readonly, set once in the constructor and exposed
/// only through getters.
/// </summary>
public class WeightedReference<T>
{
    private readonly T target;
    private readonly float weight;

    public WeightedReference( T target, float weight )
    {
        if ( weight < 0 )
        {
            throw new ArgumentOutOfRangeException( "weight" );
        }

        this.target = target;
        this.weight = weight;
    }

    public T Target
    {
        get { return this.target; }
    }

    public float Weight
    {
        get { return this.weight; }
    }
}
