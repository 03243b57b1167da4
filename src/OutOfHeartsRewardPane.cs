/*
 * Reward pane for the out-of-hearts panel: a finished ad awards the configured item and hides the
 * owner panel and this pane, while any other result shows the connection-failed panel over the
 * owner.
 */
using UnityEngine;

public class OutOfHeartsRewardPane : RewardPane {

	[SerializeField] ParsePurchasableItem item;

	UserManager userManager;

	public override void Initialize (Panel owner) {
		base.Initialize (owner);
		userManager = Singleton<GlobalController>.Instance.UserManager;
	}

	public override void OnAdFinished (AdResult result)
	{
		if(result == AdResult.Finished) {
			userManager.Award(item);
			Owner.Hide();
			SetActive(false);
		} else {
			ConnectionFailedPanel.Show(Owner);
		}
	}

	public override void SetPrize (MiniGamePrizeType prizeType) {
		// Do nothing, this reward awards a heart
	}

}
