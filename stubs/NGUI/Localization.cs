// Stand-in for NGUI's Localization: the Resources/Localization CSV (KEY,<language>,...) read into one table per language.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Localization
{
    private static Dictionary<string, string[]> table;
    private static string[] languages;
    private static string currentLanguage;

    /// <summary>The language in use, kept in PlayerPrefs "Language"; setting it tells every object through OnLocalize.</summary>
    public static string language
    {
        get
        {
            Load();
            return currentLanguage ?? (currentLanguage = PlayerPrefs.GetString("Language", languages.FirstOrDefault() ?? "English"));
        }
        set
        {
            Load();
            if (!languages.Contains(value) || value == currentLanguage)
                return;
            currentLanguage = value;
            PlayerPrefs.SetString("Language", value);
            NGUITools.Broadcast("OnLocalize");
        }
    }

    /// <summary>Forgets the table and the language, so that both are read again.</summary>
    public static void Reload()
    {
        table = null;
        currentLanguage = null;
    }

    private static void Load()
    {
        if (table != null)
            return;
        table = new Dictionary<string, string[]>();
        languages = new string[0];
        TextAsset asset = Resources.Load<TextAsset>("Localization");
        if (asset == null)
            return;
        List<List<string>> rows = ParseCsv(asset.text);
        if (rows.Count == 0)
            return;
        languages = rows[0].Skip(1).ToArray();
        foreach (List<string> row in rows.Skip(1))
            if (row.Count > 0 && row[0].Length > 0)
                table[row[0]] = row.Skip(1).ToArray();
    }

    private static List<List<string>> ParseCsv(string text)
    {
        List<List<string>> rows = new List<List<string>>();
        List<string> row = new List<string>();
        StringBuilder cell = new StringBuilder();
        bool quoted = false;
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (quoted)
            {
                if (c == '"' && i + 1 < text.Length && text[i + 1] == '"')
                    cell.Append(text[++i]);
                else if (c == '"')
                    quoted = false;
                else
                    cell.Append(c);
            }
            else if (c == '"')
                quoted = true;
            else if (c == ',')
            {
                row.Add(cell.ToString());
                cell.Clear();
            }
            else if (c == '\n' || c == '\r')
            {
                if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
                    i++;
                row.Add(cell.ToString());
                cell.Clear();
                rows.Add(row);
                row = new List<string>();
            }
            else
                cell.Append(c);
        }
        if (cell.Length > 0 || row.Count > 0)
        {
            row.Add(cell.ToString());
            rows.Add(row);
        }
        return rows;
    }

    public static bool Exists(string key)
    {
        Load();
        return table.ContainsKey(key);
    }

    /// <summary>The key's text in the current language (the first language's where that cell is empty); the key itself when unknown.</summary>
    public static string Get(string key, bool warnIfMissing = true)
    {
        Load();
        if (key == null)
            return null;
        if (!table.TryGetValue(key, out string[] values))
        {
            if (warnIfMissing)
                Debug.LogWarning("Localization key not found: '" + key + "' for language " + language);
            return key;
        }
        int index = System.Array.IndexOf(languages, language);
        string text = index >= 0 && index < values.Length ? values[index] : "";
        return string.IsNullOrEmpty(text) && values.Length > 0 ? values[0] : text;
    }
}
