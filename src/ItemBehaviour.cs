using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the item kinds (ColorItem, StraightBomb, MultiColor, ...). Each Item prefab holds one component per
/// kind; the Item activates the one of its current type. A kind sets the item's main content type on activation,
/// decides how it is dragged, matched, dropped and shown.
/// </summary>
public abstract class ItemBehaviour : MonoBehaviour
{
	/// <summary>The main content type each kind gives its item.</summary>
	private static readonly Dictionary<ItemType, MainContentType> mainTypes = new Dictionary<ItemType, MainContentType>()
	{
		{ ItemType.ColorItem, MainContentType.Color },
		{ ItemType.StraightBomb, MainContentType.Bomb },
		{ ItemType.Multicolor, MainContentType.MultiColor },
		{ ItemType.LotusFlower, MainContentType.LotusFlower },
		{ ItemType.BabyBuddy, MainContentType.BabyBuddy },
		{ ItemType.Fang, MainContentType.Fang },
		{ ItemType.PaperKite, MainContentType.PaperKite },
		{ ItemType.Collectable, MainContentType.Collectable }
	};

	[SerializeField] private Color defaultBackgroundColor = Color.white;

	private Item item;
	private bool draggingEnabled = true;

	public ItemType ItemType { get; protected set; }

	public Item Item
	{
		get { return item; }
	}

	public GamePlay GamePlay
	{
		get { return Singleton<GamePlay>.Instance; }
	}

	public Grid Grid
	{
		get { return Singleton<Grid>.Instance; }
	}

	public Color DefaultBackgroundColor
	{
		get { return defaultBackgroundColor; }
	}

	public int ScoreValue { get; protected set; }

	/// <summary>A content type forced on the item (by the level file), kept over recolouring.</summary>
	public ContentType ContentTypeOverride { get; set; }

	public bool ContentTypeOverriden
	{
		get { return ContentTypeOverride != null; }
	}

	/// <summary>Whether the player can slide the item's row or column by dragging it.</summary>
	public virtual bool Draggable
	{
		get { return draggingEnabled; }
	}

	/// <summary>Whether the item stays where it is when the items around it drop.</summary>
	public virtual bool Locked
	{
		get { return false; }
	}

	/// <summary>Whether the item is drawn over the clipping (by its over-clip duplicate) while active.</summary>
	protected virtual bool Concealer
	{
		get { return false; }
	}

	/// <summary>Whether the item counts towards the 4 and 5 in a line that create a bomb or a multicolor.</summary>
	public virtual bool CountsForItemCreation
	{
		get { return true; }
	}

	/// <summary>The widget that sizes the over-clip duplicate.</summary>
	public UIWidget OverClipDuplicateWidget
	{
		get
		{
			Transform holder = Item.OverClipDuplicate.transform.parent != null ? Item.OverClipDuplicate.transform.parent : Item.OverClipDuplicate.transform;
			return holder.GetOrAddComponent<UIWidget>();
		}
	}

	protected virtual void Awake()
	{
	}

	public virtual void Initialize(Item item)
	{
		this.item = item;
	}

	/// <summary>Makes the item this kind: its main content type becomes the kind's; colour kinds keep their colour.</summary>
	public virtual void Activate(params string[] parameters)
	{
		MainContentType main = mainTypes.ContainsKey(ItemType) ? mainTypes[ItemType] : MainContentType.None;
		bool coloured = main == MainContentType.Color || main == MainContentType.Bomb || main == MainContentType.Collectable;
		SubContentType sub = coloured && Item.ContentType != null ? Item.ContentType.SubType : SubContentType.None;
		Item.ContentType = new ContentType(main, sub);

		if (Concealer)
		{
			SetClippingVisible(true, true);
		}
	}

	public virtual void Deactivate()
	{
		if (Concealer)
		{
			SetClippingVisible(false, true);
		}
	}

	public virtual List<Cell> GetCollateralByMatch(MatchGroup group)
	{
		return new List<Cell>();
	}

	public virtual List<ContentType> GetPossibleContentTypes()
	{
		return new List<ContentType>() { Item.ContentType };
	}

	/// <summary>Shows the default frame of the item's content type.</summary>
	public virtual void RefreshSprite()
	{
		ContentTypeData data = Item.GetContentTypeData(Item.ContentType);
		string spriteName = string.IsNullOrEmpty(data.DefaultSpriteName) ? "Idle_" + data.SpriteName + "0" : data.DefaultSpriteName;
		Item.SetSprite(spriteName, data.SpriteAtlas);
	}

	/// <summary>Shows or hides the over-clip duplicate; with swapMainSprite the main sprite is hidden while it shows.</summary>
	public void SetClippingVisible(bool visible, bool swapMainSprite)
	{
		Item.OverClipDuplicate.gameObject.SetActive(visible);
		if (visible)
		{
			Item.OverClipDuplicate.Sprite.enabled = true;
		}
		if (swapMainSprite)
		{
			Item.MainSprite.Sprite.enabled = !visible;
		}
	}

	public virtual void SetDraggingEnabled(bool enabled)
	{
		draggingEnabled = enabled;
	}

	/// <summary>Readies the item to enter the board towards the cell: placed on it, shown with a fresh sprite.</summary>
	public virtual void SetRespawnPosition(Cell cell)
	{
		Item.StopAnimation(true);
		Item.transform.position = cell.transform.position;
		Item.RefreshSprite();
		SetVisible(true);
	}

	public virtual void SetVisible(bool visible)
	{
		Item.MainSprite.Sprite.enabled = visible && !Concealer;
		Item.Duplicate.Sprite.enabled = visible;
		Item.OverClipDuplicate.Sprite.enabled = visible;
	}

	public virtual void OnBoardChanged(ref List<MatchGroup> disposableGroups)
	{
	}

	public virtual IEnumerator OnBoardDroppedItems(List<MatchGroup> disposableGroups)
	{
		yield break;
	}

	public virtual IEnumerator ProcessAnimationEvent(AnimationEvent animationEvent)
	{
		yield break;
	}

	/// <summary>Taken along by another item's match (a bomb's line, a multicolor): counts as matched.</summary>
	public virtual IEnumerator ProcessCollateral()
	{
		yield return StartCoroutine(ProcessMatch());
	}

	/// <summary>Adds the item's score value and finishes the match.</summary>
	public virtual IEnumerator ProcessMatch()
	{
		if (ScoreValue > 0)
		{
			Singleton<MissionManager>.Instance.AddScore(ScoreValue, MissionType.Score);
		}
		yield return StartCoroutine(ProcessCommonMatch());
	}

	public virtual void PostProcessMatch()
	{
		Item.StopAnimation(true);
	}

	/// <summary>The part every match shares: waits for the match effect to play out.</summary>
	protected IEnumerator ProcessCommonMatch()
	{
		float timeout = Time.time + 3f;
		while (Item.OngoingMatchEffect && Time.time < timeout)
		{
			yield return null;
		}
	}

	protected virtual void ProcessParameters(params string[] parameters)
	{
	}

	/// <summary>Lets a kind handle a drag itself; true means the normal slide must not start.</summary>
	public virtual bool HandleCustomDrag()
	{
		return false;
	}
}
