// Stand-in for NGUI's UIDragDropItem: an item a finger can pick up, drag and drop on a surface.
// The player's "drag" command is such a drag: press, drag start, drop on the surface (which gets
// OnDrop), release, drag end, then OnDragDropRelease(surface), which subclasses override.
using UnityEngine;

public class UIDragDropItem : MonoBehaviour, EngineHost.IPlayerDragItem
{
    Transform mParent;
    Vector3 mPosition;

    /// <summary>Remembers where the item sat, as picking it up does.</summary>
    protected virtual void OnDragDropStart()
    {
        mParent = transform.parent;
        mPosition = transform.localPosition;
    }

    /// <summary>The item was let go over the surface (null when over nothing): it goes back where it sat.</summary>
    protected virtual void OnDragDropRelease(GameObject surface)
    {
        if (mParent != null && transform.parent != mParent)
        {
            transform.parent = mParent;
        }
        transform.localPosition = mPosition;
    }

    void EngineHost.IPlayerDragItem.PlayerDrop(GameObject surface)
    {
        gameObject.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        gameObject.SendMessage("OnDragStart", null, SendMessageOptions.DontRequireReceiver);
        OnDragDropStart();
        if (surface != null)
        {
            surface.SendMessage("OnDrop", gameObject, SendMessageOptions.DontRequireReceiver);
        }
        gameObject.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        gameObject.SendMessage("OnDragEnd", null, SendMessageOptions.DontRequireReceiver);
        OnDragDropRelease(surface);
    }

    protected internal override string Describe()
    {
        return "[drag]";
    }
}
