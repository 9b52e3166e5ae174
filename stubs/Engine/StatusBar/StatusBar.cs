// Stand-in for the Android status-bar script the app's Test script drives: whether the bar is
// dimmed and how it shows. There is no status bar here; both are kept as values.
/// <summary>The phone's status bar: dimmed or not, and how it shows over the app.</summary>
public static class StatusBar
{
    /// <summary>How the status bar shows.</summary>
    public enum States
    {
        Visible,
        VisibleOverContent,
        TranslucentOverContent,
        Hidden,
    }

    /// <summary>Whether the bar's icons are dimmed.</summary>
    public static bool dimmed;

    public static States statusBarState = States.Visible;
}
