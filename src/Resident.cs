using UnityEngine;

/// <summary>Something living on a cell under its item (mud, vine). It is told when its cell is matched.</summary>
public abstract class Resident : MonoBehaviour, IResident
{
	public Cell CurrentCell { get; protected set; }

	public ResidentType ResidentType { get; protected set; }

	/// <summary>Places the resident on the cell and listens for the cell's matches.</summary>
	public virtual void Initialize(Cell cell, ResidentType type, params string[] parameters)
	{
		CurrentCell = cell;
		ResidentType = type;

		transform.parent = cell.transform;
		transform.localScale = Vector3.one;
		transform.localPosition = Vector3.zero;

		cell.onMatchHandler += UpdateResident;
	}

	public abstract void UpdateResident();

	/// <summary>Tints every widget of the resident.</summary>
	public void SetColor(Color color)
	{
		foreach (UIWidget widget in GetComponentsInChildren<UIWidget>(true))
		{
			widget.color = color;
		}
	}
}
