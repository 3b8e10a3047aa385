/// <summary>
/// The action= of /Reward requests that read invite rewards; the URL carries the name.
/// </summary>
public enum RewardAction
{
    InviteTotal
}
