/*
 * Holds one piggy bank bill record, filled from a JSON node whose integer type field is cast to
 * the bill type enum.
 */
using UnityEngine;

public class BillInfo
{
	public int createTime;
	public PiggybankBillType type;
	public int value;
	public string tag;

	public void SetByJson(SimpleJSON.JSONNode data)
	{
		if (data == null)
			return;
		createTime = Utils.ReadJsonInt(data, "createTime");
		type = (PiggybankBillType)Utils.ReadJsonInt(data, "type");
		value = Utils.ReadJsonInt(data, "value");
		tag = Utils.ReadJsonString(data, "tag");
	}
}
