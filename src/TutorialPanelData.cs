/*
 * Holds one tutorial panel's content as an asset: its type and sequence index, localization keys,
 * literal header and description, and a sprite name with its stored size. All values are set in
 * the inspector and read back only through getters.
 */
using System;
using UnityEngine;

/// <summary>
/// The fields are private and exposed only through getters, so runtime code reads an asset's values
/// but never changes them.
/// </summary>
[SerializeField]
public class TutorialPanelData : ScriptableObject
{
    [SerializeField]
    private string localizationHeaderKey;

    [SerializeField]
    private string localizationDescriptionKey;

    [SerializeField]
    private TutorialsPanelType type;

    [SerializeField]
    private int sequenceIndex;

    [SerializeField]
    private string header;

    [SerializeField]
    private string description;

    [SerializeField]
    private string spriteName;

    [SerializeField]
    private Vector2 originalSpriteSize;

    #region Properties

    public string LocalizationHeaderKey
    {
        get
        {
            return this.localizationHeaderKey;
        }
    }

    public string LocalizationDescriptionKey
    {
        get
        {
            return this.localizationDescriptionKey;
        }
    }

    public TutorialsPanelType Type
    {
        get
        {
            return this.type;
        }
    }

    public int SequenceIndex
    {
        get
        {
            return this.sequenceIndex;
        }
    }

    public string Header
    {
        get
        {
            return this.header;
        }
    }

    public string Description
    {
        get
        {
            return this.description;
        }
    }

    public string SpriteName
    {
        get
        {
            return this.spriteName;
        }
    }

    public Vector2 OriginalSpriteSize
    {
        get
        {
            return this.originalSpriteSize;
        }
    }
    #endregion
}
