/*
 * List item view that wires its agree and refuse buttons on Awake and registers with FController
 * for its messageList names while enabled. Agreeing first checks the BLE connection state held by
 * InternalMsgManager, and only when that state is CONNECTED does it change the item.
 */
using System.Collections.Generic;
using TinyFrameWork;
using UnityEngine;

public class GetMoneyItem : UIListItem, IView
{
    List<string> messageList = new List<string>();
    GameObject buttonAgree;
    GameObject buttonRefuse;
    GameObject gesturePassword;
    UILabel labelDesc;
    UILabel labelDate;
    GameObject failObj;
    void Awake()
    {
        buttonAgree = GameUtility.FindDeepChild(gameObject, "ButtonAgree").gameObject;
        buttonRefuse = GameUtility.FindDeepChild(gameObject, "ButtonRefuse").gameObject;
        gesturePassword = GameUtility.FindDeepChild(gameObject, "GesturePassword").gameObject;
        labelDesc = GameUtility.FindDeepChild<UILabel>(gameObject, "LabelDesc");
        UIEventListener.Get(buttonAgree).onClick = AgreeMethod;
        UIEventListener.Get(buttonRefuse).onClick = RefuseMethod;
    }

    void OnEnable()
    {
        FController.Instance.RegisterViewCommand(this, messageList.ToArray());
    }

    void OnDisable()
    {
        FController.Instance.RemoveViewCommand(this, messageList.ToArray());
    }

    void AgreeMethod(GameObject o)
    {
        // Any state other than CONNECTED shows a message box and returns early. Both buttons stay
        // visible, so the user can tap again once connected.
        if (InternalMsgManager.instance.ble_connect_state != InternalMsgManager.BleConnectState.CONNECTED)
        {
            UICenterMasterManager.Instance.ShowMessageBox("理财罐未连接", 1.5f);
            return;
        }
        // Hiding both buttons before the status text is set keeps the item from offering agree or
        // refuse again while the send is shown as in progress.
        buttonAgree.SetActive(false);
        buttonRefuse.SetActive(false);
        labelDesc.text = "正在发送消息";
    }

    void RefuseMethod(GameObject O)
    {
        Debuger.Log("RefuseClick");
    }

    public void OnMessage(IMessage message)
    {
        switch (message.Name)
        {

        }
    }
}
