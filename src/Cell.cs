using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Cell : MonoBehaviour {
	#region Description
	/* This class represents a tile in the grid. A cell holds
	 * a reference to its item (which are held in the inputable
	 * type in this case, because the cell needs to be moveable
	 */
	#endregion

	#region Fields
	public delegate void OnMatchHandler();
	public event OnMatchHandler onMatchHandler;

	private Dictionary<DecorationType, Decoration> decorationByType;
	private Item item;
	[SerializeField] private UISprite cellSprite;
	private Grid grid;
	private RuleBook ruleBook;
	[SerializeField] private MatchScoreText scorePrefab;
	private Transform scoreTextRoot;
	private Cell[] neighbors = new Cell[8];

	private static int maximumRecursiveIterations = 100;
	#endregion

	#region Properties
	public Resident CellResident
	{
		get;
		set;
	}
	
	public Item Item
	{
		get { return item; }
		set {
			// Store last item so matches can have some sort of parent for effects
			if (value != null)
				LastItem = value;

			item = value;
		}
	}
	
	public Item LastItem { get; private set; }
	
	/// <summary>
	/// This denotes the cell's integer location in the grid.
	/// <remarks>
	/// Used mainly for detection of adjacency.
	/// </remarks>
	/// </summary>
	/// <value>The grid position.</value>
	public Vector2 GridPosition { get; private set; }

	private static int width = 180;
	public static int Width
	{
		get { return width; }
		set {
			width = value;
			Radius = value * 0.5f;
		}
	}

	public static float Radius = 90f;
	public static readonly int ReferenceWidth = 180;

	/// <summary>
	/// Gets or sets the cell sprite.
	/// </summary>
	/// <value>The cell sprite.</value>
	public UISprite CellSprite
	{
		get { return cellSprite; }
		set { cellSprite = value; }
	}
	
	/// <summary>
	/// This tells if the cell is dirty (if it has items to be matched)
	/// </summary>
	/// <value><c>true</c> if matched; otherwise, <c>false</c>.</value>
	public bool Matched
	{
		get;
		set;
	}
	
	/// <summary>
	/// Whether or not this cell has generated an item.
	/// </summary>
	/// <value><c>true</c> if generated item; otherwise, <c>false</c>.</value>
	public bool GeneratedItem
	{
		get;
		set;
	}
	
	public bool IsCollateral
	{
		get;
		set;
	}

	public List<Cell> Collateral
	{
		get;
		private set;
	}
	
	public bool Processed
	{
		get;
		set;
	}

	public MatchScoreText ScoreText
	{
		get;
		private set;
	}
	#endregion
	
	
	public void AddBackground(GameObject background) {
		// Set the background position to this cell's position (since it's above the cell's transform)
		background.transform.position = transform.position;
	}
	
	public void AddDecoration(DecorationType type, Decoration decoration) {
		decorationByType[type] = decoration;
	}
	
	private void Awake() {
		Matched = false;
		Processed = false;
		
		IsCollateral = false;
		GeneratedItem = false;
		
		Collateral = new List<Cell>();
		decorationByType = new Dictionary<DecorationType, Decoration>();
	}
	
	public int CalculateDistance(Cell cell) {
		return cell.GridPosition.CalculateManhattanDistance(GridPosition);
	}
	
	private bool CheckIndexSize(int index) {
		return index > 3;
	}

	/// <summary>
	/// This calculates the distance between this cell and a cell in a specific direction
	/// </summary>
	/// <returns>The distance.</returns>
	/// <param name="direction">Direction.</param>
	public int CalculateDistance(CardinalDirection direction, bool includeUndraggable = false) {
		if (IsEdge(direction, includeUndraggable) || GetNeighbor(direction, includeUndraggable) == null)
			return Int32.MaxValue;
		
		Vector2 neighbor = GetNeighbor(direction, includeUndraggable).GridPosition;
		
		return neighbor.CalculateManhattanDistance(GridPosition);
	}

	private Cell FindPerpendicularMatch(CardinalDirection direction, out MatchRule rule) {
		// Get the adjacent cell
		Cell adjacent = GetAdjacentNeighbor(direction);

		// Get the direction orientation so we can get the matching perpendicular orientation
		Orientation matchOrientation = direction.GetOrientation().GetPerpendicular();

		// Retrieve the possible chain of cells in that direction
		List<Cell> perpendicularChain = adjacent.GetNeighborChain(matchOrientation);

		rule = null;
		foreach (Cell perpendicular in perpendicularChain) {
			if (perpendicular.Item != null && ruleBook.Matches(Item.ContentType, perpendicular.Item.ContentType, out rule))
				return perpendicular;
		}

		return null;
	}
	
	private T GetDecoration<T>(DecorationType type) where T : Decoration {
		if (decorationByType.ContainsKey(type))
			return (T) decorationByType[type];
		
		return null;
	}

	private bool HasNonAdjacentPossibleMatches(CardinalDirection direction, Cell currentCell, ref List<Cell> possibleMatches) {
		MatchRule rule;

		Orientation orientation = direction.GetOrientation();

		// Go deep!
		Cell possibleMatch = currentCell;
		int minimumMatches = 0; // Amount we need to match, forced minimum wins
		
		// Go through all the possible next matches
		while(true) {
			possibleMatch = possibleMatch.GetNeighbor(direction);
			
			// Chain has ended
			if (possibleMatch == this)
				break;
			
			// Normal check if it matches
			if (possibleMatch.Item != null && ruleBook.Matches(currentCell.Item.ContentType, possibleMatch.Item.ContentType, out rule)) {
				// Adjust minimum if forcing minimum matches
				if (rule.Minimum > minimumMatches)
					minimumMatches = rule.Minimum;
				
				currentCell = possibleMatch;
				possibleMatches.Add(currentCell);
			}
			else
				break;
		}

		// We check if matches is greater or equal than the minimum because this cell is technically
		// will be part of the match, but it has no other matches around it
		if (minimumMatches > 0 && possibleMatches.Count >= minimumMatches) {
			// Now that we have all possible matches, we need to check how many empty cells we have
			// In order to check if the selected cells can match in the current configuration
			int maximumCells = grid.GetMaximumAdjacentCells(orientation, GridPosition);
			
			if (maximumCells >= minimumMatches) {
				return true;
			}
		}

		return false;
	}

	public bool HasPossibleMatches(out List<Cell> possibleMatches) {
		possibleMatches = new List<Cell>();

		if (Item.Draggable == false)
			return false;

		for (int i = (int) Orientation.Horizontal; i <= (int) Orientation.Vertical; i++) {
			Orientation orientation = (Orientation) i;
			CardinalDirection direction = orientation.GetDirection(true);
			List<Cell> perpendicularNeighbors = GetNeighborChain(orientation.GetPerpendicular(), true);

			foreach (Cell perpendicularNeighbor in perpendicularNeighbors) {
				MatchRule rule;

				// We only check for non-adjacent matches if the cell we're currently considering is ourselves
				bool checkNonAdjacent = this == perpendicularNeighbor;

				int minimumMatches = 0; // Amount we need to match, forced minimum wins
				possibleMatches.Clear();

				Cell possibleMatch = perpendicularNeighbor;
				Cell currentCell = this; // Current'ish

				possibleMatches.Add(currentCell);
				int safetyCounter = 100;
				
				while(true) {
					if ((--safetyCounter) < 0) {
						Debug.LogError("Infinite Loop");
						break;
					}

					possibleMatch = possibleMatch.GetAdjacentNeighbor(direction);

					// No other possible adjacent matches before reaching ourselves
					if (possibleMatch == this)
						break;

					// The chain has ended before reaching ourselves, and we didn't check for perpendicular neighbors
					if (possibleMatch == null) {
						// If it's not us, meh
						if (checkNonAdjacent == false)
							break;

						if (HasNonAdjacentPossibleMatches(direction, currentCell, ref possibleMatches))
							return true;
						else {
							// Non-adjacent chain cleared, no need to keep those
							possibleMatches.Clear();
							break;
						}
					}

					// Normal check if it matches
					if (possibleMatch.Item != null && ruleBook.Matches(currentCell.Item.ContentType, possibleMatch.Item.ContentType, out rule)) {
						currentCell = possibleMatch;
						possibleMatches.Add(currentCell);
						
						// Adjust minimum if forcing minimum matches
						if (rule.Minimum > minimumMatches)
							minimumMatches = rule.Minimum;
					} else if (checkNonAdjacent) {
						// Try to find a perpendicular match
						checkNonAdjacent = false;

						currentCell = currentCell.FindPerpendicularMatch(direction, out rule);

						if (currentCell == null)
							break;

						possibleMatches.Add(currentCell);

						// Adjust minimum if perpendicular is greater
						if (rule.Minimum > minimumMatches)
							minimumMatches = rule.Minimum;
					} else
						break;
				} // End while
				
				if (minimumMatches > 0 && possibleMatches.Count >= minimumMatches)
					return true;
			}
		}
		
		possibleMatches.Clear();
		return false;
	}
	
	/// <summary>
	/// This initializes the cell's location and adjacency-checking distance.
	/// </summary>
	public void Initialize(int col, int row) {
		GridPosition = new Vector2(col, row);
		ruleBook = Singleton<GamePlay>.Instance.RuleBook;

		grid = Singleton<Grid>.Instance;
	}

	private void InitializeScoreText() {
		scoreTextRoot = Singleton<MainSceneController>.Instance.OverlayTextRoot;

		ScoreText = Instantiate(scorePrefab);
		ScoreText.Initialize(this);

		Transform scoreTransform = ScoreText.transform;
		scoreTransform.parent = scoreTextRoot;
		scoreTransform.position = transform.position;
		scoreTransform.localScale = Vector3.one;
		scoreTransform.SetLocalZ(-10f);
	}
	
	public bool IsAdjacentNeighbor(Cell cell) {
		return CalculateDistance(cell) == 1;
	}

	public bool IsArrowEdge(CardinalDirection direction) {
		DecorationArrow arrow = GetDecoration<DecorationArrow>(DecorationType.Arrow);
		return arrow != null && arrow.Direction == direction;
	}

	/// <summary>
	/// This determines if this cell can move in a direction
	/// </summary>
	/// <value><c>true</c> if is edge; otherwise, <c>false</c>.</value>
	public bool IsEdge(CardinalDirection direction, bool includeUndraggable = false) {
		Vector2 offset = direction.GetOffset();

		Vector2 predictedPosition = GridPosition;
		while(true)
		{
			predictedPosition += offset;
			
			// We're out of bounds, so it's an edge
			if (grid.IsOutOfBounds(predictedPosition))
				return true;
			
			// Get the cell in that position
			Cell predictedCell = grid.GetCell(predictedPosition);
			
			if (predictedCell != null) {
				// Everything is undraggable
				if (includeUndraggable)
					return false;
					
				// There's an item in the predicted cell and it can be dragged
				if (predictedCell.Item != null && predictedCell.Item.Draggable==true)
					return false;
			}
		}
	}
	
	/// <summary>
	/// This determines if a cell is a neighbor of this cell (both adjacent and non adjacent)
	/// </summary>
	/// <returns><c>true</c>, if neighbor was ised, <c>false</c> otherwise.</returns>
	/// <param name="cell">Cell.</param>
	public bool IsNeighbor(Cell cell) {
		return Array.IndexOf(neighbors, cell) != -1;
	}
	
	#region Match Logic
	/// <summary>
	/// Checks for matches, optionally returning a dictionary of sets of item directions and their
	/// corresponding sets of opposite adjacent items.
	/// </summary>
	public bool Matches() {
		List<MatchGroup> groups = new List<MatchGroup>();
		return Matches(ref groups);
	}
	
	public bool Matches(ref List<MatchGroup> groups, bool recursiveGroups = true) {
		List<MatchGroup> newGroups = new List<MatchGroup>();
		bool stateMatched = false;

		ContentType originalContent = Item.ContentType;

		Item.LockAnimation = true;
		foreach (ContentType contentType in Item.GetPossibleContentTypes()) {
			Item.ContentType = contentType;
			
			stateMatched |= Matches(Orientation.Horizontal, ref newGroups);
			stateMatched |= Matches(Orientation.Vertical, ref newGroups);
		}

		Item.ContentType = originalContent;
		Item.LockAnimation = false;

		// Do a single merge object
		if (stateMatched) {
			foreach(MatchGroup newGroup in newGroups) {
				for (int i = groups.Count - 1; i >= 0; i--) {
					MatchGroup compareGroup = groups[i];
					if (newGroup.MergeOnMatch(compareGroup)) {
						groups.RemoveAt(i);
					}
				}
				groups.Add(newGroup);
			}
		}
		
		return stateMatched;
	}

	private bool Matches(CardinalDirection direction, out MatchRule rule) {
		Cell neighbor = GetNeighbor(direction);

		if (Item == null || neighbor == null || neighbor.Item == null) {
			rule = null;
			return false;
		}

		return ruleBook.Matches(Item.ContentType, neighbor.Item.ContentType, out rule);
	}

	/// <summary>
	/// Determines if this item can match adjacently with another cell
	/// </summary>
	/// <returns><c>true</c>, if matches was ised, <c>false</c> otherwise.</returns>
	/// <param name="cell">Cell to check.</param>
	private bool Matches(Cell cell, out MatchRule rule) {
		if (Item == null || cell == null || cell.Item == null) {
			rule = null;
			return false;
		}

		return ruleBook.Matches(Item.ContentType, cell.Item.ContentType, out rule);
	}

	/// <summary>
	/// Checks the matches in one direction.
	/// </summary>
	public bool Matches(Orientation orientation) {
		List<MatchGroup> groups = new List<MatchGroup>();
		return Matches(orientation, ref groups);
	}

	public bool Matches(Orientation orientation, ref List<MatchGroup> groups) {
		CardinalDirection direction = orientation.GetDirection(true);
		Vector2 offset = direction.GetOffset();

		MatchRule rule;
		List<MatchGroup> newGroups = new List<MatchGroup>();

		// LOOK AROUND
		for (int i = -1; i <= 1; i += 2) {
			direction = CardinalDirectionExtension.GetDirection(offset * i);

			Cell current = this;
			Cell neighbor = current.GetAdjacentNeighbor(direction);

			MatchGroup entry = null;
			
			// Algorithm magic, checks if items are the same type in chain
			// and if their neighbors are the same type too
			// both have to be true for the item to count
			do {
				if (neighbor == null)
					break;

				// Fetch possible match
				if (current.Matches(neighbor, out rule)) {
					if (entry == null) {
						entry = new MatchGroup();
						entry.Add(current.Item);
						entry.GroupType = rule.GroupType;
						entry.GroupTypeSound = rule.AudioType;
						newGroups.Add(entry);
					}

					// Custom min if forced, otherwise default stays at current
					if (rule.Minimum > entry.Minimum)
						entry.Minimum = rule.Minimum;

					entry.Add(neighbor.Item);
				} else
					break;

				current = neighbor;
				neighbor = current.GetAdjacentNeighbor(direction);
			} while(current != this);
		}

		// Merge groups on match to discriminate properly
		if (newGroups.Count == 2) {
			if (newGroups[0].MergeOnMatch(newGroups[1])) {
				newGroups.RemoveAt(1);
			}
		}

		// Check min and populate collateral lists and add to parameter list
		for(int i = newGroups.Count - 1; i >= 0; i--) {
			if (newGroups[i].Minimum > newGroups[i].Matches.Count) {
				newGroups.RemoveAt(i);
				continue;
			}

			newGroups[i].CalculateCollateral();
			groups.Add(newGroups[i]);
		}
		
		return newGroups.Count > 0;
	}
	#endregion
	
	private void Start() {
		InitializeScoreText();
	}
	
	public void CalculateNeighbors() {
		// Start with value 1 to avoid calculating none directions
		for (int i = (int) CardinalDirection.North; i <= (int) CardinalDirection.Northwest; i++)
			neighbors[i - 1] = CalculateNeighbor((CardinalDirection) i);
	}

	private Cell CalculateNeighbor(CardinalDirection direction) {
		Vector2 neighbor = GridPosition;
		Cell neighborCell;
		
		// Get the neighbor in a specific direction, stepping until a cell is found
		do {
			neighbor += direction.GetOffset();
			neighbor = neighbor.RoundClamp(0, grid.GridSize.x - 1,
			                                      0, grid.GridSize.y - 1);

			// Set the neighbor cell
			neighborCell = grid.GetCell(neighbor);
			
			// Repeat until something is found or we are back at our own position
		} while(neighborCell == null && neighbor != GridPosition);
		
		// Return the neighbor
		return neighborCell;
	}

	public Cell GetAdjacentNeighbor(CardinalDirection direction, bool includeUndraggable = false) {
		if (CalculateDistance(direction, includeUndraggable) == direction.GetAdjacentDistance())
			return GetNeighbor(direction, includeUndraggable);
		
		return null;
	}

	public Cell GetNeighbor(CardinalDirection direction, bool includeUndraggable = false) {
		int neighborIndex = direction.GetIndex();

		Cell neighbor = neighbors[neighborIndex];
		if (includeUndraggable)
			return neighbor;

		int safetyCounter = 100;
		while (neighbor != this) {
			if ((--safetyCounter) < 0) {
				Debug.LogError("Infinite Loop");
				break;
			}

			if (neighbor.Item == null || neighbor.Item.Type == ItemType.None || neighbor.Item.Draggable) {
				return neighbor;
			}

			neighbor = neighbor.neighbors[neighborIndex];
		}

		return neighbor;
	}

	public List<Cell> GetNeighborChain(CardinalDirection direction, bool includeSelf = false, bool stopAtEdge = false, bool includeUndraggable = false) {
		List<Cell> chain = new List<Cell>();

		Cell current = this;

		// Include self
		if (includeSelf) {
			if (includeUndraggable 
				|| (Item == null)
				|| (!includeUndraggable && Item.Draggable)) {
				chain.Add(this);
			}
		}

		if (stopAtEdge && IsEdge(direction, includeUndraggable))
			return chain;

		// Safety counter to stop the loop.
		int safetyCounter = 100;

		while((current = current.GetNeighbor(direction, includeUndraggable)) != this) {
			if ((--safetyCounter) < 0) {
				Debug.LogError("Infinite Loop");
				break;
			}
			if (includeUndraggable || current.Item == null || (!includeUndraggable && current.Item.Draggable))
				chain.Add(current);

			if (stopAtEdge && current.IsEdge(direction, includeUndraggable))
				break;
		}

		return chain;
	}

	public List<Cell> GetNeighborChain(Orientation orientation, bool includeSelf = false, bool includeUndraggable = false) {
		return GetNeighborChain(orientation.GetDirection(true), includeSelf, false, includeUndraggable);
	}

	public List<Cell> GetNeighborRange(int range) {
		List<Cell> cells = new List<Cell>();
		
		Vector2 leftCorner = new Vector2(Mathf.Max(0, GridPosition.x - range), Mathf.Max(0, GridPosition.y - range)),
				rightCorner = new Vector2(Mathf.Min(grid.GridSize.x - 1, GridPosition.x + range), Mathf.Min(grid.GridSize.y - 1, GridPosition.y + range));
		
		for(int x = (int) leftCorner.x; x <= (int) rightCorner.x; x++)
			for (int y = (int) leftCorner.y; y <= (int) rightCorner.y; y++) {
				Cell cell = grid.GetCell(x, y);
				
				if (cell != null && cell.Item != null)
					cells.Add(cell);
			}
		
		return cells;
	}

	public List<Cell> GetRecursiveCollateral() {
		List<Cell> collateralFound = new List<Cell>(Collateral);
		maximumRecursiveIterations = 100;
		
		GetRecursiveCollateral(ref collateralFound);
		
		collateralFound.Remove(this);
		
		return collateralFound;
	}

	private void GetRecursiveCollateral(ref List<Cell> collateral) {
		int collateralIndex = 0;
		int safetyCounter = 100;

		if ((maximumRecursiveIterations--) < 0) {
			Debug.LogError("Infinite recursion loop");
			return;
		}

		// Add all of this cell's collateral to the list
		collateral.AddExclusiveRange(Collateral);

		if (collateral.Contains(this))
			return;

		while(collateralIndex < collateral.Count) {
			if ((--safetyCounter) < 0) {
				Debug.LogError("Infinite loop");
				break;
			}
			collateral [collateralIndex].GetRecursiveCollateral(ref collateral);

			collateralIndex++;
		}
	}
	
	public void OnBoardChanged(ref List<MatchGroup> disposableGroups) {
		// Send message to the item, the resident will receive on its own
		if (Item != null) {
			Item.OnBoardChanged(ref disposableGroups);
		}
	}

	public void OnBoardDroppedItems(ref List<MatchGroup> disposableGroups) {
		// Send message to the item, the resident will receive on its own
		if (Item != null) {
			Item.OnBoardDroppedItems(ref disposableGroups);
		}
	}

	public void OnMatch() {
		if (onMatchHandler != null) {
			onMatchHandler();
		}
	}
	
	public CardinalDirection RelativeDirectionTo(Cell target) {
		if (target == null) {
			Debug.LogWarning("Trying to calculate relative direction to an inexistant cell");
			return CardinalDirection.None;
		}
		
		Vector2 thisPosition = GridPosition,
				targetPosition = target.GridPosition;
		
		// Get distance between positions
		Vector2 distance = targetPosition - thisPosition;
		CardinalDirection direction;
		
		// Assuming target is adjacent
		if (thisPosition.x == targetPosition.x)
			direction = new Vector2(0, distance.y).normalized.GetDirection();
		
		// Assuming target is adjacent
		else if (thisPosition.y == targetPosition.y)
			direction = new Vector2(distance.x, 0).normalized.GetDirection();
		
		// Target can't be both adjacent and non-adjacent (this exists
		// because of issues with calculating values)
		else
			direction = CardinalDirection.None;
		
		return direction;
	}
	
	public void RemoveItem() {
		Item = null;
	}

	public void SetLockInput(bool state) {
		if (state)
			InputFlags.LockedInputCells[this] = Orientation.Both;
		else
			InputFlags.LockedInputCells.Remove(this);
	}
	
	public void SetLockInput(Orientation lockOrientation, bool additive = false) {
		if (lockOrientation == Orientation.None) {
			InputFlags.LockedInputCells.Remove(this);
			return;
		}
		
		// Additive of the orientation, otherwise overrides current value
		if (additive && InputFlags.LockedInputCells.ContainsKey(this))
			InputFlags.LockedInputCells[this] |= lockOrientation;
		else
			InputFlags.LockedInputCells[this] = lockOrientation;
	}
	
	public void SetTint(Color color) {
		// Show only if not transparent/clear
		CellSprite.color = color;
		CellSprite.enabled = color != Color.clear;
	}
}
