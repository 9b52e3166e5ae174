/*
 * A message list row for one MessageInfo. Awake finds child widgets and binds clicks. InitItem (or
 * SetMessageInfo and then OnEnable) stores the message, and UpdateItem shows the widgets for its
 * type along with the icon, date and description. A Pay row also builds a tag table in a coroutine
 * from the "tag" PlayerPrefs array, storing each message's chosen tag in "selectTags" as
 * "msgId-tag". Agree and Refuse hide the buttons and send a confirmation with 1 or 2. While
 * enabled, the row listens for "UpdataTag" and rebuilds its tags when it arrives.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TinyFrameWork;
using UnityEngine;

public class UIMessageItem : UIListItem, IView
{
    private GameObject buttonAgree;
    private GameObject buttonRefuse;
    private GameObject gesturePassword;
    private GameObject promiseDetails;
    private GameObject donateDetails;
    private UILabel labelDesc;
    private UILabel labelDate;
    private GameObject failObj;
    private GameObject tagtable;
    private UISprite spriteDi;
    private UISprite spriteIcon;
    private MessageInfo msgInfo;
    private UISprite BG;
    /// <summary>
    /// The message names registered in OnEnable and removed in OnDisable; OnMessage handles them.
    /// </summary>
    private List<string> messageList = new List<string>() { "UpdataTag" };


    void Awake()
    {
        BG = GameUtility.FindDeepChild<UISprite>(gameObject, "BG");
        buttonAgree = GameUtility.FindDeepChild(gameObject, "ButtonAgree").gameObject;
        buttonRefuse = GameUtility.FindDeepChild(gameObject, "ButtonRefuse").gameObject;
        gesturePassword = GameUtility.FindDeepChild(gameObject, "GesturePassword").gameObject;
        promiseDetails = GameUtility.FindDeepChild(gameObject, "LabelPromise").gameObject;
        donateDetails = GameUtility.FindDeepChild(gameObject, "LabelDonate").gameObject;
        tagtable = GameUtility.FindDeepChild(gameObject, "TagTable").gameObject;
        failObj = GameUtility.FindDeepChild(gameObject, "FailObj").gameObject;
        spriteDi = GameUtility.FindDeepChild<UISprite>(gameObject, "Icon");
        // The path "Icon/Sprite" reaches the sprite nested under the Icon child that spriteDi
        // holds.
        spriteIcon = GameUtility.FindDeepChild<UISprite>(gameObject, "Icon/Sprite");
        labelDate = GameUtility.FindDeepChild<UILabel>(gameObject, "LabelDate");
        labelDesc = GameUtility.FindDeepChild<UILabel>(gameObject, "LabelDesc");

        // Assigning onClick replaces any earlier handler instead of adding one, so Awake binds
        // each button exactly once.
        UIEventListener.Get(buttonAgree).onClick = AgreeMethod;
        UIEventListener.Get(buttonRefuse).onClick = RefuseMethod;
        UIEventListener.Get(promiseDetails).onClick = CheckPromiseDetails;
        UIEventListener.Get(donateDetails).onClick = CheckDonateDetails;
        UIEventListener.Get(gesturePassword).onClick = EnterSetGesturePwdView;
    }

    //注册和初始化
    void OnEnable()
    {
        FController.Instance.RegisterViewCommand(this, messageList.ToArray());
        // A row given data earlier redraws from the stored message on re-enable; a row never given
        // data is left as it is.
        if (msgInfo != null)
        {
            UpdateItem(msgInfo);
        }
    }


    public void InitItem(MessageInfo inf)
    {
        // Every type-specific widget is hidden first, so a reused row keeps nothing from its
        // previous message; UpdateItem then turns on only those for the new type.
        gesturePassword.SetActive(false);
        promiseDetails.SetActive(false);
        donateDetails.SetActive(false);
        tagtable.SetActive(false);
        failObj.SetActive(false);

        msgInfo = inf;
        if (msgInfo == null)
        {
            Debuger.Log("MessageInfo is None");
            return;
        }
        // Answering hid the buttons; the new message is answered with them again.
        buttonAgree.SetActive(true);
        buttonRefuse.SetActive(true);
        UpdateItem(msgInfo);
    }

    private void UpdateItem(MessageInfo inf)
    {

        // Types with no case here, such as Get, show none of these extras but still get an icon,
        // date and text.
        switch (inf.type)
        {
            case PiggybankMsgType.Pay:
                gesturePassword.SetActive(true);
                tagtable.SetActive(true);
                StartCoroutine(FillTagTable());
                break;
            case PiggybankMsgType.Appoint:
                promiseDetails.SetActive(true);
                break;
            case PiggybankMsgType.Donate:
                donateDetails.SetActive(true);
                break;
        }
        // Sprite names use the enum's integer value, so a type whose value is 2 needs sprites
        // named "msg_2" and "di_2".
        spriteIcon.spriteName = "msg_" + (int)inf.type;
        spriteDi.spriteName = "di_" + (int)inf.type;

        // Both branches parse createTime through Utils.GetTime and apply the same "dddMM-dd"
        // pattern; they differ only in culture and in the prefix on the Chinese branch.
        if (ConfigData.LANGUAGE == Language.ZH_CN)
        {
            labelDate.text = "周" + Utils.GetTime(inf.createTime.ToString()).ToString("dddMM-dd", new CultureInfo("zh-cn"));
        }
        else
        {
            labelDate.text = Utils.GetTime(inf.createTime.ToString()).ToString("dddMM-dd", new CultureInfo("en-us"));
        }
        labelDesc.text = GetDescContent(inf);
    }

    IEnumerator FillTagTable()
    {
        // Destroy takes effect at the end of the frame, so the coroutine waits before
        // repositioning; otherwise the old children would still count in childCount.
        yield return new WaitForEndOfFrame();
        for (int i = 0; i < tagtable.transform.childCount; i++)
        {
            Destroy(tagtable.transform.GetChild(i).gameObject);
        }
        yield return new WaitForEndOfFrame();
        tagtable.GetComponent<UITable>().Reposition();
        string[] strs = PlayerPrefsX.GetStringArray("tag", '|');

        // An empty store is seeded with GameData.tags and read back, so the first run shows the
        // default tags.
        if (strs.Length == 0)
        {
            PlayerPrefsX.SetStringArray("tag", '|', GameData.tags);
            strs = PlayerPrefsX.GetStringArray("tag", '|');
        }
        // More than four tags uses the taller background: five tags give 254, four give 217. The
        // list is then told to reposition for the new row height.
        BG.height = strs.Length > 4 ? 254 : 217;
        Facade.Instance.SendMessageCommand("MessageListReposition");
        for (int i = 0; i < strs.Length; i++)
        {
            GameObject Obj = NGUITools.AddChild(tagtable, Resources.Load("UIPrefab/MessageTag") as GameObject);
            MessageTagItem item = Obj.GetComponent<MessageTagItem>();
            Obj.GetComponentInChildren<UILabel>().text = strs[i];
            GameUtility.FindDeepChild(Obj, "BtnDelete").gameObject.SetActive(false);
            // Entries have the form "msgId-tag". A tag shows as selected only when an entry
            // matches both this message's id and this tag.
            string[] str = PlayerPrefsX.GetStringArray("selectTags", '|');
            // isSelect is reset on each non-matching entry, and the loop breaks on a match, so the
            // final value reflects whether any entry matched. With no entries, it keeps the
            // prefab's value.
            for (int p = 0; p < str.Length; p++)
            {
                string id = str[p].Split('-')[0];
                string tag = str[p].Split('-')[1];
                if (id == msgInfo.msgId && tag == strs[i])
                {
                    item.isSelect = true;
                    break;
                }
                else
                {
                    item.isSelect = false;
                }
            }


        }
        // The add button is appended last, which is why the loops below and GetTag stop at
        // childCount - 1.
        UIEventListener.Get(NGUITools.AddChild(tagtable, Resources.Load("UIPrefab/TagAdd") as GameObject)).onClick = (o) =>
        {
            Facade.Instance.SendMessageCommand("AddTag");
        };
        for (int i = 0; i < tagtable.transform.childCount - 1; i++)
        {
            GameObject obj = tagtable.transform.GetChild(i).gameObject;
            UIEventListener.Get(obj).onClick = (o) =>
            {
                // Clicking a tag while its delete button is showing only hides that button.
                // Otherwise the tag becomes the single selected one among its siblings.
                if (GameUtility.FindDeepChild(o, "BtnDelete").gameObject.activeSelf)
                {
                    GameUtility.FindDeepChild(o, "BtnDelete").gameObject.SetActive(false);
                    return;
                }
                for (int n = 0; n < tagtable.transform.childCount - 1; n++)
                {
                    tagtable.transform.GetChild(n).GetComponent<MessageTagItem>().isSelect = false;
                }
                o.GetComponent<MessageTagItem>().isSelect = true;

                string[] str = PlayerPrefsX.GetStringArray("selectTags", '|');
                for (int p = 0; p < str.Length; p++)
                {
                    string id = str[p].Split('-')[0];
                    string tag = str[p].Split('-')[1];
                    // An existing entry for this message is rewritten; without one, one is added below.
                    if (id == msgInfo.msgId)
                    {
                        str[p] = msgInfo.msgId + "-" + o.GetComponentInChildren<UILabel>().text;
                    }
                }
                if (!str.Any(s => s.Split('-')[0] == msgInfo.msgId))
                {
                    str = str.Concat(new[] { msgInfo.msgId + "-" + o.GetComponentInChildren<UILabel>().text }).ToArray();
                }
                // Saving here lets the selection survive a rebuild, where the earlier loop
                // restores it.
                PlayerPrefsX.SetStringArray("selectTags", '|', str);
            };
            UIEventListener.Get(GameUtility.FindDeepChild(obj, "BtnDelete").gameObject).onClick = (o) =>
                {
                    // o is the delete button, so the label is read from its parent tag object.
                    DeleteTag(o.transform.parent.GetComponentInChildren<UILabel>().text);
                };
        };
        tagtable.GetComponent<UITable>().Reposition();
    }

    private void DeleteTag(string tag)
    {

        // Every entry equal to the tag is removed, duplicates included. "UpdataTag" is then
        // broadcast so each enabled Pay row rebuilds its table.
        string[] o = PlayerPrefsX.GetStringArray("tag", '|');
        o = o.Where(x => x != tag).ToArray();
        PlayerPrefsX.SetStringArray("tag", '|', o);
        Facade.Instance.SendMessageCommand("UpdataTag");
    }

    string GetDescContent(MessageInfo inf)
    {
        string str = "";
        // Types with no case return an empty string.
        switch (inf.type)
        {
            case PiggybankMsgType.Pay:
                str += ("孩子向您发出" + inf.value + "元收钱请求");
                break;
            case PiggybankMsgType.Get:
                str += ("孩子想您发出" + inf.value + "元取钱请求");
                break;
            case PiggybankMsgType.Appoint:
                str += ("您与孩子的约定“" + inf.value + "”时间已到，孩子是否完成约定获得奖励。");
                break;
            case PiggybankMsgType.Donate:
                str += ("您的孩子希望使用理财罐中余额中的" + inf.value + "元进行“" + inf.value + "元爱心捐赠”。");
                break;
        }
        return str;
    }

    /// <summary>
    /// Stores the message without drawing it; OnEnable draws it when the row is enabled.
    /// </summary>
    public void SetMessageInfo(MessageInfo inf)
    {
        msgInfo = inf;
    }

    void AgreeMethod(GameObject o)
    {
        // The buttons are hidden before sending so the row cannot be answered twice; InitItem
        // shows them again for a new message.
        buttonAgree.SetActive(false);
        buttonRefuse.SetActive(false);
        labelDesc.text = "正在发送消息";
        if (msgInfo.type == PiggybankMsgType.Pay)
        {
            // An empty gesturePass means no gesture is set, and the confirmation is sent directly
            // with 1 and the selected tag.
            if (GameData.useInfo.gesturePass != "")
            {
                // The context carries the id, type and tag to the gesture input window, and the
                // method returns without sending anything itself.
                ShowWindowData shwd = new ShowWindowData();
                ContextGestureInput input = new ContextGestureInput();
                input.msgId = msgInfo.msgId;
                input.msgType = msgInfo.type;
                input.tagString = GetTag();
                shwd.contextData = input;
                UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_GesturePwd_Input, shwd);
                return;
            }
            HttpManager.Instance.Confirm_Msg_By_Type(GameData.useInfo.accid, msgInfo.msgId, msgInfo.type, msgInfo.value, 1, GetTag());
        }
        else
        {
            // Non-Pay types confirm with an empty tag.
            HttpManager.Instance.Confirm_Msg_By_Type(GameData.useInfo.accid, msgInfo.msgId, msgInfo.type, msgInfo.value, 1, "");
        }
    }

    string GetTag()
    {
        // Returns the label of the first selected tag, skipping the trailing add button, or "" if
        // none is selected.
        for (int i = 0; i < tagtable.transform.childCount - 1; i++)
        {
            Transform o = tagtable.transform.GetChild(i);
            if (o.GetComponent<MessageTagItem>().isSelect)
            {
                return o.GetComponentInChildren<UILabel>().text;
            }
        }
        return "";
    }

    void RefuseMethod(GameObject O)
    {
        buttonAgree.SetActive(false);
        buttonRefuse.SetActive(false);
        labelDesc.text = "正在发送消息";
        Debuger.Log("RefuseClick");
        // Same call as agreeing, but with 2 in place of 1 and no tag.
        HttpManager.Instance.Confirm_Msg_By_Type(GameData.useInfo.accid, msgInfo.msgId, msgInfo.type, msgInfo.value, 2, "");
    }

    void CheckPromiseDetails(GameObject o)
    {

    }

    void CheckDonateDetails(GameObject o)
    {

    }

    void EnterSetGesturePwdView(GameObject o)
    {
        UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_GesturePwd_Set);
    }

    public void OnMessage(IMessage message)
    {
        switch (message.Name)
        {

            // Only a Pay row shows the tag table.
            case "UpdataTag": if (msgInfo != null && msgInfo.type == PiggybankMsgType.Pay) StartCoroutine(FillTagTable()); break;


        }
    }

    void OnDisable()
    {
        // Unregistering here pairs with OnEnable, so a disabled row receives no "UpdataTag"
        // rebuilds.
        FController.Instance.RemoveViewCommand(this, messageList.ToArray());
    }
}
