/// <summary>The kinds of money-box messages, numbered as the server sends them.</summary>
public enum PiggybankMsgType
{
    /// <summary>A child asks to put money in.</summary>
    Pay = 1,
    /// <summary>A child asks to take money out.</summary>
    Get = 2,
    /// <summary>A promise (an agreement with a reward).</summary>
    Appoint = 3,
    Donate = 4,
    /// <summary>The gesture password was reset.</summary>
    Gesturepass = 5,
}

/// <summary>A pending money-box message, as PiggybankInfo reads it from the server.</summary>
public class MessageInfo
{
    public PiggybankMsgType type;
    /// <summary>The server's id of the message, sent back when it is answered.</summary>
    public string msgId = "";
    /// <summary>The amount in yuan.</summary>
    public int value;
    public string tag = "";
    /// <summary>Unix seconds.</summary>
    public int createTime;
    /// <summary>Unix seconds when a promise falls due.</summary>
    public int appointedTime;
    /// <summary>The text of a promise.</summary>
    public string appointedMsg = "";
    public string jumpUrl = "";
    public string donateId = "";
}
