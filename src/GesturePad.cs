using UnityEngine;
using TinyFrameWork;

/// <summary>
/// The gesture password's pad: nine points, its children "1" to "9". Pressing a point starts a
/// pattern with it, each further point dragged over is added once, and the release sends the
/// points' names in order, e.g. "1235", as GesturePwdComplete.
/// </summary>
public class GesturePad : MonoBehaviour
{
    string pattern = "";

    void Awake()
    {
        for (int i = 1; i <= 9; i++)
        {
            UIEventListener point = UIEventListener.Get(transform.Find(i.ToString()).gameObject);
            point.onPress = PressPoint;
            point.onDragOver = DragOverPoint;
        }
    }

    void PressPoint(GameObject point, bool isPressed)
    {
        if (isPressed)
        {
            pattern = point.name;
        }
        else if (pattern != "")
        {
            string drawn = pattern;
            pattern = "";
            Facade.Instance.SendMessageCommand(ConstDefineGM2.GesturePwdComplete, drawn);
        }
    }

    void DragOverPoint(GameObject point)
    {
        if (pattern != "" && !pattern.Contains(point.name))
        {
            pattern += point.name;
        }
    }
}
