using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>A source of the localised text of a key (MultiLocalize gets it through Init).</summary>
public interface IOTManager
{
    string GetOT(string key);
}

/// <summary>
/// The localised text of the app. The table of the current language is the text asset
/// Resources/Localization/&lt;Language&gt; (for example Localization/ZH_CN.txt): one "key=text" line
/// a key; blank lines and lines that start with # are skipped; {0}, {1} in a text take the
/// arguments Get is given.
/// </summary>
public class OTManager : IOTManager
{
    static readonly OTManager instance = new OTManager();
    static Dictionary<string, string> table;
    static Language tableLanguage;

    public static OTManager Instance
    {
        get { return instance; }
    }

    /// <summary>The table of the current language, read on first use and again when the language changes.</summary>
    static Dictionary<string, string> Table
    {
        get
        {
            if (table == null || tableLanguage != ConfigData.LANGUAGE)
            {
                tableLanguage = ConfigData.LANGUAGE;
                table = Load(tableLanguage);
            }
            return table;
        }
    }

    static Dictionary<string, string> Load(Language language)
    {
        Dictionary<string, string> result = new Dictionary<string, string>();
        TextAsset asset = Resources.Load<TextAsset>("Localization/" + language);
        if (asset == null)
        {
            Debuger.LogError("OTManager: no text table for " + language);
            return result;
        }
        string[] lines = asset.text.Split('\n');
        foreach (string raw in lines)
        {
            string line = raw.TrimEnd('\r');
            if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
            {
                continue;
            }
            int eq = line.IndexOf('=');
            if (eq <= 0)
            {
                continue;
            }
            result[line.Substring(0, eq).Trim()] = line.Substring(eq + 1);
        }
        return result;
    }

    /// <summary>
    /// The text of the key in the current language with the arguments put in its {0}, {1}...;
    /// the key itself when the table has no such key.
    /// </summary>
    public static string Get(string key, params string[] args)
    {
        string text;
        if (key == null || !Table.TryGetValue(key, out text))
        {
            Debuger.LogWarning("OTManager: no text for key " + key);
            return key ?? "";
        }
        if (args == null || args.Length == 0)
        {
            return text;
        }
        try
        {
            return string.Format(text, args);
        }
        catch (FormatException)
        {
            Debuger.LogWarning("OTManager: the text of " + key + " does not take " + args.Length + " arguments");
            return text;
        }
    }

    public string GetOT(string key)
    {
        return Get(key);
    }
}
