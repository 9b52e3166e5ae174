// Stand-in for NGUI's UIStretch: sizes the widget of its object to the screen, Screen.width by
// Screen.height, in the chosen style, every frame. An object without a widget is left as it is.
using UnityEngine;

public class UIStretch : MonoBehaviour
{
    public enum Style
    {
        None,
        Horizontal,
        Vertical,
        Both,
        BasedOnHeight,
        FillKeepingRatio,
        FitInternalKeepingRatio,
    }

    public Style style = Style.None;
    /// <summary>The size the content was made for; the keeping-ratio styles keep its shape.</summary>
    public Vector2 initialSize = Vector2.one;

    void Update()
    {
        UIWidget widget = gameObject.Existing(typeof(UIWidget)) as UIWidget;
        if (style == Style.None || widget == null)
        {
            return;
        }
        float sw = Screen.width;
        float sh = Screen.height;
        Vector2 size = new Vector2(widget.width, widget.height);
        switch (style)
        {
            case Style.Horizontal:
                size.x = sw;
                break;
            case Style.Vertical:
                size.y = sh;
                break;
            case Style.Both:
                size = new Vector2(sw, sh);
                break;
            case Style.BasedOnHeight:
                size = new Vector2(sh, sh);
                break;
            case Style.FillKeepingRatio:
            case Style.FitInternalKeepingRatio:
                {
                    float sx = initialSize.x > 0 ? sw / initialSize.x : 1f;
                    float sy = initialSize.y > 0 ? sh / initialSize.y : 1f;
                    float s = style == Style.FillKeepingRatio ? Mathf.Max(sx, sy) : Mathf.Min(sx, sy);
                    size = new Vector2(initialSize.x * s, initialSize.y * s);
                    break;
                }
        }
        widget.width = Mathf.RoundToInt(size.x);
        widget.height = Mathf.RoundToInt(size.y);
    }
}
