/*
 * List item view that registers with FController when enabled and removes itself when disabled,
 * passing the names in messageList to both calls.
 */
using System.Collections.Generic;
using TinyFrameWork;
using UnityEngine;


public class TakeMoneyItem : UIListItem, IView{
    List<string> messageList = new List<string>();
    void Start () {
		
	}

    void OnEnable()
    {
        FController.Instance.RegisterViewCommand(this, messageList.ToArray());
    }

    // Update is called once per frame
    void Update () {
		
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
