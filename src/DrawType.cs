/// <summary>
/// Draw kinds stored as short; the last three names reuse values 0 to 2.
/// </summary>
public enum DrawType : short {
    FriendDraw = 0,
    DiamondDraw,
    BigDiamondDraw,
    FriendDraw10,
    DiamondDraw10,
    BigDiamondDraw10,
    Prestige = FriendDraw,
    Recruiting = DiamondDraw,
    Gold = BigDiamondDraw
}
