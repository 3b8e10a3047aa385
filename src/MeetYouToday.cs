/// <summary>
/// Yes/no flag as int: No is 0, and Yes follows as 1.
/// </summary>
public enum MeetYouToday : int
{
    No = 0,
    Yes	
}
