using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The match-3 board: builds the level's cells, items, residents and decorations, finds and processes matches,
/// and refills the board. Each row and column is a ring (sliding past one edge comes back at the other).
/// After matches, the remaining items drop towards the direction of the last swipe (down when there was none);
/// locked items (eggs, small fangs) stay put, and the matched items come back in from the far side as new items,
/// or as the level's queued items once their move delay has run out.
/// </summary>
public class Grid : Singleton<Grid>
{
	#region Fields
	[SerializeField] private Cell cellPrefab;
	[SerializeField] private Item itemPrefab;
	[SerializeField] private Mud mudPrefab;
	[SerializeField] private Vine vinePrefab;
	[SerializeField] private DecorationArrow arrowPrefab;
	[SerializeField] private Nest nestPrefab;
	[SerializeField] private GameObject cellBackgroundPrefab;
	[SerializeField] private Transform decorationRoot;

	[Tooltip("Widest the board may be, in UI pixels; cells shrink from their reference width to fit")]
	[SerializeField] private int maximumBoardWidth = 700;
	[Tooltip("Smoothing time of an item dropping into its cell")]
	[SerializeField] private float dropTime = 0.1f;

	private Cell[,] cells = new Cell[0, 0];
	private readonly List<Cell> cellList = new List<Cell>();
	private readonly List<Item> items = new List<Item>();
	private readonly List<GameObject> backgrounds = new List<GameObject>();
	private List<MatchGroup> pendingGroups = new List<MatchGroup>();
	private int runningProcesses;
	#endregion

	#region Properties
	/// <summary>Columns (x) and rows (y) of the board.</summary>
	public Vector2 GridSize { get; set; }

	/// <summary>World units per UI pixel of the board.</summary>
	public float WorldScale
	{
		get { return transform.lossyScale.x; }
	}

	public Transform DecorationRoot
	{
		get
		{
			if (decorationRoot == null)
			{
				decorationRoot = new GameObject("Decorations").transform;
				decorationRoot.parent = transform;
				decorationRoot.localPosition = Vector3.zero;
				decorationRoot.localScale = Vector3.one;
			}
			return decorationRoot;
		}
	}

	/// <summary>Every cell of the board (holes have none).</summary>
	public List<Cell> CellList
	{
		get { return cellList; }
	}

	/// <summary>Rounds of matches the last cascade went through.</summary>
	public int ComboCount { get; private set; }

	private int Columns
	{
		get { return cells.GetLength(0); }
	}

	private int Rows
	{
		get { return cells.GetLength(1); }
	}
	#endregion

	#region Cells
	public Cell GetCell(Vector2 position)
	{
		return GetCell(Mathf.RoundToInt(position.x), Mathf.RoundToInt(position.y));
	}

	public Cell GetCell(int x, int y)
	{
		if (x < 0 || y < 0 || x >= Columns || y >= Rows)
		{
			return null;
		}
		return cells[x, y];
	}

	public bool IsOutOfBounds(Vector2 position)
	{
		return position.x < 0 || position.y < 0 || position.x > GridSize.x - 1 || position.y > GridSize.y - 1;
	}

	public List<Cell> GetCellList()
	{
		return new List<Cell>(cellList);
	}

	/// <summary>The cells whose items are of one of the types.</summary>
	public List<Cell> GetCellList(params ItemType[] types)
	{
		return cellList.FindAll(cell => cell.Item != null && Array.IndexOf(types, cell.Item.Type) >= 0);
	}

	/// <summary>The cells whose items have one of the content types.</summary>
	public List<Cell> GetCellList(params ContentType[] types)
	{
		return cellList.FindAll(cell => cell.Item != null && Array.IndexOf(types, cell.Item.ContentType) >= 0);
	}

	/// <summary>The longest run of side-by-side draggable cells in the row (Horizontal) or column (Vertical) through the position.</summary>
	public int GetMaximumAdjacentCells(Orientation orientation, Vector2 gridPosition)
	{
		bool horizontal = orientation == Orientation.Horizontal;
		int length = horizontal ? Columns : Rows;
		int best = 0;
		int run = 0;
		for (int i = 0; i < length; i++)
		{
			Cell cell = horizontal ? GetCell(i, (int)gridPosition.y) : GetCell((int)gridPosition.x, i);
			bool usable = cell != null && (cell.Item == null || cell.Item.Draggable);
			run = usable ? run + 1 : 0;
			best = Mathf.Max(best, run);
		}
		return best;
	}
	#endregion

	#region Level Loading
	/// <summary>Builds the board from the level map (Map[column, row], row 0 at the bottom); input is unblocked when done.</summary>
	public IEnumerator LoadMap(string[,] map)
	{
		InputFlags.BlockedInput = true;
		ClearBoard();

		LevelData level = GamePlay.CurrentLevelData;
		if (level != null)
		{
			level.ManualReset();
		}

		int columns = map.GetLength(0);
		int rows = map.GetLength(1);
		GridSize = new Vector2(columns, rows);
		Cell.Width = Mathf.Min(Cell.ReferenceWidth, maximumBoardWidth / Mathf.Max(1, Mathf.Max(columns, rows)));
		cells = new Cell[columns, rows];
		ComboCount = 0;
		pendingGroups.Clear();
		InputFlags.OfficialSwipeDirection = CardinalDirection.None;
		InputFlags.DetectedSwipeDirection = CardinalDirection.None;

		LevelManager levelManager = Singleton<GlobalController>.Instance.LevelManager;
		ParsedCell[,] parsedCells = new ParsedCell[columns, rows];

		// Cells
		for (int x = 0; x < columns; x++)
		{
			for (int y = 0; y < rows; y++)
			{
				ParsedCell parsed = levelManager.ParseCell(string.IsNullOrEmpty(map[x, y]) ? "0" : map[x, y]);
				if (parsed.Count == 0 || parsed.Any(component => component.Key is ParsedCellType))
				{
					// A hole: no cell at all.
					continue;
				}
				parsedCells[x, y] = parsed;
				cells[x, y] = CreateCell(x, y);
			}
		}

		foreach (Cell cell in cellList)
		{
			cell.CalculateNeighbors();
		}

		// Items, residents and decorations
		List<Cell> randomCells = new List<Cell>();
		foreach (Cell cell in cellList)
		{
			ParsedCell parsed = parsedCells[(int)cell.GridPosition.x, (int)cell.GridPosition.y];

			ItemType itemType = ItemType.ColorItem;
			string[] itemParameters = new string[0];
			foreach (KeyValuePair<Enum, List<string>> component in parsed)
			{
				if (component.Key is ItemType)
				{
					itemType = (ItemType)component.Key;
					itemParameters = component.Value.ToArray();
				}
			}

			CreateItem(cell, itemType, itemParameters);
			if (itemType == ItemType.ColorItem && itemParameters.Length == 0)
			{
				randomCells.Add(cell);
			}

			foreach (KeyValuePair<Enum, List<string>> component in parsed)
			{
				if (component.Key is ResidentType)
				{
					AddResident(cell, (ResidentType)component.Key, component.Value.ToArray());
				}
				else if (component.Key is DecorationType)
				{
					AddDecoration(cell, (DecorationType)component.Key, component.Value.ToArray());
				}
			}
		}

		ArrangeColors(randomCells);

		// Let the new cells and items run their Start.
		yield return null;

		InputFlags.BlockedInput = false;
	}

	private void ClearBoard()
	{
		foreach (Item item in items)
		{
			if (item != null)
			{
				Destroy(item.gameObject);
			}
		}
		foreach (Cell cell in cellList)
		{
			if (cell != null)
			{
				if (cell.ScoreText != null)
				{
					Destroy(cell.ScoreText.gameObject);
				}
				Destroy(cell.gameObject);
			}
		}
		foreach (GameObject background in backgrounds)
		{
			if (background != null)
			{
				Destroy(background);
			}
		}
		if (cellList.Count > 0)
		{
			DecorationRoot.DestroyChildren(false);
		}

		items.Clear();
		cellList.Clear();
		backgrounds.Clear();
		InputFlags.LockedInputCells.Clear();
	}

	private Cell CreateCell(int x, int y)
	{
		Cell cell = Instantiate(cellPrefab);
		cell.name = "Cell " + x + "," + y;
		cell.transform.parent = transform;
		cell.transform.localScale = Vector3.one;
		cell.transform.localPosition = new Vector3((x - (GridSize.x - 1) * 0.5f) * Cell.Width, (y - (GridSize.y - 1) * 0.5f) * Cell.Width, 0f);
		cell.gameObject.SetActive(true);
		cell.Initialize(x, y);
		cellList.Add(cell);

		if (cellBackgroundPrefab != null)
		{
			GameObject background = Instantiate(cellBackgroundPrefab);
			background.transform.parent = transform;
			background.transform.localScale = Vector3.one;
			background.SetActive(true);
			cell.AddBackground(background);
			backgrounds.Add(background);
		}
		return cell;
	}

	private Item CreateItem(Cell cell, ItemType type, string[] parameters)
	{
		Item item = Instantiate(itemPrefab);
		item.transform.parent = transform;
		item.transform.localScale = Vector3.one;
		item.transform.position = cell.transform.position;
		item.gameObject.SetActive(true);
		item.Initialize(cell, type);
		if (parameters.Length > 0)
		{
			item.Activate(parameters);
		}
		items.Add(item);
		return item;
	}

	private void AddResident(Cell cell, ResidentType type, string[] parameters)
	{
		Resident prefab = type == ResidentType.Mud ? (Resident)mudPrefab : type == ResidentType.Vine ? vinePrefab : null;
		if (prefab == null)
		{
			return;
		}

		Resident resident = Instantiate(prefab);
		resident.gameObject.SetActive(true);
		resident.Initialize(cell, type, parameters);
		cell.CellResident = resident;
	}

	private void AddDecoration(Cell cell, DecorationType type, string[] parameters)
	{
		Decoration prefab = type == DecorationType.Arrow ? (Decoration)arrowPrefab : type == DecorationType.Nest ? nestPrefab : null;
		if (prefab == null)
		{
			return;
		}

		Decoration decoration = Instantiate(prefab);
		decoration.gameObject.SetActive(true);
		decoration.Initialize(cell.transform, type, parameters);
		cell.AddDecoration(type, decoration);
	}

	/// <summary>Recolours the freely coloured items until no match stands on the board and a move is possible.</summary>
	private void ArrangeColors(List<Cell> freeCells)
	{
		freeCells = freeCells.FindAll(cell => cell.Item != null && cell.Item.Type == ItemType.ColorItem);
		for (int attempt = 0; attempt < 20; attempt++)
		{
			if (attempt > 0)
			{
				foreach (Cell cell in freeCells)
				{
					Recolor(cell.Item);
				}
			}

			for (int pass = 0; pass < 200; pass++)
			{
				List<MatchGroup> groups;
				if (!FindMatches(out groups))
				{
					break;
				}

				bool recolored = false;
				foreach (MatchGroup group in groups)
				{
					List<Cell> candidates = group.Matches.FindAll(cell => freeCells.Contains(cell));
					if (candidates.Count > 0)
					{
						Recolor(candidates.GetRandom().Item);
						recolored = true;
					}
				}
				if (!recolored)
				{
					break;
				}
			}

			List<Cell> possible;
			List<MatchGroup> remaining;
			if (!FindMatches(out remaining) && HasPossibleMatches(out possible))
			{
				break;
			}
		}

		foreach (Cell cell in cellList)
		{
			cell.Collateral.Clear();
		}
	}

	private void Recolor(Item item)
	{
		item.OverrideContentType(null);
		item.ContentType = new ContentType(MainContentType.Color, SubContentType.AllColors.GetWildcardValues(GamePlay.CurrentLevelData.Colors).GetRandom());
		item.RefreshSprite();
	}
	#endregion

	#region Matching
	/// <summary>All match groups on the board as it is shown now (fills each cell's Collateral afresh).</summary>
	public bool FindMatches(out List<MatchGroup> groups)
	{
		groups = new List<MatchGroup>();
		foreach (Cell cell in cellList)
		{
			cell.Collateral.Clear();
		}
		foreach (Cell cell in cellList)
		{
			if (cell.Item != null)
			{
				cell.Matches(ref groups);
			}
		}
		return groups.Count > 0;
	}

	/// <summary>Whether some move makes a match; possibleMatches holds the cells of the first one found.</summary>
	public bool HasPossibleMatches(out List<Cell> possibleMatches)
	{
		foreach (Cell cell in cellList)
		{
			if (cell.Item != null && cell.HasPossibleMatches(out possibleMatches))
			{
				return true;
			}
		}
		possibleMatches = new List<Cell>();
		return false;
	}

	/// <summary>
	/// The cascade after a move (playerMove/notifyMoveFinished true) or at the end of a level (both false):
	/// processes matches and the groups that items hand in (lotus out, bird out, fang out) round after round
	/// until the board rests. A player move ticks the item queue, unblocks input and raises GamePlay.OnMoveFinished.
	/// </summary>
	public IEnumerator FindMatchesRecursively(bool playerMove, bool notifyMoveFinished)
	{
		InputFlags.BlockedInput = true;
		ComboCount = 0;

		List<MatchGroup> groups;
		FindMatches(out groups);
		bool matched = groups.Count > 0;

		if (playerMove && matched)
		{
			TickItemQueue();
		}

		int safety = 100;
		while ((groups.Count > 0 || pendingGroups.Count > 0) && --safety > 0)
		{
			groups.AddExclusiveRange(pendingGroups);
			pendingGroups.Clear();

			ComboCount++;
			yield return StartCoroutine(ProcessMatches(groups));

			// Items that reached their goal hand in groups of their own (some a frame later).
			List<MatchGroup> disposableGroups = new List<MatchGroup>();
			foreach (Cell cell in cellList)
			{
				cell.OnBoardDroppedItems(ref disposableGroups);
			}
			yield return null;
			pendingGroups.AddExclusiveRange(disposableGroups);

			FindMatches(out groups);
			matched = true;
		}

		foreach (Cell cell in cellList)
		{
			cell.Collateral.Clear();
		}

		InputFlags.LockedInputOrientation = false;

		if (playerMove)
		{
			Reshuffle();
			HintSystem hints = Singleton<GamePlay>.Instance.HintSubsystem;
			if (!hints.HintingEnabled && !GamePlay.CurrentLevelData.HintsDisabled)
			{
				hints.Enable();
			}
		}

		if (notifyMoveFinished)
		{
			InputFlags.BlockedInput = false;
			if (matched)
			{
				Singleton<GamePlay>.Instance.OnMoveFinished();
			}
		}
	}

	/// <summary>When no move is left, recolours the colour items until one is.</summary>
	private void Reshuffle()
	{
		List<Cell> possible;
		if (!HasPossibleMatches(out possible))
		{
			ArrangeColors(GetCellList(ItemType.ColorItem));
		}
	}

	/// <summary>Counts one move down on every queued item.</summary>
	private void TickItemQueue()
	{
		Deque<QueuedLevelItem> queue = GamePlay.CurrentLevelData.ItemQueue;
		for (int i = 0; i < queue.Count; i++)
		{
			QueuedLevelItem queued = queue[i];
			if (queued.MoveDelay > 0)
			{
				queued.MoveDelay--;
				queue[i] = queued;
			}
		}
	}

	/// <summary>
	/// Processes the groups: scores and effects, items taken along (bomb lines, multicolors), residents, eggs,
	/// a bomb for 4 and a multicolor for 5 of a colour (unless the level disables them), then the refill.
	/// </summary>
	public IEnumerator ProcessMatches(List<MatchGroup> groups)
	{
		LevelData level = GamePlay.CurrentLevelData;
		List<Cell> matched = new List<Cell>();
		List<Cell> collateral = new List<Cell>();

		foreach (MatchGroup group in groups)
		{
			foreach (Cell cell in group.Matches)
			{
				if (cell.Item != null)
				{
					cell.Matched = true;
					matched.AddExclusive(cell);
				}
			}
		}

		CollectCollateral(groups, collateral);
		Dictionary<Cell, ItemType> generation = ChooseGeneratedItems(groups, level);

		// Sounds
		List<AudioType> sounds = new List<AudioType>();
		foreach (MatchGroup group in groups)
		{
			if (group.GroupTypeSound != AudioType.None)
			{
				sounds.AddExclusive(group.GroupTypeSound);
			}
		}
		if (matched.Concat(collateral).Any(cell => cell.Item.Type == ItemType.StraightBomb && cell.Collateral.Count > 0))
		{
			sounds.AddExclusive(AudioType.StraightBombExplosion);
		}
		foreach (AudioType sound in sounds)
		{
			Singleton<SoundManager>.Instance.Play(sound);
		}

		// Matched items first, then what they take along.
		foreach (Cell cell in matched)
		{
			StartProcess(cell, false);
		}
		yield return StartCoroutine(WaitForProcesses());

		foreach (Cell cell in collateral)
		{
			StartProcess(cell, true);
		}
		yield return StartCoroutine(WaitForProcesses());

		List<Cell> processed = new List<Cell>(matched);
		processed.AddExclusiveRange(collateral);

		// The match effects hide their items when they end; let them end before the items come back.
		float timeout = Time.time + 3f;
		while (processed.Any(cell => cell.Item != null && cell.Item.OngoingMatchEffect) && Time.time < timeout)
		{
			yield return null;
		}

		// Residents (mud, vines) react to their cell's match; eggs crack next to it.
		foreach (Cell cell in processed)
		{
			cell.OnMatch();
		}
		foreach (Cell cell in cellList)
		{
			cell.OnBoardChanged(ref pendingGroups);
		}

		// New specials stay; everything else leaves the board to come back in.
		List<Item> freeItems = new List<Item>();
		foreach (Cell cell in processed)
		{
			Item item = cell.Item;
			if (item == null)
			{
				continue;
			}

			if (generation.ContainsKey(cell))
			{
				CreateSpecial(item, generation[cell]);
				continue;
			}

			item.PostProcessMatch();
			cell.RemoveItem();
			freeItems.Add(item);
		}

		foreach (Cell cell in processed)
		{
			cell.Matched = false;
			cell.IsCollateral = false;
			cell.Processed = false;
			cell.GeneratedItem = false;
		}
		foreach (Cell cell in cellList)
		{
			cell.Collateral.Clear();
		}

		yield return StartCoroutine(Refill(freeItems));
	}

	/// <summary>Everything the matched cells take along, following bombs and multicolors hit in turn.</summary>
	private void CollectCollateral(List<MatchGroup> groups, List<Cell> collateral)
	{
		Queue<KeyValuePair<Cell, MatchGroup>> work = new Queue<KeyValuePair<Cell, MatchGroup>>();
		foreach (MatchGroup group in groups)
		{
			foreach (Cell cell in group.Matches)
			{
				foreach (Cell hit in cell.Collateral)
				{
					work.Enqueue(new KeyValuePair<Cell, MatchGroup>(hit, NewHitGroup(cell, hit, group.GroupType)));
				}
			}
		}

		while (work.Count > 0)
		{
			KeyValuePair<Cell, MatchGroup> entry = work.Dequeue();
			Cell cell = entry.Key;
			if (cell.Item == null || cell.Matched || collateral.Contains(cell))
			{
				continue;
			}

			cell.IsCollateral = true;
			collateral.Add(cell);

			if (cell.Collateral.Count == 0)
			{
				List<Cell> hits = cell.Item.GetCollateralByMatch(entry.Value);
				hits.Remove(cell);
				cell.Collateral.AddExclusiveRange(hits);
			}

			foreach (Cell hit in cell.Collateral)
			{
				work.Enqueue(new KeyValuePair<Cell, MatchGroup>(hit, NewHitGroup(cell, hit, entry.Value.GroupType)));
			}
		}
	}

	/// <summary>The group an item is hit in: the hitting item and itself; a bomb's hit is typeless.</summary>
	private static MatchGroup NewHitGroup(Cell source, Cell hit, ContentType groupType)
	{
		MatchGroup group = new MatchGroup(source.Item, hit.Item);
		group.GroupType = source.Item != null && source.Item.Type == ItemType.StraightBomb
			? new ContentType(MainContentType.Bomb, SubContentType.Typeless)
			: groupType;
		return group;
	}

	/// <summary>Picks the cell of each colour group of 4 (bomb) or 5 (multicolor) that turns into the new item.</summary>
	private Dictionary<Cell, ItemType> ChooseGeneratedItems(List<MatchGroup> groups, LevelData level)
	{
		Dictionary<Cell, ItemType> generation = new Dictionary<Cell, ItemType>();
		List<SubContentType> colors = SubContentType.AllColors.GetWildcardValues();

		foreach (MatchGroup group in groups)
		{
			if (group.GroupType == null
			    || (group.GroupType.MainType != MainContentType.Color && group.GroupType.MainType != MainContentType.Bomb)
			    || !colors.Contains(group.GroupType.SubType))
			{
				continue;
			}

			List<Cell> counting = group.Matches.FindAll(cell => cell.Item != null && cell.Item.CountsForItemCreation && !generation.ContainsKey(cell));
			ItemType created = ItemType.None;
			if (counting.Count >= 5 && !level.MulticolorsDisabled)
			{
				created = ItemType.Multicolor;
			}
			else if (counting.Count >= 4 && !level.BombsDisabled)
			{
				created = ItemType.StraightBomb;
			}
			if (created == ItemType.None)
			{
				continue;
			}

			Item dragged = Singleton<GamePlay>.Instance.LastDraggedItem;
			Cell target = ComboCount <= 1 && dragged != null && counting.Contains(dragged.HomeCell) ? dragged.HomeCell : counting[counting.Count / 2];
			target.GeneratedItem = true;
			generation[target] = created;
			Singleton<SoundManager>.Instance.Play(created == ItemType.Multicolor ? AudioType.Match5ItemCreation : AudioType.Match4ItemCreation);
		}
		return generation;
	}

	private void StartProcess(Cell cell, bool isCollateral)
	{
		if (cell.Processed || cell.Item == null)
		{
			return;
		}
		cell.Processed = true;

		Item item = cell.Item;
		if (cell.ScoreText != null && item.ScoreValue > 0)
		{
			cell.ScoreText.Show(item.ScoreValue.ToString(), Mathf.Max(0, ComboCount - 1));
		}
		item.DoMatchEffect(item.ContentType);

		runningProcesses++;
		StartCoroutine(TrackProcess(isCollateral ? item.ProcessCollateral() : item.ProcessMatch()));
	}

	private IEnumerator TrackProcess(IEnumerator process)
	{
		yield return StartCoroutine(process);
		runningProcesses--;
	}

	private IEnumerator WaitForProcesses()
	{
		float timeout = Time.time + 5f;
		while (runningProcesses > 0 && Time.time < timeout)
		{
			yield return null;
		}
		runningProcesses = 0;
	}

	/// <summary>Turns the item into a straight bomb (along the move) or a multicolor, keeping its colour.</summary>
	private void CreateSpecial(Item item, ItemType type)
	{
		item.Type = type;
		if (type == ItemType.StraightBomb)
		{
			Orientation orientation = InputFlags.MovementOrientation;
			if (orientation != Orientation.Horizontal && orientation != Orientation.Vertical)
			{
				orientation = OrientationExtension.GetRandom();
			}
			item.GetBehaviour<StraightBomb>(ItemType.StraightBomb).Orientation = orientation;
		}
		item.RefreshSprite();
		item.SetVisible(true);
	}
	#endregion

	#region Refill
	/// <summary>The drop direction: the last swipe's, or down.</summary>
	private CardinalDirection GravityDirection
	{
		get
		{
			CardinalDirection direction = InputFlags.OfficialSwipeDirection;
			if (direction == CardinalDirection.North || direction == CardinalDirection.East
			    || direction == CardinalDirection.South || direction == CardinalDirection.West)
			{
				return direction;
			}
			return CardinalDirection.South;
		}
	}

	/// <summary>
	/// Drops the unlocked items of every line towards the gravity direction into the emptied cells, and brings
	/// the free items in from the far side to fill what is left.
	/// </summary>
	private IEnumerator Refill(List<Item> freeItems)
	{
		CardinalDirection direction = GravityDirection;
		Vector2 offset = direction.GetOffset();
		bool vertical = offset.x == 0f;
		bool towardsEnd = offset.x + offset.y > 0f;
		float cellWidth = WorldScale * Cell.Width;

		// Ask each item once (a fang works its lock out over its elements in turn).
		Dictionary<Cell, bool> locked = new Dictionary<Cell, bool>();
		foreach (Cell cell in cellList)
		{
			locked[cell] = cell.Item != null && cell.Item.Locked;
		}

		List<Coroutine> drops = new List<Coroutine>();
		int lineCount = vertical ? Columns : Rows;
		int length = vertical ? Rows : Columns;
		for (int line = 0; line < lineCount; line++)
		{
			// Cells from the front (where items drop to) to the back.
			List<Cell> lineCells = new List<Cell>();
			for (int i = 0; i < length; i++)
			{
				int position = towardsEnd ? length - 1 - i : i;
				Cell cell = vertical ? GetCell(line, position) : GetCell(position, line);
				if (cell != null)
				{
					lineCells.Add(cell);
				}
			}
			if (lineCells.Count == 0)
			{
				continue;
			}

			List<Cell> slots = lineCells.FindAll(cell => !locked[cell]);
			List<Item> staying = slots.GetItems();
			if (staying.Count == slots.Count)
			{
				continue;
			}

			foreach (Cell slot in slots)
			{
				slot.Item = null;
			}

			Vector3 back = lineCells[lineCells.Count - 1].transform.position;
			int entering = 0;
			for (int i = 0; i < slots.Count; i++)
			{
				Cell slot = slots[i];
				Item item;
				if (i < staying.Count)
				{
					item = staying[i];
					if (item.HomeCell == slot)
					{
						slot.Item = item;
						continue;
					}
				}
				else
				{
					item = freeItems.Count > 0 ? freeItems[0] : CreateItem(slot, ItemType.ColorItem, new string[0]);
					freeItems.Remove(item);
					PrepareEntry(item);
					item.SetRespawnPosition(slot);
					entering++;
					item.transform.position = back - (Vector3)(offset * cellWidth * entering);
				}
				drops.Add(item.StartCoroutine(item.DropInCoroutine(slot, dropTime)));
			}
		}

		// Left over (should not happen): keep them out of sight.
		foreach (Item item in freeItems)
		{
			item.SetVisible(false);
		}

		foreach (Coroutine drop in drops)
		{
			yield return drop;
		}
	}

	/// <summary>Makes a returning item a new random colour item, or the next queued item when one is due.</summary>
	private void PrepareEntry(Item item)
	{
		item.OverrideContentType(null);
		item.SetRandomColorType();

		Deque<QueuedLevelItem> queue = GamePlay.CurrentLevelData.ItemQueue;
		if (queue.Count == 0 || queue[0].MoveDelay > 0)
		{
			return;
		}

		QueuedLevelItem queued = queue.RemoveFromFront();
		ParsedCell parsed = Singleton<GlobalController>.Instance.LevelManager.ParseCell(queued.Item);
		foreach (KeyValuePair<Enum, List<string>> component in parsed)
		{
			if (component.Key is ItemType)
			{
				item.Type = (ItemType)component.Key;
				if (component.Value.Count > 0)
				{
					item.Activate(component.Value.ToArray());
				}
			}
		}
	}
	#endregion

	#region Display
	/// <summary>Stops every item's animation.</summary>
	public void ResetAnimations()
	{
		foreach (Cell cell in cellList)
		{
			if (cell.Item != null)
			{
				cell.Item.StopAnimation(true);
			}
		}
	}

	/// <summary>Shows or hides the parts of the items drawn over the board clipping.</summary>
	public void SetVisibleClipping(bool visible)
	{
		foreach (Item item in items)
		{
			if (item != null && item.OverClippingPanel != null)
			{
				item.OverClippingPanel.alpha = visible ? 1f : 0f;
			}
		}
	}
	#endregion
}
