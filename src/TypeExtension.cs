using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Small conversions on strings, colours, vectors and dates.
/// </summary>
public static class TypeExtension
{
    public static T ToEnum<T>(this string value)
    {
        return (T)Enum.Parse(typeof(T), value, true);
    }

    /// <summary>"rrggbb", as NGUI's colour tags take it.</summary>
    public static string ToHex(this Color color)
    {
        Color32 c = color;
        return c.r.ToString("x2") + c.g.ToString("x2") + c.b.ToString("x2");
    }

    public static Vector3 Add(this Vector3 vector, Vector2 other)
    {
        return new Vector3(vector.x + other.x, vector.y + other.y, vector.z);
    }

    /// <summary>The time from a timestamp written as DateTime.UtcNow.ToString() until this date.</summary>
    public static TimeSpan CalculateTimeSpan(this DateTime dateTime, string timestamp)
    {
        DateTime then;
        if (!DateTime.TryParse(timestamp, CultureInfo.CurrentCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out then))
            return TimeSpan.MaxValue;
        return dateTime.ToUniversalTime() - then;
    }
}
