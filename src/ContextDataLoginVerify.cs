/*
 * Window context data with a nextWindow WindowID, a phone number and a password.
 */
using UnityEngine;
using TinyFrameWork;

public class ContextDataLoginVerify : BaseWindowContextData
{
    public WindowID nextWindow { get; set; }

    public string phoneNumber { get; set; }

    public string passWord { get; set; }
}
