// Stand-in for the Parse SDK's ParseQuery<T>: equality filters, one descending sort key and a limit over ParseClient's local store.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Parse
{
    public class ParseQuery<T> where T : ParseObject
    {
        private readonly string className;
        private Dictionary<string, object> equalTo = new Dictionary<string, object>();
        private string orderKey;
        /// <summary>
        /// Without Limit every match is returned, where a Parse server returns at most 100 rows
        /// unless a limit is set.
        /// </summary>
        private int limit = int.MaxValue;

        public ParseQuery(string className)
        {
            this.className = className;
        }

        public ParseQuery<T> WhereEqualTo(string key, object value)
        {
            ParseQuery<T> query = this.Copy();
            query.equalTo[key] = value;
            return query;
        }

        public ParseQuery<T> OrderByDescending(string key)
        {
            ParseQuery<T> query = this.Copy();
            query.orderKey = key;
            return query;
        }

        public ParseQuery<T> Limit(int count)
        {
            ParseQuery<T> query = this.Copy();
            query.limit = count;
            return query;
        }

        /// <summary>
        /// Runs synchronously against ParseClient's local store and returns an already finished
        /// task.
        /// </summary>
        public Task<IEnumerable<T>> FindAsync()
        {
            IEnumerable<ParseObject> found = this.Matches();
            if (this.orderKey != null)
            {
                found = found.OrderByDescending(o => Value(o, this.orderKey), Comparer<object>.Default);
            }

            return Task.FromResult<IEnumerable<T>>(found.Take(this.limit).Select(o => (T)o.Clone()).ToList());
        }

        public Task<int> CountAsync()
        {
            return Task.FromResult(this.Matches().Count());
        }

        private IEnumerable<ParseObject> Matches()
        {
            Dictionary<string, ParseObject> rows;
            ParseClient.Objects.TryGetValue(this.className, out rows);
            return (rows ?? new Dictionary<string, ParseObject>()).Values.Where(o => this.equalTo.All(pair => Equals(Value(o, pair.Key), Widen(pair.Value)))).ToList();
        }

        // The value a query compares or sorts by: a timestamp, or a field.
        private static object Value(ParseObject parseObject, string key)
        {
            object value;
            if (key == "updatedAt" || key == "createdAt")
            {
                return key == "updatedAt" ? parseObject.UpdatedAt : parseObject.CreatedAt;
            }

            parseObject.Fields.TryGetValue(key, out value);
            return Widen(value);
        }

        // Numbers compare as double, since the file gives back an int as a long.
        private static object Widen(object value)
        {
            IConvertible number = value as IConvertible;
            bool isNumber = number != null && number.GetTypeCode() >= TypeCode.SByte && number.GetTypeCode() <= TypeCode.Decimal;
            return isNumber ? Convert.ToDouble(value) : value;
        }

        private ParseQuery<T> Copy()
        {
            ParseQuery<T> query = (ParseQuery<T>)this.MemberwiseClone();
            query.equalTo = new Dictionary<string, object>(this.equalTo);
            return query;
        }
    }
}
