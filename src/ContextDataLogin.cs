/*
 * Window context data carrying a phone number and a password string.
 */
using UnityEngine;
using TinyFrameWork;

public class ContextDataLogin : BaseWindowContextData
{
	public string phoneNum { get; set; }

	public string password { get; set; }
}
