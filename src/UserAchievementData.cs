/*
 * Keeps a float progress value for each achievement identifier, with 0 as the default for
 * identifiers never set.
 */
using System.Collections.Generic;
using UnityEngine;

public class UserAchievementData
{
    [SerializeField]
    private Dictionary<AchievementIdentifier, float> progressPerAchievement;

    public UserAchievementData()
    {
        progressPerAchievement = new Dictionary<AchievementIdentifier, float>();
    }

    public float GetProgress(AchievementIdentifier identifier)
    {
        if (progressPerAchievement.ContainsKey(identifier))
        {
            return progressPerAchievement[identifier];
        }

        return 0f;
    }

    public void SetProgress(AchievementIdentifier identifier, float progress)
    {
        // Overwrites any earlier value; nothing checks the range of progress.
        progressPerAchievement[identifier] = progress;
    }
}
