/*
 * Window context data carrying an integer timeType, which stays zero until set.
 */
using UnityEngine;
using TinyFrameWork;

public class ContextTimePicker : BaseWindowContextData
{
    public int timeType { get; set; }
}
