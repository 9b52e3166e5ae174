/*
 * A test harness MonoBehaviour. On start it waits for the first frame's end, logs a formatted date
 * and sends a GET request whose text reply is logged. Each Space press closes the message box and
 * shows a new one holding a running counter. Other helpers wire status bar buttons, log
 * hex-formatted values and poll a flag for up to five seconds.
 */
using System.Security.Cryptography;
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using System.Collections;
using System.Text;
using System.Globalization;
public class Test : MonoBehaviour
{
    public GameObject o;
    [SerializeField]
    public Button toggleDimmedButton;
    [SerializeField]
    public Button visibleButton;
    [SerializeField]
    public Button visibleOverContentButton;
    [SerializeField]
    public Button translucentOverContentButton;
    [SerializeField]
    public Button hiddenButton;

    bool isOK;

    IEnumerator Start()
    {
        // WaitForEndOfFrame resumes after the first frame has rendered, so testNum runs only once
        // the scene has drawn.
        yield return new WaitForEndOfFrame();
        testNum();
    }
    int c;
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            // c starts at 0, so the first press shows "1", the next "2", and so on; closing is
            // requested before each new box is shown.
            c++;
            TinyFrameWork.UICenterMasterManager.Instance.CloseMessageBox(null);
            TinyFrameWork.UICenterMasterManager.Instance.ShowMessageBox(c + "", 1);
        }
    }

    void doTest()
    {
        string str = "路由器";
        Encoding.GetEncoding("GB2312").GetBytes(str);
        // "{0:X}" formats 22 as the hexadecimal "16". "X2" below pads to two digits, so 9:05:30
        // gives "09" "05" "1E" joined as "09051E".
        Debug.Log(string.Format("{0:X}", 22));

        Debug.Log(string.Format("{0:X2}", System.DateTime.Now.Hour) + string.Format("{0:X2}", System.DateTime.Now.Minute) + string.Format("{0:X2}", System.DateTime.Now.Second));
    }

    void testNum()
    {
        
        // With the en-us culture, "ddd" gives a three-letter English day name, directly followed
        // by two-digit month and day.
        Debug.Log(System.DateTime.Now.ToString("dddMM-dd", new CultureInfo("en-us")));

        HttpHelper.Request("http://mapp.qzone.qq.com/cgi-bin/mapp/mapp_info?type=appinfo&appid=YOUR_APP_ID&packageName=&platform=touch&network_type=unknown&resolution=1920x1080", MethodTypeInfo.GET, null
           , (obj) =>
           {
               // The callback skips a null reply, empty text and the literal "error", and logs
               // anything else.
               if (obj != null && obj.ToString() != "" && obj.ToString() != "error")
               {
                   Debug.Log(obj.ToString());
               }
           }, ResponseTypeInfo.TEXT, null);
    }

    void TestStatusBar()
    {
        // The serialized references may be left unassigned, so each is null-checked. AddListener
        // stacks, so calling this twice would toggle dimmed twice per click.
        if (toggleDimmedButton != null)
        {
            toggleDimmedButton.onClick.AddListener(() => { StatusBar.dimmed = !StatusBar.dimmed; });
        }

        if (visibleButton != null)
        {
            visibleButton.onClick.AddListener(() => { StatusBar.statusBarState = StatusBar.States.Visible; });
        }

        if (visibleOverContentButton != null)
        {
            visibleOverContentButton.onClick.AddListener(() => { StatusBar.statusBarState = StatusBar.States.VisibleOverContent; });
        }

        if (translucentOverContentButton != null)
        {
            translucentOverContentButton.onClick.AddListener(() => { StatusBar.statusBarState = StatusBar.States.TranslucentOverContent; });
        }

        if (hiddenButton != null)
        {
            hiddenButton.onClick.AddListener(() => { StatusBar.statusBarState = StatusBar.States.Hidden; });
        }
    }


    IEnumerator WaitForConnection()
    {
        // A countdown in seconds, reduced by each frame's duration. The loop ends when isOK turns
        // true or time runs out, and "Over" is logged in both cases.
        float time = 5;
        while (time > 0)
        {
            if (isOK)
            {
                TinyFrameWork.UICenterMasterManager.Instance.ShowMessageBox("理财罐连接成功", 1.5f);
                break;
            }
            time -= Time.deltaTime;
            // Yielding 0 resumes the loop on the next frame.
            yield return 0;
        }
        Debug.Log("Over");
    }

    void doTest2()
    {
        Debug.Log("bbbbbbb");
    }
}
