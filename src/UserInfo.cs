/*
 * Holds an account's identifiers, interest settings, limit and gesture password, overwritten field
 * by field from a JSON node.
 */
using UnityEngine;
using SimpleJSON;

public class UserInfo
{
	public string accid;
	/// <summary>
	/// piggybankId and gesturePass start empty rather than null until SetByJson sets them.
	/// </summary>
	public string piggybankId = "";
	public string tel;
	public int defaultInterestRate;
	public int defaultInterestType;
	public int limitValue;
	public string gesturePass = "";
	public int interestIsOpen;

	public void SetByJson(JSONNode data)
	{
		if (data == null)
			return;

		accid             = Utils.ReadJsonString(data, "accid");
		tel               = Utils.ReadJsonString(data, "tel");
		piggybankId       = Utils.ReadJsonString(data, "piggybankId");
		gesturePass       = Utils.ReadJsonString(data, "gesturePass");
		defaultInterestRate = Utils.ReadJsonInt(data, "defaultInterestRate");
		defaultInterestType = Utils.ReadJsonInt(data, "defaultInterestType");
		limitValue        = Utils.ReadJsonInt(data, "limitValue");
		// The key read here is spelled intersetIsOpen, unlike the field, and the reply must use
		// that spelling.
		interestIsOpen    = Utils.ReadJsonInt(data, "intersetIsOpen");
	}
}
