/*
 * Base asset for an achievement. It holds Inspector-set ids and a name, plus an abstract Type used
 * for grouping and an IsComplete test against one level's data.
 */
using UnityEngine;

namespace Game
{
    public abstract class Achievement : ScriptableObject
    {
        [SerializeField] private AchievementIdentifier internalId;
        [SerializeField] private string externalId;
        [SerializeField] private string name;
        
        public AchievementIdentifier InternalId
        {
            get
            {
                return internalId;
            }
        }

        public string ExternalId
        {
            get
            {
                return externalId;
            }
        }
        
        public string Name
        {
            get
            {
                return name;
            }
        }

        /// <summary>
        /// AchievementManager groups achievements by this value and checks a group only for
        /// matching events.
        /// </summary>
        public abstract AchievementType Type { get; }

        public abstract bool IsComplete(LevelData data);
    }
}
