using UnityEngine;

/// <summary>Representation for a decoration on a <see cref="Cell"/></summary>
public class Decoration : MonoBehaviour
{
	/// <summary>The decoration type.</summary>
	[SerializeField]
	private DecorationType type;

	/// <summary>Gets the decoration type.</summary>
	public DecorationType Type
	{
		get
		{
			return type;
		}
		set
		{
			type = value;
		}
	}

	/// <summary>Prepares the blocker for usage</summary>
	/// <param name="cell">The cell the blocker will be linked to</param>
	/// <param name="type">The Blocker type</param>
	/// <param name="parameters">The (optional) parameters needed to correctly construct the blocker.</param>
	public virtual void Initialize(Transform cell, DecorationType type, params string[] parameters)
	{
		transform.parent = Singleton<Grid>.Instance.DecorationRoot;

		// Ensure cell and blocker are in the same place
		transform.position = cell.position;
		
		// Ensure this blocker has the same scale as the "normal" prefab
		transform.localScale = Vector3.one;
		
		Type = type;
		name = type.ToString();
	}
}
