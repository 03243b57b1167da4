// Stand-in for the Parse SDK's ParseFacebookUtils, ParseCloud, ParsePush and ParseException, working on ParseClient's local store.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Parse
{
    public static class ParseFacebookUtils
    {
        // Logs in as the "_User" row that holds this facebook id, making the row on the first login.
        public static Task LogInAsync(string userId, string accessToken, DateTime expiration)
        {
            ParseUser user = new ParseQuery<ParseUser>("_User").WhereEqualTo("facebookId", userId).FindAsync().Result.FirstOrDefault() ?? new ParseUser();
            user["facebookId"] = userId;
            user["facebookAccessToken"] = accessToken;
            user["facebookExpiration"] = expiration;
            Task save = user.SaveAsync();
            ParseUser.CurrentUser = save.IsFaulted ? ParseUser.CurrentUser : user;
            return save;
        }
    }

    public static class ParseCloud
    {
        public static Task<T> CallFunctionAsync<T>(string name, IDictionary<string, object> parameters)
        {
            if (name == "getServerTime")
            {
                return Task.FromResult((T)(object)DateTime.UtcNow);
            }

            return Task.FromException<T>(new ParseException(ParseException.ErrorCode.ScriptFailed, "Unknown cloud function: " + name));
        }
    }

    public class ParsePush
    {
        // Keeps the push in the store: a "_Push" row for each installation the query finds, with the installation's id and the data.
        public static Task SendDataAsync(IDictionary<string, object> data, ParseQuery<ParseInstallation> query)
        {
            foreach (ParseInstallation installation in query.FindAsync().Result)
            {
                ParseObject push = new ParseObject("_Push");
                push["installation"] = installation.ObjectId;
                foreach (KeyValuePair<string, object> pair in data)
                {
                    push[pair.Key] = pair.Value;
                }

                ParseClient.Save(push);
            }

            return Task.CompletedTask;
        }
    }

    public class ParseException : Exception
    {
        public ParseException(ErrorCode code, string message) : base(message)
        {
            this.Code = code;
        }

        public enum ErrorCode
        {
            ObjectNotFound = 101,
            ScriptFailed = 141,
        }

        public ErrorCode Code { get; private set; }
    }
}
