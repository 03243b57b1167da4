using UnityEngine;

public class Vine : Resident, IBreakable, IViral {
	[SerializeField] private GameObject[] vineGraphics;

	#region Properties
	/// <summary>
	/// Gets the vine graphics for setting states and animation events.
	/// </summary>
	/// <value>The vine graphics.</value>
	public GameObject[] VineGraphics
	{
		get { return vineGraphics; }
	}

	public bool Active { get; set; }

	/// <summary>
	/// Gets the index of the growth order.
	/// </summary>
	/// <value>The index of the growth order.</value>
	public int GrowthOrder {
		get;
		private set;
	}

	/// <summary>
	/// Gets the orientation.
	/// </summary>
	/// <value>The orientation.</value>
	public Orientation Orientation {
		get;
		private set;
	}

	/// <summary>
	/// Gets the active corners.
	/// </summary>
	/// <value>The active corners.</value>
	private int[] ActiveCorners { get; set; }
	#endregion
	#region Methods
	public void Break() {
		if (Active) {
			Singleton<MissionManager>.Instance.AddScore (ScoreValues.Vine, MissionType.Score);
			Singleton<MissionManager>.Instance.AddScore (1, MissionType.Vine);

			ViralityController<Vine>.ResetCountdown();

			Dispose();
		}
	}

	public void Dispose() {
		SetSpritesActive(false, ActiveCorners, false);

		Active = false;

		VineController.UpdateLockedCells();
	}

	public void Grow() {

	}

	/// <summary>
	/// Initialize the specified cell, type and parameters.
	/// </summary>
	/// <param name="cell">Cell.</param>
	/// <param name="type">Type.</param>
	/// <param name="parameters">Parameters.</param>
	public override void Initialize(Cell cell, ResidentType type, params string[] parameters) {
		CurrentCell = cell;

		transform.parent = CurrentCell.transform;
		transform.localScale = Vector3.one;
		transform.localPosition = Vector3.zero;
		
		CurrentCell.onMatchHandler += UpdateResident;

		// Deactivate gameobjects
		foreach(GameObject vineGraphic in VineGraphics)
			vineGraphic.SetActive(false);

		ProcessParameters(parameters);

		ViralityController<Vine>.Register(this);
	}

	/// <summary>
	/// Processes the parameters.
	/// </summary>
	/// <param name="parameters">Parameters.</param>
	private void ProcessParameters(string[] parameters) {
		// Orientation
		int orientation = parameters.Length > 0 ? int.Parse(parameters[0]) : Mathf.RoundToInt(Random.value  + 1);
		Orientation = (Orientation) orientation;
		
		// Order
		GrowthOrder = parameters.Length > 1 ? int.Parse(parameters[1]) : 0;

		// Corners
		ActiveCorners = new int[4];
		for (int i = 0; i < ActiveCorners.Length; ++i)
			ActiveCorners[i] = parameters.Length > (i + 2) ? int.Parse(parameters[(i + 2)]) : -1;
	}

	/// <summary>
	/// Sets the sprites active state.
	/// </summary>
	/// <param name="state">If set to <c>true</c> state.</param>
	/// <param name="corners">Corners.</param>
	/// <param name="animate">If set to <c>true</c> animate.</param>
	private void SetSpritesActive(bool state, int[] corners, bool animate = true) {
		foreach(int corner in corners) {
			if (corner > -1) {
				GameObject vineGraphic = VineGraphics[corner];
				vineGraphic.SetActive(state);

				if (animate) {
					Animation vineAnim = vineGraphic.GetComponent<Animation>();
					vineAnim.Play("VineGrow", TimeLayer.GameTime);
				}
			}
		}
	}

	public void Spread() {
		SetSpritesActive(true, ActiveCorners, true);
		Active = true;
	}

	public override void UpdateResident() {
		Break();
	}
	#endregion
}
