/*
 * Window context data carrying a single string in qrStr, null until set.
 */
using UnityEngine;
using TinyFrameWork;

public class ContextQRCode : BaseWindowContextData
{
    public string qrStr { get; set; }
}
