/*
 * Inspector-configured display data for each mission type: sprite names and rotations, expel
 * directions, localized tutorial and objective texts, and an associated content type. The GetData
 * extension looks this data up through MissionManager's table.
 */
using UnityEngine;

public static class MissionTypeExtension
{
    /// <summary>
    /// Returns null when MissionManager has no entry for the type.
    /// </summary>
    public static MissionTypeData GetData(this MissionType missionType)
    {
        return MissionManager.Instance.GetMissionData(missionType);
    }
}

public class MissionTypeData : ScriptableObject
{
    [SerializeField]
    private MissionType missionType;
    public MissionType MissionType { get { return missionType; } }

    [SerializeField]
    private string spriteName;
    public string SpriteName { get { return spriteName;} }

    [SerializeField]
    private string bonusSpriteName;
    public string BonusSpriteName { get { return bonusSpriteName; } }

    [SerializeField]
    private CardinalDirection[] expelDirections;
    public CardinalDirection[] ExpelDirections { get { return expelDirections; } }

    [SerializeField]
    private string mechanicsSpriteNames;
    public string MechanicsSpriteName { get { return mechanicsSpriteNames; } }

    [SerializeField]
    private float mechanicsSpriteRotation;
    public float MechanicsSpriteRotation { get { return mechanicsSpriteRotation; } }

    [SerializeField]
    private string mechanicsTutorialSpriteName;
    public string MechanicsTutorialSpriteName { get { return mechanicsTutorialSpriteName; } }

    [SerializeField]
    private float mechanicsTutorialRotation;
    public float MechanicsTutorialRotation { get { return mechanicsTutorialRotation; } }

    [SerializeField]
    private string objectiveDescriptionKey;

    [SerializeField]
    private string tutorialNameKey;
    /// <summary>
    /// Looks up the localized text on every read rather than storing it.
    /// </summary>
    public string TutorialName { get { return Localization.Get(tutorialNameKey); } }

    [SerializeField]
    private string tutorialDescriptionKey;
    public string TutorialDescription { get { return Localization.Get(tutorialDescriptionKey); } }

    [SerializeField]
    private ContentType associatedContentType;
    public ContentType AssociatedContentType { get { return associatedContentType; } }

    /// <summary>
    /// The localized text is a format string whose {0} receives amount, which defaults to 0.
    /// </summary>
    public string GetObjectiveDescription(int amount = 0)
    {
        string description = Localization.Get(objectiveDescriptionKey);
        return string.Format(description, amount);
    }
}
