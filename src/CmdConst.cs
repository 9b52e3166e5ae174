/*
 * Holds command names as public static strings. Each value is the field name without its CMD_
 * prefix, so callers can share one name instead of repeating a literal.
 */
using UnityEngine;
using UnityEngine.UI;
public class CmdConst
{
    /// <summary>
    /// These fields are static but neither readonly nor const. Any code can reassign one at
    /// runtime, and every later reader then sees the new value.
    /// </summary>
    public static string CMD_STOP = "STOP";
    public static string CMD_GO = "GO";
    public static string CMD_BACK = "BACK";
    public static string CMD_LEFT_TURN = "LEFT_TURN";
    public static string CMD_RIGHT_TURN = "RIGHT_TURN";

    public static string CMD_SHACK_TAIL = "SHACK_TAIL";
    public static string CMD_LEFT_CIRCLE = "LEFT_CIRCLE";
    public static string CMD_RIGHT_CIRCLE = "RIGHT_CIRCLE";
    public static string CMD_STAND = "STAND";

    public static string CMD_FB_DOWN = "FB_DOWN";
    public static string CMD_FRONT_DOWN = "FRONT_DOWN";
    public static string CMD_BACK_DOWN = "BACK_DOWN";
    public static string CMD_BUTT_TWIST = "BUTT_TWIST";
    public static string CMD_SPACEWALK = "SPACEWALK";
    public static string CMD_CRAWL_FORWARD = "CRAWL_FORWARD";
    public static string CMD_SHACK_HEAD = "SHACK_HEAD";
    public static string CMD_FRONT_CROSS = "FRONT_CROSS";
    public static string CMD_BACK_CROSS = "BACK_CROSS";
    public static string CMD_PEE = "PEE";
    public static string CMD_ROLL = "ROLL";
    public static string CMD_HANDSTAND = "HANDSTAND";
    public static string CMD_DARLING = "DARLING";
    public static string CMD_TRUMP = "TRUMP";
    public static string CMD_RAND_TRICK = "RAND_TRICK";
}
