/*
 * Tracks the player's progress on the current level's missions. InitializeMissions copies the
 * level's mission types with zero amounts, and AddScore raises the matching main and bonus
 * progress. IsWin and IsBonusWin compare progress against the targets in
 * GamePlay.CurrentLevelData. MarkScore and RecallScore measure how much score was gained between
 * two points.
 */
using System.Collections.Generic;
using UnityEngine;

public class MissionManager : Singleton<MissionManager>
{
    [SerializeField]
    private MissionTypeData[] missionTypeData;

    private Dictionary<MissionType, MissionTypeData> missionDataByType;

    private Dictionary<string, int> scoreMarks;

    public List<Mission> MainMissions { get; set; }

    public List<Mission> BonusMissions { get; set; }

    /// <summary>
    /// A type present in both lists is raised in each; a type in neither list is skipped, but the
    /// score display still refreshes.
    /// </summary>
    public void AddScore(int amount, MissionType missionType)
    {
        var mission = MainMissions.Find(obj => obj.Type == missionType);
        var bonusMission = BonusMissions.Find(obj => obj.Type == missionType);
        if (mission != null)
        {
            mission.Amount += amount;
        }
        if (bonusMission != null)
        {
            bonusMission.Amount += amount;
        }
        GamePlay.Instance.DisplayScore();
    }

    protected override void Awake()
    {
        base.Awake();
        MainMissions = new List<Mission>();
        BonusMissions = new List<Mission>();
        scoreMarks = new Dictionary<string, int>();
        // A MissionTypeData entry that repeats a type overwrites the earlier one.
        missionDataByType = new Dictionary<MissionType, MissionTypeData>();
        foreach (var data in missionTypeData)
        {
            missionDataByType[data.MissionType] = data;
        }
    }

    public MissionTypeData GetMissionData(MissionType missionType)
    {
        if (missionDataByType.ContainsKey(missionType))
        {
            return missionDataByType[missionType];
        }
        return null;
    }

    /// <summary>
    /// Amounts start at 0 so that they count progress; the bonus flag is copied from the source
    /// mission.
    /// </summary>
    public void InitializeMissions(List<Mission> mainMissions, List<Mission> bonusMissions)
    {
        MainMissions.Clear();
        BonusMissions.Clear();
        foreach (var mission in mainMissions)
        {
            var newMission = new Mission(0, mission.Type, mission.IsBonusMission);
            MainMissions.Add(newMission);
        }
        foreach (var mission in bonusMissions)
        {
            var newMission = new Mission(0, mission.Type, mission.IsBonusMission);
            BonusMissions.Add(newMission);
        }
    }

    public static Mission GetPlayerMission(MissionType missionType)
    {
        return Instance.MainMissions.Find(obj => obj.Type == missionType);
    }

    public static Mission GetPlayerBonusMission(MissionType missionType)
    {
        return Instance.BonusMissions.Find(obj => obj.Type == missionType);
    }

    /// <summary>
    /// Expects InitializeMissions to have been called with this level's missions, since
    /// GetPlayerMission must find each type. Main targets of 0 always count as met.
    /// </summary>
    public bool IsWin()
    {
        foreach (var mission in GamePlay.CurrentLevelData.MainMissions)
        {
            if (GetPlayerMission(mission.Type).Amount < mission.Amount)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Returns false when any bonus target is unmet, and also when every bonus target is 0 or there
    /// are none, because count then equals the list size.
    /// </summary>
    public bool IsBonusWin()
    {
        int count = 0;
        foreach (var mission in GamePlay.CurrentLevelData.BonusMissions)
        {
            if (mission.Amount == 0)
            {
                count++;
            }
            if (GetPlayerBonusMission(mission.Type).Amount < mission.Amount)
            {
                return false;
            }
        }
        if (GamePlay.CurrentLevelData.BonusMissions.Count == count)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Overwrites an existing mark of the same name after logging a warning.
    /// </summary>
    public static void MarkScore(string markName = "DefaultMark")
    {
        if (Instance.scoreMarks.ContainsKey(markName))
        {
            Debug.LogWarning("Called MarkScore while already holding named score mark " + markName);
        }
        Instance.scoreMarks[markName] = GetPlayerMission(MissionType.Score).Amount;
    }

    /// <summary>
    /// Returns the score gained since the mark and removes the mark; without a mark, mark stays 0
    /// and the whole current score is returned.
    /// </summary>
    public static int RecallScore(string markName = "DefaultMark")
    {
        int mark;
        int currentScore = GetPlayerMission(MissionType.Score).Amount;
        if (Instance.scoreMarks.TryGetValue(markName, out mark))
        {
            Instance.scoreMarks.Remove(markName);
        }
        return currentScore - mark;
    }
}
