/*
 * The bottom bar of the game screen. It forwards add-moves and pause presses to the objective
 * panel, resizes on activation, and reports its size from the background texture.
 */
using UnityEngine;

/// <summary>
/// Panel that is always visible ingame which shows how many moves remain and other ingame buttons.
/// </summary>
public class IngameBottomPanel : Panel 
{
	#region PUBLIC FIELDS
	
	[SerializeField]
	private ParsePurchasableItem movesItem;
	public ParsePurchasableItem MovesItem
	{
		get { return movesItem; }
	}
	
	#endregion
	
	#region SERIALIZED FIELDS
	
	[SerializeField] private UITexture background;
	
	#endregion
	
	#region PUBLIC METHODS
	
	public override Vector2 GetSize(bool resize = false) {
		if(resize) {
			Resize();
		}
		
		// Updates the widget first so its corners are current. Corners 0 and 2 are opposite, and
		// Abs makes the order irrelevant. Example: corners (−2, −1) and (2, 0) give a size of (4,
		// 1).
		background.Update();
		Vector3 size = background.worldCorners[2] - background.worldCorners[0];
		
		return new Vector2(Mathf.Abs(size.x), Mathf.Abs(size.y));
	}
	
	#endregion
	
	#region UNITY METHODS
	
	protected override void Initialize()
	{
		if(Initialized)
		{
			return;
		}
		
		base.Initialize();
	}
	
	protected override void OnActivate() {
		base.OnActivate();
		Resize();
	}

	public void OnClickAddMoves()
	{
		MainSceneController.Instance.IngameObjectivePanel.OnClickAddMoves();
	}

	public void OnPressPause()
	{
		MainSceneController.Instance.IngameObjectivePanel.OnPressPause();
	}

	public void SetColor(Color color) {
		background.color = color;
	}
	
	void Start()
	{
		Initialize();
	}
	
	#endregion
}
