/*
 * Window context data carrying a phone number and a password string.
 */
using UnityEngine;
using TinyFrameWork;

public class ContextDataNewAccount: BaseWindowContextData
{
    public string phoneNumber { get; set; }

    public string passWord { get; set; }
}
