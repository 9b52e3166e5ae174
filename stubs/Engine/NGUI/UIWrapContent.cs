// Stand-in for NGUI's UIWrapContent: sits on the parent of a scroll view's items, which are
// spaced itemSize apart, and reuses them as the list scrolls, telling the app through
// onInitializeItem which entry each item now shows. Nothing scrolls here (see UICenterOnChild),
// so the items are initialised once, when the wrap starts: item i shows entry i.
using UnityEngine;

public class UIWrapContent : MonoBehaviour
{
    /// <summary>Tells the app that item go (index wrapIndex among the items) now shows entry realIndex.</summary>
    public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

    /// <summary>The distance between two items, in pixels.</summary>
    public int itemSize = 100;

    public OnInitializeItem onInitializeItem;

    void Start()
    {
        if (onInitializeItem == null)
        {
            return;
        }
        int index = 0;
        foreach (Transform child in transform.children.ToArray())
        {
            if (child.gameObject.activeSelf && !child.destroyed)
            {
                onInitializeItem(child.gameObject, index, index);
                index++;
            }
        }
    }
}
