/*
 * On Start this adds a UIStretch whose initial size is the current screen size in pixels and sets
 * it to fit inside while keeping the aspect ratio.
 */
using UnityEngine;
 
public class UIFillScreen : MonoBehaviour
{
    void Start()
    {
        UIStretch uiStretch = gameObject.AddComponent<UIStretch>();
        uiStretch.initialSize = new Vector2(Screen.width, Screen.height);
        uiStretch.style = UIStretch.Style.FitInternalKeepingRatio; 
    }
}
