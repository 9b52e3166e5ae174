// Stand-in for NGUI's UIWidget: the base of everything NGUI draws; its size and colour are kept
// as values (nothing is drawn here).
using UnityEngine;

/// <summary>A drawn rectangle: size in pixels, tint colour and alpha.</summary>
public class UIWidget : MonoBehaviour
{
    int mWidth = 100;
    int mHeight = 100;

    public Color color = Color.white;

    public int width
    {
        get { return mWidth; }
        set { mWidth = Mathf.Max(value, 2); }
    }

    public int height
    {
        get { return mHeight; }
        set { mHeight = Mathf.Max(value, 2); }
    }

    public float alpha
    {
        get { return color.a; }
        set { color.a = value; }
    }

    /// <summary>Sizes the widget to its content's pixel size; a plain widget has no content.</summary>
    public virtual void MakePixelPerfect()
    {
    }
}
