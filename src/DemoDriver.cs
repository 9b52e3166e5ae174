/*
 * Startup coroutine that initialises local game data, waits for the end of the frame, then shows
 * the first login window with null context.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TinyFrameWork;

public class DemoDriver : MonoBehaviour
{
    IEnumerator Start()
    {
        GameData.initLocalData();

        yield return new WaitForEndOfFrame();

        UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Login_First, null);
    }
}
