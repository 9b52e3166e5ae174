// Stand-in for NGUI's UIButtonColor (a button's look per state) and UIButton (a button that runs
// its onClick list when tapped). The state is kept as a value; nothing is tinted here.
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
    public enum State
    {
        Normal,
        Hover,
        Pressed,
        Disabled,
    }

    /// <summary>The state the button is drawn in.</summary>
    public State state { get; set; } = State.Normal;
}

/// <summary>
/// A button. A tap (OnClick) runs the onClick list with UIButton.current set, unless the button
/// is off: switched off, or its collider is off. An object without a collider takes taps here,
/// since the prefabs that would give it one are not written; turning such a button off
/// (isEnabled = false) switches the component off.
/// </summary>
public class UIButton : UIButtonColor
{
    /// <summary>The button whose onClick list is running.</summary>
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();

    public bool isEnabled
    {
        get
        {
            if (!enabled)
            {
                return false;
            }
            Collider col = gameObject.Existing(typeof(Collider)) as Collider;
            return col == null || col.enabled;
        }
        set
        {
            Collider col = gameObject.Existing(typeof(Collider)) as Collider;
            if (col != null)
            {
                col.enabled = value;
            }
            else
            {
                enabled = value;
            }
            state = value ? State.Normal : State.Disabled;
        }
    }

    void OnClick()
    {
        if (isEnabled)
        {
            EventDelegate.ExecuteAs(ref current, this, onClick);
        }
    }

    /// <summary>"[tap]" for a button with something to run (unless a listener already says so), "[disabled]" when off.</summary>
    protected internal override string Describe()
    {
        if (!isEnabled)
        {
            return "[disabled]";
        }
        if (onClick.Count == 0)
        {
            return null;
        }
        UIEventListener listener = gameObject.Existing(typeof(UIEventListener)) as UIEventListener;
        return listener != null && listener.onClick != null ? null : "[tap]";
    }
}
