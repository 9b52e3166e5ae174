/*
 * Base class for list entries that stores the index given to Init and returns its own GameObject;
 * subclasses can override Init.
 */
using UnityEngine;
 public class UIListItem : MonoBehaviour
{
    protected int _index;
    public int index
    {
        get
        {
            return _index;
        }
    }

    public virtual GameObject Init(int index)
    {
        _index = index;
        return gameObject;
    }
}
