/*
 * A BeatLevelNumber achievement is complete once the level number reaches the configured one. With
 * level 10, data for levels 10 and 12 counts, but level 9 does not.
 */
using UnityEngine;

namespace Game
{
    public class BeatLevelAchievement : Achievement
    {
        [SerializeField] private int level;

        public override AchievementType Type
        {
            get
            {
                return AchievementType.BeatLevelNumber;
            }
        }

        public override bool IsComplete(LevelData data)
        {
            return data.LevelNumber >= level;
        }
    }
}
