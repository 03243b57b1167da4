using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The button of a level on the map: opens the level intro, shows the friends who stand at that level
/// </summary>
public class SelectLevelButton : Waypoint
{
    private const string LevelSceneName = "Main";

    [SerializeField]
    private UILabel levelLabel;

    [SerializeField]
    private Avatar[] friendAvatars;

    [SerializeField]
    private float avatarCenterOffset;

    private List<UserData> friends = new List<UserData>();

    public bool LevelLocked { get; private set; }

    public float AvatarCenterOffset
    {
        get { return avatarCenterOffset; }
    }

    /// <summary>
    /// Unlocks the button up to the player's next level (every level while Settings.UnlockLevels is on)
    /// </summary>
    public override void Activate()
    {
        UserData user = GlobalController.Instance.UserManager.CurrentUser;

        LevelLocked = !Singleton<Settings>.Instance.UnlockLevels && Level - 1 > user.CurrentLevel;

        GetComponent<Collider>().enabled = !LevelLocked;
        GetComponent<UISprite>().color = LevelLocked ? Color.gray : Color.white;
        SetGlow(!LevelLocked && Level - 1 == user.CurrentLevel);
    }

    public void Deactivate()
    {
        GetComponent<Collider>().enabled = false;
        GetComponent<UISprite>().color = Color.gray;
        SetGlow(false);
    }

    /// <summary>
    /// Takes the level from the button's place in the map (index + 1) and lays the path to the next stop
    /// </summary>
    public override void Initialize(MapData data, Waypoint next)
    {
        Level = System.Array.IndexOf(MapSceneController.Instance.Map.Buttons, this) + 1;
        levelLabel.text = Level.ToString();

        base.Initialize(data, next);

        UserData user = GlobalController.Instance.UserManager.CurrentUser;

        if (next != null && Level <= user.CurrentLevel)
            PathToNextLevel.SetVisible(true);
    }

    public void ClearFriends()
    {
        friends.Clear();

        foreach (Avatar avatar in friendAvatars)
        {
            avatar.ClearFace();
        }
    }

    /// <summary>
    /// Shows the friend's picture on the button, in the next free place
    /// </summary>
    public void AddFriend(UserData friend)
    {
        int index = friends.IndexOf(friend);

        if (index < 0)
        {
            if (friends.Count >= friendAvatars.Length)
                return;

            index = friends.Count;
            friends.Add(friend);
        }

        friendAvatars[index].SetFace(friend.Picture);
    }

    /// <summary>
    /// Method executed when the player clicks the button: opens the intro of its level
    /// </summary>
    public void OnClick()
    {
        if (!GetComponent<Collider>().enabled)
            return;

        GlobalController globalController = GlobalController.Instance;
        globalController.CurrentLevel = Level;
        globalController.CurrentLevelSceneName = LevelSceneName;

        MapSceneController controller = MapSceneController.Instance;
        controller.LevelIntroPanel.Show(controller.MapUIPanel);
    }

    public override void SetDepth(int depth)
    {
        base.SetDepth(depth);

        GetComponent<UISprite>().depth = depth + 2;
        levelLabel.depth = depth + 3;

        foreach (Avatar avatar in friendAvatars)
        {
            avatar.SetDepth(depth + 4);
        }
    }
}
