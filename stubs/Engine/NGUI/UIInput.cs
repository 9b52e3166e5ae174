// Stand-in for NGUI's UIInput: an editable text field. Its value shows on its label (stars for a
// password, the default text when empty). The player's "type" command sets the value with the
// change callbacks and then submits, as typing and pressing Enter do.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour, EngineHost.IPlayerTypeTarget
{
    public enum InputType
    {
        Standard,
        AutoCorrect,
        Password,
    }

    /// <summary>The input whose callbacks are running.</summary>
    public static UIInput current;

    public InputType inputType = InputType.Standard;
    /// <summary>The colour of the label's text while there is a value.</summary>
    public Color activeTextColor = Color.white;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    public List<EventDelegate> onSubmit = new List<EventDelegate>();

    UILabel mLabel;
    string mValue = "";
    string mDefaultText = "";

    /// <summary>
    /// The label that shows the text: the first label on the object or under it. A placeholder
    /// input without one grows a child "Label", as an input prefab has.
    /// </summary>
    public UILabel label
    {
        get
        {
            if (mLabel == null)
            {
                UILabel[] found = gameObject.GetComponentsInChildren<UILabel>(true);
                mLabel = found.Length > 0 ? found[0] : null;
                if (mLabel == null && gameObject.placeholder)
                {
                    mLabel = transform.Find("Label").GetComponent<UILabel>();
                }
            }
            return mLabel;
        }
        set { mLabel = value; }
    }

    public string value
    {
        get { return mValue; }
        set
        {
            value = value ?? "";
            if (mValue == value)
            {
                return;
            }
            mValue = value;
            UpdateLabel();
            EventDelegate.ExecuteAs(ref current, this, onChange);
        }
    }

    /// <summary>The hint the label shows while the value is empty.</summary>
    public string defaultText
    {
        get { return mDefaultText; }
        set
        {
            mDefaultText = value ?? "";
            UpdateLabel();
        }
    }

    /// <summary>The label's text from the prefab is the hint, unless a default text is already set.</summary>
    void Awake()
    {
        UILabel l = label;
        if (l != null && mDefaultText.Length == 0 && mValue.Length == 0)
        {
            mDefaultText = l.text;
        }
        UpdateLabel();
    }

    /// <summary>Shows the value on the label: stars for a password, the default text when empty.</summary>
    public void UpdateLabel()
    {
        UILabel l = label;
        if (l == null)
        {
            return;
        }
        if (mValue.Length == 0)
        {
            l.text = mDefaultText;
        }
        else
        {
            l.text = inputType == InputType.Password ? new string('*', mValue.Length) : mValue;
        }
    }

    /// <summary>Runs the submit callbacks, as pressing Enter does.</summary>
    public void Submit()
    {
        EventDelegate.ExecuteAs(ref current, this, onSubmit);
    }

    void EngineHost.IPlayerTypeTarget.PlayerType(string text)
    {
        value = text;
        Submit();
    }

    protected internal override string Describe()
    {
        return "input=\"" + mValue.Replace("\n", "\\n") + "\"";
    }
}
