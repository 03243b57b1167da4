/*
 * Drives the map screen's button bar. Most press handlers open a map-scene panel or the
 * achievements view, and a toggle button slides a row of buttons in or out. Initialize caches the
 * achievement manager and the panels held by MapSceneController. It then places toggleButtonRoot
 * 500 units right of the toggle button, while extended is still false. OnPressToggle restarts
 * OnPressToggleCoroutine, which reads extended, animates, and flips extended only when it
 * finishes. Colliders are disabled during each slide, so the buttons can't be pressed
 * mid-animation.
 */
using UnityEngine;
using System.Collections;

public class ActualMapUIPanel : Panel {
	
	#region SERIALIZED FIELDS
	
	[SerializeField] private GameObject achievementRoot; 
	[SerializeField] private GameObject mailRoot;
	[SerializeField] private UIButton toggleButton;
	[SerializeField] private UISprite toggleSprite;
	[SerializeField] private Transform toggleButtonRoot;
	[SerializeField] private UIButton[] toggleableButtons;
	
	#endregion
	
	#region PRIVATE FIELDS
	
	private AchievementManager achievementManager;
	/// <summary>
	/// False while the buttons are slid away. It only flips when OnPressToggleCoroutine runs to its
	/// end, so a toggle cut short by a second press leaves it unchanged.
	/// </summary>
	private bool extended;
	private GoldPanel goldPanel;
	private MessagePanel messagePanel;
	private OutOfHeartsPanel outOfHeartsPanel;
	/// <summary>
	/// Keeps the running toggle animation, so the next press can stop it before starting a new one.
	/// </summary>
	private IEnumerator pressToggleEnumerator;
	private SettingsPanel settingsPanel;
	private ShopPanel shopPanel;
	
	#endregion
	
	#region PRIVATE METHODS
	
	private void AdjustToPlatform() {
	}
	
	protected override void Initialize() {
		if(Initialized) {
			return;
		}
		
		base.Initialize();
		
		achievementManager = GlobalController.Instance.AchievementManager;
		
		MapSceneController mapSceneController = MapSceneController.Instance;
		goldPanel = mapSceneController.GoldPanel;
		messagePanel = mapSceneController.MessagePanel;
		outOfHeartsPanel = mapSceneController.OutOfHeartsPanel;
		settingsPanel = mapSceneController.SettingsPanel;
		shopPanel = mapSceneController.ShopPanel;
		
		// Add dev only unlock button.
		if(Debug.isDebugBuild) {
			Transform unlock = transform.FindChildByName("Unlock Levels");
			unlock.gameObject.SetActive(true);
		}
		
		AdjustToPlatform();
		
		// Moves the root 500 world units right of the toggle button. The toggleable buttons then
		// sit at local x 0 under it, so they move with the root.
		toggleButtonRoot.SetX(toggleButton.transform.position.x + 500f);
		foreach(UIButton toggleableButton in toggleableButtons) {
			toggleableButton.transform.SetLocalX(0); 
		}
	}
	
	protected override void OnBeforeShow() {
		base.OnBeforeShow();
		
		SetCollidersEnabled(true);
	}
	
	/// <summary>
	/// On press achievements.
	/// </summary>
	public void OnPressAchievements() {
		achievementManager.ShowAchievementsUI ();
	}
	
	/// <summary>
	/// On press gold.
	/// </summary>
	public void OnPressGold() {
		goldPanel.Show(this);
	}
	
	/// <summary>
	/// On press hearts.
	/// </summary>
	public void OnPressHearts() {
		outOfHeartsPanel.Show(this);
	}
	
	/// <summary>
	/// On press inbox.
	/// </summary>
	public void OnPressMessages() {
		messagePanel.Show(this);
	}
	
	/// <summary>
	/// On press settings.
	/// </summary>
	public void OnPressSettings() {
		settingsPanel.OnPressMapScreen();
		settingsPanel.Show(this);
	}
	
	/// <summary>
	/// On press shop.
	/// </summary>
	public void OnPressShop() {
		shopPanel.Show(this);
	}
	
	/// <summary>
	/// On press toggle.
	/// </summary>
	public void OnPressToggle() {
		if(pressToggleEnumerator != null) {
			StopCoroutine(pressToggleEnumerator);
		}
		
		pressToggleEnumerator = OnPressToggleCoroutine();
		StartCoroutine(pressToggleEnumerator);
	}
	
	/// <summary>
	/// Setup an enumerator to show the buttons and change the toggle button.
	/// </summary>
	public IEnumerator OnPressToggleCoroutine() {
		// Adjust hide distance to camera viewport.
		float hideDistance = Camera.main.ViewportToWorldPoint(new Vector2(1, 0.5f)).x;
		// The result is twice the distance from the toggle button to the right viewport edge.
		// Example: edge at x 3 and button at x 1 gives (3 − 1) × 2 = 4.
		hideDistance -= this.toggleButton.transform.position.x;
		hideDistance *= 2f;
		
		// Collapsing punches the buttons, waits 0.3 s, then slides the root from 0 out to
		// hideDistance. Extending slides it back from hideDistance to 0, starting a quarter of the
		// way in, and punches afterwards.
		if(extended) {
			SetToggleSprite("Plus");
			
			SetCollidersEnabled(false);
			PunchButtons();
			yield return new WaitForSeconds(0.3f);
			
			yield return StartCoroutine(SlideButtons(0f, hideDistance, 0f, 1f));
			
			SetCollidersEnabled(true);
		}
		else {
			SetToggleSprite("Minus");
			
			SetCollidersEnabled(false);
			yield return StartCoroutine(SlideButtons(hideDistance, 0f, 0.25f, 1f));
			
			PunchButtons();
			SetCollidersEnabled(true);
		}
		
		extended = !extended;
	}
	
	private void PunchButtons() {
		foreach(UIButton toggleableButton in toggleableButtons) {
			// Stopping the button's running tweens first keeps repeated presses from stacking
			// punches on a button that is still scaling.
			iTween.Stop(toggleableButton.gameObject);
			iTween.PunchScale(toggleableButton.gameObject, iTween.Hash("name", "ClickPunch", "amount", new Vector3(0.6f, 0.6f), "time", 1f, "easeType", iTween.EaseType.easeOutBack));
		}
	}
	
	// Sets the toggle- and toggleable-buttons' colliders.
	private void SetCollidersEnabled(bool enabled) {
		// Each button, toggle included, must carry a Collider, or GetComponent returns null and
		// this line throws.
		toggleButton.GetComponent<Collider>().enabled = enabled;
		foreach(UIButton toggleableButton in toggleableButtons) {
			toggleableButton.GetComponent<Collider>().enabled = enabled;
		}
	}
	
	private void SetToggleSprite(string spriteName) {
		toggleSprite.spriteName = spriteName;
		
		// Temporarily switch aspect ratio to free for MakePixelPerfect.
		toggleSprite.keepAspectRatio = UIWidget.AspectRatioSource.Free;
		// Resets the sprite to its native size. The aspect is then locked to width and the width
		// fixed at 125, so the height follows the new sprite's proportions.
		toggleSprite.MakePixelPerfect();
		toggleSprite.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
		toggleSprite.width = 125;
	}
	
	/// <summary>
	/// delta grows by 5 per second, so a slide from 0 takes about 0.2 s, and from 0.25 about 0.15
	/// s. Lerp clamps delta at 1. The do-while moves the root at least once, even if startDelta is
	/// already 1.
	/// </summary>
	private IEnumerator SlideButtons(float startOffset, float endOffset, float startDelta, float endDelta) {
		float delta = startDelta;
		do {
			delta += Time.deltaTime * 5f;
			float x = Mathf.Lerp(startOffset, endOffset, delta);
			// Offsets from the toggle button's current x on every frame, so the root follows the
			// button.
			toggleButtonRoot.SetX(toggleButton.transform.position.x + x);
			
			yield return null;
		} while(delta < 1f);
	}
	
	#endregion
}
