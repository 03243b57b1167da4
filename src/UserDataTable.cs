/*
 * Maps one user's progress to a row of the Parse "UserData" class, packed into text fields: a flag
 * string of '0'/'1' characters, a colon-separated inventory, a pipe-separated score list, a
 * numeric level and a last-life date. Loading raises local level and per-level scores only when
 * the stored value is higher, and only sets unlocks and minigame flags, never clearing them.
 * Flags, inventory and last life are overwritten, and only for the current user. Saving writes
 * every field, then an MD5 token over the id and those fields, so SaveToken must run last.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Parse;

public class UserDataTable : ParseTable
{
    private static readonly char[] colonSeparator = new char[] { ':' };
    private static readonly char[] pipeSeparator = new char[] { '|' };
    private LevelManager levelManager;

    public UserDataTable(ParseWrapper parse, UserData user) : base("UserData", parse, user)
    {
        // The level count decides how many score entries are read and written.
        this.levelManager = Singleton<GlobalController>.Instance.LevelManager;
    }

    /// <summary>
    /// FindFirst may create the row when allowed; if no row exists afterwards, nothing on the user
    /// changes.
    /// </summary>
    public override IEnumerator Load(bool createIfNonexistent = false)
    {
        yield return Parse.StartCoroutine(FindFirst(createIfNonexistent));

        ParseObject parseObject = ParseObject;
        if (parseObject == null)
        {
            yield break;
        }

        if (User.IsCurrentUser)
        {
            LoadFlags(parseObject);
            LoadInventory(parseObject);
            LoadLastLife(parseObject);
        }

        LoadLevel(parseObject);
        LoadScore(parseObject);
    }

    /// <summary>
    /// Unlocks from the server are only added: a level unlocked locally stays unlocked even when
    /// the stored flag is '0'.
    /// </summary>
    private void LoadFlags(ParseObject parseObject)
    {
        // Flags        (string)
        // ========== ==========
        // 1 - Paid for at least one pack    
        // 2 - Heart Extension active
        // 3 - Unlocked level 21         
        // 4 - Unlocked level 34
        // 5 - Gold Bonus

        string flags = parseObject.Get<string>("Flags");
        User.Inventory.PaidUser = ParseFlag(flags, UserDataFlag.PaidUser);
        User.Inventory.HeartsExtension = ParseFlag(flags, UserDataFlag.HeartExtension);

        User.Inventory.GoldBonus = ParseFlag(flags, UserDataFlag.GoldBonus);

        Dictionary<int, bool> unlockedLevels = new Dictionary<int, bool>();
        unlockedLevels[20] = ParseFlag(flags, UserDataFlag.Unlocked21);
        unlockedLevels[33] = ParseFlag(flags, UserDataFlag.Unlocked34);

        foreach (int level in unlockedLevels.Keys)
        {
            if (!User.UnlockedLevel(level) && unlockedLevels[level])
            {
                User.SetUnlockedLevel(level, true);
            }
        }
    }

    /// <summary>
    /// Missing or non-numeric fields become 0 through ParseInteger; "120:3:5" sets gold 120, extra
    /// moves 3 and hearts 5, and sets bomb, kite and current lives to 0.
    /// </summary>
    private void LoadInventory(ParseObject parseObject)
    {
        // Inventory     (string)
        // ========== ==========
        // Gold
        // ExtraMoves
        // Hearts
        // MultiColourBomb
        // PaperKite
        // CurrentLives
        string inventory = parseObject.Get<string>("Inventory");
        string[] contents = inventory.Split(colonSeparator);
        
        UserInventory userInventory = User.Inventory;
        userInventory.Gold = ParseInteger(ref contents, 0);
        userInventory.ExtraMoves = ParseInteger(ref contents, 1);
        userInventory.Hearts = ParseInteger(ref contents, 2);
        userInventory.MultiColourBomb = ParseInteger(ref contents, 3);
        userInventory.PaperKite = ParseInteger(ref contents, 4);
        User.LifeData.CurrentLives = ParseInteger(ref contents, 5);
    }

    private void LoadLastLife(ParseObject parseObject)
    {
        User.LifeData.LastLifeTimestamp = parseObject.Get<DateTime>("LastLife");
    }

    /// <summary>
    /// Keeps the higher of the local and stored level.
    /// </summary>
    private void LoadLevel(ParseObject parseObject)
    {
        // Level
        int level = parseObject.GetValue<int>("Level");
        if (User.CurrentLevel < level)
        {
            User.CurrentLevel = level;
        }
    }

    /// <summary>
    /// Level i + 1 reads entry i. Missing or empty entries give score 0 and no minigame, which
    /// leave local data unchanged, because only higher scores and true flags are applied.
    /// "001337:0|004567:1" raises level 1 to 1337 if lower and marks level 2's minigame as played.
    /// </summary>
    private void LoadScore(ParseObject parseObject)
    {
        // Basic information
        // =================
        // Score(string)
        // =============
        // Score:Minigame position 
        // ( Eg: 001337:0|004567:1|004567:0 .... )
        // ( Only stores score for each unlocked level )

        string scores = parseObject.Get<string>("Score");
        string[] levelScores = scores.Split(pipeSeparator);
        for (int i = 0; i < levelManager.LevelCount; ++i)
        {
            int score;
            bool minigame;
            ParseScore(ref levelScores, i, out score, out minigame);

            UserLevelData data = User.GetLevelData(i + 1);
            if (score > data.Score)
            {
                data.Score = score;
            }

            if (minigame)
            {
                data.PlayedMinigame = minigame;
            }

            // Writes the merged data back to the user.
            User.SetLevelData(i + 1, data);
        }
    }

    /// <summary>
    /// A new row starts the user at full lives and gets an ACL owned by the current Parse user with
    /// public read, which lets other clients read it, as ParseWrapper does when loading friends'
    /// rows.
    /// </summary>
    protected override void OnBeforeCreate()
    {
        base.OnBeforeCreate();

        User.LifeData.CurrentLives = User.LifeData.MaxLives;

        // ACL
        ParseObject.ACL = new ParseACL(ParseUser.CurrentUser)
        {
            PublicReadAccess = true
        };
    }

    /// <summary>
    /// SaveToken reads Flags, Inventory, Level and Score back from the object, so those setters
    /// must run before it.
    /// </summary>
    protected override void OnBeforeSave()
    {
        base.OnBeforeSave();

        ParseObject parseObject = ParseObject;
        SaveFlags(parseObject);
        SaveInventory(parseObject);
        SaveLastLife(parseObject);
        SaveLevel(parseObject);
        SaveScore(parseObject);
        SaveToken(parseObject);
    }

    /// <summary>
    /// Flag positions are 1-based: a flag value n reads character n - 1, and a string with fewer
    /// characters reads the absent flags as false.
    /// </summary>
    private bool ParseFlag(string flags, UserDataFlag flag)
    {
        // Based on the total length of the flags sent back from the parse end.
        int flagIndex = ((int)flag) - 1;
        if (flags.Length <= flagIndex)
        {
            return false;
        }

        // Get the character relevant to flag being checked.
        return flags[flagIndex] == '1';
    }

    /// <summary>
    /// An index out of range or unparsable text yields 0 instead of throwing.
    /// </summary>
    private int ParseInteger(ref string[] source, int index)
    {
        if (index >= source.Length)
        {
            return 0;
        }

        int result;
        if (int.TryParse(source[index], out result))
        {
            return result;
        }

        return 0;
    }

    /// <summary>
    /// Non-empty entries must hold an integer, a colon and a flag character; int.Parse and the [1]
    /// index throw on anything else. Only "1" after the colon counts as played.
    /// </summary>
    private void ParseScore(ref string[] source, int index, out int score, out bool playedMinigame)
    {
        if (index >= source.Length || source[index].Length == 0)
        {
            score = 0;
            playedMinigame = false;
            return;
        }

        string[] levelScores = source[index].Split(colonSeparator);
        score = int.Parse(levelScores[0]);
        playedMinigame = levelScores[1] == "1";
    }

    /// <summary>
    /// OnUserChanged fires once the save coroutine ends, including when SaveObject returned early
    /// for an offline user.
    /// </summary>
    public override IEnumerator Save()
    {
        yield return Parse.StartCoroutine(SaveObject());
        User.OnUserChanged();
    }

    private void SaveFlags(ParseObject parseObject)
    {
        // Character order matches the positions listed in LoadFlags; a paid user with only the
        // gold bonus gives "10001".
        string flags = string.Empty +
            (User.Inventory.PaidUser ? '1' : '0') +
            (User.Inventory.HeartsExtension ? '1' : '0') +
            (this.User.UnlockedLevel(20) ? '1' : '0') +
            (this.User.UnlockedLevel(33) ? '1' : '0') +
            (User.Inventory.GoldBonus ? '1' : '0');

        parseObject["Flags"] = flags;
    }

    private void SaveInventory(ParseObject parseObject)
    {
        // Inventory     (string)
        // ========== ==========
        // Gold
        // ExtraMoves
        // Hearts
        // MultiColourBomb
        // PaperKite
        // CurrentLives
        UserInventory inventory = User.Inventory;
        // Field order matches the indexes LoadInventory reads, 0 to 5; gold 120, 3 moves, 5
        // hearts, no bombs or kites and 4 lives give "120:3:5:0:0:4".
        string inventoryString = string.Format("{0}:{1}:{2}:{3}:{4}:{5}", 
            inventory.Gold, inventory.ExtraMoves, inventory.Hearts, inventory.MultiColourBomb, inventory.PaperKite, User.LifeData.CurrentLives);
        parseObject["Inventory"] = inventoryString;
    }

    private void SaveLastLife(ParseObject parseObject)
    {
        parseObject["LastLife"] = User.LifeData.LastLifeTimestamp;
    }

    private void SaveLevel(ParseObject parseObject)
    {
        // Level
        parseObject.SetValue("Level", User.CurrentLevel);
    }

    /// <summary>
    /// Writes one "score:flag" entry for each level from 1 to the level count, joined by '|', for
    /// example "1337:0|4567:1"; scores are not zero-padded.
    /// </summary>
    private void SaveScore(ParseObject parseObject)
    {
        List<string> scores = new List<string>();
        for (int i = 1; i <= levelManager.LevelCount; ++i)
        {
            UserLevelData data = User.GetLevelData(i);
            scores.Add(string.Format("{0}:{1}", data.Score, data.PlayedMinigame ? '1' : '0'));
        }

        parseObject["Score"] = string.Join("|", scores.ToArray());
    }

    /// <summary>
    /// Hashes the lowercased concatenation of the user id, flags, inventory, level and score, in
    /// that order, and stores the MD5 under "CSRFToken"; any change to the format of those fields
    /// changes the hash.
    /// </summary>
    private void SaveToken(ParseObject parseObject)
    {
        // CSRF token
        string tokenContent = User.Id +
            parseObject.Get<string>("Flags") + parseObject.Get<string>("Inventory") + parseObject.Get<int>("Level") + parseObject.Get<string>("Score");
        parseObject["CSRFToken"] = Utils.GetMd5Hash(tokenContent.ToLower());
    }
}
