/*
 * Base class for UI panels. Show and Hide start coroutines that run lifecycle hooks around a
 * configurable transition effect, and subclasses override those hooks. A modal panel becomes
 * PanelManager.CurrentPanel and hides the previous modal panel first. Hiding can reopen the parent
 * the panel was shown from, which walks back up a chain of stacked panels. The static
 * onGoingTransition flag is set during a show or hide, and PanelManager reads it to ignore outside
 * clicks. Buttons are collected once at initialization together with their enabled state, which
 * the button pop-in and interface locking later restore.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Panel : MonoBehaviour {

	/// <summary>
	/// Shared by every panel: set at the start of any show or hide coroutine and cleared at its
	/// end, whichever panel it belongs to.
	/// </summary>
	public static bool onGoingTransition = false;
	[SerializeField] protected PanelTransitionEffect showTransitionEffect;
	[SerializeField] protected PanelTransitionEffect hideTransitionEffect;
	[SerializeField] UIButton closeButton;

	//is a popup window?
	[SerializeField] bool popup;
	/// <summary>
	/// Set in InitializeButtons to true whenever the show transition is anything but None.
	/// </summary>
	bool popupButtonsOnShow;
	[SerializeField] bool pauseGameWhileShowing;


	[SerializeField] bool fade = true;
	[SerializeField] float fadeOpacity = 0.5f;
	public bool Fade {
		get {
			return fade;
		}
		set {
			fade = value;
		}
	}
	public float FadeOpacity {
		get {
			return fadeOpacity;
		}
	}

	[SerializeField] bool modal = true;
	public bool Modal{
		get {
			return modal;
		}
		set {
			modal = value;
		}
	}

	//clicking outside the window, should close it?
	[SerializeField] bool closeOnOutsideClick = true;
	public bool CloseOnOutsideClick {
		get { return closeOnOutsideClick; }
	}

	//popup duration modifier. The duration is overridden when
	//passed as inspector variable. Otherwise can be called by
	//class inheriting the panel
	[SerializeField] float popupDuration = 2f;
	/// <summary>
	/// Write-only, so subclasses can change how long a popup stays up before hiding itself.
	/// </summary>
	protected float PopupDuration {
		set { popupDuration = value; }
	}


	public bool PopupButtonsOnShow {
		get {
			return popupButtonsOnShow;
		}
		set {
			popupButtonsOnShow = value;
		}
	}

	public bool PauseGameWhileShowing {
		get { return pauseGameWhileShowing; }
	}

	[SerializeField] GameObject content;
	public GameObject Content {
		get {
			return content;
		}
	}

	[SerializeField] Collider modalCollider;

	/// <summary>
	/// Becomes true on the first Initialize call; subclasses check it to keep their own Initialize
	/// overrides one-shot.
	/// </summary>
	protected bool Initialized {get; private set;}
	protected PanelManager panelManager;

	IEnumerator showCoroutine;
	IEnumerator hideCoroutine;

	/// <summary>
	/// Maps every child button, inactive ones included, to the enabled state it returns to after
	/// PopButtons or an unlock.
	/// </summary>
	Dictionary<UIButton,bool> buttons;

	Vector3 defaultContentPosition;
	Vector3 defaultScale;
	/// <summary>
	/// The panel's own z at initialization; OnActivate offsets it by -1000 while shown and
	/// OnAfterHide restores it.
	/// </summary>
	float defaultDepth;

	[SerializeField] TimeLayer timeLayer = TimeLayer.RealTime;
	public TimeLayer TimeLayer {
		get {
			return timeLayer;
		}
	}

	/// <summary>
	/// Set on each show; a hide with reopenParent true shows this panel again, passing along its
	/// own parent.
	/// </summary>
	public Panel Parent { get; private set; }
	public bool IsShowing { get; private set; }

	bool lockedInterface;
	/// <summary>
	/// While true, SetLockedInterface returns at once, freezing the current locked state.
	/// </summary>
	public bool LockedInterfaceLock { get; set; }

	/// <summary>
	/// A popup is never dismissable; any other panel is if outside clicks close it or if it has a
	/// close button.
	/// </summary>
	public bool Dismissable {
		get {
			if(popup)
				return false;
			if(closeOnOutsideClick)
				return true;
			if(closeButton == null)
				return false;
			return true;
		}
	}

	void Activate () {
		Content.transform.localScale = defaultScale;
		Content.transform.localPosition = defaultContentPosition;
		NGUITools.SetActive(content, true);
		OnActivate();
	}

	/// <summary>
	/// Stores the content's original scale and position before anything animates, then hides the
	/// content so every panel starts closed.
	/// </summary>
	protected virtual void Awake () {
		//Store default localScale to reset it when switching scale animations.
		defaultScale = Content.transform.localScale;

		defaultContentPosition = Content.transform.localPosition;

		Deactivate();
	}

	void Deactivate() {
		Content.transform.localScale = defaultScale;
		Content.transform.localPosition = defaultContentPosition;
		NGUITools.SetActive(content, false);
	}

	/// <summary>
	/// The base panel always reports zero size; resize only triggers Resize.
	/// </summary>
	public virtual Vector2 GetSize (bool resize = false) {
		if(resize) 
			Resize();
		return Vector2.zero;
	}

	public void Hide(){
		HideReopen(true);
	}

	/// <summary>
	/// Stops any running show or hide first, so only the latest request drives this panel.
	/// </summary>
	public void HideReopen (bool reopenParent) {
		if(hideCoroutine != null)
			StopCoroutine(hideCoroutine);
		if(showCoroutine != null) 
			StopCoroutine(showCoroutine);
		hideCoroutine = HideCoroutine(reopenParent);
		StartCoroutine(hideCoroutine);
	}

	#region IEnumerable
	public IEnumerator HideCoroutine(bool reopenParent = true){
		onGoingTransition = true;
		Initialize();

		// Clears the manager's reference only if it still points here, so a panel that already
		// replaced this one stays current.
		if(this == panelManager.CurrentPanel){
			panelManager.CurrentPanel = null;
		}

		OnBeforeHide();

		// Waits for the hide effect before disabling the modal collider and fading out, so the
		// dimmed background stays until the panel has left.
		yield return StartCoroutine(hideTransitionEffect.ExecuteOn(this, false));

		if(modal) {
			SetModalColliderEnabled(false);
		}

		if(fade){
			panelManager.FadeOut();
		}

		Deactivate();
		OnAfterHide();


		// Reopens the parent with the parent's own parent, so closing a stacked panel restores the
		// previous one with its chain intact; HideReopen(false) skips this.
		if(Parent != null && reopenParent) {
			yield return StartCoroutine(Parent.ShowCoroutine(Parent.Parent));
		}
		onGoingTransition = false;
	}
	#endregion

	/// <summary>
	/// One-shot; Start, ShowCoroutine and HideCoroutine all call it, so a panel shown or hidden
	/// before Start still has its manager and buttons.
	/// </summary>
	protected virtual void Initialize () {
		if(Initialized) return;
		Initialized = true;

		panelManager = Singleton<GlobalController>.Instance.PanelManager;

		SetModalColliderEnabled(false);

		defaultDepth = transform.localPosition.z;
		defaultContentPosition = Content.transform.localPosition;

		InitializeButtons();
	}

	void InitializeButtons () {
		buttons = new Dictionary<UIButton, bool>();
		foreach(var button in GetComponentsInChildren<UIButton>(true)) {
			buttons.Add(button, button.enabled);
			// Every child button also plays the UI select sound when clicked.
			EventDelegate.Add(button.onClick, Singleton<SoundManager>.Instance.PlayUISelectSound);
		}
		popupButtonsOnShow = showTransitionEffect.Type != PanelTransitionEffectType.None;
	}

	protected virtual void OnActivate(){
		transform.SetLocalZ(defaultDepth-1000f);
	}

	protected virtual void OnAfterHide () {
		transform.SetLocalZ(defaultDepth);
		SetPausedIfApplicable(false);
	}
	
	protected virtual void OnAfterShow () {
		if(popupButtonsOnShow)
			StartCoroutine(PopButtons());
	}
	
	protected virtual void OnBeforeHide () {
		IsShowing = false;
	}
	
	protected virtual void OnBeforeShow () {
		IsShowing = true;
		SetPausedIfApplicable(true);
	}

	protected virtual void SetScrollbar(UIScrollView scrollView) { }

	public virtual void OnClickedOutsidePanel () {
		panelManager.OnClickedOutsidePanel();
	}
	
	protected IEnumerator PanelWaitForSeconds (float seconds) {
		yield return StartCoroutine(Singleton<TimeKeeper>.Instance.TimeLayerWaitForSeconds(seconds, TimeLayer));
	}

	#region UI Stuff
	/// <summary>
	/// Disables every button for 0.3 seconds on the panel's time layer, then restores each one to
	/// its recorded state, so clicks during the pop-in are ignored.
	/// </summary>
	IEnumerator PopButtons () {
		Dictionary<UIButton, bool>.KeyCollection buttons = this.buttons.Keys;
		foreach(var button in buttons) {
			button.isEnabled = false;
		}
		yield return StartCoroutine(PanelWaitForSeconds(0.3f));
		foreach(var button in buttons) {
			button.isEnabled = this.buttons[button];
		}
	}

	public virtual void Resize () {
		//adapt scale according to available space.
		Vector3 scale = defaultScale;
		// Scales x and y from the default scale by Settings.RelativeAspectRatio and keeps z, e.g.
		// a ratio of 1.2 turns a 1,1 scale into 1.2,1.2.
		Content.transform.SetLocalScale(Settings.RelativeAspectRatio * scale.x,Settings.RelativeAspectRatio * scale.y, scale.z);
	}

	/// <summary>
	/// Locking records each button's current isEnabled so unlocking can restore it, and a repeated
	/// call with the same state returns early so that record is not overwritten. Buttons without a
	/// collider are skipped. colorAccordingToState chooses between switching isEnabled and
	/// switching only the collider's enabled flag.
	/// </summary>
	public virtual void SetLockedInterface (bool locked, bool colorAccordingToState = true) {
		if(LockedInterfaceLock)
			return;
		if(locked == lockedInterface)
			return;

		lockedInterface = locked;
		if(locked) {
			var keys = new List<UIButton>(buttons.Keys);
			foreach(var button in keys) {
				buttons[button] = button.isEnabled;
			}
		}
		foreach(var button in buttons.Keys) {
			if(!button.GetComponent<Collider>()) {
				continue;
			}
			if(colorAccordingToState)
				button.isEnabled = !locked && buttons[button];
			else
				button.GetComponent<Collider>().enabled = !locked && buttons[button];
		}
	}
	#endregion

	/// <summary>
	/// The modal collider's object must also carry a UIButton, since both are switched together.
	/// </summary>
	protected void SetModalColliderEnabled (bool enabled) {
		modalCollider.enabled = enabled;
		modalCollider.GetComponent<UIButton>().enabled = enabled;
	}

	/// <summary>
	/// Walks up the parent chain and sets GamePaused if this panel or any ancestor pauses the game;
	/// otherwise it leaves GamePaused alone. For example, a non-pausing child of a pausing panel
	/// still pauses on show and unpauses on hide.
	/// </summary>
	void SetPausedIfApplicable (bool paused) {
		Panel panel = this;
		bool apply = false;
		for(; panel != null; panel = panel.Parent) {
			apply |= panel.PauseGameWhileShowing;
		}
		if(apply) {
			Singleton<GlobalController>.Instance.GamePaused = paused;
		}
	}

	public void Show () {
		Show(null);
	}

	/// <summary>
	/// Reactivates the GameObject first, because Unity cannot start coroutines on an inactive
	/// object; any running show or hide is then stopped.
	/// </summary>
	public void Show (Panel parent) {
		//weird bug, sometimes panels were disabled but the UIButton component hierarchy 
		//logic prevented it from reacting to the mouse. Re-enabling the panel before 
		//it's enabled is a fail-safe I'm taking, but it should be re-visited as soon
		//as possible to confirm this is a bug in NGUI and not in this implementation
		if(!gameObject.activeSelf) {
			gameObject.SetActive(true);
		}
		if(hideCoroutine != null) {
			StopCoroutine(hideCoroutine);
		}
		if(showCoroutine != null) {
			StopCoroutine(showCoroutine);
		}
		showCoroutine = ShowCoroutine(parent);
		StartCoroutine(showCoroutine);
	}

	public IEnumerator ShowCoroutine(Panel parent = null) {
		onGoingTransition = true;
		Initialize();
		Parent = parent;

		// The manager's current panel is switched before the old modal panel hides, and that hide
		// passes reopenParent false so it does not bring its parent back over this one.
		if(modal) {
			Panel currentPanel = panelManager.CurrentPanel;
			panelManager.CurrentPanel = this;
			if(currentPanel != null && currentPanel.Modal && currentPanel != this) {
				yield return StartCoroutine(currentPanel.HideCoroutine(false));
			}
		}

		OnBeforeShow();

		Activate();

		if(modal) {
			SetModalColliderEnabled(true);
		}
		if(fade){
    		panelManager.FadeIn(FadeOpacity);
		}

		yield return StartCoroutine(showTransitionEffect.ExecuteOn(this, true));

		OnAfterShow();
		// A popup waits popupDuration on its time layer, then hides itself and reopens its parent.
		if(popup) {
			yield return StartCoroutine(PanelWaitForSeconds(popupDuration));
			yield return StartCoroutine(HideCoroutine(true));
		}
		onGoingTransition = false;
	}

	void Start () {
		Initialize();
	}

	/// <summary>
	/// Empty so that subclasses can override it and still call base.Update.
	/// </summary>
	protected virtual void Update () {
	
	}

}
