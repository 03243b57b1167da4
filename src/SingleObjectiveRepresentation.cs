/*
 * Displays one mission objective. SetMissions takes the first mission's type, and SetMission sets
 * the icon (bonus or normal sprite), one mechanic icon and a progress label. The label is built
 * from the player's mission amount and the current level's target. The icon and label properties
 * return the mobile sprites and label. UpdateMissions reapplies the stored type to refresh the
 * label.
 */
using UnityEngine;

public class SingleObjectiveRepresentation : MonoBehaviour, IObjectiveRepresentation {

	[SerializeField] UISprite objectiveIconWeb;
	[SerializeField] UISprite objectiveIconWebShadow;
	[SerializeField] UISprite objectiveIconMobile;
	[SerializeField] UISprite objectiveIconMobileShadow;
	[SerializeField] UILabel objectiveLabelWeb;
	[SerializeField] UILabel objectiveLabelMobile;
	[SerializeField] UISprite[] mechanicIcons;
	[SerializeField] UISprite[] mechanicIconsShadows;

	[SerializeField] bool bonusObjective;

	MissionType missionType;

	public UISprite ObjectiveIcon {
		get {
			return objectiveIconMobile;
		}
	}

	public UISprite ObjectiveIconShadow {
		get {
			return objectiveIconMobileShadow;
		}
	}

	public UILabel ObjectiveLabel {
		get {
			return objectiveLabelMobile;
		}
	}

	[SerializeField] Animation labelAnimation;

	bool initialized;

	void Initialize () {
		if(initialized) return;
		initialized = true;
	}

	public void PlayLabelAnimation () {
		if(labelAnimation != null)
			labelAnimation.Play();
	}

	/// <summary>
	/// The shadow sprites keep their own color.
	/// </summary>
	public void SetColor (Color color) {
		ObjectiveIcon.color = color;
		ObjectiveLabel.color = color;
		foreach(var sprite in mechanicIcons)
			sprite.color = color;
	}

	/// <summary>
	/// None, Score and Mud show no mechanic icon. Every other type shows its mechanic sprite and
	/// rotation in the first slot only and hides the rest. mechanicIconsShadows must be at least as
	/// long as mechanicIcons, since both are indexed together.
	/// </summary>
	void SetMechanicsIcons (MissionType type) {
		if(type == MissionType.None ||
			type == MissionType.Score ||
			type == MissionType.Mud) {
			for(int i = 0; i < mechanicIcons.Length; i++) {
				mechanicIcons[i].gameObject.SetActive(false);
				mechanicIconsShadows[i].gameObject.SetActive(false);
			}
		} else {
			string spriteName = type.GetData().MechanicsSpriteName;
			float rotation = type.GetData().MechanicsSpriteRotation;

			for(int i = 0; i < mechanicIcons.Length; i++) {
				if(i > 0) {
					mechanicIcons[i].gameObject.SetActive(false);
					mechanicIconsShadows[i].gameObject.SetActive(false);
				} else {
					mechanicIcons[i].gameObject.SetActive(true);
					mechanicIconsShadows[i].gameObject.SetActive(true);
					mechanicIcons[i].spriteName = spriteName;
					mechanicIcons[i].transform.SetEulerZ(rotation);
				}
			}
		}
	}

	/// <summary>
	/// An empty call shows the None state, and a null first mission also counts as None; missions
	/// after the first are ignored with a warning.
	/// </summary>
	public void SetMissions (params Mission[] missions) {
		int numMissions = missions.Length;
		if(numMissions == 0) {
			SetMission(MissionType.None);
			return;
		}
		if(numMissions > 1)
			Debug.LogWarning("More than one mission passed to a SingleObjectiveRepresentation. "
				+ "Only the first one will be visible.");
		SetMission(missions[0] == null ? MissionType.None : missions[0].Type);
	}

	void SetMission (MissionType type) {
		Initialize();

		// Stored before the None early return, so UpdateMissions reapplies None as well.
		missionType = type;

		// For None both icons are hidden and the label shows the localized "None" text, while the
		// mechanic icons are left as they were.
		if(type == MissionType.None) {
			if(ObjectiveIcon != null)
				ObjectiveIcon.gameObject.SetActive(false);
			if(ObjectiveIconShadow != null)
				ObjectiveIconShadow.gameObject.SetActive(false);
			if(ObjectiveLabel != null)
				ObjectiveLabel.text = string.Format(Localization.Get("None"));
			return;
		}

		if(ObjectiveIcon) {
			ObjectiveIcon.gameObject.SetActive(true);
			if(bonusObjective)
				ObjectiveIcon.spriteName = type.GetData().BonusSpriteName;
			else
				ObjectiveIcon.spriteName = type.GetData().SpriteName;
			if(ObjectiveIconShadow != null)
				ObjectiveIconShadow.spriteName = ObjectiveIcon.spriteName;
		}

		SetMechanicsIcons(type);

		int playerAmount;
		int target;
		Mission levelMission;
		Mission levelBonusMission;
		GamePlay.CurrentLevelData.GetMissionsOfType(type, out levelMission, out levelBonusMission);
		
		// A bonus objective compares the player's bonus progress with the level's bonus target,
		// each counted as 0 when missing; a normal objective uses the level's main mission as its
		// target.
		if(bonusObjective) {
			Mission playerMission = MissionManager.GetPlayerBonusMission(type);
			playerAmount = playerMission != null ? playerMission.Amount : 0;
			target = levelBonusMission != null ? levelBonusMission.Amount : 0;
		} else {
			Mission playerMission = MissionManager.GetPlayerMission(type);
			playerAmount = playerMission != null ? playerMission.Amount : 0;
			target = levelMission.Amount;
		}

		// Score shows only the target, e.g. "5000"; other types show progress such as "3 / 10".
		if(type == MissionType.None) {
			ObjectiveLabel.text = string.Format(Localization.Get("None"));
		} else if(type != MissionType.Score) {
			ObjectiveLabel.text = string.Format("{0} / {1}", playerAmount, target);
		} else {
			ObjectiveLabel.text = string.Format("{0}", target);
		}
	}

	public void UpdateMissions () {
		SetMission(missionType);
	}

}
