/*
 * Records which characters have been found as a string of '0' and '1' characters indexed by
 * character id, which the methods below read, extend and count.
 */
using UnityEngine;

public partial class Player
{
    //猎魔纪录
    string heroHistory = string.Empty;
    public string HeroHistory
    {
        get { return heroHistory; }
        set { heroHistory = value; }
    }

    /// <summary>
    /// 检查角色心是否被发现（是否已经能使用了）
    /// </summary>
    /// <param name="charid"></param>
    /// <returns></returns>
    public bool IsHeroHaveFound(int charid)
    {
        // Ids outside the string count as not found.
        if (charid < 0 || charid >= HeroHistory.Length)
        {
            return false;
        }

        return (HeroHistory[charid].Equals('1'));
    }

    public void SetHeroFoundFlag(int charid)
    {
        if (charid < 0)
        {
            return;
        }

        if (charid >= HeroHistory.Length)
        {
            // Pads with '0' through charid so the index exists; history "01" with charid 4 becomes
            // "01000", then "01001".
            for (int i = heroHistory.Length; i <= charid; i++)
            {
                HeroHistory += "0";
            }
        }

        HeroHistory = HeroHistory.Remove(charid, 1).Insert(charid, "1");
    }

    public int HeroCollectionCount()
    {
        int count = 0;
        for (int i = 0; i < HeroHistory.Length; i++)
        {
            if (heroHistory[i].Equals('1'))
            {
                count += 1;
            }
        }

        return count;
    }
}
