/*
 * A paper kite booster item that clears a whole row or column in the direction the player swipes.
 * Activate starts ProcessPaperKite, which runs the touch-polling CustomUpdate until it writes a
 * direction into InputFlags.DetectedSwipeDirection. That shared flag then picks the kite animation
 * and, through GetCollateralByMatch, whether the row or the column is cleared. Matching runs in
 * the private ProcessMatch overload alongside the animation. Once the animation ends, the booster
 * is wound down and the interface restored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PaperKite : ItemBehaviour
{
	GameObject paperKite;
	Animation paperKiteAnimation;
	
	GamePlay gameplay;
	IngameObjectivePanel ingameObjectivePanel;
	
	/// <summary>
	/// Swipe state carried between touch phases. A gesture counts only if it is shorter than
	/// maxSwipeTime seconds and longer than minSwipeDist pixels.
	/// </summary>
	bool isSwipe = false;
	float fingerStartTime = 0f;
	Vector2 fingerStartPos = Vector2.zero;
	float minSwipeDist = 50.0f;
	float maxSwipeTime = 1f;

	protected override bool Concealer
	{
		get { return false; }
	}
	
	public override bool Draggable
	{
		get { return true; }
	}

	public override void Activate(params string[] parameters)
	{
		base.Activate(parameters);
		RefreshSprite();
		StartCoroutine(ProcessPaperKite());
	}

	protected override void Awake()
	{
		base.Awake();
		ItemType = ItemType.PaperKite;

		// Find Gameplay
		gameplay = GamePlay.Instance;
	}

	IEnumerator CustomUpdate()
	{
		while (true)
		{
			// Polls every touch on each pass; a Canceled phase voids the gesture begun at Began.
			if (Input.touchCount > 0)
			{
				foreach (Touch touch in Input.touches)
				{
					switch (touch.phase)
					{
						case UnityEngine.TouchPhase.Began:
							isSwipe = true;
							fingerStartTime = Time.time;
							fingerStartPos = touch.position;
							break;

						case UnityEngine.TouchPhase.Canceled:
							isSwipe = false;
							break;

						case UnityEngine.TouchPhase.Ended:

							float gestureTime = Time.time - fingerStartTime;
							float gestureDist = (touch.position - fingerStartPos).magnitude;

							// Example: a swipe from (100,100) to (180,120) within a second covers
							// about 82.5 pixels, above 50. The larger x change makes it East.
							if (isSwipe && gestureTime < maxSwipeTime && gestureDist > minSwipeDist)
							{
								Vector2 direction = touch.position - fingerStartPos;
								Vector2 swipeType = Vector2.zero;

								if (Mathf.Abs(direction.x) > Mathf.Abs(direction.y))
								{
									swipeType = Vector2.right * Mathf.Sign(direction.x);
								}
								else
								{
									swipeType = Vector2.up * Mathf.Sign(direction.y);
								}

								if (swipeType.x != 0.0f)
								{
									if (swipeType.x > 0.0f)
									{
										InputFlags.DetectedSwipeDirection = CardinalDirection.East;
									}
									else
									{
										InputFlags.DetectedSwipeDirection = CardinalDirection.West;
									}
								}

								if (swipeType.y != 0.0f)
								{
									if (swipeType.y > 0.0f)
									{
										InputFlags.DetectedSwipeDirection = CardinalDirection.North;
									}
									else
									{
										InputFlags.DetectedSwipeDirection = CardinalDirection.South;
									}
								}
							}

							break;
					}
				}
			}
			// Yields on each pass so polling resumes on a later frame. The loop ends only when
			// ProcessPaperKite stops this coroutine.
			yield return new WaitForSeconds(0.0f);
		}
	}

	public override void Deactivate()
	{

	}

	public override List<Cell> GetCollateralByMatch(MatchGroup group)
	{
		// East or West clears the kite's row; any other direction, including North and South,
		// clears its column.
		bool across = InputFlags.DetectedSwipeDirection == CardinalDirection.East || InputFlags.DetectedSwipeDirection == CardinalDirection.West;
		return Item.CurrentCell.GetNeighborChain(across ? Orientation.Horizontal : Orientation.Vertical, false, false);
	}

	public override bool HandleCustomDrag()
	{
		return false;
	}

	public override void Initialize(Item item)
	{
		base.Initialize(item);

		this.ingameObjectivePanel = MainSceneController.Instance.IngameObjectivePanel;
	}

	private IEnumerator ProcessMatch(Item item)
	{
		//Setup the required data. Normally done in the .FindMatches() function that we've skipped by calling ProcessMatches directly.
		List<MatchGroup> groups = new List<MatchGroup>();
		MatchGroup group = new MatchGroup(item);
		group.GroupType = new ContentType(MainContentType.PaperKite, SubContentType.None);
		group.GroupTypeSound = AudioType.PaperKite;
		group.CalculateCollateral();
		groups.Add(group);

		// so that processMatches won't start a higher combo than it actually should
		InputFlags.LockedInputOrientation = false;
		InputFlags.BlockedInput = true;
		int comboIndex = -1;
		// Repeats until a pass produces no new groups. Each ProcessMatches run is followed by
		// clearing all collateral and letting every cell add the groups created by the resulting
		// drops.
		while (groups.Count > 0)
		{
			comboIndex++;
			//Process all matches
			yield return StartCoroutine(Grid.Instance.ProcessMatches(groups));

			//Clear group list
			groups.Clear();

			//Empty collateral list
			foreach (Cell cell in Grid.Instance.CellList)
			{
				cell.Collateral.Clear();
			}

			//After all drops etc are done
			foreach (Cell cell in Grid.Instance.CellList)
			{
				cell.OnBoardDroppedItems(ref groups);
			}
		}

		//Reset processed, matched etc. for next check
		foreach (Cell cell in Grid.Instance.CellList)
		{
			cell.Processed = false;
			cell.Matched = false;
			cell.IsCollateral = false;
		}

		yield return StartCoroutine(Grid.Instance.FindMatchesRecursively(true,true));
		
		yield return gameplay.StartCoroutine(gameplay.CheckObjectives());
		ingameObjectivePanel.SetLockedInterface(false, true);
	}

	private IEnumerator ProcessPaperKite()
	{
		// Reset so the wait below ends only on a new swipe.
		InputFlags.DetectedSwipeDirection = CardinalDirection.None;
		StartCoroutine("CustomUpdate");
		
		MainSceneController.Instance.BoosterHelper.SetDialogue();
		
		while (InputFlags.DetectedSwipeDirection == CardinalDirection.None)
		{
			yield return null;
		}
		
		// A separate dummy showing the kite's sprite is animated at its position, while the real
		// item is matched.
		paperKite = NGUITools.AddChild(transform.parent.gameObject, (GameObject)Resources.Load("Prefabs/Items/PaperKiteDummy"));
		paperKite.GetComponentInChildren<UISprite>().spriteName = Item.MainSprite.Sprite.spriteName;
		paperKite.transform.position = transform.position;
		
		paperKiteAnimation = paperKite.transform.GetChild(0).GetComponent<Animation>();
		
		switch (InputFlags.DetectedSwipeDirection)
		{
			case CardinalDirection.North:
				paperKiteAnimation.Play ("PaperKiteAnimUp");
				break;
			case CardinalDirection.South:
				paperKiteAnimation.Play ("PaperKiteAnimDown");
				break;
			case CardinalDirection.West:
				paperKiteAnimation.Play ("PaperKiteAnimLeft");
				break;
			case CardinalDirection.East:
				paperKiteAnimation.Play ("PaperKiteAnimRight");
				break;
		}

		gameplay.LastDraggedItem = Item;

		StopCoroutine("CustomUpdate");

		// Not awaited: matching runs alongside the animation, and only the animation's end gates
		// the booster's deactivation.
		StartCoroutine(ProcessMatch(Item));
		while (paperKiteAnimation.isPlaying)
		{
			yield return null;
		}
		
		yield return StartCoroutine(MainSceneController.Instance.BoosterHelper.DeactivateCoroutine());
		
		BoosterManager.Instance.ActivatedBooster.Deactivate();
		MainSceneController.Instance.IngameObjectivePanel.Show();
		
		Destroy(paperKite, 3f);

		GamePlay.Instance.HintSubsystem.Enable();
	}

	public override IEnumerator ProcessMatch()
	{
		yield return StartCoroutine(ProcessCommonMatch());
	}

	public override IEnumerator OnBoardDroppedItems(List<MatchGroup> disposableGroups)
	{
		// Each call queues the kite as a match group of its own.
		var group = new MatchGroup(Item);
		group.GroupType = new ContentType(MainContentType.PaperKite, SubContentType.None);
		disposableGroups.Add(group);
		yield return null;
	}
	
	public override void RefreshSprite()
	{
		// Sizes the duplicate widget to a square one cell wide.
		OverClipDuplicateWidget.SetDimensions(Cell.Width,Cell.Width);
	}

}
