// Stand-in for NGUI's NGUITools helpers: the ones the app calls.
using UnityEngine;

public static class NGUITools
{
    public static void SetActive(GameObject go, bool state)
    {
        if (go != null)
        {
            go.SetActive(state);
        }
    }

    /// <summary>A copy of the prefab under the parent (a blank object when there is no prefab).</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = prefab != null ? Object.Instantiate(prefab) : new GameObject("GameObject");
        go.name = prefab != null ? prefab.name : go.name;
        if (parent != null)
        {
            go.transform.parent = parent.transform;
            go.layer = parent.layer;
        }
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        return go;
    }

    /// <summary>A random int from min to max, both included.</summary>
    public static int RandomRange(int min, int max)
    {
        if (min >= max)
        {
            return min;
        }
        return Random.Range(min, max + 1);
    }

    /// <summary>The T on the object or the nearest parent that has one; nothing is created.</summary>
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        return go == null ? null : go.GetComponentInParent<T>();
    }
}
