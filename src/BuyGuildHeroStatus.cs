/// <summary>
/// Guild hero purchase outcome: 0 Failed, 1 Success, 2 NoGuildCoin.
/// </summary>
public enum BuyGuildHeroStatus
{
    Failed,
    Success,
    NoGuildCoin
}
