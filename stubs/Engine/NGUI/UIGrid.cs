// Stand-in for NGUI's UIGrid: lays its active children out in cells of a fixed size, in child
// order, filling a row (or a column) of maxPerLine cells before starting the next; 0 means one
// line. Inactive children take no cell.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement
    {
        Horizontal,
        Vertical,
    }

    public Arrangement arrangement = Arrangement.Horizontal;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    /// <summary>Set to lay the children out again on the next frame.</summary>
    public bool repositionNow;

    void Start()
    {
        Reposition();
    }

    void Update()
    {
        if (repositionNow)
        {
            Reposition();
        }
    }

    /// <summary>Places each active child in its cell now.</summary>
    public void Reposition()
    {
        repositionNow = false;
        int x = 0;
        int y = 0;
        foreach (Transform child in new List<Transform>(transform.children))
        {
            if (!child.gameObject.activeSelf || child.destroyed)
            {
                continue;
            }
            float z = child.localPosition.z;
            child.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, -cellHeight * y, z)
                : new Vector3(cellWidth * y, -cellHeight * x, z);
            if (++x >= maxPerLine && maxPerLine > 0)
            {
                x = 0;
                ++y;
            }
        }
    }
}
