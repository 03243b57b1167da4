using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class VineController : ViralityController<Vine> {

	[Tooltip("Amount of items grown on each growth spurt")]
	[SerializeField] private int spreadAmount = 3;
	[Tooltip("Turns between each growth spurt")]
	[SerializeField] private int spreadInterval = 3;
	/// <summary>
	/// Initialize this instance.
	/// </summary>
	public override void Initialize() {
		// Only Initialize once
		if (Initialized)
			return;

		Settings = new ViralSettings();
		Settings.SpreadAmount = spreadAmount;
		Settings.SpreadInterval = spreadInterval;
		LockedCellColor = lockedCellColor;

		// Initialize the base class
		base.Initialize();

		// Start all first order vines
		foreach(Vine vine in ManagedObjects.FindAll(vine => vine.GrowthOrder == 0))
			vine.Spread();

		UpdateLockedCells();

		// Indicate that the initialize method has run once to make sure we don't hog resources
		Initialized = true;
	}

	protected override void Tick () {
		// Though manual initialize is probably only necessary for this class
		// we do it for consistency and human error wise
		base.Tick ();
	}

	protected override void TriggerGrowth ()
	{
		foreach(Vine vine in ManagedObjects)
			vine.Grow();
	}

	protected override void TriggerSpread ()
	{
		// We need to get the vines list sorted by their order otherwise we can't spread them
		List<Vine> vines = ManagedObjects.FindAll(vine => vine.Active == false);

		vines.Sort((a,b) => {
			return a.GrowthOrder.CompareTo(b.GrowthOrder);
		});
		
		// The order of the sorting is unknown, need to stick with order of first in the list
		for (int i = 0; i < Settings.SpreadAmount; i++) {
			if (vines.Count > i) {
				vines[i].Spread ();
			}
		}

		UpdateLockedCells();
	}

	private static List<Cell> LockedCells = new List<Cell>();

	[Tooltip("Color to tint locked cells with")]
	[SerializeField] private Color lockedCellColor = new Color(0.0f, 1.0f, 0.0f, 0.5f);

	private static Color LockedCellColor;

	/// <summary>
	/// Updates the locked cells.
	/// </summary>
	public static void UpdateLockedCells() {
		// Clear locked cells
		LockedCells.Clear();

		// Get active vines
		List<Vine> activeVines = ManagedObjects.FindAll(vine => vine.Active);
		foreach(Vine vine in activeVines) {
			// Get the chain of vine neighbors for that orientation
			List<Cell> chain = vine.CurrentCell.GetNeighborChain(vine.Orientation, true);

			// Add exclusive range, and set stuff
			LockedCells.AddExclusiveRange(chain);

			foreach (Cell cell in chain) {
				cell.SetLockInput(vine.Orientation, true);
				cell.SetTint(LockedCellColor);
			}

			vine.CurrentCell.SetLockInput(true);
		}
	
		// Set all other cells to false
		// This might seem absurd, but performance isn't critical
		// and this works nicely
		foreach (Cell cell in Singleton<Grid>.Instance.CellList) {
			if (LockedCells.ContainsFast(cell) == false) {
				cell.SetLockInput(false);
				cell.SetTint(Color.clear);
			}
		}
	}
}

/// <summary>
/// Viral settings.
/// </summary>
[Serializable]
public class ViralSettings {
	[Tooltip("Amount of viral items grown on each growth spurt")]
	[SerializeField] private int spreadAmount = 3;
	[Tooltip("Turns between each growth spurt")]
	[SerializeField] private int spreadInterval = 3;
	
	#region Properties
	/// <summary>
	/// Gets or sets the amount of items grown on each growth spurt.
	/// </summary>
	/// <value>The spread amount.</value>
	public int SpreadAmount
	{
		get { return spreadAmount; }
		set { spreadAmount = value; }
	}
	
	/// <summary>
	/// Gets or sets the turns between each growth spurt.
	/// </summary>
	/// <value>The spread interval.</value>
	public int SpreadInterval
	{
		get { return spreadInterval; }
		set { spreadInterval = value; }
	}
	#endregion
}
