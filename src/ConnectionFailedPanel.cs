using UnityEngine;

public class ConnectionFailedPanel : Panel {
	#region PUBLIC FIELDS
	
	public static readonly string Facebook = "Could not connect to Facebook.";
	public static readonly string Store = "Could not connect to Store.";
	
	#endregion
	
	#region SERIALIZED FIELDS

	[SerializeField] private UILabel description;

	#endregion
	
	#region PUBLIC METHODS
	
	/// <summary>
	/// Shows this panel with specified parameters.
	/// </summary>
	/// <param name="parent">The  parent.</param>
	/// <param name="text">The text.</param>
	public void Show(Panel parent, string text) {
		description.text = text;
		Show(parent);
	}
	
	#endregion
}
