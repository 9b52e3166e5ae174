/*
 * Holds a show id and song name, the name read from the songName key.
 */
using UnityEngine;


public class SongInfo
{
	public int showId;
	public string name;

	public void SetByJson(SimpleJSON.JSONNode data)
	{
		if (data == null)
			return;
		showId = Utils.ReadJsonInt(data, "showId");
		name = Utils.ReadJsonString(data, "songName");
	}
}
