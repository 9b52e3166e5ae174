// Stand-in for NGUI's UILabel: a widget that shows a text; text, effect colour, alignment and
// overflow are kept as values.
using UnityEngine;

public class UILabel : UIWidget
{
    /// <summary>What the label does with text that does not fit.</summary>
    public enum Overflow
    {
        ShrinkContent,
        ClampContent,
        ResizeFreely,
        ResizeHeight,
    }

    string mText = "";

    public string text
    {
        get { return mText; }
        set { mText = value ?? ""; }
    }

    /// <summary>The colour of the outline or shadow.</summary>
    public Color effectColor { get; set; } = Color.black;

    public NGUIText.Alignment alignment { get; set; } = NGUIText.Alignment.Automatic;

    public Overflow overflowMethod { get; set; } = Overflow.ShrinkContent;

    /// <summary>The text, quoted; nothing when the label is empty or switched off.</summary>
    protected internal override string Describe()
    {
        if (!enabled || mText.Length == 0)
        {
            return null;
        }
        return "\"" + mText.Replace("\n", "\\n") + "\"";
    }
}
