/*
 * Runs Parse work as coroutines on this component: Facebook-based login, loading and saving each
 * user's data row through UserDataTable, and a cloud call for server time. Initialize must supply
 * the UserManager before Login or OnLoginComplete run, as both read it. After a successful login
 * the current user's row is loaded, and created if missing, followed by each friend's row.
 */
using System;
using System.Collections;
using System.Threading.Tasks;
using Parse;
using UnityEngine;

public class ParseWrapper : MonoBehaviour
{
    private UserManager userManager;

    public void AbortConnection()
    {
        // Stops every coroutine on this component, including table loads and saves started through
        // it.
        StopAllCoroutines();
    }

    public void Initialize(UserManager userManager)
    {
        this.userManager = userManager;
    }

    /// <summary>
    /// Returns true when any inner exception has the ObjectNotFound code. Each inner exception is
    /// cast to ParseException, so any other exception type throws InvalidCastException.
    /// </summary>
    public bool IsQueryEmpty(AggregateException aggregateException)
    {
        foreach (Exception exception in aggregateException.InnerExceptions)
        {
            ParseException parseException = (ParseException)exception;
            if (parseException.Code == ParseException.ErrorCode.ObjectNotFound)
            {
                return true;
            }
        }

        return false;
    }

    public void Login()
    {
        if (userManager.FacebookWrapper.FBIsLoggedIn())
        {
            StartCoroutine(LoginCoroutine());
        }
        else
        {
            Debug.LogError("Could not login on Parse: Facebook session not found.");
        }
    }

    /// <summary>
    /// Retries the login once per second until it succeeds, logging all inner messages each time;
    /// OnLoginComplete runs only after success. DateTime.MaxValue is passed as the token expiry.
    /// </summary>
    private IEnumerator LoginCoroutine()
    {
        FacebookWrapper facebookWrapper = userManager.FacebookWrapper;
        while (true)
        {
            Task task = ParseFacebookUtils.LogInAsync(
                facebookWrapper.FBUserId, facebookWrapper.FBAccessToken, DateTime.MaxValue);
            while (!task.IsCompleted)
            {
                yield return null;
            }

            if (task.IsCanceled || task.IsFaulted)
            {
                string message = string.Empty;
                foreach (Exception exception in (task.Exception ?? new AggregateException()).InnerExceptions)
                {
                    message += exception.Message + "\n";
                }

                Debug.LogError("Could not login on Parse: " + message);
                yield return new WaitForSeconds(1f);
            }
            else
            {
                break;
            }
        }

        OnLoginComplete();
    }

    public void Logout()
    {
        ParseUser.LogOut();
    }

    private void OnLoginComplete()
    {
        // Only the current user's row may be created when missing; friends' rows are only loaded.
        RetrieveData(userManager.CurrentUser, true);
        UserData[] friends = userManager.GetFriends();
        foreach (UserData userData in friends)
        {
            RetrieveData(userData);
        }
    }

    public void RetrieveData(UserData user, bool createIfNonexistent = false)
    {
        StartCoroutine(RetrieveDataCoroutine(user, createIfNonexistent));
    }

    /// <summary>
    /// Sets InitializedParse only after the table load has finished, whether or not a row was
    /// found.
    /// </summary>
    private IEnumerator RetrieveDataCoroutine(UserData user, bool createIfNonExistent)
    {
        UserDataTable data = new UserDataTable(this, user);
        yield return StartCoroutine(data.Load(createIfNonExistent));

        if (!user.InitializedParse)
        {
            user.InitializedParse = true;
        }
    }

    /// <summary>
    /// Calls "getServerTime". On cancel or fault the callback gets the device's UTC time only when
    /// localFallback is true; otherwise it is never called.
    /// </summary>
    public IEnumerator GetServerTimeStamp(Action<DateTime> callback, bool localFallback = true)
    {
        Task<DateTime> task = ParseCloud.CallFunctionAsync<DateTime>("getServerTime", null);
        while (!task.IsCompleted)
        {
            yield return null;
        }

        if (task.IsCanceled || task.IsFaulted)
        {
            Debug.LogWarning("Cloud function cancelled or faulted: getServerTime");
            if (localFallback)
            {
                callback(DateTime.UtcNow);
            }

            yield break;
        }

        callback(task.Result);
    }

    /// <summary>
    /// The save runs as a coroutine and this method returns at once.
    /// </summary>
    public void SaveData(UserData user)
    {
        UserDataTable data = new UserDataTable(this, user);
        StartCoroutine(data.Save());
    }

    public delegate void LoginCallback();

    public delegate void RetrievedDataCallback();
}
