// Stand-in for the Parse SDK's ParseObject, ParseUser, ParseInstallation and ParseACL: rows kept by ParseClient's local store.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace Parse
{
    public class ParseObject
    {
        internal Dictionary<string, object> Fields = new Dictionary<string, object>();

        public ParseObject(string className)
        {
            this.ClassName = className;
        }

        public string ClassName { get; private set; }

        public string ObjectId { get; internal set; }

        public DateTime? CreatedAt { get; internal set; }

        public DateTime? UpdatedAt { get; internal set; }

        public ParseACL ACL { get; set; }

        public object this[string key]
        {
            get { return this.Fields[key]; }
            set { this.Fields[key] = value; }
        }

        public static ParseQuery<ParseObject> GetQuery(string className)
        {
            return new ParseQuery<ParseObject>(className);
        }

        public static ParseObject CreateWithoutData(string className, string objectId)
        {
            ParseObject parseObject = Create(className);
            parseObject.ObjectId = objectId;
            return parseObject;
        }

        public T Get<T>(string key)
        {
            object value = this.Fields[key];
            return value is T ? (T)value : (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }

        public T GetValue<T>(string key)
        {
            return this.Get<T>(key);
        }

        public void SetValue(string key, object value)
        {
            this.Fields[key] = value;
        }

        /// <summary>
        /// Saves at once to the local file and returns a finished or faulted task, where the Parse
        /// SDK sends the row to the server.
        /// </summary>
        public Task SaveAsync()
        {
            try
            {
                ParseClient.Save(this);
                return Task.CompletedTask;
            }
            catch (Exception exception)
            {
                return Task.FromException(exception);
            }
        }

        public static ParseObject Create(string className)
        {
            return className == "_User" ? new ParseUser() : className == "_Installation" ? new ParseInstallation() : new ParseObject(className);
        }

        internal ParseObject Clone()
        {
            ParseObject copy = Create(this.ClassName);
            copy.ObjectId = this.ObjectId;
            copy.CreatedAt = this.CreatedAt;
            copy.UpdatedAt = this.UpdatedAt;
            copy.ACL = this.ACL;
            copy.Fields = new Dictionary<string, object>(this.Fields);
            return copy;
        }
    }

    public class ParseUser : ParseObject
    {
        public ParseUser() : base("_User")
        {
        }

        public static ParseUser CurrentUser { get; internal set; }

        public static void LogOut()
        {
            CurrentUser = null;
        }
    }

    public class ParseInstallation : ParseObject
    {
        public ParseInstallation() : base("_Installation")
        {
        }

        public static ParseQuery<ParseInstallation> Query
        {
            get { return new ParseQuery<ParseInstallation>("_Installation"); }
        }
    }

    public class ParseACL
    {
        /// <summary>
        /// The owner is ignored and no access rule is kept, where in the Parse SDK this constructor
        /// gives the owner read and write access.
        /// </summary>
        public ParseACL(ParseUser owner)
        {
        }

        public bool PublicReadAccess { get; set; }
    }
}
