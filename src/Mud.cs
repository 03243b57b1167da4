using UnityEngine;

/// <summary>Mud under an item: a match on its cell clears it (Mud mission, 1000 points).</summary>
public class Mud : Resident
{
	[SerializeField] private UISprite sprite;

	public UISprite Sprite
	{
		get
		{
			if (sprite == null)
			{
				sprite = GetComponentInChildren<UISprite>(true);
			}
			return sprite;
		}
	}

	public override void UpdateResident()
	{
		Singleton<MissionManager>.Instance.AddScore(ScoreValues.Mud, MissionType.Score);
		Singleton<MissionManager>.Instance.AddScore(1, MissionType.Mud);

		CurrentCell.onMatchHandler -= UpdateResident;
		if (CurrentCell.CellResident == this)
		{
			CurrentCell.CellResident = null;
		}
		Destroy(gameObject);
	}
}
