/// <summary>
/// The app's build settings: its version as the update check compares it, and where an update
/// is offered.
/// </summary>
public static class Config
{
    /// <summary>The version name, "major.minor.patch"; the same as Application.version.</summary>
    public static string version = "1.0.0";

    /// <summary>The version number the server's update check compares with its latest.</summary>
    public static int versionCode = 1;

    /// <summary>The page that offers the latest package, opened when a screen's update notice is tapped.</summary>
    public static string updateUrl = "http://update-service.example/download";
}

/// <summary>
/// What GameData.CheckIsNeedUpdateVersion answers about a newer version (it also answers 0 for
/// the same version and 3 for an older one).
/// </summary>
public static class CheckVersionResult
{
    /// <summary>The major or minor number is newer.</summary>
    public const int NeedUpdateForce = 1;

    /// <summary>Only the patch number is newer.</summary>
    public const int NeedUpdateGentle = 2;
}
