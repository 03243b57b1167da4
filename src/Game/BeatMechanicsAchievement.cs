/*
 * A BeatMechanics achievement is complete when the level contains any one of the configured
 * mission types. The loop returns at the first match, and an empty array is never complete.
 */
using UnityEngine;

namespace Game
{
    public class BeatMechanicsAchievement : Achievement
    {
        [SerializeField] private MissionType[] missionTypes;

        public override AchievementType Type
        {
            get
            {
                return AchievementType.BeatMechanics;
            }
        }

        public override bool IsComplete(LevelData data)
        {
            foreach (MissionType missionType in missionTypes)
            {
                if (data.ContainsMission(missionType))
                    return true;
            }

            return false;
        }
    }
}
