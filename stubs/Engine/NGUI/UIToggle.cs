// Stand-in for NGUI's UIToggle: a check box or radio button. Toggles that share a group number
// other than 0 are radio buttons: one on at a time. A tap flips the toggle, except that a tap
// on the toggle that is on in a group keeps it on (unless optionCanBeNone). A placeholder toggle
// named as one of a numbered row (tag1, tag2, …) is a radio button of group 1, as in the prefabs.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
    /// <summary>Every enabled toggle, which the group rule and GetActiveToggle look through.</summary>
    static readonly List<UIToggle> list = new List<UIToggle>();

    /// <summary>The toggle whose onChange list is running.</summary>
    public static UIToggle current;

    /// <summary>The radio group; 0 is a plain check box.</summary>
    public int group;
    /// <summary>Lets the toggle that is on in a group be turned off by a tap or by value.</summary>
    public bool optionCanBeNone;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    bool mIsActive;

    /// <summary>The toggle that is on in this group, or null.</summary>
    public static UIToggle GetActiveToggle(int group)
    {
        foreach (UIToggle t in list.ToArray())
        {
            if (t != null && t.group == group && t.mIsActive)
            {
                return t;
            }
        }
        return null;
    }

    /// <summary>On or off. Turning the one that is on in a group off is ignored unless optionCanBeNone (Set does it).</summary>
    public bool value
    {
        get { return mIsActive; }
        set
        {
            if (group == 0 || value || optionCanBeNone)
            {
                Set(value);
            }
        }
    }

    /// <summary>
    /// A placeholder toggle whose name is a word and a number (tag1, TimeBox2, …) is one of a row
    /// of radio buttons in its prefab, set in the inspector; it joins group 1 (a pay row then
    /// gives its tags a group of their own).
    /// </summary>
    void Awake()
    {
        if (group == 0 && gameObject.placeholder && Regex.IsMatch(gameObject.name, "[^0-9][0-9]+$"))
        {
            group = 1;
        }
    }

    void OnEnable()
    {
        list.RemoveAll(t => t == null);
        list.Add(this);
    }

    void OnDisable()
    {
        list.Remove(this);
    }

    /// <summary>
    /// Turns the toggle on or off; turning it on turns the others of its group off. With notify,
    /// its onChange list runs with UIToggle.current set to it (not inside another toggle's).
    /// </summary>
    public void Set(bool state, bool notify = true)
    {
        if (mIsActive == state)
        {
            return;
        }
        if (state && group != 0)
        {
            foreach (UIToggle t in list.ToArray())
            {
                if (t != this && t != null && t.group == group)
                {
                    t.Set(false);
                }
            }
        }
        mIsActive = state;
        if (notify)
        {
            EventDelegate.ExecuteAs(ref current, this, onChange);
        }
    }

    void OnClick()
    {
        if (enabled)
        {
            value = !value;
        }
    }

    protected internal override string Describe()
    {
        return mIsActive ? "on" : "off";
    }
}
