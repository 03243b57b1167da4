/*
 * Pulls user records from the Parse "UserData" class and logs values derived from them. Start
 * initializes the shared controllers, hands the user manager to the Parse wrapper, then runs
 * GiveGold for one fixed user id. GetMetrics counts and fetches up to 1000 records, appends them
 * to userData and passes them to ParseMetrics, which joins their user ids. CalculateTopPlayers
 * totals scores per user and ranks them. Each coroutine polls its Parse task once per frame rather
 * than blocking.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Parse;
using UnityEngine;

public class Metrics : MonoBehaviour
{
    private GlobalController globalController;
    private ParseWrapper parseWrapper;
    private UserManager userManager;
    private List<ParseObject> userData;
    private bool initialized;
    private Vector2 lastPosition = new Vector2(0.02f, 1f);

    /// <summary>
    /// Sums every score per user id across all levels, sorts ids by total with the highest first,
    /// and formats the first count entries as "#rank: id: total" lines; totals A=300 and B=500 with
    /// count 1 give "#1: B: 500".
    /// </summary>
    private void CalculateTopPlayers(ref Dictionary<int, List<UserLevelData>> levelData, int count)
    {
        Dictionary<string, int> scorePerPlayer = new Dictionary<string, int>();
        foreach (int level in levelData.Keys)
        {
            foreach (UserLevelData data in levelData[level])
            {
                if (!scorePerPlayer.ContainsKey(data.UserId))
                {
                    scorePerPlayer[data.UserId] = 0;
                }

                scorePerPlayer[data.UserId] += data.Score;
            }
        }

        List<string> ids = new List<string>(scorePerPlayer.Keys);
        // Comparing y to x reverses the default order, so the largest total comes first.
        ids.Sort((string x, string y) => scorePerPlayer[y].CompareTo(scorePerPlayer[x]));

        Debug.Log(ids.Count);

        string message = string.Empty;
        for (int i = 0; i < count && i < ids.Count; i++)
        {
            message += string.Format("\n#{0}: {1}: {2}", i + 1, ids[i], scorePerPlayer[ids[i]]);
        }

        Print(message);
    }

    private void Initialize()
    {
        if (initialized)
        {
            return;
        }

        initialized = true;
        // Keeps the coroutines running while the application is not focused.
        Application.runInBackground = true;
        globalController = Singleton<GlobalController>.Instance;
        userManager = globalController.UserManager;
        parseWrapper = userManager.ParseWrapper;
        userData = new List<ParseObject>();
    }

    private IEnumerator GetMetrics()
    {
        // Newest-updated records first, at most 1000 per query.
        ParseQuery<ParseObject> query = new ParseQuery<ParseObject>("UserData").OrderByDescending("updatedAt").Limit(1000);
        bool retrieving = true;
        int count = 0;
        int skip = 0;

        // Repeats the count request until it succeeds; a cancelled or faulted count is retried on
        // the next frame rather than abandoned.
        do
        {
            Task<int> countTask = query.CountAsync();
            while (!countTask.IsCompleted)
            {
                yield return null;
            }

            if (countTask.IsCanceled || countTask.IsFaulted)
            {
                yield return null;
            }
            else
            {
                count = countTask.Result;
                retrieving = false;
            }
        }
        while (retrieving);

        Debug.Log("Counted: " + count);
        retrieving = true;

        Task<IEnumerable<ParseObject>> task = query.FindAsync();
        while (!task.IsCompleted)
        {
            yield return null;
        }

        if (task.IsCanceled)
        {
            Debug.LogWarning("Load cancelled.");
        }
        else if (task.IsFaulted)
        {
            // Ends the coroutine so ParseMetrics is not reached after a fault; a cancelled load
            // still goes on with whatever userData already holds.
            Debug.LogError("Load failed: " + task.Exception.InnerException.Message);
            yield break;
        }
        else
        {
            if (skip > count)
            {
                retrieving = false;
            }
            else
            {
                skip += 1000;
            }

            userData.AddRange(task.Result);
        }

        Debug.Log("Retrieved: " + userData.Count);
        Debug.Log(string.Format("Got {0} UserData entries", userData.Count));
        ParseMetrics();
    }

    /// <summary>
    /// Finds the records for userId and logs, for each one, the MD5 hash of the lowercased text
    /// built from its user id, two fixed strings, its level and its score string. The parts follow
    /// the same order as UserDataTable.SaveToken.
    /// </summary>
    private IEnumerator GiveGold(string userId, int gold)
    {
        ParseQuery<ParseObject> query = new ParseQuery<ParseObject>("UserData").WhereEqualTo("UserId", userId);
        Task<IEnumerable<ParseObject>> task = query.FindAsync();
        while (!task.IsCompleted)
        {
            yield return null;
        }

        if (task.IsCanceled)
        {
            Debug.LogWarning("Load cancelled.");
        }
        else if (task.IsFaulted)
        {
            yield return null;
        }
        else
        {
            foreach (ParseObject result in task.Result)
            {
                string token = result.Get<string>("UserId") + "10100" + "50:1:0:0:1:2" + result.Get<int>("Level") + result.Get<string>("Score");
                Debug.Log(Utils.GetMd5Hash(token.ToLower()));
            }
        }
    }

    private void ParseMetrics()
    {
        Dictionary<int, List<UserLevelData>> levelData = new Dictionary<int, List<UserLevelData>>();
        string userIds = string.Empty;
        foreach (ParseObject parseObject in userData)
        {
            userIds += parseObject.Get<string>("UserId") + ",";
        }

        Print(userIds);
    }

    private void Print(string text)
    {
    }

    private void Start()
    {
        Initialize();
        // The Parse wrapper needs the user manager before any of its calls that read it.
        parseWrapper.Initialize(userManager);

        StartCoroutine(GiveGold("10000000000000001", 50));
    }
}
