/// <summary>
/// 单词作答记录
/// </summary>
public enum ResponseHistory
{
    Excellent = 5,

    Good = 4,

    Average = 3,

    Poor = 2,

    Wrong = 1,

    None = 0x0100,

    Waiting = 0x0200,

    NeedsRetest = 0x0400,

    ClearedToday = 0x1000,

    /// <summary>
    /// The masks split a value: 0x0205 &amp; ValueMask gives 5 (Excellent), and &amp; HistoryMask
    /// gives 0x0200 (Waiting).
    /// </summary>
    ValueMask = 0x00FF,

    HistoryMask = 0xFF00
}
