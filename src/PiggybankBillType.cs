/// <summary>The kinds of bills, numbered from 1 as the server sends them (收 取 约 捐 利 拒).</summary>
public enum PiggybankBillType
{
    /// <summary>Money put in.</summary>
    Pay = 1,
    /// <summary>Money taken out.</summary>
    Get = 2,
    /// <summary>A promise's reward.</summary>
    Appoint = 3,
    Donate = 4,
    /// <summary>Interest.</summary>
    Interest = 5,
    /// <summary>A refused request.</summary>
    Refuse = 6,
}
