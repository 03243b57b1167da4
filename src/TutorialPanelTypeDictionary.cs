/*
 * Maps each tutorial panel type to its panel data. The entry and dictionary classes bind the
 * generic inspector dictionary types to this key and value, and GetData looks a type up through a
 * singleton instance of the dictionary.
 */
using System;
using UnityEngine;

[Serializable]
public class TutorialPanelTypeDictionaryEntry : InspectorDictionaryEntry<TutorialsPanelType, TutorialPanelData>
{
    public TutorialPanelTypeDictionaryEntry(TutorialsPanelType key, TutorialPanelData value)
        : base(key, value)
    {
    }
}

public class TutorialPanelTypeDictionary : InspectorDictionary<TutorialPanelTypeDictionaryEntry, TutorialsPanelType, TutorialPanelData>
{
}

public static class TutorialPanelTypeExtension
{
    public static TutorialPanelData GetData(this TutorialsPanelType type)
    {
        return Singleton<InspectorDictionary<TutorialPanelTypeDictionaryEntry, TutorialsPanelType, TutorialPanelData>>.Instance.GetValue(type);
    }
}
