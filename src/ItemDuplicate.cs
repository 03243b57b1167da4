using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One of the three drawn copies of an Item: the main sprite, the wrap-around duplicate shown on the far side of a
/// sliding ring, and the over-clip copy drawn above the board clipping. Each has a sprite, a background and a border,
/// and optionally a UISpriteAnimator (with an Animation) for its frame animations.
/// It also takes the player's touch: OnPress/OnDrag (NGUI messages) start sliding the item's row or column.
/// </summary>
public class ItemDuplicate : MonoBehaviour
{
	/// <summary>Screen pixels a touch must travel before the drag picks its orientation.</summary>
	private const float DragThreshold = 10f;

	[SerializeField] private UISprite sprite;
	[SerializeField] private UISprite background;
	[SerializeField] private UISprite backgroundBorder;
	[SerializeField] private UISpriteAnimator animator;

	private static ItemDuplicate pressedDuplicate;
	private Item item;
	private Vector2 pressPosition;
	private bool dragStarted;

	public UISprite Sprite
	{
		get
		{
			if (sprite == null)
			{
				sprite = GetComponent<UISprite>();
			}
			return sprite;
		}
	}

	public UISprite Background
	{
		get { return background; }
	}

	public UISprite BackgroundBorder
	{
		get { return backgroundBorder; }
	}

	public UIWidget Widget
	{
		get { return this.GetOrAddComponent<UIWidget>(); }
	}

	public AnimationType CurrentAnimation
	{
		get { return HasAnimator ? animator.CurrentAnimation : AnimationType.None; }
	}

	public Color Color
	{
		set { Sprite.color = value; }
	}

	public Color BackgroundColor
	{
		set
		{
			background.color = value;
			backgroundBorder.color = value;
		}
	}

	private bool HasAnimator
	{
		get { return animator != null && animator.GetComponent<Animation>() != null; }
	}

	private Item Item
	{
		get
		{
			if (item == null)
			{
				item = GetComponentInParent<Item>();
			}
			return item;
		}
	}

	public void Initialize()
	{
		if (HasAnimator)
		{
			animator.Initialize();
		}
	}

	public void Play(AnimationType type)
	{
		if (HasAnimator)
		{
			animator.Play(type);
		}
	}

	public void StopAnimation(bool rewind)
	{
		if (HasAnimator)
		{
			animator.Stop(rewind);
		}
	}

	public void SetSprite(string spriteName, UIAtlas atlas = null)
	{
		if (atlas != null)
		{
			Sprite.atlas = atlas;
		}
		Sprite.spriteName = spriteName;
	}

	public void SetSpriteScale(float scale)
	{
		Sprite.transform.localScale = new Vector3(scale, scale, 1f);
	}

	public void SetSpriteSize(int width, int height)
	{
		Sprite.SetDimensions(width, height);
	}

	public void SetSpritePivots(UIWidget.Pivot pivot)
	{
		Sprite.pivot = pivot;
		background.pivot = pivot;
		backgroundBorder.pivot = pivot;
	}

	public void DisableSprite()
	{
		Sprite.enabled = false;
	}

	#region Input
	/// <summary>NGUI: a touch went down (true) or up (false) on this sprite.</summary>
	private void OnPress(bool pressed)
	{
		if (!pressed)
		{
			if (pressedDuplicate == this)
			{
				// A slide still under way is settled by GamePlay.EndDrag; no new one until its cascade unblocks input
				// (one that a tutorial already ended, its cascade done, leaves input open).
				if (dragStarted && InputFlags.LockedInputOrientation)
				{
					InputFlags.BlockedInput = true;
				}
				pressedDuplicate = null;
			}
			return;
		}

		if (InputFlags.BlockedInput || pressedDuplicate != null || Item == null || Item.HomeCell == null
		    || Singleton<GlobalController>.Instance.GamePaused)
		{
			return;
		}

		pressedDuplicate = this;
		pressPosition = UICamera.lastTouchPosition;
		dragStarted = false;
	}

	/// <summary>NGUI: the pressed touch moved. The first move past the threshold picks the row or column and starts the slide.</summary>
	private void OnDrag(Vector2 delta)
	{
		if (pressedDuplicate != this)
		{
			return;
		}

		Vector2 moved = UICamera.lastTouchPosition - pressPosition;
		if (dragStarted)
		{
			UpdateSwipeDirection(moved);
			return;
		}

		if (moved.magnitude < DragThreshold)
		{
			return;
		}

		Orientation orientation = Mathf.Abs(moved.x) >= Mathf.Abs(moved.y) ? Orientation.Horizontal : Orientation.Vertical;
		if (!CanSlide(orientation))
		{
			pressedDuplicate = null;
			return;
		}

		dragStarted = true;
		InputFlags.MovementOrientation = orientation;
		InputFlags.LockedInputOrientation = true;
		UpdateSwipeDirection(moved);

		GamePlay gamePlay = Singleton<GamePlay>.Instance;
		ScriptedPlay play = gamePlay.IngameTutorial != null && gamePlay.IngameTutorial.Activated ? gamePlay.IngameTutorial.PlayInfo : null;
		gamePlay.StartDragging(Item, play);
		Item.UpdateCurrentCell(orientation);
	}

	private void UpdateSwipeDirection(Vector2 moved)
	{
		int axis = InputFlags.MovementOrientation.GetAxisIndex();
		if (moved[axis] != 0f)
		{
			InputFlags.DetectedSwipeDirection = InputFlags.MovementOrientation.GetDirection(moved[axis] > 0f);
		}
	}

	/// <summary>The item can be dragged and no cell of its ring is locked (by a vine) for this orientation.</summary>
	private bool CanSlide(Orientation orientation)
	{
		if (!Item.Draggable || Item.LockedByTutorial || Item.HandleCustomDrag())
		{
			return false;
		}

		List<Cell> ring = Item.HomeCell.GetNeighborChain(orientation, true);
		foreach (Cell cell in ring)
		{
			if (InputFlags.IsCellLocked(cell, orientation))
			{
				return false;
			}
		}
		return true;
	}
	#endregion
}
