/*
 * Typed getters and setters for PlayerPrefs, each keyed by the preference's ToString(). The int,
 * bool and float pairs map straight onto PlayerPrefs. Dates and arrays are encoded as strings. The
 * int and bool arrays are built on GetStringArray and SetStringArray, so they share its separator
 * and its empty-string handling.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// PlayerPrefs under the name of a PlayerPreference. Bools are kept as 0/1, dates as UTC ticks,
/// arrays as one string with '|' between the items; a missing array reads as empty.
/// </summary>
public static class PlayerPreferenceExtension
{
    private const char Separator = '|';

    public static int GetInt(this PlayerPreference preference, int defaultValue = 0)
    {
        // Every accessor uses preference.ToString() as the key, so all typed views of one
        // preference read and write the same stored entry.
        return PlayerPrefs.GetInt(preference.ToString(), defaultValue);
    }

    public static void SetInt(this PlayerPreference preference, int value)
    {
        PlayerPrefs.SetInt(preference.ToString(), value);
    }

    public static bool GetBool(this PlayerPreference preference, bool defaultValue = false)
    {
        // Any nonzero stored int reads as true. A value written as 2 by SetInt therefore reads
        // back as true.
        return PlayerPrefs.GetInt(preference.ToString(), defaultValue ? 1 : 0) != 0;
    }

    public static void SetBool(this PlayerPreference preference, bool value)
    {
        PlayerPrefs.SetInt(preference.ToString(), value ? 1 : 0);
    }

    public static float GetFloat(this PlayerPreference preference, float defaultValue = 0f)
    {
        return PlayerPrefs.GetFloat(preference.ToString(), defaultValue);
    }

    public static void SetFloat(this PlayerPreference preference, float value)
    {
        PlayerPrefs.SetFloat(preference.ToString(), value);
    }

    /// <summary>The stored UTC date and time; now, when none is stored.</summary>
    public static DateTime GetDateTime(this PlayerPreference preference)
    {
        long ticks;
        string value = PlayerPrefs.GetString(preference.ToString(), "");
        // Parsing with the invariant culture mirrors how SetDateTime writes. An empty or
        // unparsable string returns the current UTC time instead of throwing.
        return long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out ticks) ? new DateTime(ticks, DateTimeKind.Utc) : DateTime.UtcNow;
    }

    public static void SetDateTime(this PlayerPreference preference, DateTime value)
    {
        // A local DateTime is converted to its UTC instant before its ticks are saved, so
        // GetDateTime returns the same instant with Kind Utc.
        PlayerPrefs.SetString(preference.ToString(), value.ToUniversalTime().Ticks.ToString(CultureInfo.InvariantCulture));
    }

    public static string[] GetStringArray(this PlayerPreference preference)
    {
        string value = PlayerPrefs.GetString(preference.ToString(), "");
        // Split on an empty string would yield one empty item, and this check prevents that. So
        // SetStringArray(new[] { "" }) stores "", which reads back with zero items.
        return value.Length == 0 ? new string[0] : value.Split(Separator);
    }

    public static void SetStringArray(this PlayerPreference preference, string[] values)
    {
        PlayerPrefs.SetString(preference.ToString(), string.Join(Separator.ToString(), values));
    }

    public static int[] GetIntArray(this PlayerPreference preference)
    {
        // int.Parse throws FormatException if any stored item is not an integer.
        return preference.GetStringArray().Select(s => int.Parse(s, CultureInfo.InvariantCulture)).ToArray();
    }

    public static void SetIntArray(this PlayerPreference preference, int[] values)
    {
        preference.SetStringArray(values.Select(v => v.ToString(CultureInfo.InvariantCulture)).ToArray());
    }

    public static bool[] GetBoolArray(this PlayerPreference preference)
    {
        // Only the exact item "1" reads as true. "0" and any other text read as false.
        return preference.GetStringArray().Select(s => s == "1").ToArray();
    }

    public static void SetBoolArray(this PlayerPreference preference, bool[] values)
    {
        preference.SetStringArray(values.Select(v => v ? "1" : "0").ToArray());
    }

    public static bool Exists(this PlayerPreference preference)
    {
        return PlayerPrefs.HasKey(preference.ToString());
    }

    public static void Delete(this PlayerPreference preference)
    {
        PlayerPrefs.DeleteKey(preference.ToString());
    }
}
