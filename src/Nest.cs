using UnityEngine;

/// <summary>Class that represents a decorative nest on its linked cell.</summary>
public class Nest : Decoration
{
	/// <summary>The top of the nest.</summary>
	[SerializeField]
	private Transform top;

	/// <summary>Initialize the nest decoration on a specific cell.</summary>
	/// <param name="cell">The cell the blocker will be linked to.</param>
	/// <param name="type">Should be BlockerType.Nest</param>
	/// <param name="parameters">No parameters</param>
	public override void Initialize(Transform cell, DecorationType type, params string[] parameters)
	{
		base.Initialize(cell, type, parameters);
	}
}
