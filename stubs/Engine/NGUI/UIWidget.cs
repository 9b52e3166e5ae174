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

    /// <summary>
    /// Puts the widget on whole pixels, as NGUI does: its local position rounded and its scale
    /// back to one (keeping a flip). A plain widget has no content whose size to take.
    /// </summary>
    public virtual void MakePixelPerfect()
    {
        Vector3 pos = transform.localPosition;
        transform.localPosition = new Vector3((float)System.Math.Round(pos.x), (float)System.Math.Round(pos.y), (float)System.Math.Round(pos.z));
        Vector3 ls = transform.localScale;
        transform.localScale = new Vector3(ls.x < 0 ? -1 : 1, ls.y < 0 ? -1 : 1, 1);
    }
}
