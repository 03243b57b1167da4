using UnityEngine;

/// <summary>
/// Attribute describing the localization key in a game object
/// </summary>
public class LocalizationKeyAttribute : PropertyAttribute 
{
}
