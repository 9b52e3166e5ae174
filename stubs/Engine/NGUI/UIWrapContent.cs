// Stand-in for NGUI's UIWrapContent: sits on the parent of a scroll view's items, which are
// spaced itemSize apart, and reuses them as the list scrolls, telling the app through
// onInitializeItem which entry each item now shows. The items are initialised when the wrap
// starts, and the player's "center" (a scroll, see UICenterOnChild) initialises again the item it
// brings to the middle: item i shows entry i.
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

    /// <summary>A scroll brought the item to the middle: it is initialised again.</summary>
    internal void Scrolled(Transform item)
    {
        int index = 0;
        foreach (Transform child in transform.children.ToArray())
        {
            if (child.gameObject.activeSelf && !child.destroyed)
            {
                if (child == item && onInitializeItem != null)
                {
                    onInitializeItem(child.gameObject, index, index);
                }
                index++;
            }
        }
    }
}
