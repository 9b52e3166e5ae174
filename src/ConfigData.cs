using System.Collections.Generic;

/// <summary>The languages the app's text and layout come in.</summary>
public enum Language
{
    ZH_CN = 0,
    /// <summary>English: the screens then add a plural "s" to amounts and write dates in en-US.</summary>
    EN = 1,
}

/// <summary>How a localised label is aligned (the names are spelled as the prefabs stored them).</summary>
public enum MultiAlignment
{
    Left = 0,
    center = 1,
    right = 2,
}

/// <summary>
/// The app's settings data: the current language, and the lists the screens read.
/// </summary>
public class ConfigData
{
    /// <summary>The language of the text and layout; OTManager reads the table of this language.</summary>
    public static Language LANGUAGE = Language.ZH_CN;

    public static ConfigData instance = new ConfigData();

    /// <summary>
    /// The care items of the feeding screen (face, bath, teeth), which it describes but does not
    /// offer among its seven foods.
    /// </summary>
    public List<string> cureFoodConfig = new List<string> { "FACE", "BATH", "BRUSH_TEETH" };
}
