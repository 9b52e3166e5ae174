using System;
using System.Security.Cryptography;
using System.Text;
using SimpleJSON;

/// <summary>
/// Small helpers the app shares: reading fields of the server's JSON, Unix time, MD5 and hex.
/// </summary>
public static class Utils
{
    /// <summary>The field as an int; 0 when the node or the field is missing or not a number.</summary>
    public static int ReadJsonInt(JSONNode node, string key)
    {
        return ReferenceEquals(node, null) ? 0 : node[key].AsInt;
    }

    /// <summary>The field as text ("null" for a JSON null); "" when the node or the field is missing.</summary>
    public static string ReadJsonString(JSONNode node, string key)
    {
        return ReferenceEquals(node, null) ? "" : node[key].Value;
    }

    /// <summary>The field as a bool (true, or a number other than 0); false when the node or the field is missing.</summary>
    public static bool ReadJsonBoolean(JSONNode node, string key)
    {
        return !ReferenceEquals(node, null) && node[key].AsBool;
    }

    /// <summary>Unix time: whole seconds since 1970-01-01 UTC.</summary>
    public static int ConvertDateTimeInt(DateTime time)
    {
        return (int)new DateTimeOffset(time).ToUnixTimeSeconds();
    }

    /// <summary>The local time of a Unix time in seconds, given as text (the inverse of ConvertDateTimeInt).</summary>
    public static DateTime GetTime(string timeStamp)
    {
        long seconds;
        if (!long.TryParse(timeStamp, out seconds))
        {
            seconds = 0;
        }
        return DateTimeOffset.FromUnixTimeSeconds(seconds).LocalDateTime;
    }

    /// <summary>The MD5 of the UTF-8 text as 32 lowercase hex digits.</summary>
    public static string GetMD5(string str)
    {
        using (MD5 md5 = MD5.Create())
        {
            byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(str ?? ""));
            return byteToHexStr(hash).ToLowerInvariant();
        }
    }

    /// <summary>The bytes as uppercase hex digits, two a byte (as the device frames are written).</summary>
    public static string byteToHexStr(byte[] bytes)
    {
        if (bytes == null)
        {
            return "";
        }
        StringBuilder sb = new StringBuilder(bytes.Length * 2);
        foreach (byte b in bytes)
        {
            sb.Append(b.ToString("X2"));
        }
        return sb.ToString();
    }
}
