using UnityEngine;

/// <summary>
/// Build and debug settings: the gold edition flag, the store switch, the in-game tutorials, and
/// the screen size the layout was made for.
/// </summary>
public class Settings : Singleton<Settings>
{
    [SerializeField]
    private bool gold;

    [SerializeField]
    private bool enableSoomla = true;

    [SerializeField]
    private bool clearStatus;

    [SerializeField]
    private bool launchTutorials = true;

    private static readonly Vector2 screenSizeReference = new Vector2(640f, 960f);

    /// <summary>The gold edition: no ads, gold product ids, a gold bonus.</summary>
    public bool Gold
    {
        get { return this.gold; }
    }

    public bool EnableSoomla
    {
        get { return this.enableSoomla; }
    }

    /// <summary>Debug: the stored status is cleared at start.</summary>
    public bool ClearStatus
    {
        get { return this.clearStatus; }
    }

    /// <summary>Debug: every level on the map can be played.</summary>
    public bool UnlockLevels { get; set; }

    /// <summary>The screen size the layout was made for.</summary>
    public static Vector2 ScreenSizeReference
    {
        get { return screenSizeReference; }
    }

    /// <summary>
    /// The screen's aspect ratio over the reference one: below 1 on a narrower screen, so content
    /// scaled by it still fits across.
    /// </summary>
    public static float RelativeAspectRatio
    {
        get { return ((float)Screen.width / Screen.height) / (screenSizeReference.x / screenSizeReference.y); }
    }

    /// <summary>
    /// Whether the current level runs its in-game tutorial: tutorials are on and the level has a
    /// scripted tutorial.
    /// </summary>
    public bool LaunchTutorials()
    {
        return this.launchTutorials && Singleton<GlobalController>.Instance.ScriptedLevel != null;
    }
}
