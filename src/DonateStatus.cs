/// <summary>
/// Five donate outcomes numbered 0 to 4, from failed to Waiting.
/// </summary>
public enum DonateStatus
{
    failed,
    success,
    nodiamond,
    full,
    Waiting
}
