/*
 * Holds the settings for one scripted play step as a Unity asset. Each setting is a private
 * serialized field behind a read-only property, so values are edited in the inspector and only
 * read by game code. The exception is TextureName, which also has a setter and so can be changed
 * on the loaded asset at runtime. Text is the one derived property: it resolves localization
 * instead of returning a stored value.
 */
using UnityEngine;

public class ScriptedPlay : ScriptableObject
{
    public CardinalDirection Direction { get { return direction; } } [SerializeField] CardinalDirection direction;
    public bool UserInteraction { get { return userInteraction; } } [SerializeField] bool userInteraction;
    public bool WatchPlay { get { return watchPlay; } } [SerializeField] bool watchPlay;
    public bool DelayIncomingItems { get { return delayIncomingItems; } } [SerializeField] bool delayIncomingItems;
    public bool TriggerPanel { get { return triggerPanel; } } [SerializeField] bool triggerPanel;
    public bool Clipping { get { return clipping; } } [SerializeField] bool clipping;
    public TutorialsPanelType PanelType { get { return panelType; } } [SerializeField] TutorialsPanelType panelType;
    public bool PanelChain { get { return panelChain; } } [SerializeField] bool panelChain;
    public bool EventDriven { get { return eventDriven; } } [SerializeField] bool eventDriven;
    public bool MechanicTutorial { get { return mechanicTutorial; } } [SerializeField] bool mechanicTutorial;
    public bool VisibleMatchedItems { get { return visibleMatchedItems; } } [SerializeField] bool visibleMatchedItems;
    /// <summary>
    /// Starts as true, so a newly created asset has this enabled unless the box is cleared in the
    /// inspector. Assets that already saved a value keep that saved value.
    /// </summary>
    public bool ProcessAfterMatch { get { return processAfterMatch; } } [SerializeField] bool processAfterMatch = true;
    public float DelayAfterProcess { get { return delayAfterProcess; } } [SerializeField] float delayAfterProcess;
    public bool BalloonTailUp { get { return balloonTailUp; } } [SerializeField] bool balloonTailUp;
    public Vector2[] Unlocked { get { return unlocked; } } [SerializeField] Vector2[] unlocked;
    public Vector2[] Visible { get { return visible; } } [SerializeField] Vector2[] visible;
    /// <summary>
    /// The only writable property here. A write changes the asset instance that every reader of it
    /// shares.
    /// </summary>
    public string TextureName { get { return textureName; } set { textureName = value; } } [SerializeField] string textureName;
    public string LocalizationKey { get { return localizationKey; } } [SerializeField] string localizationKey;
    /// <summary>
    /// A non-empty LocalizationKey always goes through Localization.Get, even if that lookup finds
    /// nothing. The serialized defaultText is used only when the key is null or empty. So the key
    /// "intro" returns the localized string and is never mixed with defaultText.
    /// </summary>
    public string Text { get { return (string.IsNullOrEmpty(LocalizationKey)) ? defaultText : Localization.Get(LocalizationKey); } } [SerializeField] string defaultText;
    public Vector3 TextureRotation { get { return textureRotation; } } [SerializeField] Vector3 textureRotation;
    public Vector3 BalloonPopupRotation { get { return balloonPopupRotation; } } [SerializeField] Vector3 balloonPopupRotation;
    public Vector3 TextRotation { get { return textRotation; } } [SerializeField] Vector3 textRotation;
    public Vector2 BalloonPopupPosition { get { return balloonPopupPosition; } } [SerializeField] Vector2 balloonPopupPosition;
    public Vector2 BalloonPopupPositionOffset { get { return balloonPopupPositionOffset; } } [SerializeField] Vector2 balloonPopupPositionOffset;
    public Vector3 ArrowRotation { get { return arrowRotation; } } [SerializeField] Vector3 arrowRotation;
    public Vector2 AnimalPosition { get { return animalPosition; } } [SerializeField] Vector2 animalPosition;
    public Vector2 AnimalPositionOffset { get { return animalPositionOffset; } } [SerializeField] Vector2 animalPositionOffset;
    public Vector2 ArrowPosition { get { return arrowPosition; } } [SerializeField] Vector2 arrowPosition;
    public Vector2 ArrowPositionOffset { get { return arrowPositionOffset; } } [SerializeField] Vector2 arrowPositionOffset;
    public bool HighlightMainObjective { get { return highlightMainObjective; } } [SerializeField] bool highlightMainObjective;
    public bool HighlightBonusObjective { get { return highlightBonusObjective; } } [SerializeField] bool highlightBonusObjective;
    public bool HighlightBoosterIcon { get { return highlightBoosterIcon; } } [SerializeField] bool highlightBoosterIcon;
    public Vector2 WebAnimalOffset { get { return webAnimalOffset; } } [SerializeField] Vector2 webAnimalOffset;
    public Vector2 WebBalloonOffset { get { return webBalloonOffset; } } [SerializeField] Vector2 webBalloonOffset;
}
