using UnityEngine;

/// <summary>
/// String arrays kept in PlayerPrefs as one string, the items joined by a separator.
/// </summary>
public static class PlayerPrefsX
{
    /// <summary>The separator of the forms without one: a line break, which no item the app keeps holds.</summary>
    private const char DefaultSeparator = '\n';

    /// <summary>Keeps the items joined by the separator; an item must not hold it.</summary>
    public static bool SetStringArray(string key, char separator, string[] stringArray)
    {
        if (stringArray == null)
        {
            return false;
        }
        PlayerPrefs.SetString(key, string.Join(separator.ToString(), stringArray));
        return true;
    }

    public static bool SetStringArray(string key, string[] stringArray)
    {
        return SetStringArray(key, DefaultSeparator, stringArray);
    }

    /// <summary>The items kept under the key; an empty array when there are none.</summary>
    public static string[] GetStringArray(string key, char separator)
    {
        if (!PlayerPrefs.HasKey(key))
        {
            return new string[0];
        }
        string joined = PlayerPrefs.GetString(key);
        if (joined.Length == 0)
        {
            return new string[0];
        }
        return joined.Split(separator);
    }

    public static string[] GetStringArray(string key)
    {
        return GetStringArray(key, DefaultSeparator);
    }
}
