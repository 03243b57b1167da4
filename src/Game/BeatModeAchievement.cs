/*
 * A BeatLevelMode achievement is complete when the level's game mode equals the configured mode
 * exactly.
 */
using UnityEngine;

namespace Game
{
    public class BeatModeAchievement : Achievement
    {
        [SerializeField] private GameMode mode;

        public override AchievementType Type
        {
            get
            {
                return AchievementType.BeatLevelMode;
            }
        }

        public override bool IsComplete(LevelData data)
        {
            return data.Mode == mode;
        }
    }
}
