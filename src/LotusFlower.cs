/*
 * A lotus flower item that cannot be dragged and that is cleared by reaching a south arrow edge
 * rather than by colour matches. OnBoardDroppedItems queues it there as a one-item match group.
 * ProcessMatch then scores it and, while the level still lacks lotuses, puts a replacement at the
 * front of the level's item queue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LotusFlower : ItemBehaviour
{
	[SerializeField, Tooltip("Moves to wait until a new lotus flower can automatically appear if needed")]
	private int respawnDelay;

	protected override bool Concealer
	{
		get { return true; }
	}

	public override bool Draggable
	{
		get { return false; }
	}

	public int RespawnDelay
	{
		get { return respawnDelay; }
		set { respawnDelay = value; }
	}

	/// <summary>
	/// Shared by every lotus flower: the lotuses on the board at level start, and the replacements
	/// queued so far.
	/// </summary>
	public static int StartingAmount { get; set; }

	public static int SpawnedAmount { get; set; }
	

	public override void Activate(params string[] parameters)
	{
		base.Activate(parameters);
		ScoreValue = ScoreValues.Lotus;
		RefreshSprite();
	}

	protected override void Awake()
	{
		base.Awake();
		ItemType = ItemType.LotusFlower;
	}

	public override void Deactivate()
	{
		SetClippingVisible(false, true);
	}

	public override IEnumerator OnBoardDroppedItems(List<MatchGroup> disposableGroups)
	{
		// South arrow edge should only queue match
		if (Item.HomeCell.IsArrowEdge(CardinalDirection.South))
		{
			var group = new MatchGroup(Item);
			group.GroupType = new ContentType(MainContentType.LotusFlower, SubContentType.Typeless);
			disposableGroups.Add(group);
		}
		yield return null;
	}

	public override IEnumerator ProcessMatch()
	{
		MissionManager.Instance.AddScore(1, MissionType.ExpelLotus);
		MissionManager.Instance.AddScore(ScoreValues.Lotus, MissionType.Score);
		SoundManager.Instance.Play(AudioType.LotusMatch, 1f);

		// Only the shortfall is respawned. For example, with 5 lotuses needed and 3 at start, at
		// most 2 replacements are queued, counted in the static SpawnedAmount.
		int neededLotuses = GamePlay.CurrentLevelData.LotusesNeeded - StartingAmount;
		
		if (SpawnedAmount < neededLotuses)
		{
			string itemType = ((int)ParsedCellType.LotusFlower).ToString();
			GamePlay.CurrentLevelData.ItemQueue.AddToFront(new QueuedLevelItem(itemType, RespawnDelay));
			SpawnedAmount++;
		}

		yield return StartCoroutine(ProcessCommonMatch());
	}
}
