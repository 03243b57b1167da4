/*
 * A BreakBarrier achievement uses the same test as the level-number one: it is complete once the
 * level's number is at least the configured level.
 */
using UnityEngine;

namespace Game
{
    public class BreakBarrierAchievement : Achievement
    {
        [SerializeField] private int level;

        public override AchievementType Type
        {
            get
            {
                return AchievementType.BreakBarrier;
            }
        }

        public override bool IsComplete(LevelData data)
        {
            return data.LevelNumber >= level;
        }
    }
}
