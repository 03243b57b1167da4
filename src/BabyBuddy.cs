using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Class that represents a reward parrot egg on its linked item.</summary>
public class BabyBuddy : ItemBehaviour, IBreakable
{
	#region Fields
	/// <summary>Defines the strength / level of the baby buddy's egg</summary>
	[SerializeField]
	private int strength = 3;

	/// <summary>Moves to wait until a new egg can automatically appear if needed</summary>
	[SerializeField]
	[Tooltip("Moves to wait until a new egg can automatically appear if needed")]
	private int respawnDelay;

  /// <summary>Is this baby buddy hatched?</summary>
	private bool hatched;

  /// <summary>Is this baby buddy currently hatching?</summary>
  private bool hatching;

	/// <summary>The sprite names, by egg strength.</summary>
	private static Dictionary<int, string> spriteNames = new Dictionary<int, string>()
	{
		{ 0, "Idle_BabyBuddy0" },
		{ 1, "EggCracked2" },
		{ 2, "EggCracked" },
		{ 3, "Egg" }
	};
	#endregion

	#region Properties
	/// <summary>Gets a value indicating whether this item is a concealer.</summary>
	protected override bool Concealer
	{
		get
		{
			return true;
		}
	}

	/// <summary>Gets a value indicating whether this <see cref="BabyBuddy"/> is draggable.</summary>
	public override bool Draggable
	{
		get
		{
			return false;
		}
	}

	/// <summary>Gets a value indicating whether this <see cref="BabyBuddy"/> is locked.</summary>
	public override bool Locked
	{
		get
		{
			return !hatched;
		}
	}

	/// <summary>The number of moves to wait until a new egg can automatically appear if needed.</summary>
	public int RespawnDelay
	{
		get
		{
			return this.respawnDelay;
		}
		set
		{
			this.respawnDelay = value;
		}
	}
	#endregion

	#region Methods

	/// <summary>Prepares the egg for usage</summary>
	/// <param name="parameters">The activation parameters.</param>
	public override void Activate(params string[] parameters)
	{
		base.Activate(parameters);

		hatched = false;
    hatching = false;
		strength = 3;
		ScoreValue = ScoreValues.CrackEgg;
		RefreshSprite();
	}

	/// <summary>Unity's Awake.</summary>
	protected override void Awake()
	{
		base.Awake();

		ItemType = ItemType.BabyBuddy;
  }

	/// <summary>Deactivates this item.</summary>
	public override void Deactivate()
	{
    SetClippingVisible(false, true);
	}

  /// <summary>Break this babybuddy if it's adjacent to a matched item. If broken for hatching it</summary>
  public void Break()
  {
    if (hatched || hatching)
    {
      return;
    }

    bool breaking = false;

    for (int i = (int)CardinalDirection.North; i <= (int)CardinalDirection.Northwest; i++)
    {
      Cell neighbor = Item.CurrentCell.GetAdjacentNeighbor((CardinalDirection)i, true);

      if (neighbor != null)
      {
        if (neighbor.Matched || neighbor.IsCollateral)
        {
          breaking = true;
          break;
        }
      }
    }

    if (breaking)
    {
      strength--;

      Singleton<MissionManager>.Instance.AddScore(ScoreValues.CrackEgg, MissionType.Score);

      hatching = strength < 1;

      if (hatching)
      {
        if (Singleton<Settings>.Instance.LaunchTutorials() && this.GamePlay.IngameTutorial.Activated)
        {
          InputFlags.AbortUnlockInput = true;
        }
      }
      else
      {
        RefreshSprite();
      }

      Singleton<SoundManager>.Instance.Play(AudioType.EggCrack);
      Item.Play(AnimationType.Idle);
    }
  }

  #region Asset Disposal
  /// <summary>Disposal of this instance's asset(s).</summary>
  public void Dispose() { }
	#endregion

	#region IItemBehaviour
	public void LaunchTutorial()
	{
		Singleton<GamePlay>.Instance.onMoveFinishedHandler -= LaunchTutorial;
		StartCoroutine(this.GamePlay.IngameTutorial.LaunchPanelInGame(1f));
	}

	/// <summary>Called whenever an Item is displaced. As this type requires to break when nearby a match, we use this flag as well.</summary>
	public override void OnBoardChanged(ref List<MatchGroup> disposableGroups)
	{
		if (!this.hatched)
		{
			this.Break();
		}
	}

	/// <summary>Create a disposable group when a baby buddy has hatched and is ready.</summary>
	/// <param name="disposableGroups">The <see cref="MatchGroup"/> array, passed by reference</param>
	public override IEnumerator OnBoardDroppedItems(List<MatchGroup> disposableGroups)
	{
    //If hatched and the parrot has reached the North, rank it
    if (hatched && Item.HomeCell.IsArrowEdge(CardinalDirection.North))
    {
      Item.ContentType = new ContentType(MainContentType.BabyBuddy, SubContentType.None);
      MatchGroup bbGroup = new MatchGroup(new Item[1] { this.Item });
      bbGroup.GroupType = new ContentType(MainContentType.BabyBuddy, SubContentType.Typeless);
      disposableGroups.Add(bbGroup);
    }

    yield return null;
	}

  /// <summary>Action performed immediatly after the egg has finished hatching</summary>
  private void OnHatch()
  {
    this.hatched = true;
    Singleton<GamePlay>.Instance.onMoveFinishedHandler += LaunchTutorial;

    Item.ContentType = new ContentType(MainContentType.BabyBuddy, SubContentType.Typeless);
    Item.Play(AnimationType.Idle);
    Singleton<SoundManager>.Instance.Play(AudioType.EggHatch);

    ScoreValue = ScoreValues.BabyBuddy;
    RefreshSprite();
  }

  /// <summary>EP1.0.</summary>
  /// <param name="animationEvent">Animation event.</param>
  public override IEnumerator ProcessAnimationEvent(AnimationEvent animationEvent)
  {
    if (hatching)
    {
      GameObject effect = Instantiate(animationEvent.objectReferenceParameter) as GameObject;

      effect.transform.parent = this.transform.parent;
      effect.transform.position = this.transform.position;
      effect.transform.localScale = Vector3.one;

      Destroy(effect, effect.GetComponent<ParticleSystem>().duration);

      OnHatch();
    }

    yield return null;

  }

	/// <summary>EP1.0.</summary>
	public override IEnumerator ProcessMatch()
	{
		// Adds this score to the current level mission counter for dropping items
		Singleton<MissionManager>.Instance.AddScore(1, MissionType.ExpelBird);
		Singleton<MissionManager>.Instance.AddScore(ScoreValues.BabyBuddy, MissionType.Score);
		Singleton<SoundManager>.Instance.Play(AudioType.EggMatch);
		
		int currentPlayerBirds = MissionManager.GetPlayerMission(MissionType.ExpelBird).Amount;
		
		if (currentPlayerBirds < GamePlay.CurrentLevelData.BirdsNeeded)
		{
			// More birds are needed, queue a new egg
			string itemType = ((int)ParsedCellType.BabyBuddy).ToString();

			GamePlay.CurrentLevelData.ItemQueue.AddToFront(new QueuedLevelItem(itemType, RespawnDelay));
		}
		
		yield return StartCoroutine(ProcessCommonMatch());
	}

  /// <summary>EP1.0.</summary>
  public override void RefreshSprite()
  {
    string spriteName = spriteNames[strength];

    Item.SetSprite(spriteName);
    Item.OverClipDuplicate.SetSprite(spriteName);
    OverClipDuplicateWidget.SetDimensions(Cell.Width, Cell.Width);
  }
	#endregion
	#endregion
}
