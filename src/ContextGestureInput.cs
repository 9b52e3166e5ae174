using UnityEngine;
using TinyFrameWork;

/// <summary>
/// Like ContextGestureSet: the message's identity, type, integer value and tag.
/// </summary>
public class ContextGestureInput : BaseWindowContextData
{
    public string msgId { get; set; }

    public PiggybankMsgType msgType { get; set; }

    public int msgValue { get; set; }

    public string password { get; set; }

    public string tagString { get; set; }
}
