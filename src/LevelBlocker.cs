using UnityEngine;

/// <summary>
/// Represents a blocker in the map that keep the player from going to a specific place
/// </summary>
public class LevelBlocker : Waypoint
{
    private LevelBlockedPanel levelBlockedPanel;
    private ActualMapUIPanel mapUIPanel;
    [SerializeField]
    private UISprite[] sprites;
    [SerializeField]
    private BlockerMapElement mapElement;

    /// <summary>
    /// Activates this level blocker
    /// </summary>
    public override void Activate()
    {
        GetComponent<Collider>().enabled = true;
        GetComponent<UISprite>().color = Color.white;
        mapElement.Deactivate();
    }

    public void Deactivate()
    {
        GetComponent<Collider>().enabled = false;
        GetComponent<UISprite>().color = Color.gray;
        mapElement.Deactivate();
    }

    /// <summary>
    /// Disposes this level blocker
    /// </summary>   
    public void Dispose(bool firstTime = false)
    {
        //Stop processing clicks in the blocker
        GetComponent<Collider>().enabled = false;

        //Hide glow
        SetGlow(false);

        //Hide sprites
        foreach (UISprite sprite in sprites)
        {
            sprite.enabled = false;
        }

        mapElement.Activate(firstTime);
    }

    /// <summary>
    /// Initializes the blocker using the specified <see cref="MapData"/> object
    /// </summary>          
    public override void Initialize(MapData data, Waypoint nextButton)
    {
        if (nextButton != null)
            PathToNextLevel.Initialize(data.GetPathData(this), transform, nextButton.transform);

        MapSceneController controller = MapSceneController.Instance;

        //Search required references
        levelBlockedPanel = controller.LevelBlockedPanel;
        mapUIPanel = controller.MapUIPanel;

        UserData user = GlobalController.Instance.UserManager.CurrentUser;

        if (user.UnlockedLevel(Level))
        {
            PathToNextLevel.SetVisible(true);
        }
    }

    /// <summary>
    /// Method executed when the player clicks a blocker
    /// </summary>   
    public void OnPressButton()
    {
        levelBlockedPanel.Show(mapUIPanel, Level);
    }

    /// <summary>
    /// Method invoked when the character reached a <see cref="LevelBlocker"/>
    /// </summary>
    public override void OnReached()
    {
        //If the current panel is the panel represented by mapUIPanel and there's a
        //blocker in the current position, then fire the method that happens when
        //the player clicks the blocker
        if (GlobalController.Instance.PanelManager.CurrentPanel == mapUIPanel)
            OnPressButton();
    }

    /// <summary>
    /// Sets the depth of this blocker
    /// </summary>
    public override void SetDepth(int depth)
    {
        base.SetDepth(depth);

        CurrentLevelGlow.GetComponent<UISprite>().depth = depth + 3;

        foreach (UISprite sprite in sprites)
        {
            sprite.depth = depth + 5;
        }

        GetComponent<UISprite>().depth = depth + 4;
    }
}
