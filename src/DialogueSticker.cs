using UnityEngine;
using System.Collections;

/// <summary>
/// Represents a sticker that has a dialog bubble when clicked
/// </summary>
public class DialogueSticker : MonoBehaviour
{
    [SerializeField]
    /// <summary>
    /// The dialog bubble object
    /// </summary>
    private Panel dialogue;

    [SerializeField]
    /// <summary>
    /// The pivot for the animation
    /// </summary>
    protected Transform axle;

    [SerializeField]
    /// <summary>
    /// The destination when the sticker appears
    /// </summary>
    protected Transform destination;

    [SerializeField]
    /// <summary>
    /// Determines if the sticker has a dialog bubble
    /// </summary>
    private bool speaker;

    [SerializeField]
    private BoxCollider stickerCollider;

    [SerializeField]
    private UISprite[] muddyPaws;

    /// <summary>
    /// The dialog bubble object
    /// </summary>
    protected Panel Dialogue
    {
        get
        {
            return dialogue;
        }
    }

    /// <summary>
    /// Check if the sticker is visible
    /// </summary>
    protected bool isVisible;

    /// <summary>
    /// Determines if the dialog button is enabled
    /// </summary>
    protected bool enableDialogueButton;

    /// <summary>
    /// Dialog time
    /// </summary>
    [SerializeField]
    protected float dialogueTimer = 4;

    /// <summary>
    /// Sticker initial position
    /// </summary>
    protected Vector3 initialPosition;

    /// <summary>
    /// Sticker initial rotation
    /// </summary>
    protected Vector3 initialRotation;

    protected bool levelUnlocked;

    [SerializeField]
    private float animateBottomMax;

    [SerializeField]
    private float animateTopMax;

    [SerializeField]
    private float hideBottomMax;

    [SerializeField]
    private float hideTopMax;

    /// <summary>
    /// Represents the current animation state of the sticker
    /// </summary>
    protected StickerAnimationState currentState = StickerAnimationState.None;

    /// <summary>
    /// Reference to the current boy/girl sticker
    /// </summary>
    public System.Collections.IEnumerator CharacterCoroutine { get; set; }

    #region Unity methods

    /// <summary>
    /// Activates the dialogue sticker and sets some variables
    /// </summary> 
    public virtual void Activate(bool levelUnlocked = true)
    {
        this.initialPosition = this.transform.localPosition;

        this.levelUnlocked = levelUnlocked;

        StartCoroutine(LaunchDialogueSequence());
    }

    /// <summary>
    /// Unity awake method
    /// </summary>
    protected virtual void Awake()
    {
        this.initialPosition = this.transform.localPosition;
        //Stores initial rotation of the currents sticker to be used later
        this.initialRotation = axle.localEulerAngles;
    }

    /// <summary>
    /// Activates the dialogue sticker and sets some variables. This
    /// custom version takes paper slip sprites as parameters
    /// </summary>   
    public IEnumerator CustomActivate(UISprite paperBack, UISprite paperFront)
    {
        StartCoroutine(LaunchPopSequence());

        paperBack.enabled = true;
        paperFront.enabled = true;

        yield return new WaitForSeconds(0.5f);
    }

    /// <summary>
    /// Hides the sticker
    /// </summary>  
    public virtual void Hide()
    {
        StopAllCoroutines();

        if (dialogue != null)
        {
            StartCoroutine(dialogue.HideCoroutine(true));
        }

        transform.localPosition = this.initialPosition;
        axle.localEulerAngles = this.initialRotation;
    }

    /// <summary>
    /// Launches the dialog method
    /// </summary>
    private IEnumerator LaunchDialogueSequence()
    {
        if (this.gameObject.name == "OllieStick")
        {
            yield return StartCoroutine(LaunchMuddyPaws());
        }

        yield return StartCoroutine(LaunchPopSequence());
        enableDialogueButton = true;
    }

    /// <summary>
    /// Launch a coroutine to show the dialogue
    /// </summary>   
    public void LaunchPopUpDialogue()
    {
        if (enableDialogueButton == true)
        {
            SoundManager.Instance.Play(AudioType.MapCharacterShow);
            StartCoroutine(PopUpDialogue());
        }
    }

    /// <summary>
    /// Executes a pop up sequence in a sticker
    /// </summary> 
    protected IEnumerator LaunchPopSequence()
    {
        currentState = StickerAnimationState.Visible;

        StartCoroutine(ActualMapElement.MoveLerp(transform, destination.localPosition, 1.5f, 5));//Aparición

        if (levelUnlocked)
        {
            SoundManager.Instance.Play(AudioType.MapCharacterShow);
        }

        yield return StartCoroutine(Wiggle());
        
        if (speaker == true)
        {
            stickerCollider.enabled = true;
            
            if (levelUnlocked)
                StartCoroutine(ShowDialogue());
        }
    }

    /// <summary>
    /// Launches the pop up dialogue
    /// </summary>
    /// <returns></returns>
    protected IEnumerator PopUpDialogue()
    {
        enableDialogueButton = false;
        yield return StartCoroutine(ShowDialogue());
        enableDialogueButton = true;
    }

    /// <summary>
    /// Shows the dialog bubble for a while, hides it and queues the character animation
    /// </summary>
    private IEnumerator ShowDialogue()
    {
        currentState = StickerAnimationState.Visible;
        dialogue.Show();
        yield return new WaitForSeconds(dialogueTimer);
        yield return StartCoroutine(dialogue.HideCoroutine(true));
        MapSceneController.Instance.ActualMapAnim.AddCharacterAnimation(GlobalController.Instance.CurrentLevel);
    }

    /// <summary>
    /// Show the muddy paws
    /// </summary>   
    private IEnumerator LaunchMuddyPaws()
    {
        foreach (UISprite paw in muddyPaws)
        {
            paw.enabled = true;

            MapLayer layer = paw.transform.FindParent<MapLayer>();
            paw.depth = layer.Depth + 1;

            if (levelUnlocked)
                yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Processes a new animation state, could be visible (appears in the map)
    /// or hide 
    /// </summary>
    /// <param name="state">The state of the animation</param>
    public void ProcessAnimationState(StickerAnimationState state)
    {

        if (state == currentState)
        {
            return;
        }

        //The <see cref="PathCharacter"/> is inside the threshold of this sticker and 
        //has to be shown in the map, then try to activate the sticker
        if (state == StickerAnimationState.Visible)
        {
            this.Activate(false);
            currentState = StickerAnimationState.Visible;
        }
        //The <see cref="PathCharacter"/> isn't inside the range of the threshold of this 
        //sticker, so hide it in the map
        else if (state == StickerAnimationState.Invisible)
        {
            this.Hide();
            currentState = StickerAnimationState.Invisible;
        }
    }
    public virtual void SetAnimationState()
    {
        if (transform.position.y > animateBottomMax && transform.position.y < animateTopMax)
        {
            this.ProcessAnimationState(StickerAnimationState.Visible);
        }
        else if (transform.position.y < hideBottomMax || transform.position.y > hideTopMax)
        {
            this.ProcessAnimationState(StickerAnimationState.Invisible);

        }
    }

    /// <summary>
    /// Launches the wiggle effect in the sticker
    /// </summary>   
    private IEnumerator Wiggle(WiggleSetup? setup = null)
    {
        if (setup == null)
        {
            setup = new WiggleSetup(0.25f, 0.5f, 15, 15);
        }

        WiggleSetup data = (WiggleSetup)setup;

        //Tilt to one side
        yield return StartCoroutine(ActualMapElement.RotateAround(axle, Vector3.forward, data.Interval1, data.Smooth1));

        //Tilt back to the other side
        yield return StartCoroutine(ActualMapElement.RotateAround(axle, -Vector3.forward, data.Interval2, data.Smooth2));

        //Returns to normal position
        yield return StartCoroutine(ActualMapElement.RotateAround(axle, Vector3.forward, data.Interval1, data.Smooth1));
    }

    #endregion
}
