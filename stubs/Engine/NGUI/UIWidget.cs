// Stand-in for NGUI's UIWidget and UILabel: size, colour and text, kept as values.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public int width = 100;
    public int height = 100;
    public Color color = Color.white;
    public int depth;

    public float alpha
    {
        get { return color.a; }
        set { color.a = value; }
    }

    /// <summary>Sizes the widget to its content; a plain widget has none.</summary>
    public virtual void MakePixelPerfect()
    {
    }
}

public class UILabel : UIWidget
{
    string mText = "";

    public string text
    {
        get { return mText; }
        set { mText = value ?? ""; }
    }

    protected internal override string Describe()
    {
        return "\"" + mText.Replace("\n", "\\n") + "\"";
    }
}
