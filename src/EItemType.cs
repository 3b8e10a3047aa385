/// <summary>
/// Item kinds numbered 0 to 9; Coin is another name for Gold (0).
/// </summary>
public enum EItemType
{
    Gold = 0,
    Diamond = 1,
    Card = 2,
    DiamondIcon1 = 3,
    DiamondIcon2 = 4,
    DiamondIcon3 = 5,
    DiamondIcon4 = 6,
    DiamondIcon5 = 7,
    DiamondIcon6 = 8,
    GuildCoin = 9,
    Coin = Gold,
}
