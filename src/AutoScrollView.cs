/*
 * Scrolls an NGUI scroll view every frame in a chosen direction while enabled, optionally wrapping
 * its content. OnEnable starts a fresh scroll coroutine. OnDisable stops it and restores the clip
 * offset and position that Initialize recorded at Start.
 */
using System.Collections;
using UnityEngine;

public class AutoScrollView : MonoBehaviour
{
    [SerializeField] private bool wrap;
    [SerializeField] private CardinalDirection scrollDirection = CardinalDirection.North;
    [SerializeField] private float scrollSpeed = 1f;

    private UIScrollView scrollView;
    private IEnumerator autoScrollEnumerator;
    private Vector2 startingClipOffset;
    private Vector3 startingLocalPosition;
	private bool initialized;

    #region Properties
    public CardinalDirection ScrollDirection
    {
        get
        {
            return this.scrollDirection;
        }
        set
        {
            this.scrollDirection = value;
        }
    }

    public float ScrollSpeed
    {
        get
        {
            return this.scrollSpeed;
        }
        set
        {
            this.scrollSpeed = value;
        }
    }
    #endregion Properties

    #region Mono behaviour
    private void Awake()
    {
        this.scrollView = this.GetComponent<UIScrollView>();

        if (this.wrap)
        {
            UIWrapContent wrapper = this.GetOrAddComponent<UIWrapContent>();
            wrapper.enabled = true;
            Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(this.transform, true);
            // Bounds extents are half sizes, so an extents.y of 25 gives an item size of 100.
            wrapper.itemSize = Mathf.RoundToInt(bounds.extents.y * 4f);
        }
    }

	/// <summary>
	/// Records the starting scroll state only once, so every later disable restores the first
	/// values.
	/// </summary>
	private void Initialize()
	{
		if(this.initialized)
		{
			return;
		}
		this.startingClipOffset = this.scrollView.panel.clipOffset;
        this.startingLocalPosition = this.scrollView.transform.localPosition;
		this.initialized = true;
	}

	private void Start()
	{
		this.Initialize();
	}

    private void OnEnable()
    {
        this.autoScrollEnumerator = this.AutoScroll();
        this.StartCoroutine(this.autoScrollEnumerator);
    }

    private void OnDisable()
    {
        this.StopCoroutine(this.autoScrollEnumerator);

        // OnEnable runs before Start, so a disable that comes before Start has nothing recorded to
        // restore.
        if(this.initialized)
        {
            this.scrollView.panel.clipOffset = this.startingClipOffset;
            this.scrollView.transform.localPosition = this.startingLocalPosition;
        }
    }
    #endregion Mono behaviour

    private IEnumerator AutoScroll()
    {
        while (true)
        {
            // Takes the inverted direction's offset along the chosen direction's axis. The step
            // then scales with real frame time and ScrollSpeed.
            float delta = this.ScrollDirection.Invert().GetOffset()[this.ScrollDirection.GetOrientation().GetAxisIndex()];
            this.scrollView.Scroll(delta * (TimeKeeper.RealDeltaTime * this.ScrollSpeed));
            yield return null;
        }
    }
}
