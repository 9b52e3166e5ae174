/*
 * Window context data carrying a phone number and a verify code.
 */
using UnityEngine;
using TinyFrameWork;

public class ContextDataModifyPassword : BaseWindowContextData
{
	public string phoneNumber { get; set;}

	public string verifyCode { get; set; }
}
