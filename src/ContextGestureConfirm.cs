using UnityEngine;
using TinyFrameWork;

/// <summary>
/// Message identity, type, value and tag passed to gesture password confirmation.
/// </summary>
public class ContextGestureConfirm : BaseWindowContextData
{
	public string msgId { get; set; }

	public PiggybankMsgType msgType { get; set; }

	public int msgValue { get; set; }

	public string password { get; set; }

	public string tagString { get; set; }
}
