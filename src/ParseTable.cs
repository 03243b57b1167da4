/*
 * Base for one per-user Parse class. It loads every row whose UserId matches the user, picks the
 * earliest-created row as the working object, and saves that row back with retries. Subclasses
 * supply Load and Save and fill fields through the OnBeforeCreate and OnBeforeSave hooks, which
 * SaveObject calls after its find step. All coroutines run on the shared ParseWrapper component,
 * so stopping its coroutines also stops table work.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Parse;
using UnityEngine;

public abstract class ParseTable
{
    protected ParseTable(string tableName, ParseWrapper parse, UserData user)
    {
        TableName = tableName;
        this.Parse = parse;
        User = user;
        ParseObjects = new List<ParseObject>();
    }

    protected ParseWrapper Parse { get; private set; }

    protected UserData User { get; private set; }

    protected string TableName { get; private set; }

    protected List<ParseObject> ParseObjects { get; private set; }

    /// <summary>
    /// Picks the row with the smallest CreatedAt, so duplicate rows for one user resolve to the
    /// oldest; creation times 3, 1, 5 give index 1. Ties keep the earlier index, because only a
    /// strictly earlier time replaces the pick. Returns null when nothing was found.
    /// </summary>
    protected ParseObject ParseObject
    {
        get
        {
            int parseObjectsCount = ParseObjects.Count;
            if (parseObjectsCount > 0)
            {
                if (parseObjectsCount > 1)
                {
                    // If there is more than one entry grab the first one made only.
                    int firstIndex = 0;

                    // Before we do anything let's assume the first entry is the first we've made.
                    DateTime firstParseObject = ParseObjects[0].CreatedAt.Value;
                    for (int i = 1; i < parseObjectsCount; ++i)
                    {
                        // If the first entry is found to be later than the one in consideration.
                        if (firstParseObject.CompareTo(ParseObjects[i].CreatedAt.Value) > 0)
                        {
                            // Change the referece to this parse object.
                            firstParseObject = ParseObjects[i].CreatedAt.Value;

                            // Store the index of this object found.
                            firstIndex = i;
                        }
                    }

                    return ParseObjects[firstIndex];
                }

                // Return the only object.
                return ParseObjects[0];
            }

            return null;
        }
    }

    public abstract IEnumerator Load(bool createIfNonexistent = false);

    public abstract IEnumerator Save();

    /// <summary>
    /// Clears the list, then repeats the query until it succeeds: a cancelled task retries on the
    /// next frame and a faulted one after one second, so while the server keeps failing the
    /// coroutine does not end.
    /// </summary>
    protected virtual IEnumerator FindAll()
    {
        ParseObjects.Clear();
        ParseQuery<ParseObject> query = ParseObject.GetQuery(TableName);
        bool retrieving = true;
        do
        {
            Task<IEnumerable<ParseObject>> task = query.WhereEqualTo("UserId", User.Id).FindAsync();
            while (!task.IsCompleted)
            {
                yield return null;
            }

            if (task.IsCanceled)
            {
                Debug.LogError("Task cancelled: " + this);
                yield return null;
                continue;
            }
            
            if (task.IsFaulted)
            {
                yield return new WaitForSeconds(1f);
                continue;
            }

            retrieving = false;
            ParseObjects.AddRange(task.Result);
        }
        while (retrieving);
    }

    /// <summary>
    /// With createIfNonexistent, an empty result triggers the subclass Save, which goes through
    /// SaveObject and creates the row.
    /// </summary>
    protected IEnumerator FindFirst(bool createIfNonexistent = false)
    {
        yield return Parse.StartCoroutine(FindAll());

        // If there's no parse object create one.
        if (ParseObjects.Count == 0 && createIfNonexistent)
        {
            yield return Parse.StartCoroutine(Save());
        }
    }

    protected virtual void OnBeforeCreate()
    {
    }

    protected virtual void OnBeforeSave()
    {
        // Every saved row carries the owner's id, which FindAll filters on.
        ParseObject["UserId"] = User.Id;
    }

    /// <summary>
    /// Offline users are skipped before any network call. The fresh FindFirst reloads the rows so
    /// the save targets the oldest existing one; only when none exists is a new object added and
    /// OnBeforeCreate run on it, and OnBeforeSave then fills fields in both cases.
    /// </summary>
    protected IEnumerator SaveObject()
    {
        if (User.Offline)
        {
            Debug.LogWarning("Attempted to insert offline user data on Parse.");
            yield break;
        }

        yield return Parse.StartCoroutine(FindFirst());

        // Create parse object.
        if (ParseObject == null)
        {
            // Adding to ParseObjects makes the ParseObject property return this object, since it
            // is now the only entry.
            ParseObjects.Add(new ParseObject(TableName));

            OnBeforeCreate();
        }

        OnBeforeSave();

        // Retries right after each failure and logs every inner exception; when a cancelled task
        // carries no exception, the ?? fallback gives an empty list and nothing is logged.
        bool inserting = true;
        do
        {
            Task task = ParseObject.SaveAsync();
            while (!task.IsCompleted)
            {
                yield return null;
            }

            if (task.IsCanceled || task.IsFaulted)
            {
                foreach (Exception exception in (task.Exception ?? new AggregateException()).InnerExceptions)
                {
                    string message = "Could not save: " + exception.Message;
                    Debug.LogError(message);
                }
            }
            else
            {
                inserting = false;
            }
        }
        while (inserting);
    }
}
