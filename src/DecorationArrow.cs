using UnityEngine;

/// <summary>Class that represents an empty arrow on its linked cell.</summary>
public class DecorationArrow : Decoration
{
	// Properties
	/// <summary>The direction indicated by the arrow.</summary>
	public CardinalDirection Direction { get; private set; }

	/// <summary>Initialize the arrow decoration on a specific cell, with the given parameters.</summary>
	/// <param name="cell">The cell the blocker will be linked to.</param>
	/// <param name="type">Should be BlockerType.Arrow</param>
	/// <param name="parameters">Should have the direction as its first element</param>
	public override void Initialize(Transform cell, DecorationType type, params string[] parameters)
	{
		base.Initialize(cell, type, parameters);
		
		// Get direction from params
		CardinalDirection direction = (CardinalDirection)int.Parse(parameters[0]);
		Direction = direction;
		
		Reposition();
	}
	
	/// <summary>Move the arrow depending on the current cell size</summary>
	private void Reposition()
	{
		int axisIndex = (int)CardinalDirectionExtension.GetOrientation(Direction) - 1;//0 or 1
		int direction = CardinalDirectionExtension.GetOrientation(Direction).GetDirection(true) == Direction ? 1 : -1;
		Vector3 previousPosition = transform.localPosition;
		
		transform.localPosition = previousPosition + new Vector3(Cell.Width * 0.8f * (1 - axisIndex) * direction,
		                                                         Cell.Width * 0.8f * (     axisIndex) * direction,
		                                                         -11f);
		transform.SetLocalEulerZ((((int)Direction) - 1f) * -45 + 180 );
		
		float ratio = (float)Cell.Width / Cell.ReferenceWidth;
		transform.SetLocalScale(ratio, ratio, 1f);
	}
}
