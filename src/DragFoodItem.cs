/*
 * When released over a surface, sends a DragFood command naming this object and the surface, then
 * runs the base drop handling.
 */
using UnityEngine;
using TinyFrameWork;

public class DragFoodItem : UIDragDropItem
{
    public GameObject prefab;

    protected override void OnDragDropRelease(GameObject surface)
    {
        if (surface != null)
        {
            Debuger.LogWarning("surface" + surface.gameObject.name);
            Facade.Instance.SendMessageCommand("DragFood", gameObject.name, surface.gameObject.name);
        }
        // The base release runs whether or not a surface was hit, so the drop always completes.
        base.OnDragDropRelease(surface);
    }
}
