/*
 * List item view that finds its ButtonAgree, ButtonRefuse and GesturePassword children on Awake.
 * While enabled, it stays registered with FController under the names in messageList.
 */
using System.Collections.Generic;
using TinyFrameWork;
using UnityEngine;

public class DonateItem : UIListItem, IView
    {
        /// <summary>
        /// Registration and removal each take a fresh ToArray copy of this list. If the list
        /// changed between OnEnable and OnDisable, the removed names would not match the registered
        /// ones.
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
