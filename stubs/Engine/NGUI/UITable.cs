// Stand-in for NGUI's UITable: lays its active children out in order, one under the other (or
// in rows of "columns"), each as tall and wide as the largest widget in it, with padding.
// Inactive children are skipped.
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
    /// <summary>Children per row; 0 puts every child in one column.</summary>
    public int columns;
    public Vector2 padding = Vector2.zero;

    void Start()
    {
        Reposition();
    }

    /// <summary>The size of a child: its largest widget (0 when it has none).</summary>
    static Vector2 SizeOf(Transform child)
    {
        float w = 0;
        float h = 0;
        foreach (UIWidget widget in child.gameObject.GetComponentsInChildren<UIWidget>())
        {
            w = Mathf.Max(w, widget.width);
            h = Mathf.Max(h, widget.height);
        }
        return new Vector2(w, h);
    }

    /// <summary>Places the active children now, in child order.</summary>
    public void Reposition()
    {
        float x = 0;
        float y = 0;
        float rowHeight = 0;
        int inRow = 0;
        foreach (Transform child in new List<Transform>(transform.children))
        {
            if (!child.gameObject.activeSelf || child.destroyed)
            {
                continue;
            }
            Vector2 size = SizeOf(child);
            child.localPosition = new Vector3(x + padding.x, -(y + padding.y), child.localPosition.z);
            rowHeight = Mathf.Max(rowHeight, size.y + padding.y * 2);
            if (columns > 0 && ++inRow < columns)
            {
                x += size.x + padding.x * 2;
            }
            else
            {
                x = 0;
                y += rowHeight;
                rowHeight = 0;
                inRow = 0;
            }
        }
    }
}
