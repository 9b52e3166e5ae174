/*
 * Holds a picture's id, timestamp and URL, all read as strings from a JSON node; a null node
 * changes nothing.
 */
using UnityEngine;


public class PicInfo
{
	public string picId;
	public string timestamp;
	public string picUrl;

	public void SetByJson(SimpleJSON.JSONNode data)
	{
		if (data == null)
			return;
		picId = Utils.ReadJsonString(data, "picId");
		timestamp = Utils.ReadJsonString(data, "timestamp");
		picUrl = Utils.ReadJsonString(data, "picUrl");
	}
}
