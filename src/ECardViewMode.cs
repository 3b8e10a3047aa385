/// <summary>
/// Card view modes numbered 0 to 5, from Display to Sell.
/// </summary>
public enum ECardViewMode
{
    Display = 0,
    BuildTeam,
    LevelupTarget,
    LevelupMaterial,
    Evolution,
    Sell
}
