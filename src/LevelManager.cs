/*
 * Loads every level file from the Maps resources folder once and parses each text file into a
 * LevelData keyed by the number in its file name. It also indexes the minigame prize assets by
 * prize type. Initialize runs from Awake or on the first LevelCount read, and does nothing on
 * later calls. LoadLevel reads a file line by line: keyword lines set fields, a MAP line starts
 * reading board rows, and a QUEUE line starts reading queued items. ParseCell splits one map cell
 * string into typed components with their string arguments.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class LevelManager : MonoBehaviour
{
    private static readonly string MapFolder = "Maps";

    /// <summary>
    /// Level text assets; they are loaded from resources only when the list is empty, so a list
    /// that is already set is used as it is.
    /// </summary>
    private List<TextAsset> levelFiles;

    private Dictionary<int, LevelData> levels;

    public List<MiniGamePrize> miniGamePrizes;

    /// <summary>
    /// Prize asset for each type; when two assets share a type, the one loaded later is kept.
    /// </summary>
    private Dictionary<MiniGamePrizeType, MiniGamePrize> prizeByType;

    private bool initialized;

    public int LevelCount
    {
        get
        {
            Initialize();
            return levels.Keys.Count;
        }
    }

    private void Awake()
    {
        Initialize();
    }

    /// <summary>
    /// Reads the dictionary built by Initialize; an unknown number logs an error and returns null.
    /// </summary>
    public LevelData GetLevel(int levelNumber)
    {
        LevelData level;
        if (levels.TryGetValue(levelNumber, out level))
        {
            return level;
        }
        Debug.LogError("Level " + levelNumber + " not found");
        return null;
    }

    public MiniGamePrize GetPrize(MiniGamePrizeType type)
    {
        if (prizeByType.ContainsKey(type))
        {
            return prizeByType[type];
        }
        return null;
    }

    private void Initialize()
    {
        if (initialized)
        {
            return;
        }
        initialized = true;

        // Loads from the "MiniGame Prizes" resources folder.
        miniGamePrizes = new List<MiniGamePrize>(Resources.LoadAll<MiniGamePrize>("MiniGame Prizes"));

        prizeByType = new Dictionary<MiniGamePrizeType, MiniGamePrize>();
        foreach (var miniGamePrize in miniGamePrizes)
        {
            prizeByType[miniGamePrize.PrizeType] = miniGamePrize;
        }

        if (levelFiles == null || levelFiles.Count == 0)
        {
            levelFiles = new List<TextAsset>(Resources.LoadAll<TextAsset>(MapFolder));
        }

        if (levelFiles == null || levelFiles.Count == 0)
        {
            Debug.LogError("No level files found!");
        }
        levels = new Dictionary<int, LevelData>();
        foreach (var levelFile in levelFiles)
        {
            int levelNumber;
            // The file name must be the level number, so a file named "12" gives level 12; Add
            // throws if two files give the same number.
            if (int.TryParse(levelFile.name, out levelNumber))
            {
                levels.Add(levelNumber, LoadLevel(levelFile));
            }
            else
            {
                Debug.LogError("Failed reading level " + levelFile.name);
            }
        }
    }

    /// <summary>
    /// Loads one level file from the Maps folder by its number.
    /// </summary>
    private LevelData LoadLevel(int levelNumber)
    {
        return LoadLevel(Resources.Load<TextAsset>(MapFolder + "/" + levelNumber));
    }

    private LevelData LoadLevel(TextAsset levelData)
    {
        LevelData level = new LevelData();
        var reader = new StringReader(levelData.text);
        // Counts file lines from 1, for use in warning messages.
        int row = 1;
        // The map row being filled; it is set to Rows - 1 on the first map line and then counts
        // down.
        int readRow = 0;
        int levelNumber;
        char[] delimiter = { '/' };
        char[] whitespace = { ' ', '\t' };
        if (int.TryParse(levelData.name, out levelNumber))
        {
            level.LevelNumber = levelNumber;
        }
        else
        {
            Debug.LogWarning("Level " + levelData.name + "'s file is not its number!");
        }
        bool readMap = false;
        bool readQueue = false;
        bool initializedMap = false;
        string line;
        // Keyword checks are case-insensitive prefix matches tried in order, so a line starting
        // with a keyword is handled as a keyword even inside a MAP or QUEUE section.
        while ((line = reader.ReadLine()) != null)
        {
            if (line.StartsWith("MODE", StringComparison.OrdinalIgnoreCase))
            {
                var value = line.Replace("MODE", string.Empty).Trim();
                var gameMode = Int32.Parse(value);
                level.Mode = (GameMode)gameMode;
            }
            else if (line.StartsWith("LIMIT", StringComparison.OrdinalIgnoreCase))
            {
                var value = line.Replace("LIMIT", string.Empty).Trim();
                level.StartingLimit = Int32.Parse(value);
            }
            else if (line.StartsWith("MAIN", StringComparison.OrdinalIgnoreCase))
            {
                var input = line.Replace("MAIN", string.Empty).Trim();
                // Amounts are separated by slashes, and their position picks the mission type:
                // "MAIN 0/5/3" adds types 1, 2 and 3 with amounts 0, 5 and 3.
                string[] missions = input.Split(delimiter, StringSplitOptions.RemoveEmptyEntries);
                for (var i = 0; i < missions.Length; i++)
                {
                    int amount = Int32.Parse(missions[i].Trim());
                    var missionType = (MissionType)(i + 1);
                    level.MainMissions.Add(new Mission(amount, missionType));
                }
            }
            else if (line.StartsWith("BONUS", StringComparison.OrdinalIgnoreCase))
            {
                var input = line.Replace("BONUS", string.Empty).Trim();
                string[] missions = input.Split(delimiter, StringSplitOptions.RemoveEmptyEntries);
                for (var i = 0; i < missions.Length; i++)
                {
                    int amount = Int32.Parse(missions[i].Trim());
                    // Unlike main missions, bonus missions with a zero amount are skipped, so
                    // BonusMissions holds only positive targets.
                    if (amount > 0)
                    {
                        var missionType = (MissionType)(i + 1);
                        level.BonusMissions.Add(new Mission(amount, missionType, true));
                    }
                }
            }
            else if (line.StartsWith("STARS", StringComparison.OrdinalIgnoreCase))
            {
                string input = line.Replace("STARS", string.Empty).Trim();
                string[] stars = input.Split(delimiter, StringSplitOptions.RemoveEmptyEntries);
                for (var i = 0; i < stars.Length; i++)
                {
                    int starTarget = Int32.Parse(stars[i].Trim());
                    level.StarTargets.Add(starTarget);
                }
            }
            else if (line.StartsWith("MINIG1", StringComparison.OrdinalIgnoreCase))
            {
                var input = line.Replace("MINIG1", string.Empty).Trim();
                var chances = input.Split(delimiter, StringSplitOptions.RemoveEmptyEntries);
                // Drop rates are positional too: the first value is for prize type 1, the second
                // for type 2, and so on.
                for (var i = 0; i < chances.Length; i++)
                {
                    var prizeType = (MiniGamePrizeType)(i + 1);
                    var dropRate = Single.Parse(chances[i].Trim());
                    level.PrizeChances.Add(new MiniGamePrizeChance(prizeType, dropRate));
                }
            }
            else if (line.StartsWith("ROWS", StringComparison.OrdinalIgnoreCase))
            {
                var value = line.Replace("ROWS", string.Empty).Trim();
                level.Rows = Int32.Parse(value);
            }
            else if (line.StartsWith("COLS", StringComparison.OrdinalIgnoreCase))
            {
                var value = line.Replace("COLS", string.Empty).Trim();
                level.Columns = Int32.Parse(value);
            }
            else if (line.StartsWith("COLORS", StringComparison.OrdinalIgnoreCase))
            {
                var value = line.Replace("COLORS", string.Empty).Trim();
                level.Colors = Int32.Parse(value);

                // A level with fewer than three colors only gets a warning; the value is still
                // kept.
                if (level.Colors < 3)
                {
                    string warning = string.Concat("Level " + level.LevelNumber + " has less than 3 colors. ",
                                                    "This will cause problems with random board generation if no items have been defined manually!");
                    Debug.LogWarning(warning);
                }
            }
            else if (line.StartsWith("NOBOMBS", StringComparison.OrdinalIgnoreCase))
            {
                level.BombsDisabled = true;
            }
            else if (line.StartsWith("NOHINTS", StringComparison.OrdinalIgnoreCase))
            {
                level.HintsDisabled = true;
            }
            else if (line.StartsWith("NOMULTICOLOR", StringComparison.OrdinalIgnoreCase))
            {
                level.MulticolorsDisabled = true;
            }
            else if (line.StartsWith("MAP", StringComparison.OrdinalIgnoreCase))
            {
                readMap = true;
                readQueue = false;
            }
            else if (line.StartsWith("QUEUE", StringComparison.OrdinalIgnoreCase))
            {
                readQueue = true;
                readMap = false;
            }
            else if (readMap)
            {
                // The map is sized from the Columns and Rows values read so far, so ROWS and COLS
                // must come before the first map line.
                if (!initializedMap)
                {
                    level.Map = new string[level.Columns, level.Rows];
                    // The first map line fills the highest row index, and later lines count down
                    // to 0.
                    readRow = level.Rows - 1;
                    initializedMap = true;
                }
                if (readRow >= 0)
                {
                    var elements = line.Split(whitespace, StringSplitOptions.RemoveEmptyEntries);
                    // A short line gets a warning and its missing cells stay null; elements beyond
                    // Columns are ignored.
                    if (elements.Length < level.Columns)
                    {
                        Debug.LogWarning("Bad column data on line " + row + " of level " + levelData.name);
                    }
                    for (var c = 0; c < level.Columns && c < elements.Length; c++)
                    {
                        level.Map[c, readRow] = elements[c].Trim();
                    }
                    readRow--;
                }
                else
                {
                    // A line read after all Rows rows are filled ends map reading and is otherwise
                    // ignored.
                    readMap = false;
                }
            }
            else if (readQueue)
            {
                // Splits the line into at most two parts, the item and its move delay; a line
                // without both, such as a blank line, ends the queue section.
                var elements = line.Split(whitespace, 2, StringSplitOptions.RemoveEmptyEntries);
                if (elements.Length != 2)
                {
                    readQueue = false;
                }
                else
                {
                    var queuedItem = new QueuedLevelItem();
                    queuedItem.Item = elements[0];
                    queuedItem.MoveDelay = Int32.Parse(elements[1]);
                    level.ItemQueue.AddToBack(queuedItem);
                    // Each entry goes into both queues so that ManualReset can restore the queue
                    // later.
                    level.OriginalItemQueue.AddToBack(queuedItem);
                }
            }
            row++;
        }
        // readRow is still zero or more when fewer map lines than Rows were read, including when
        // no map line was read at all.
        if (readRow >= 0)
        {
            Debug.LogWarning("Missing row data on line " + row + " of level " + levelData.name);
        }
        return level;
    }

    /// <summary>
    /// Splits a cell string on commas into components, each a type number optionally followed by
    /// colon-separated arguments; "3:a:b,5" gives type 3 with arguments a and b, then type 5 with
    /// none. Each type number is cast to ParsedCellType and stored under the initialization type
    /// returned by GetInitializationType.
    /// </summary>
    public ParsedCell ParseCell(string cellString)
    {
        ParsedCell parsedCell = new ParsedCell();
        char[] componentDelimiter = { ',' };
        char[] dataDelimiter = { ':' };
        var cells = cellString.Split(componentDelimiter, StringSplitOptions.RemoveEmptyEntries);
        foreach (var cell in cells)
        {
            string cellInit;
            string[] initArgs = null;
            int delimiterIndex = cell.IndexOfAny(dataDelimiter);
            if (delimiterIndex > -1)
            {
                cellInit = cell.Substring(0, delimiterIndex);
                // The substring starts at the first colon, which produces an empty entry that
                // RemoveEmptyEntries drops.
                initArgs = cell.Substring(delimiterIndex).Split(dataDelimiter, StringSplitOptions.RemoveEmptyEntries);
            }
            else
            {
                cellInit = cell;
            }

            // int.Parse throws when the part before the colon is not a number.
            var type = (ParsedCellType)(int.Parse(cellInit));

            Enum initType = type.GetInitializationType();

            List<string> initParams = new List<string>();
            if (initArgs != null)
            {
                foreach (var arg in initArgs)
                {
                    initParams.Add(arg);
                }
            }
            KeyValuePair<Enum, List<string>> cellComponent = new KeyValuePair<Enum, List<string>>(initType, initParams);
            parsedCell.CellComponents.Add(cellComponent);
        }
        return parsedCell;
    }
}
