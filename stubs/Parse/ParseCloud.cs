// Stand-in for the Parse SDK's ParseFacebookUtils, ParseCloud and ParseException, working on ParseClient's local store.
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
