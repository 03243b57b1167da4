/*
 * Wraps the Facebook SDK around a user manager handed in by Initialize. It starts the SDK, logs
 * in, then loads the profile, friends, invitable friends and permissions, and gives each user a
 * picture through coroutines. Most SDK calls answer an FBResult overload that forwards its text to
 * a public string overload, so the same parsing runs from either entry. Life requests and gifts
 * are gated per recipient and type by heart-control records, kept both locally and as Open Graph
 * objects. Records older than 24 hours are deleted when reloaded, and incoming app requests are
 * reloaded whenever one is deleted.
 */
using Facebook.MiniJSON;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook;

/// <summary>
/// Initialize must run first: userManager is null until then, and most methods read it or its
/// CurrentUser.
/// </summary>
public class FacebookWrapper : MonoBehaviour
{
    public delegate void InitializedHandler(object sender, FacebookInitializedArgs args);
    public delegate void LoginHandler(object sender, LoggedInArgs e);
    /// <summary>
    /// Receives the downloaded texture; LoadPictureEnumerator calls it only when a download
    /// finishes without error.
    /// </summary>
    public delegate void LoadPictureCallback(Texture texture);

    /// <summary>
    /// Set in the Inspector; OpenWebsite opens it.
    /// </summary>
    [SerializeField]
    private string siteURL;
    private UserManager userManager;

    /// <summary>
    /// Caps the friends asked for in GetPlayerData and the size of the random invitable-friends
    /// window ParseFriends keeps.
    /// </summary>
    private static readonly int friendsPerRequest = 25;
    /// <summary>
    /// Open Graph object id sent with every life request and gift from SendMessage.
    /// </summary>
    private static readonly string notificationObjectId = "YOUR_OG_OBJECT_ID";

    /// <summary>
    /// Raised with true by the SDK init callback, or with false once InitializeCoroutine stops
    /// waiting after five seconds.
    /// </summary>
    private event InitializedHandler InitializedComplete;
    /// <summary>
    /// Raised after every Login attempt, success or not, carrying FB.IsLoggedIn at that moment.
    /// </summary>
    private event LoginHandler LoginComplete;

    /// <summary>
    /// One pending callback per brag kind: a second brag before the first answers replaces it, and
    /// each callback is cleared after it runs once.
    /// </summary>
    private System.Action bragOutscoredFriendCallback;
    private System.Action bragPassedFriendCallback;

    public string FBAccessToken
    {
        get { return FB.AccessToken; }
    }
    public string FBUserId
    {
        get { return FB.UserId; }
    }
    /// <summary>
    /// False until GetUserPermissions has succeeded; only the key is checked, so a declined status
    /// still counts here.
    /// </summary>
    public static bool PublishPermissionRequested
    {
        get { return userFacebookPermissions.ContainsKey("publish_actions"); }
    }

    /// <summary>
    /// Static, so it is shared by every instance; GetUserPermissions replaces it wholesale on each
    /// successful fetch.
    /// </summary>
    private static Dictionary<string, bool> userFacebookPermissions = new Dictionary<string, bool>();

    /// <summary>
    /// Stops only coroutines started on this component, that is, the init wait loop and picture
    /// downloads.
    /// </summary>
    public void AbortConnection()
    {
        StopAllCoroutines();
    }

    public void BragOutscoredFriend(UserData friend, int level, System.Action callback)
    {
        bragOutscoredFriendCallback = callback;
        string message = string.Format("I just beat {0} {1} s score of {2} on level {3}! New score: {4}!",
            friend.FirstName, friend.LastName,
            friend.GetLevelData(level).Score, level,
            userManager.CurrentUser.GetLevelData(level).Score);
        FacebookDelegate passedCallback = OnBragOutscoredFriend;
        FBFeed(string.Empty, "https://apps.facebook.com/Parigami", "Parigami", "#parigami", message, "http://www.studio.example/game/Icon201px.png", "", "", "", "", null, passedCallback);
    }

    public void BragPassedFriend(UserData friend, int level, System.Action callback)
    {
        bragPassedFriendCallback = callback;
        string message = string.Format("I just passed {0} {1} on level {2}!",
            friend.FirstName, friend.LastName, level);
        FacebookDelegate passedCallback = OnBragPassedFriend;
        FBFeed(string.Empty, "https://apps.facebook.com/Parigami", "Parigami", "#parigami", message, "http://www.studio.example/game/Icon201px.png", "", "", "", "", null, passedCallback);
    }
    /// <summary>
    /// Updates the local record before posting, so the local list reflects the send without waiting
    /// for the server.
    /// </summary>
    public void CreateHeartControl(string recipientId, UserNotificationType type)
    {
        Dictionary<string, string> openGraphStory = new Dictionary<string, string>();
        // Formatted with the current culture's default pattern; RetrieveHeartControls later hands
        // this string to CalculateTimeSpan.
        string timestamp = DateTime.UtcNow.ToString();
        this.UpdateHeartControl(recipientId, type.ToString(), timestamp);
        openGraphStory["og:title"] = "Parigami Heart Control";
        openGraphStory["parigami:receiverid"] = recipientId;
        openGraphStory["parigami:type"] = type.ToString();
        openGraphStory["parigami:timestamp"] = DateTime.UtcNow.ToString();
        Dictionary<string, string> formData = new Dictionary<string, string>();
        // The Graph API takes the object as one JSON string, so the story dictionary is serialized
        // first.
        formData["object"] = Json.Serialize(openGraphStory);
        this.FBApi("me/objects/parigami:heartcontrol", HttpMethod.POST, OnHeartControlCreated, formData);
    }
    public void DeleteObject(string objectId)
    {
        Debug.Log("DeleteObject: " + objectId);
        this.FBApi(objectId, HttpMethod.DELETE, OnDeletedObject, null);
    }
    public void DeleteRequest(string requestId)
    {
        Debug.Log("DeleteRequest: " + requestId);
        // Routed to OnNotificationsChanged, which reloads all requests after the delete whatever
        // its result.
        this.FBApi(requestId, HttpMethod.DELETE, OnNotificationsChanged, null);
    }

    /// <summary>
    /// Replaces userManager.CurrentUser with a UserData built from the response's top-level id,
    /// names and picture.
    /// </summary>
    private void DeserializeJSONProfile(string response)
    {
        Dictionary<string, object> dictionary = Json.Deserialize(response) as Dictionary<string, object>;
        UserData user = this.ParseUser(dictionary);
        userManager.CurrentUser = user;
    }

    /// <summary>
    /// Expects the Graph picture shape {data:{url:...}} and returns an empty string when data has
    /// no url key.
    /// </summary>
    private string DeserializePictureURLObject(object rawData)
    {
        Dictionary<string, object> dictionary = rawData as Dictionary<string, object>;
        dictionary = dictionary["data"] as Dictionary<string, object>;
        if (dictionary.ContainsKey("url"))
        {
            return (string)dictionary["url"];
        }
        return string.Empty;
    }

    private string DeserializePictureURLString(string response)
    {
        return DeserializePictureURLObject(Json.Deserialize(response));
    }

    /// <summary>
    /// Returns the response's data array, or an empty list when there is none.
    /// </summary>
    private List<object> DeserializeScores(string response)
    {
        Dictionary<string, object> dictionary = Json.Deserialize(response) as Dictionary<string, object>;
        object obj;
        List<object> result = new List<object>();
        if (dictionary.TryGetValue("data", out obj))
        {
            result = (List<object>)obj;
        }
        return result;
    }

    public void DoSomething(string message)
    {
    }

    /// <summary>
    /// Logs the query, method, callback and form fields (as JSON, or "null") before forwarding to
    /// FB.API.
    /// </summary>
    private void FBApi(string query, HttpMethod method, FacebookDelegate callback = null, Dictionary<string, string> formData = null)
    {
        Debug.Log(string.Format("query: {0}\nmethod: {1}\ncallback: {2}\nformdata:{3}", query, method, callback, formData == null ? "null" : Json.Serialize(formData)));
        FB.API(query, method, callback, formData);
    }

    private void FBAppRequest(string message, string[] to = null, List<object> filters = null, string[] excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate callback = null, string callbackObjectName = "")
    {
        FB.AppRequest(message, to, null, null, null, "", "", callback); 
    }

    private void FBAppRequest(string message, OGActionType actionType, string objectId, string[] to, string data = "", string title = "", FacebookDelegate callback = null, string callbackObject = "")
    {
        FB.AppRequest(message, actionType, objectId, to, data, title, callback);
    }

    private void FBFeed(string toId = "", string link = "", string linkName = "", string linkCaption = "", string linkDescription = "", string picture = "", string mediaSource = "", string actionName = "", string actionLink = "", string reference = "", Dictionary<string, string[]> properties = null, FacebookDelegate callback = null)
    {
        FB.Feed("", link, linkName, linkCaption, linkDescription, picture, "", "", "", "", null, callback);
    }

    private void FBInit(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
    {
        FB.Init(onInitComplete, onHideUnity, null);
    }

    private bool FBIsInitialized()
    {
        return FB.IsInitialized;
    }

    public bool FBIsLoggedIn()
    {
        return FB.IsLoggedIn;
    }

    private void FBLogin(string scope = "", FacebookDelegate callback = null)
    {
        FB.Login(scope, callback);
    }

    private void FBLogout()
    {
        FB.Logout();
    }

    /// <summary>
    /// Example: id 42 at 128 by 128 gives
    /// "/42/picture?g&amp;width=128&amp;height=128&amp;redirect=false". With redirect=false the
    /// Graph API answers with JSON holding the image url, which LoadPicture parses.
    /// </summary>
    private string GetPictureURL(string facebookID, int? width = null, int? height = null, string type = null)
    {
        string url = string.Format("/{0}/picture", facebookID);
        string query = width != null ? "&width=" + width.ToString() : string.Empty;
        query += height != null ? "&height=" + height.ToString() : string.Empty;
        query += type != null ? "&type=" + type : string.Empty;
        query += "&redirect=false";

        if (query != string.Empty)
        {
            url += "?g" + query;
        }
        return url;
    }

    /// <summary>
    /// One /me call with field expansion fetches the profile, up to 25 friends and up to 150
    /// invitable friends, e.g.
    /// "id,first_name,last_name,picture,friends.limit(25).fields(...),invitable_friends.limit(150).fields(...)".
    /// </summary>
    private void GetPlayerData()
    {
        string fieldsToRetrieve = string.Format("{0}{1}{2}", "id,first_name,last_name,picture,",
       string.Format("friends.limit({0}).fields(id,first_name,last_name,picture),", friendsPerRequest),
       string.Format("invitable_friends.limit({0}).fields(id,first_name,last_name,picture)", 150));
        this.FBApi("/me", HttpMethod.GET,this.OnPlayerDataRetrieved, new Dictionary<string, string> { { "fields", fieldsToRetrieve } });
    }

    /// <summary>
    /// Builds a map from permission name to whether its status is "granted"; on error the previous
    /// map is kept.
    /// </summary>
    private void GetUserPermissions()
    {
        FB.API("/me/permissions", HttpMethod.GET,
        delegate(FBResult result)
        {
            if (result.Error != null)
            {
                Debug.LogError("Error getting FB permissions: " + result.Error);
            }
            else
            {
                Dictionary<string, object> dictionary = Json.Deserialize(result.Text) as Dictionary<string, object>;
                List<object> list = dictionary["data"] as List<object>;
                // A fresh map on each fetch, so permissions missing from the latest answer
                // disappear; Add throws if a permission is listed twice.
                userFacebookPermissions = new Dictionary<string, bool>();
                foreach (object item in list)
                {
                    Dictionary<string, object> permission = item as Dictionary<string, object>;
                    string key = permission["permission"].ToString();
                    string status = permission["status"].ToString();
                    bool value = status.Equals("granted");
                    userFacebookPermissions.Add(key, value);
                }
            }
        }, null);
    }

    /// <summary>
    /// Stores the manager and starts SDK init; must run before Login or any request.
    /// </summary>
    public void Initialize(UserManager userManager)
    {
        this.userManager = userManager;
        StartCoroutine(this.InitializeCoroutine());

    }

    /// <summary>
    /// Polls once per frame. Time.deltaTime is scaled, so while OnHideUnity holds timeScale at 0
    /// the five seconds don't advance. Success is reported separately by OnInitializationComplete.
    /// </summary>
    private IEnumerator InitializeCoroutine()
    {
        float time = 0;
        this.FBInit(this.OnInitializationComplete, this.OnHideUnity, null);

        while (!this.FBIsInitialized() && time < 5.0f)
        {
            time += Time.deltaTime;
            yield return null;
        }

        if (!this.FBIsInitialized() && this.InitializedComplete != null)
        {
            this.InitializedComplete(this, new FacebookInitializedArgs(false));
        }
    }

    /// <summary>
    /// Collects the friends' ids and sends all of them one app request.
    /// </summary>
    public void InviteFriends(UserData[] friends, FacebookDelegate callback = null, string callbackObjectName = "")
    {
        var recipientIds = new List<string>();
        foreach (var friend in friends)
        {
            recipientIds.Add(friend.Id);
        }
        
        this.FBAppRequest("Come play with me!",  recipientIds.ToArray(), null, null, null, "", "", callback, callbackObjectName);
    }

    /// <summary>
    /// Two steps: the Graph call returns JSON with the real image url, which LoadPictureEnumerator
    /// then downloads. An error in the first step is only logged, and the callback never runs.
    /// </summary>
    private void LoadPicture(string url, LoadPictureCallback callback)
    {
        this.FBApi(url, HttpMethod.GET, delegate(FBResult result)
        {
            if (result.Error != null)
            {
                Debug.LogError(result.Error);
                return;
            }
            string pictureUrl = this.DeserializePictureURLString(result.Text);
            base.StartCoroutine(this.LoadPictureEnumerator(pictureUrl, callback));
        });
    }

    /// <summary>
    /// The callback runs at most once, only on a download without error; after 20 passes without
    /// success the coroutine ends silently.
    /// </summary>
    private IEnumerator LoadPictureEnumerator(string url, LoadPictureCallback callback)
    {
        var www = new WWW(url);
        int maxTries = 20, i = 0;

        do
        {
            yield return www;

            if (www.error == null)
            {
                callback(www.texture);
                yield break;
            }

            yield return null;
            www = new WWW(url);
            i++;
        }
        while (i < maxTries);
    }

    /// <summary>
    /// Default scope is email, public_profile and user_friends. If the SDK isn't initialized,
    /// listeners are told at once. An already logged-in user skips the dialog but still refetches
    /// profile and permissions.
    /// </summary>
    public void Login(string permissions = null)
    {
        Utils.WebLog(FBIsInitialized(), FBIsLoggedIn());
        if (permissions == null) permissions = "email,public_profile,user_friends";
        if (!this.FBIsInitialized())
        {
            OnLoginComplete();
            return;
        }
        if (!this.FBIsLoggedIn())
        {
            this.FBLogin(permissions, this.OnLogin);
        }
        else
        {
            OnLoginSuccessful();
            OnLoginComplete();
        }
    }

    public void Logout()
    {
        if (this.FBIsLoggedIn())
        {
            this.FBLogout();
        }
    }

    /// <summary>
    /// Runs and clears the pending callback whatever the post's outcome; the FBResult overload
    /// always passes an empty string.
    /// </summary>
    public void OnBragOutscoredFriend(string result)
    {
        Utils.WebLog(result, "RESULT!");

        if (bragOutscoredFriendCallback != null)
        {
            bragOutscoredFriendCallback();
            bragOutscoredFriendCallback = null;
        }
    }

    private void OnBragOutscoredFriend(FBResult result)
    {
        Utils.WebLog(result.ToString(), "FACE RESULT");
        this.OnBragOutscoredFriend(string.Empty);
    }

    private void OnBragPassedFriend(string result)
    {
        if (bragPassedFriendCallback != null)
        {
            bragPassedFriendCallback();
            bragPassedFriendCallback = null;
        }
    }

    private void OnBragPassedFriend(FBResult result)
    {
        this.OnBragPassedFriend(string.Empty);
    }

    public void OnDeletedObject(FBResult result)
    {
        Debug.Log(result.Text);
        if (result.Error != null)
        {
            Debug.Log("Object was not deleted: " + result.Error);
        }
    }

    public void OnHeartControlCreated(string result)
    {
        Utils.WebLog(result);
    }

    private void OnHeartControlCreated(FBResult result)
    {
        if (result.Error != null)
        {
            Debug.LogError("Heart control not created!");
        }
        this.OnHeartControlCreated(result.Text);
    }

    /// <summary>
    /// Stops game time while the Facebook overlay hides the game and sets it back to 1 afterward,
    /// overwriting any other timeScale.
    /// </summary>
    private void OnHideUnity(bool isGameVisible)
    {
        Time.timeScale = (!isGameVisible) ? 0 : 1;
    }

    private void OnInitializationComplete()
    {
        if (this.InitializedComplete != null)
        {
            this.InitializedComplete(this, new FacebookInitializedArgs(true));
        }
    }

    private void OnInvitableFriendsRetrieved(FBResult result)
    {
        if (result.Error != null)
        {
            return;
        }
        this.OnInvitableFriendsRetrieved(result.Text);
    }

    /// <summary>
    /// Clears the invitable list, then keeps a random window of at most 25 from the response.
    /// </summary>
    public void OnInvitableFriendsRetrieved(string result)
    {
        userManager.ClearFriends(true);
        this.ParseFriends(result, "invitable_friends", true, true);
    }

    /// <summary>
    /// Success is judged by FB.IsLoggedIn, not by result.Error; listeners are notified either way.
    /// </summary>
    private void OnLogin(FBResult result)
    {
        if (this.FBIsLoggedIn())
        {
            this.OnLoginSuccessful();
        }
        else
        {
            Debug.Log("FacebookWrapper.OnLogin: Failed with error: " + result.Error + " : " + result.Text);
        }
        this.OnLoginComplete();
    }

    private void OnLoginComplete()
    {
        if (this.LoginComplete != null)
        {
            this.LoginComplete(this, new LoggedInArgs(this.FBIsLoggedIn()));
        }
    }

    /// <summary>
    /// Starts two independent requests; neither waits for the other.
    /// </summary>
    private void OnLoginSuccessful()
    {
        this.GetPlayerData();
        this.GetUserPermissions();
    }

    public void OnNotificationsChanged(string result)
    {
        this.LoadNotifications();
    }

    private void OnNotificationsChanged(FBResult result)
    {
        this.OnNotificationsChanged(result.Text);
    }

    /// <summary>
    /// The profile is parsed first because CurrentUser, read below, is the user it creates.
    /// Invitable friends are cut to a random window, while regular friends are all kept.
    /// </summary>
    public void OnPlayerDataRetrieved(string result)
    {
        this.DeserializeJSONProfile(result);
        this.ParseFriends(result, "invitable_friends", true, true);
        this.ParseFriends(result, "friends", false);
        UserData user = userManager.CurrentUser;
        this.RetrievePicture(user);
        // Set once the picture request has started, so the flag can be true before the picture
        // arrives.
        user.InitializedFacebook = true;
    }

    /// <summary>
    /// Each error logs and requests the whole profile again; push notifications are set up only
    /// after a successful parse.
    /// </summary>
    private void OnPlayerDataRetrieved(FBResult result)
    {
        if (result.Error != null)
        {
            Debug.LogError(result.Error);
            this.GetPlayerData();
            return;
        }
        this.OnPlayerDataRetrieved(result.Text);
        Singleton<GlobalController>.Instance.NotificationManager.SetupPushNotifications();
    }

    public void OpenWebsite()
    {
        Debug.Log("OpenWebsite: " + this.siteURL);
        Application.OpenURL(this.siteURL);
    }

    /// <summary>
    /// Returns silently when key is absent. With subset, 150 entries give start = Random.Range(0,
    /// 125), say 40, and max = min(65, 150), so entries 40 to 64 are added. With 10 entries, start
    /// is 0 and max is 10, so all ten are added. Each added user also gets a picture request.
    /// </summary>
    private void ParseFriends(string response, string key, bool invitable, bool subset = false)
    {
        Dictionary<string, object> dictionary = Json.Deserialize(response) as Dictionary<string, object>;
        if (!dictionary.ContainsKey(key))
        {
            return;
        }
        dictionary = (dictionary[key] as Dictionary<string, object>);
        List<object> list = dictionary["data"] as List<object>;
        int count = list.Count;
        int start = 0;
        if (subset)
        {
            start = Mathf.Max(count - friendsPerRequest, 0);
            start = UnityEngine.Random.Range(0, start);
        }
        int max = (!subset) ? count : Mathf.Min(start + friendsPerRequest, count);
        for (int index = start; index < max; index++)
        {
            UserData user = ParseUser(list[index]);
            user.Invitable = invitable;
            userManager.AddFriend(user, invitable);
            RetrievePicture(user);
        }
    }

    /// <summary>
    /// Returns null for input that isn't a JSON object; a missing id, first_name or last_name
    /// throws. The picture url comes from picture.data.url when present, else an empty string.
    /// </summary>
    private UserData ParseUser(object rawData)
    {
        Dictionary<string, object> dictionary = rawData as Dictionary<string, object>;
        if (dictionary == null)
        {
            Debug.LogError("Data is invalid, could not create user.");
            return null;
        }
        var user = new UserData((string)dictionary["id"],
            (string)dictionary["first_name"],
            (string)dictionary["last_name"],
            dictionary.ContainsKey("picture") ? DeserializePictureURLObject(dictionary["picture"]) : string.Empty
        );
        return user;
    }

    /// <summary>
    /// Refetches only invitable friends (up to 150) and, when the call succeeds, replaces the
    /// current invitable list.
    /// </summary>
    public void RefreshInvitableFriends()
    {
        this.FBApi("/me", HttpMethod.GET, this.OnInvitableFriendsRetrieved, new Dictionary<string, string> { { "fields", "invitable_friends.limit(150).fields(id,first_name,last_name,picture)" } });
    }

    public void RegisterInitializationListener(InitializedHandler handler)
    {
        this.InitializedComplete += handler;
    }

    public void RegisterLoginListener(LoginHandler handler)
    {
        this.LoginComplete += handler;
    }

    /// <summary>
    /// A PictureURL of "me" means the image is looked up by id at 128x128 through the Graph API;
    /// any other value is downloaded directly.
    /// </summary>
    public void RetrievePicture(UserData user)
    {
        if (user.PictureURL == "me")
        {
            this.LoadPicture(this.GetPictureURL(user.Id, 128, 128, null), user.OnPictureRetrieved);
        }
        else
        {
            base.StartCoroutine(this.LoadPictureEnumerator(user.PictureURL, user.OnPictureRetrieved));
        }
    }

    /// <summary>
    /// Clears the list and raises OnUserChanged before the request goes out, so listeners see no
    /// notifications until OnLoadedNotifications refills them.
    /// </summary>
    public void LoadNotifications()
    {

        userManager.CurrentUser.UserNotifications.Clear();
        userManager.CurrentUser.OnUserChanged();

        Utils.WebLog("LoadNotifications");
        this.FBApi("me/apprequests", HttpMethod.GET, this.OnLoadedNotifications);
    }

    /// <summary>
    /// Entries without from, to or data are skipped. data must name a UserNotificationType member,
    /// case-insensitively, or Enum.Parse throws. OnUserChanged is raised once at the end, even when
    /// the response has no data.
    /// </summary>
    public void OnLoadedNotifications(string result)
    {
        Utils.WebLog(result);

        Dictionary<string, object> dictionary = Json.Deserialize(result) as Dictionary<string, object>;
        if (!dictionary.ContainsKey("data"))
        {
            Debug.LogWarning("Notifications object is empty. Skipping parse.");
            userManager.CurrentUser.OnUserChanged();
            return;
        }
        List<object> list = dictionary["data"] as List<object>;
        foreach (object item in list)
        {
            Dictionary<string, object> request = item as Dictionary<string, object>;
            if (request == null)
            {
                continue;
            }
            if (!request.ContainsKey("from") || !request.ContainsKey("to"))
            {
                continue;
            }
            if (!request.ContainsKey("data"))
            {
                continue;
            }
            Dictionary<string, object> fromDictionary = request["from"] as Dictionary<string, object>;
            Dictionary<string, object> toDictionary = request["to"] as Dictionary<string, object>;
            UserNotification userNotification = UserNotification.Create((string)request["id"], (string)fromDictionary["id"], (string)toDictionary["id"], (UserNotificationType)Enum.Parse(typeof(UserNotificationType), (string)request["data"], true));
            userManager.CurrentUser.AddExclusive(userNotification);
        }

        userManager.CurrentUser.OnUserChanged();
    }

    /// <summary>
    /// A failed call is only logged; its text is not parsed.
    /// </summary>
    public void OnLoadedNotifications(FBResult result)
    {
        if (result.Error != null)
        {
            Debug.Log("Error loading notifications!");
            return;
        }
        OnLoadedNotifications(result.Text);
    }

    /// <summary>
    /// The local list is cleared before anything else, even when the response has no data. Example:
    /// a timestamp 30 hours old gives TotalHours 30 &gt; 24, so that server object is deleted
    /// instead of kept.
    /// </summary>
    public void OnRetrievedHeartControls(string result)
    {
        userManager.CurrentUser.HeartControls.Clear();
        Dictionary<string, object> dictionary = Json.Deserialize(result) as Dictionary<string, object>;
        if (!dictionary.ContainsKey("data"))
        {
            Debug.LogWarning("HeartControl object is empty. Skipping parse.");
            return;
        }
        List<object> list = dictionary["data"] as List<object>;
        foreach (object item in list)
        {
            Dictionary<string, object> heartControl = item as Dictionary<string, object>;
            Dictionary<string, object> data = heartControl["data"] as Dictionary<string, object>;
            string timestamp = (string)data["timestamp"];
            if (DateTime.UtcNow.CalculateTimeSpan(timestamp).TotalHours > 24)
            {
                this.DeleteObject((string)heartControl["id"]);
            }
            else
            {
                userManager.CurrentUser.HeartControls.Add(new HeartControl((string)data["receiverid"], (string)data["type"], timestamp));
            }
        }
    }

    private void OnRetrievedHeartControls(FBResult result)
    {
        if (result.Error != null)
        {
            return;
        }
        this.OnRetrievedHeartControls(result.Text);
    }

    /// <summary>
    /// A successful answer replaces CurrentUser.HeartControls through OnRetrievedHeartControls; a
    /// failed one leaves them.
    /// </summary>
    public void RetrieveHeartControls()
    {
        this.FBApi("me/objects/parigami:heartcontrol", HttpMethod.GET, this.OnRetrievedHeartControls);
    }
        
    /// <summary>
    /// Recipients that CanSendMessage rejects are dropped, and each remaining one gets a heart
    /// control. All of them then share one app request whose data is the type name, which
    /// OnLoadedNotifications parses back into the enum; with none left, nothing is sent.
    /// HeartRequest goes out as AskFor, every other type as Send.
    /// </summary>
    public void SendMessage(string[] recipientIds, UserNotificationType type, string message)
    {
        var idToSend = new List<string>();
        foreach (string id in recipientIds)
        {
            if (!userManager.CurrentUser.CanSendMessage(id, type.ToString()))
            {
                Debug.LogWarning("Attempted to send more than one request of the same type to the same user in less than 24 hours");
                continue;
            }
            this.CreateHeartControl(id, type);
            idToSend.Add(id);
        }
        if (idToSend.Count == 0)
        {
            return;
        }
        OGActionType actiontype = type == UserNotificationType.HeartRequest ? OGActionType.AskFor : OGActionType.Send;

        this.FBAppRequest(message,  actiontype, notificationObjectId, idToSend.ToArray(),type.ToString());
    }

    public void UnregisterInitializationListener(InitializedHandler handler)
    {
        this.InitializedComplete -= handler;
    }

    public void UnregisterLoginListener(LoginHandler handler)
    {
        this.LoginComplete -= handler;
    }

    /// <summary>
    /// Refreshes the timestamp of every record with this receiver and type, and adds a new record
    /// only when none match.
    /// </summary>
    private void UpdateHeartControl(string recipientId, string type, string timestamp)
    {
        var hasFound = false;
        foreach (var heartControl in userManager.CurrentUser.HeartControls)
        {
            if (heartControl.ReceiverId == recipientId && heartControl.Type == type)
            {
                heartControl.Timestamp = timestamp;
                hasFound = true;
            }
        }
        if (!hasFound)
        {
            userManager.CurrentUser.HeartControls.Add(new HeartControl(recipientId, type, timestamp));
        }
    }
}
