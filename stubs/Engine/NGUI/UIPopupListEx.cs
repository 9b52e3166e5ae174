// Stand-in for the app's add-on UIPopupListEx (not stock NGUI; it behaves like NGUI's
// UIPopupList): a drop-down list of strings with the chosen one as its value. The player's
// "pick" command chooses an item as a tap on it in the open list does.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupListEx : MonoBehaviour, EngineHost.IPlayerPickTarget
{
    /// <summary>The list whose onChange list is running.</summary>
    public static UIPopupListEx current;

    public List<string> items = new List<string>();
    public List<EventDelegate> onChange = new List<EventDelegate>();

    string mSelected;

    /// <summary>The chosen item; choosing another runs onChange with UIPopupListEx.current set.</summary>
    public string value
    {
        get { return mSelected; }
        set
        {
            if (mSelected == value)
            {
                return;
            }
            mSelected = value;
            EventDelegate.ExecuteAs(ref current, this, onChange);
        }
    }

    /// <summary>Removes every item (the value stays).</summary>
    public void Clear()
    {
        items.Clear();
    }

    bool EngineHost.IPlayerPickTarget.PlayerPick(string item)
    {
        if (!items.Contains(item))
        {
            return false;
        }
        value = item;
        return true;
    }

    protected internal override string Describe()
    {
        return mSelected == null ? null : "popup=\"" + mSelected + "\"";
    }
}
