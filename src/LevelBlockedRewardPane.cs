/// <summary>
/// Reward pane for the blocked-level panel: a fully watched ad unlocks the level and hides this
/// pane, and any other ad result opens the connection-failed panel over the owner. SetPrize ignores
/// its argument.
/// </summary>
public class LevelBlockedRewardPane : RewardPane
{
    private LevelBlockedPanel levelBlockedPanel;

    public LevelBlockedRewardPane()
    {
    }

    public override void Initialize(Panel owner)
    {
        base.Initialize(owner);
        this.levelBlockedPanel = Singleton<MapSceneController>.Instance.LevelBlockedPanel;
    }

    public override void OnAdFinished(AdResult result)
    {
        if (result == AdResult.Finished)
        {
            this.levelBlockedPanel.Unlock();
            this.SetActive(false);
            return;
        }
        base.ConnectionFailedPanel.Show(base.Owner);
    }

    public override void SetPrize(MiniGamePrizeType prizeType)
    {
    }
}
