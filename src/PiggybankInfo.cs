/*
 * Holds the piggy bank state from a server reply: balance, interest, deadline and wifi fields, the
 * message and past-deposit lists, and the savings goal. SetByJson overwrites the scalar fields on
 * every call. The lists and the goal object are created once with the instance and reused across
 * calls, so their contents persist between replies.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;



public class PiggybankInfo
{
	public int balance;
	public int interestValue;
	public int deadline;
	public int wifiState;
	/// <summary>
	/// The deposits of past terms, as the reply lists them.
	/// </summary>
	public List<DepositInfo> storeList = new List<DepositInfo>();
	public List<MessageInfo> messages = new List<MessageInfo>();
	public GoalInfo goalInfo = new GoalInfo();

	public void SetByJson(JSONNode data)
	{
		if (data == null)
			return;

		balance      = Utils.ReadJsonInt(data, "balance");
		interestValue = Utils.ReadJsonInt(data, "interestValue");
		deadline     = Utils.ReadJsonInt(data, "deadline");
		wifiState    = Utils.ReadJsonInt(data, "wifiState");
		JSONNode node;
		node = data["messages"];
		// The message list is replaced whenever the reply holds the array, so an empty one clears
		// it; an absent array keeps the previous messages.
		if (node != null)
		{
			messages.Clear();
			for (int i = 0; i < node.Count; i++)
			{
				MessageInfo info = new MessageInfo();
				// Each entry's integer type is cast to the message enum, and its JSON "id" key
				// fills msgId.
				info.type = (PiggybankMsgType)Utils.ReadJsonInt(node[i], "type");
				info.msgId = Utils.ReadJsonString(node[i], "id");
				info.value = Utils.ReadJsonInt(node[i], "value");
				info.tag = Utils.ReadJsonString(node[i], "tag");
				info.createTime = Utils.ReadJsonInt(node[i], "createTime");
				info.appointedTime = Utils.ReadJsonInt(node[i], "appointedTime");
				info.appointedMsg = Utils.ReadJsonString(node[i], "appointedMsg");
				info.jumpUrl = Utils.ReadJsonString(node[i], "jumpUrl");
				info.donateId = Utils.ReadJsonString(node[i], "donateId");
				messages.Add(info);
			}
		}
		// The deposit list follows the same rule as the messages: it is rebuilt only when the
		// reply holds storeList.
		node = data["storeList"];
		if (node != null)
		{
			storeList.Clear();
			for (int i = 0; i < node.Count; i++)
			{
				DepositInfo deposit = new DepositInfo();
				deposit.time = Utils.ReadJsonInt(node[i], "time");
				deposit.principal = Utils.ReadJsonInt(node[i], "principal");
				deposit.interest = Utils.ReadJsonInt(node[i], "interest");
				storeList.Add(deposit);
			}
		}
		// The goal fields are read from data["goal"] on every call, even when the reply holds no
		// goal.
		goalInfo.goalValue = Utils.ReadJsonInt(data["goal"], "goalValue");
		goalInfo.content = Utils.ReadJsonString(data["goal"], "content");
		goalInfo.status = Utils.ReadJsonInt(data["goal"], "status");
	}
}
