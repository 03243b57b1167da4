// Stand-in for the Facebook Unity SDK's FB class: signs in as the current account of a JSON file and answers from that file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Facebook;

/// <summary>
/// Each call reads AccountFile afresh (copied from the template Facebook/facebook.json in the
/// program's folder when missing) and writes it back after a change. Callbacks run at once.
/// File: {current, last_id, accounts:[{id, first_name, last_name, friends:[ids],
/// invitable_friends:[{id, first_name, last_name}]}], requests:[...], objects:[...], posts:[...]}.
/// </summary>
public static class FB
{
    private static readonly JsonSerializerOptions fileOptions = new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    private static string accountFile;
    private static string scope = "";

    public static string AccountFile
    {
        get { return accountFile ?? Path.Combine(UnityEngine.Application.persistentDataPath, "facebook.json"); }
        set { accountFile = value; }
    }

    public static string AccessToken { get; private set; } = "";

    public static string UserId { get; private set; } = "";

    public static bool IsInitialized { get; private set; }

    public static bool IsLoggedIn { get; private set; }

    /// <summary>
    /// Unlike the SDK, which calls onHideUnity when its dialogs hide or show the game, this stub
    /// never calls it and ignores authResponse.
    /// </summary>
    public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
    {
        IsInitialized = true;
        if (onInitComplete != null)
        {
            onInitComplete();
        }
    }

    /// <summary>
    /// Logs in as the file's "current" account with every permission of the scope granted.
    /// </summary>
    public static void Login(string scope = "", FacebookDelegate callback = null)
    {
        FB.scope = scope ?? "";
        UserId = (string)Load()["current"];
        // A random hex string made here, not a token issued by Facebook as the SDK's login gives.
        AccessToken = Guid.NewGuid().ToString("N");
        IsLoggedIn = true;
        Answer(callback, new JsonObject { ["is_logged_in"] = true, ["user_id"] = UserId, ["access_token"] = AccessToken });
    }

    public static void Logout()
    {
        IsLoggedIn = false;
        UserId = "";
        AccessToken = "";
        scope = "";
    }

    /// <summary>
    /// No HTTP request is sent, unlike the SDK: only the paths Graph knows are answered from the
    /// file, and any other fails with code 100 even where the Graph API would answer it.
    /// </summary>
    public static void API(string query, HttpMethod method, FacebookDelegate callback = null, Dictionary<string, string> formData = null)
    {
        if (!IsLoggedIn)
        {
            Fail(callback, 190, "Not logged in");
            return;
        }
        Dictionary<string, string> form = formData != null ? new Dictionary<string, string>(formData) : new Dictionary<string, string>();
        string[] parts = query.TrimStart('/').Split('?');
        if (parts.Length > 1)
        {
            foreach (string pair in parts[1].Split('&'))
            {
                string[] keyValue = pair.Split('=');
                if (keyValue.Length == 2)
                {
                    form[keyValue[0]] = Uri.UnescapeDataString(keyValue[1]);
                }
            }
        }
        string[] path = parts[0].Split('/');
        if (path[0] == "me")
        {
            path[0] = UserId;
        }
        JsonObject store = Load();
        JsonNode answer = Graph(store, path, method, form);
        if (answer == null)
        {
            Fail(callback, 100, "Unsupported " + method + " request: " + query);
            return;
        }
        Answer(callback, answer);
    }

    /// <summary>
    /// filters, excludeIds and maxRecipients are ignored, and with recipients given no dialog is
    /// shown, where the SDK opens its request dialog.
    /// </summary>
    public static void AppRequest(string message, string[] to = null, List<object> filters = null, string[] excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate callback = null)
    {
        Request(message, null, null, to, data, title, callback);
    }

    public static void AppRequest(string message, OGActionType actionType, string objectId, string[] to, string data = "", string title = "", FacebookDelegate callback = null)
    {
        Request(message, actionType, objectId, to, data, title, callback);
    }

    /// <summary>
    /// No feed dialog opens, unlike the SDK: the post is stored at once, and mediaSource,
    /// actionName, actionLink, reference and properties are ignored.
    /// </summary>
    public static void Feed(string toId = "", string link = "", string linkName = "", string linkCaption = "", string linkDescription = "", string picture = "", string mediaSource = "", string actionName = "", string actionLink = "", string reference = "", Dictionary<string, string[]> properties = null, FacebookDelegate callback = null)
    {
        if (!IsLoggedIn)
        {
            Fail(callback, 190, "Not logged in");
            return;
        }
        JsonObject store = Load();
        string id = UserId + "_" + NewId(store);
        store["posts"].AsArray().Add(new JsonObject
        {
            ["id"] = id,
            ["from"] = From(store),
            ["to"] = string.IsNullOrEmpty(toId) ? UserId : toId,
            ["link"] = link,
            ["name"] = linkName,
            ["caption"] = linkCaption,
            ["description"] = linkDescription,
            ["picture"] = picture
        });
        Save(store);
        Answer(callback, new JsonObject { ["id"] = id });
    }

    /// <summary>
    /// Stores one request per recipient, with id "&lt;request&gt;_&lt;recipient&gt;"; no recipients
    /// opens the dialog to pick them (logged) and answers as closed without sending.
    /// </summary>
    private static void Request(string message, OGActionType actionType, string objectId, string[] to, string data, string title, FacebookDelegate callback)
    {
        if (!IsLoggedIn)
        {
            Fail(callback, 190, "Not logged in");
            return;
        }
        if (to == null || to.Length == 0)
        {
            UnityEngine.Debug.Log("App request dialog: pick the recipients");
            Answer(callback, new JsonObject { ["cancelled"] = true });
            return;
        }
        JsonObject store = Load();
        string requestId = NewId(store);
        foreach (string id in to)
        {
            JsonObject request = new JsonObject
            {
                ["id"] = requestId + "_" + id,
                ["from"] = From(store),
                ["to"] = new JsonObject { ["id"] = id },
                ["message"] = message
            };
            // As on the Graph API, empty fields are left out.
            if (!string.IsNullOrEmpty(data))
            {
                request["data"] = data;
            }
            if (!string.IsNullOrEmpty(title))
            {
                request["title"] = title;
            }
            if (actionType != null)
            {
                request["action_type"] = actionType.ToString();
                request["object_id"] = objectId;
            }
            store["requests"].AsArray().Add(request);
        }
        Save(store);
        Answer(callback, new JsonObject { ["request"] = requestId, ["to"] = new JsonArray(to.Select(id => (JsonNode)id).ToArray()) });
    }

    /// <summary>
    /// Answers a graph path whose "me" is already replaced by the user id, or null when it is not
    /// one the stand-in knows.
    /// </summary>
    private static JsonNode Graph(JsonObject store, string[] path, HttpMethod method, Dictionary<string, string> form)
    {
        if (method == HttpMethod.DELETE && path.Length == 1)
        {
            foreach (string list in new[] { "requests", "objects" })
            {
                JsonArray items = store[list].AsArray();
                JsonNode item = items.FirstOrDefault(x => (string)x["id"] == path[0]);
                if (item != null)
                {
                    items.Remove(item);
                    Save(store);
                    return new JsonObject { ["success"] = true };
                }
            }
            return null;
        }
        if (path.Length == 3 && path[0] == UserId && path[1] == "objects")
        {
            if (method == HttpMethod.POST)
            {
                return CreateObject(store, path[2], form["object"]);
            }
            return Data(store["objects"].AsArray().Where(x => (string)x["owner"] == UserId && (string)x["type"] == path[2]));
        }
        if (method != HttpMethod.GET)
        {
            return null;
        }
        string fields;
        if (path.Length == 1 && Account(store, path[0]) != null)
        {
            return Person(store, Account(store, path[0]), form.TryGetValue("fields", out fields) ? fields : "id,name");
        }
        if (path.Length == 2 && path[1] == "picture")
        {
            return Picture(path[0]);
        }
        if (path.Length == 2 && path[0] == UserId && path[1] == "permissions")
        {
            // Each permission of the login scope is reported as granted and none as declined,
            // since no login dialog lets the user refuse one as Facebook's does.
            IEnumerable<string> names = new[] { "public_profile" }.Concat(scope.Split(',')).Select(s => s.Trim()).Where(s => s != "").Distinct();
            return new JsonObject { ["data"] = new JsonArray(names.Select(s => (JsonNode)new JsonObject { ["permission"] = s, ["status"] = "granted" }).ToArray()) };
        }
        if (path.Length == 2 && path[0] == UserId && path[1] == "apprequests")
        {
            return Data(store["requests"].AsArray().Where(x => (string)x["to"]["id"] == UserId));
        }
        return null;
    }

    /// <summary>
    /// "og:" properties of the posted object become its own fields, the app's "ns:" properties go
    /// under data without the prefix.
    /// </summary>
    private static JsonNode CreateObject(JsonObject store, string type, string objectJson)
    {
        JsonObject data = new JsonObject();
        JsonObject created = new JsonObject { ["id"] = NewId(store), ["owner"] = UserId, ["type"] = type, ["data"] = data };
        foreach (KeyValuePair<string, JsonNode> pair in JsonNode.Parse(objectJson).AsObject())
        {
            JsonNode value = pair.Value == null ? null : pair.Value.DeepClone();
            if (pair.Key.StartsWith("og:"))
            {
                created[pair.Key.Substring(3)] = value;
            }
            else
            {
                data[pair.Key.Substring(pair.Key.IndexOf(':') + 1)] = value;
            }
        }
        store["objects"].AsArray().Add(created);
        Save(store);
        return new JsonObject { ["id"] = created["id"].DeepClone() };
    }

    /// <summary>
    /// Builds the fields asked, e.g. "id,first_name,picture,friends.limit(25).fields(id,first_name)".
    /// </summary>
    private static JsonObject Person(JsonObject store, JsonNode account, string fields)
    {
        JsonObject person = new JsonObject();
        foreach (string field in SplitFields(fields))
        {
            string name = Regex.Match(field, @"^\w+").Value;
            Match limit = Regex.Match(field, @"\.limit\((\d+)\)");
            Match subFields = Regex.Match(field, @"\.fields\((.*)\)");
            switch (name)
            {
                case "id":
                case "first_name":
                case "last_name":
                    person[name] = (string)account[name];
                    break;
                case "name":
                    person[name] = Name(account);
                    break;
                case "picture":
                    person[name] = Picture((string)account["id"]);
                    break;
                case "friends":
                case "invitable_friends":
                    JsonArray list = new JsonArray();
                    foreach (JsonNode entry in (account[name] as JsonArray) ?? new JsonArray())
                    {
                        JsonNode friend = name == "friends" ? Account(store, (string)entry) : entry;
                        if (friend != null && (!limit.Success || list.Count < int.Parse(limit.Groups[1].Value)))
                        {
                            list.Add(Person(store, friend, subFields.Success ? subFields.Groups[1].Value : "id,name"));
                        }
                    }
                    person[name] = new JsonObject { ["data"] = list };
                    break;
            }
        }
        return person;
    }

    private static List<string> SplitFields(string fields)
    {
        List<string> parts = new List<string>();
        int depth = 0, start = 0;
        for (int i = 0; i <= fields.Length; i++)
        {
            if (i == fields.Length || (fields[i] == ',' && depth == 0))
            {
                parts.Add(fields.Substring(start, i - start).Trim());
                start = i + 1;
            }
            else if (fields[i] == '(')
            {
                depth++;
            }
            else if (fields[i] == ')')
            {
                depth--;
            }
        }
        return parts;
    }

    private static JsonObject Picture(string id)
    {
        return new JsonObject { ["data"] = new JsonObject { ["url"] = "https://graph.facebook.com/" + id + "/picture" } };
    }

    private static JsonObject Data(IEnumerable<JsonNode> items)
    {
        return new JsonObject { ["data"] = new JsonArray(items.Select(x => x.DeepClone()).ToArray()) };
    }

    private static JsonNode Account(JsonObject store, string id)
    {
        return store["accounts"].AsArray().FirstOrDefault(x => (string)x["id"] == id);
    }

    private static string Name(JsonNode account)
    {
        return account == null ? "" : (string)account["first_name"] + " " + (string)account["last_name"];
    }

    private static JsonObject From(JsonObject store)
    {
        return new JsonObject { ["id"] = UserId, ["name"] = Name(Account(store, UserId)) };
    }

    private static string NewId(JsonObject store)
    {
        long next = ((long?)store["last_id"] ?? 0) + 1;
        store["last_id"] = next;
        return next.ToString();
    }

    private static JsonObject Load()
    {
        string path = AccountFile;
        if (!File.Exists(path))
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.Copy(Path.Combine(AppContext.BaseDirectory, "Facebook", "facebook.json"), path);
        }
        return JsonNode.Parse(File.ReadAllText(path)).AsObject();
    }

    private static void Save(JsonObject store)
    {
        File.WriteAllText(AccountFile, store.ToJsonString(fileOptions));
    }

    private static void Answer(FacebookDelegate callback, JsonNode answer, string error = null)
    {
        if (callback != null)
        {
            callback(new FBResult(answer.ToJsonString(), error));
        }
    }

    private static void Fail(FacebookDelegate callback, int code, string message)
    {
        Answer(callback, new JsonObject { ["error_code"] = code, ["error_message"] = message }, message);
    }
}
