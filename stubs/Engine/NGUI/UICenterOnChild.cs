// Stand-in for NGUI's UICenterOnChild: sits on the parent of a scroll view's items (a wheel or a
// list) and keeps one child centred. The player's "center" command is a finger's scroll that
// stops on a child: it centres on that child, sets centeredObject and calls onCenter; a
// UIWrapContent on the same object then initialises that child again.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour, EngineHost.IPlayerCenterTarget
{
    public delegate void OnCenterCallback(GameObject centeredObject);

    /// <summary>Called with the child that has been centred.</summary>
    public OnCenterCallback onCenter;

    GameObject mCenteredObject;
    bool mStarted;

    /// <summary>The child centred last, or null.</summary>
    public GameObject centeredObject
    {
        get { return mCenteredObject; }
    }

    /// <summary>
    /// A placeholder wheel gets the one template row its prefab had (the app clones row 0 for
    /// the other rows), so that the rows the app counts include it. It is named "0", as the rows
    /// the placeholder grows after it are named by their index, so a wheel of digits reads
    /// 0, 1, 2, ... as its prefab's rows did.
    /// </summary>
    void Awake()
    {
        if (gameObject.placeholder && transform.childCount == 0)
        {
            Scene.NewPlaceholderChild(transform, "0");
        }
    }

    void Start()
    {
        mStarted = true;
        Recenter();
    }

    void OnEnable()
    {
        if (mStarted)
        {
            Recenter();
        }
    }

    /// <summary>
    /// Centres on the child nearest the middle: the one centred before while it is still an
    /// active child, else the active child nearest the local origin (where a list's first item
    /// sits). Nothing happens without an active child.
    /// </summary>
    void Recenter()
    {
        if (mCenteredObject != null && mCenteredObject.activeSelf && mCenteredObject.transform.parent == transform)
        {
            return;
        }
        Transform best = null;
        float bestDistance = float.MaxValue;
        foreach (Transform child in transform.children)
        {
            if (child.gameObject.activeSelf && !child.destroyed && child.localPosition.magnitude < bestDistance)
            {
                best = child;
                bestDistance = child.localPosition.magnitude;
            }
        }
        if (best != null)
        {
            CenterOn(best);
        }
    }

    /// <summary>Centres on the child: it becomes centeredObject and onCenter is called.</summary>
    public void CenterOn(Transform target)
    {
        mCenteredObject = target == null ? null : target.gameObject;
        if (onCenter != null)
        {
            onCenter(mCenteredObject);
        }
    }

    void EngineHost.IPlayerCenterTarget.PlayerCenter(Transform child)
    {
        CenterOn(child);
        UIWrapContent wrap = gameObject.Existing(typeof(UIWrapContent)) as UIWrapContent;
        if (wrap != null)
        {
            wrap.Scrolled(child);
        }
    }

    protected internal override string Describe()
    {
        return mCenteredObject == null ? null : "centered=" + mCenteredObject.name;
    }
}
