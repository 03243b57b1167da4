using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>Describes a collectable item that, when matched, will go towards its 'Collect Type' mission.</summary>
public class Collectable : ItemBehaviour
{
	/// <summary>Static helper for quick mission acquiring given the sub type.</summary>
	private static Dictionary<SubContentType, MissionType> missionBySubType = new Dictionary<SubContentType, MissionType>()
	{
		{ SubContentType.Blue, MissionType.CollectBlue },
		{ SubContentType.Brown, MissionType.CollectBrown },
		{ SubContentType.Green, MissionType.CollectGreen },
		{ SubContentType.Purple, MissionType.CollectPurple },
		{ SubContentType.Red, MissionType.CollectRed },
		{ SubContentType.Yellow, MissionType.CollectYellow }
	};

	/// <summary>Initialization for this collectable.</summary>
	/// <param name="parameters">Sub-type.</param>
	public override void Activate(params string[] parameters)
	{
		base.Activate(parameters);

		this.ProcessParameters(parameters);

		// If none, assign red
		if (this.Item.ContentType.SubType == SubContentType.None)
		{
			this.Item.ContentType = new ContentType(MainContentType.Collectable, SubContentType.Red);
		}

		// Crushing items should grant 1000 points
		ScoreValue = ScoreValues.Collectable;
		RefreshSprite();
	}

	/// <summary>Unity's Awake.</summary>
	protected override void Awake()
	{
		base.Awake();
		
		ItemType = ItemType.Collectable;
	}
	#region ItemBehaviour implementation
	/// <summary>EP1.0.</summary>
	public override IEnumerator ProcessMatch()
	{
		Singleton<MissionManager>.Instance.AddScore(ScoreValues.Collectable, MissionType.Score);
		Singleton<MissionManager>.Instance.AddScore(1, missionBySubType[this.Item.ContentType.SubType]);
		Singleton<MissionManager>.Instance.AddScore(1, MissionType.Collect);
		yield return StartCoroutine(ProcessCommonMatch());
	}


	/// <summary>EP1.0.</summary>
	/// <param name="parameters">Parameters.</param>
	protected override void ProcessParameters(params string[] parameters)
	{
		if (parameters.Length > 0)
		{
			SubContentType color = (SubContentType)int.Parse(parameters[0]);
			ContentType content = new ContentType(MainContentType.Collectable, color);

			this.Item.ContentType = content;
		}
	}
	#endregion
}
