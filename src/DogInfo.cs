/*
 * Holds four integer stats read from a JSON node; a null node leaves the existing values
 * untouched.
 */
using UnityEngine;

public class DogInfo
{
	public int vigor;
	public int health;
	public int mood;
	public int growing;

	public void SetByJson(SimpleJSON.JSONNode data)
	{
		if (data == null)
			return;
		vigor = Utils.ReadJsonInt(data, "vigor");
		health = Utils.ReadJsonInt(data, "health");
		mood = Utils.ReadJsonInt(data, "mood");
		growing = Utils.ReadJsonInt(data, "growing");
	}
}
