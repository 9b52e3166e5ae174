/*
 * List item view that finds its ButtonAgree, ButtonRefuse and GesturePassword children on Awake.
 * It registers with FController under the names in messageList on enable and removes them on
 * disable.
 */
using System.Collections.Generic;
using TinyFrameWork;
using UnityEngine;

public class PromiseItem : UIListItem,IView {
    /// <summary>
    /// Both FController calls copy this list with ToArray, so it must stay unchanged between
    /// OnEnable and OnDisable for removal to match registration.
    /// </summary>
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
    }

    void Start()
    {

    }

    void OnEnable()
    {
        FController.Instance.RegisterViewCommand(this, messageList.ToArray());
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnDisable()
    {
        FController.Instance.RemoveViewCommand(this, messageList.ToArray());
    }

    public void OnMessage(IMessage message)
    {
        switch (message.Name)
        {

        }
    }
}
