using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>Describes a fanged item that starts being a Normal entity, and when has a collision with the right adjacent cells, converts
/// into a larger item, using 3 items to shape it. This entity descends because of its height (3 more cells)</summary>
public class Fang : CompositeItem<Fang>
{
  /// <summary>The possible states of this item.</summary>
  private enum FangState
  {
    Normal,
    Big,
    Surprised
  }

  private FangState currentState;

  #region Status flags

  private int movementIterations;
  private bool moving;

  /// <summary>To avoid possible mutliple match</summary>
  private bool disposed;
  #endregion

  /// <summary>The sprite names, by state.</summary>
  private static Dictionary<FangState, string> spriteNames = new Dictionary<FangState, string>()
  {
    { FangState.Normal, "Lion" },
    { FangState.Big, "LionFat" },
    { FangState.Surprised, "LionFatSurprise" },
  };

  /// <summary>Gets a value indicating whether this instance is big.</summary>
  /// <value><c>true</c> if this instance is big; otherwise, <c>false</c>.</value>
  private bool IsBig
  {
    get
    {
      return this.currentState == FangState.Big || this.currentState == FangState.Surprised;
    }
  }

	#region ItemBehaviour

	/// <summary>Gets a value indicating whether this <see cref="Fang"/> is locked.</summary>
	/// <value><c>true</c> if locked; otherwise, <c>false</c>.</value>
	public override bool Locked
	{
		get
		{
			return this.GetLockStatus();
		}
	}

  /// <summary>Gets or sets a value indicating whether this <see cref="Fang"/> is moving.</summary>
  /// <value><c>true</c> if moving; otherwise, <c>false</c>.</value>
  public bool Moving
  {
    get
    {
      return this.moving;
    }
    set
    {
      this.moving = value;
    }
  }

	/// <summary>Gets a value indicating whether this <see cref="Fang"/> is draggable.</summary>
	/// <value><c>true</c> if draggable; otherwise, <c>false</c>.</value>
	public override bool Draggable
	{
		get
		{
			return false;
		}
	}

	/// <summary>Moves to wait until a new lion can automatically appear if needed</summary>
	[SerializeField]
	[Tooltip("Moves to wait until a new lion can automatically appear if needed")]
	private int respawnDelay;

	/// <summary>The number of moves to wait until a new lion can automatically appear if needed.</summary>
	/// <value>The respawn delay.</value>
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

	/// <summary>EP1.7.</summary>
	public override void Activate(params string[] parameters)
	{
    base.Activate(parameters);

    // Fang should be clipped always
    Item.SetClippingVisible(true);
    Item.SetDraggingEnabled(false);

    ScoreValue = ScoreValues.Fang;
    currentState = FangState.Normal;
		RefreshSprite();
    this.disposed = false;
	}

	/// <summary>EP1.7.</summary>
	protected override void Awake()
	{
		base.Awake();
		ItemType = ItemType.Fang;
    currentState = FangState.Normal;
	}

	/// <summary>EP1.7.</summary>
	public override void Deactivate()
	{
    Item.SetClippingVisible(false);
	}
	#endregion

	/// <summary>Qeries and executes all the actions related to showing the in game tutorial</summary>
	private void LaunchTutorial()
	{
		StartCoroutine(this.ShowTutorial());
	}
	
	private IEnumerator ShowTutorial()
	{
		Singleton<GamePlay>.Instance.onMoveFinishedHandler -= this.LaunchTutorial;
		yield return new WaitForSeconds(1f);
		this.GamePlay.IngameTutorial.Activate();
	}

  /// <summary>Disposes this item depending on the direction of the swipe and its level.</summary>
  /// <returns>True if disposed, false if not.</returns>
  private bool Dispose(ref List<MatchGroup> disposableGroups)
  {
		if (this.disposed)
		{
			return false;
		}

		int eastCounter = 0;
    int westCounter = 0;

    // Check the status of each element. Elements are always sorted from upmost to downmost.
    for (int i = 0; i < this.Elements.Count; i++)
    {
      Cell actualCell = this.Elements[i].Item.CurrentCell;

      if (actualCell.IsArrowEdge(CardinalDirection.East))
      {
        eastCounter++;
      }

      if (actualCell.IsArrowEdge(CardinalDirection.West))
      {
        westCounter++;
      }
    }

    // Both ladders are disposable!
    if (eastCounter > 1 || westCounter > 1)
    {
      this.disposed = true;

      currentState = FangState.Surprised;
      RefreshSprite();
      this.Item.ContentType = new ContentType(MainContentType.Fang, SubContentType.None);

      List<Item> elements = new List<Item>();

      foreach (Fang fang in this.Elements)
      {
        elements.Add(fang.Item);
      }

      MatchGroup group = new MatchGroup(elements);
      group.GroupType = new ContentType(MainContentType.Fang, SubContentType.None);

      disposableGroups.AddExclusive(group);

      Singleton<MissionManager>.Instance.AddScore(ScoreValues.Fang, MissionType.Score);
      Singleton<SoundManager>.Instance.Play(AudioType.FangMatch);
      Singleton<MissionManager>.Instance.AddScore(1, MissionType.ExpelLion);

      return true;
    }

    return false;
  }

  /// <summary>Eats a neighbor, juicy style.</summary>
  /// <param name="neighbor">Neighbor.</param>
  private void EatNeighbor(Cell neighbor)
  {
    Item item = neighbor.Item;

    // Ensure fang is clipping visible
    item.SetClippingVisible(true);

    // Fangs can't be dragged
    item.SetDraggingEnabled(false);

    // Already has a duplicate. It would block the little mouth
    item.OverClipDuplicate.DisableSprite();
    item.Type = ItemType.Fang;

		// Link this item with the leader
		item.GetBehaviour<Fang>(ItemType.Fang).SetLeader(this);

    item.SetSpriteVisibility(false);
    item.SetBackgroundVisibility(false, true);
    item.DoMatchEffect(item.ContentType);
  }

  /// <summary>Defines the coroutine that will grow this fang</summary>
  private IEnumerator EatNeighbors()
  {
    List<Cell> edibleNeighbors = GetEdibleNeighbors();

    if (edibleNeighbors == null)
      yield break;

		Singleton<GamePlay>.Instance.onMoveFinishedHandler += LaunchTutorial;

    currentState = FangState.Big;
    this.Item.ContentType = new ContentType(MainContentType.Fang, SubContentType.Typeless);

    foreach (Cell edibleNeighbor in edibleNeighbors)
    {
      Elements.Add(edibleNeighbor.Item.GetBehaviour<Fang>(ItemType.Fang));
    }

    foreach (Cell neighbor in edibleNeighbors)
    {
      EatNeighbor(neighbor);
    }

    RefreshSprite();
    Singleton<SoundManager>.Instance.Play(AudioType.FangGrow);
  }


	#region Helper Functions

  /// <summary>Finds the destination cells of a fang along the swipe direction.</summary>
  /// <returns>The destination cells.</returns>
  /// <param name="edgeCells">Edge cells that compost this fang.</param>
  /// <param name="direction">Direction of the swipe a.k.a the input direction.</param>
  private Cell[] FindDestinationCells(List<Cell> edgeCells, CardinalDirection direction)
  {
    Cell[] destinationCells = new Cell[2];

    for (int i = 0; i < 2; i++)
    {
      Cell edge = edgeCells[i];

      List<Cell> neighborChain = edge.GetNeighborChain(direction, false, true, true);
      int index = -1;

      // Count the empty cells of the chain
      foreach (Cell neighbor in neighborChain)
      {
        if (neighbor.Item == null)
        {
          index++;
        }
      }

      // If no empty neighbors, we are done here
      if (index > -1)
      {
        destinationCells[i] = neighborChain[index];
      }
    }

    return destinationCells;
  }

  /// <summary>Gets the cells where fang will be eating this turn.</summary>
  /// <returns>The edible cells.</returns>
  private List<Cell> GetEdibleNeighbors()
  {
    List<Cell> destination = new List<Cell>(3);

    // Take a look at the configurations, starting from the swipe direction
    for (int k = (int)InputFlags.OfficialSwipeDirection; k <= (int)InputFlags.OfficialSwipeDirection + 6; k += 2)
    {
      string debug = string.Empty;

      // For a given value, iterate the next two neighbors, adding the current, the one before and the next directions.
      for (int i = k; i < k + 3; i++)
      {
        CardinalDirection cardinal = i.ToCardinalDirection();
        Cell neighbor = this.Item.CurrentCell.GetAdjacentNeighbor(cardinal, true);

        // No cell, no luck.
        if (neighbor == null)
        {
          destination.Clear();
          break;
        }

        destination.Add(neighbor);
        debug += ":" + neighbor.ToString();
      }

      // A valid fang destination was found
      if (destination.Count == 3)
      {
        Vector2 offset = (k + 1).ToCardinalDirection().GetOffset();
        this.Item.OverClipDuplicate.Widget.transform.localPosition = offset * Cell.Radius;

        return destination;
      }
    }

    return null;
  }

  /// <summary>Returns true until this item is 'big'; then checks whether the fang can move with the swipe.
  /// Only called by the leader</summary>
  /// <returns>True if it cannot swipe, false if it can move.</returns>
  private bool GetLockStatus()
  {
    if (Leader.IsBig)
    {
      // For each side the fang is big, we should iterate for a swipe on the center cell.
      if (Leader.movementIterations == 0)
      {
        // Take the current swipe direction
        CardinalDirection direction = InputFlags.OfficialSwipeDirection;

        // Get edge cells
        List<Cell> edgeCells = new List<Cell>();

        foreach (Fang element in this.Leader.Elements)
        {
          edgeCells.Add(element.Item.CurrentCell);
        }

        edgeCells = edgeCells.GetEdges(direction);

        if (edgeCells.Count < 2)
        {
          return true;
        }

        Cell[] destinationCells = FindDestinationCells(edgeCells, direction);

        // Check always both cells
        foreach (Cell destination in destinationCells)
        {
          // Null cell, no destination available
          if (destination == null)
          {
            return true;
          }

          // Blocker on a destination cell, nope, nope.
          if (destination.Item != null && destination.Item.Locked)
          {
            return true;
          }
        }

        int axis = direction.GetOrientation().GetAxisIndex();

        // Do not continue if the other cell is not on the same axis. In this case, it would mean that the other head of the fang is obstructed and unable to move
        if (destinationCells[0].GridPosition[axis] != destinationCells[1].GridPosition[axis])
        {
          return true;
        }

        // Check if the path is clear for both destination cells
        for (int i = 0; i < 2; i++)
        {
          Cell destination = edgeCells[i];

          do
          {
            // Classic, if destination is unreachable, return true
            destination = destination.GetAdjacentNeighbor(direction, true);

            if (destination == destinationCells[i])
            {
              break;
            }

            if (destination == null)
            {
              return true;
            }
            if (destination.Item == null)
            {
              continue;
            }

            // Oh wait, is that another body of fang? Jump, no problem here.
            if (destination.Item.Type == ItemType.Fang && Leader.Elements.Contains(destination.Item.GetBehaviour<Fang>(ItemType.Fang)))
            {
              continue;
            }

            // Blocker, I don't wanna
            if (destination.Item.Locked)
            {
              return true;
            }
          }
          while (destination != null);
        }

        Leader.movementIterations++;
        return false;
      }

      // Increase every non-swipeable Fang swipe and enable movement if "all checked"
      Leader.movementIterations++;

      if (Leader.movementIterations == Leader.Elements.Count)
      {
        Leader.movementIterations = 0;
      }

      return false;
    }

    return true;
  }

  /// <summary>Sets the leader for this item.</summary>
  /// <param name="leader">Leader.</param>
  private void SetLeader(Fang leader)
  {
    this.Leader = leader;

    // If not leader, this item deserves no score. It's part of the leader.
    if (this.Leader != this)
    {
      ScoreValue = 0;
    }
  }

  #endregion

  /// <summary>Does the member visibility. This function has no sense in a Fang, but CompositeItems won't have visibility themselves</summary>
  /// <param name="visible">If set to <c>true</c> visible.</param>
  public override void SetVisible(bool visible)
  {
    //Do nothing
  }

	#region implemented abstract members of ItemBehaviour

  /// <summary>Fang disposal management.</summary>
  /// <param name="disposableGroups">Disposable groups.</param>
  public override IEnumerator OnBoardDroppedItems(List<MatchGroup> disposableGroups)
  {
    // Only the leader manages the family
    if (this.Leader != this)
    {
      yield break;
    }

    // Try to dispose
    if (Dispose(ref disposableGroups))
    {
      yield break;
    }

    // If not big, grow
    if (!IsBig)
    {
      yield return StartCoroutine(EatNeighbors());
    }

    // Try to dispose again after growing
    Dispose(ref disposableGroups);
  }

  /// <summary>EP1.0.</summary>
	public override IEnumerator ProcessMatch()
	{
		int currentPlayerLions = MissionManager.GetPlayerMission(MissionType.ExpelLion).Amount;
		
		if (this.Leader == this && currentPlayerLions < GamePlay.CurrentLevelData.LionsNeeded)
		{
			// More lions are needed, queue a new one
			string itemType = ((int)ParsedCellType.Fang).ToString();
			
			GamePlay.CurrentLevelData.ItemQueue.AddToFront(new QueuedLevelItem(itemType, RespawnDelay));
		}
		
		yield return StartCoroutine(ProcessCommonMatch());
	}

  /// <summary>EP1.0.</summary>
  public override void RefreshSprite()
  {
    ContentTypeData ctd = Item.GetContentTypeData(this.Item.ContentType);

    Item.SetSprite(spriteNames[currentState], ctd.SpriteAtlas);

    // Matching factor.
    float matchingFactor = this.IsBig ? 2f : 1f;

    Item.SetSpriteScale(matchingFactor);
    OverClipDuplicateWidget.SetDimensions((int)(Cell.Width * matchingFactor), (int)(Cell.Width * matchingFactor));
  }
	#endregion
}
