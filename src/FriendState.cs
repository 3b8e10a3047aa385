/// <summary>
/// istatetype of /Friend queries: 1 loves me, 2 left loving me.
/// </summary>
public enum FriendState
{
    LoveMe = 1,
    LeftLoveMe = 2
}
