// Stand-in for the Parse cloud backend: every object kept by class and objectId in memory and in one JSON file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Parse
{
    /// <summary>
    /// Unlike the Parse SDK's ParseClient, which sets up the connection to a Parse server, this
    /// class has no Initialize and keeps every row in memory and in one JSON file at StorePath.
    /// </summary>
    public static class ParseClient
    {
        private static string storePath;
        private static string loadedPath;
        private static Dictionary<string, Dictionary<string, ParseObject>> objects;

        public static string StorePath
        {
            get { return storePath ?? Path.Combine(Application.persistentDataPath, "parse.json"); }
            set { storePath = value; }
        }

        internal static Dictionary<string, Dictionary<string, ParseObject>> Objects
        {
            get
            {
                if (objects == null || StorePath != loadedPath)
                {
                    loadedPath = StorePath;
                    objects = File.Exists(loadedPath) ? Read(loadedPath) : new Dictionary<string, Dictionary<string, ParseObject>>();
                }

                return objects;
            }
        }

        internal static void Save(ParseObject parseObject)
        {
            Dictionary<string, ParseObject> rows;
            if (!Objects.TryGetValue(parseObject.ClassName, out rows))
            {
                rows = Objects[parseObject.ClassName] = new Dictionary<string, ParseObject>();
            }

            // A new row gets ten hex characters cut from a Guid as its id, where the Parse server
            // assigns ids itself.
            parseObject.ObjectId = parseObject.ObjectId ?? Guid.NewGuid().ToString("N").Substring(0, 10);
            parseObject.UpdatedAt = DateTime.UtcNow;
            parseObject.CreatedAt = parseObject.CreatedAt ?? parseObject.UpdatedAt;
            rows[parseObject.ObjectId] = parseObject.Clone();

            // File: { class: { objectId: { "CreatedAt", "UpdatedAt", "Fields": { key: value } } } }, a DateTime value as { "Date": iso }.
            var file = Objects.ToDictionary(table => table.Key, table => table.Value.ToDictionary(row => row.Key, row => new
            {
                row.Value.CreatedAt,
                row.Value.UpdatedAt,
                Fields = row.Value.Fields.ToDictionary(f => f.Key, f => f.Value is DateTime ? new Dictionary<string, object> { { "Date", f.Value } } : f.Value),
            }));
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(loadedPath)));
            File.WriteAllText(loadedPath, JsonSerializer.Serialize(file, new JsonSerializerOptions { WriteIndented = true }));
        }

        private static Dictionary<string, Dictionary<string, ParseObject>> Read(string path)
        {
            Dictionary<string, Dictionary<string, ParseObject>> all = new Dictionary<string, Dictionary<string, ParseObject>>();
            using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(path)))
            {
                foreach (JsonProperty table in document.RootElement.EnumerateObject())
                {
                    all[table.Name] = new Dictionary<string, ParseObject>();
                    foreach (JsonProperty row in table.Value.EnumerateObject())
                    {
                        ParseObject parseObject = ParseObject.CreateWithoutData(table.Name, row.Name);
                        parseObject.CreatedAt = row.Value.GetProperty("CreatedAt").GetDateTime();
                        parseObject.UpdatedAt = row.Value.GetProperty("UpdatedAt").GetDateTime();
                        foreach (JsonProperty field in row.Value.GetProperty("Fields").EnumerateObject())
                        {
                            parseObject.Fields[field.Name] = FromJson(field.Value);
                        }

                        all[table.Name][row.Name] = parseObject;
                    }
                }
            }

            return all;
        }

        private static object FromJson(JsonElement value)
        {
            long whole;
            switch (value.ValueKind)
            {
                case JsonValueKind.String: return value.GetString();
                case JsonValueKind.Number: return value.TryGetInt64(out whole) ? (object)whole : value.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                case JsonValueKind.Object: return value.GetProperty("Date").GetDateTime();
                default: return null;
            }
        }
    }
}
