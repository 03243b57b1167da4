using UnityEngine;

public class AddExtraMovesPanel : Panel
{
	#region PRIVATE FIELDS

	private GamePlay gameplay;
	#endregion

	#region PRIVATE METHODS
	
	protected override void Initialize()
	{
		if (Initialized)
		{
			return;
		}
		
		base.Initialize();
		
		gameplay = GamePlay.Instance;
	}
	
	protected override void OnBeforeShow()
	{
		Initialize();
	}

	private void Start()
	{
		Initialize();
	}
	#endregion
	
	#region PUBLIC METHODS
	
	/// <summary>
	/// Gets called when this panel's "end game" button is pressed.
	/// </summary>
	public void OnPressEndGame()
	{
		Hide();
		gameplay.FailLevel();
	}
	
	/// <summary>
	/// Gets called when this panel's "keep playing" button is pressed.
	/// </summary>
	public void OnPressKeepPlaying()
	{
		gameplay.MovesRemaining += 5;
		
		Hide();
		gameplay.ReturnToBoard();
	}
	
	#endregion
}
