/*
 * Holds one level's parsed settings: game mode, move limit, main and bonus mission targets, star
 * targets, board size and map, queued items, and minigame prize chances. Helper methods answer
 * mission questions from these lists, pick a random prize by weighted roll, and restore the item
 * queue for a replay.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// One entry of a level's item queue: an item string and a move delay, both read from a line in the
/// QUEUE section.
/// </summary>
public struct QueuedLevelItem
{
    public QueuedLevelItem(string item, int moveDelay)
        : this()
    {
        Item = item;
        MoveDelay = moveDelay;
    }

    public string Item { get; set; }

    public int MoveDelay { get; set; }
}

/// <summary>
/// Drop rate of one minigame prize type, used as a weight by GetRandomPrize.
/// </summary>
public struct MiniGamePrizeChance
{
    public MiniGamePrizeChance(MiniGamePrizeType prizeType, float dropRate)
        : this()
    {
        PrizeType = prizeType;
        DropRate = dropRate;
    }

    public MiniGamePrizeType PrizeType { get; set; }

    public float DropRate { get; set; }
}

[Serializable]
public class LevelData
{
    public LevelData()
    {
        Mode = GameMode.MoveLimit;
        MainMissions = new List<Mission>();
        BonusMissions = new List<Mission>();
        StarTargets = new List<int>();
        Colors = 6; // defaults to 6!
        ItemQueue = new Deque<QueuedLevelItem>();
        // Copy of the queue as loaded, from which ManualReset rebuilds ItemQueue.
        OriginalItemQueue = new Deque<QueuedLevelItem>();
        PrizeChances = new List<MiniGamePrizeChance>();
    }

    public int LevelNumber { get; set; }

    public GameMode Mode { get; set; }

    public int StartingLimit { get; set; }

    public List<Mission> MainMissions { get; private set; }

    public List<Mission> BonusMissions { get; private set; }

    public List<int> StarTargets { get; private set; }

    public int Rows { get; set; }

    public int Columns { get; set; }

    public int Colors { get; set; }

    public bool BombsDisabled { get; set; }

    public bool HintsDisabled { get; set; }

    public bool MulticolorsDisabled { get; set; }

    /// <summary>
    /// Indexed as [column, row]; LevelManager stores the file's first map line at row Rows - 1.
    /// </summary>
    public string[,] Map { get; set; }

    public Deque<QueuedLevelItem> ItemQueue { get; private set; }

    public Deque<QueuedLevelItem> OriginalItemQueue { get; private set; }

    public List<MiniGamePrizeChance> PrizeChances { get; private set; }

    public int BirdsNeeded
    {
        get { return GetNeededMissionItems(MissionType.ExpelBird); }
    }

    public int LionsNeeded
    {
        get { return GetNeededMissionItems(MissionType.ExpelLion); }
    }

    public int LotusesNeeded
    {
        get { return GetNeededMissionItems(MissionType.ExpelLotus); }
    }

    /// <summary>
    /// Returns true if this level contains a main mission of the given type
    /// </summary>
    /// <param name="missionType"></param>
    /// <returns></returns>
    public Boolean ContainsMission(MissionType missionType)
    {
        foreach (var mainMission in MainMissions)
        {
            if (mainMission.Type == missionType && mainMission.Amount > 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns true if this level contains a mission (main or bonus) of the given type
    /// </summary>
    /// <param name="missionType"></param>
    /// <returns></returns>
    public Boolean ContainsMission(string missionType)
    {
        // Matches by prefix of the enum name, so one string can match several mission types;
        // missions with a zero amount are ignored.
        foreach (var mainMission in MainMissions)
        {
            if (mainMission.Type.ToString().StartsWith(missionType) && mainMission.Amount > 0)
            {
                return true;
            }
        }
        foreach (var bonusMission in BonusMissions)
        {
            if (bonusMission.Type.ToString().StartsWith(missionType) && bonusMission.Amount > 0)
            {
                return true;
            }
        }
        return false;
    }

    public Mission[] GetMainMissions()
    {
        var missions = new List<Mission>();
        foreach (var mission in MainMissions)
        {
            if (mission.Amount > 0)
            {
                missions.Add(mission);
            }
        }
        return missions.ToArray();
    }

    /// <summary>
    /// Returns null once the current user has played this level's minigame; otherwise returns the
    /// first bonus mission with a positive amount.
    /// </summary>
    public Mission GetBonusMission()
    {
        UserManager userManager = Singleton<GlobalController>.Instance.UserManager;
        UserLevelData levelData = userManager.CurrentUser.GetLevelData(LevelNumber);
        if (levelData.PlayedMinigame)
        {
            return null;
        }
        foreach (var mission in BonusMissions)
        {
            if (mission.Amount > 0)
            {
                return mission;
            }
        }
        return null;
    }

    /// <summary>
    /// Either out value is null when its list has no mission of that type; zero amounts are not
    /// filtered out here.
    /// </summary>
    public void GetMissionsOfType(MissionType type, out Mission primary, out Mission secondary)
    {
        primary = MainMissions.Find(mission => (mission.Type == type));
        secondary = BonusMissions.Find(mission => (mission.Type == type));
    }

    /// <summary>
    /// Returns the larger of the main and bonus targets, or 0 when neither exists; for example,
    /// main 5 and bonus 8 gives 8.
    /// </summary>
    private int GetNeededMissionItems(MissionType type)
    {
        Mission mission = MainMissions.Find(obj => obj.Type == type);
        Mission bonusMission = BonusMissions.Find(obj => obj.Type == type);
        int amount = mission != null ? mission.Amount : 0;
        int bonusAmount = bonusMission != null ? bonusMission.Amount : 0;
        return Math.Max(amount, bonusAmount);
    }

    /// <summary>
    /// Rolls each eligible chance as DropRate times a random value from 0 to 100 and keeps the
    /// highest roll, so rates 1 and 3 roll within 0–100 and 0–300. Zero rates and types outside a
    /// non-null filter are skipped, and with nothing left the result is None.
    /// </summary>
    public MiniGamePrizeType GetRandomPrize(List<MiniGamePrizeType> filter = null)
    {
        var chances = PrizeChances;

        MiniGamePrizeType prize = MiniGamePrizeType.None;

        float topRoll = float.MinValue;

        foreach (var chance in chances)
        {

            if (chance.DropRate == 0f || (filter != null && !filter.Contains(chance.PrizeType)))
            {
                continue;
            }

            float roll = chance.DropRate * UnityEngine.Random.Range(0f, 100f);
            if (roll > topRoll)
            {
                topRoll = roll;
                prize = chance.PrizeType;
            }
        }

        return prize;
    }

    public override string ToString()
    {
        return string.Format("[LevelData: LevelNumber={0}, Rows={1}, Columns={2}, Map=\n{3}]",
            LevelNumber,
            Rows,
            Columns,
            MapToString()
        );
    }

    /// <summary>
    /// Restores the consumed item queue and the lotus spawn counter before the level is replayed.
    /// </summary>
    public void ManualReset()
    {
        LotusFlower.SpawnedAmount = 0;
        ItemQueue = new Deque<QueuedLevelItem>(OriginalItemQueue);
    }

    public string MapToString()
    {
        StringBuilder sb = new StringBuilder();
        // Prints the highest row index first, so the output lists rows in the same order as the
        // map lines in the level file.
        for (int y = Map.GetLength(1) - 1; y >= 0; y--)
        {
            for (int x = 0; x < Map.GetLength(0); x++)
            {
                sb.Append(Map[x, y] + " ");
            }
            sb.AppendLine();
        }
        return sb.ToString();
    }
}
