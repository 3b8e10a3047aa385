/// <summary>
/// Guild titles valued 10000, 9000, 1000, 100 and 0, Master to None.
/// </summary>
public enum EGuildTitle
{
    Master = 10000,
    Elder = 9000,
    Newbie = 1000,
    Candidate = 100,
    None = 0
}
