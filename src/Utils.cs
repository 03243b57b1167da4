using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class Utils
{
    /// <summary>Logs the values on one line.</summary>
    public static void WebLog(params object[] values)
    {
        Debug.Log(string.Join(" ", values));
    }

    /// <summary>The MD5 hash of the text's UTF-8 bytes, as 32 lower-case hex digits.</summary>
    public static string GetMd5Hash(string input)
    {
        using (MD5 md5 = MD5.Create())
        {
            byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(input));
            StringBuilder builder = new StringBuilder();
            foreach (byte b in hash)
            {
                builder.Append(b.ToString("x2"));
            }
            return builder.ToString();
        }
    }
}
