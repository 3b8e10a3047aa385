/*
 * Holds one union bonus: its partner character ids and the attack and HP percentages granted when
 * those characters are together. Match tests whether a set of ids contains every partner, and
 * ApplyBonus scales the stats of matching cards.
 */
using UnityEngine;
using System.Collections.Generic;

public class CardUnionRecord
{
    public int Id = 0;
    public string Name = string.Empty;
    public string Desc = string.Empty;
    public float HpPercent = 0;
    public float AtkPercent = 0;
    public List<int> Partners = new List<int>();

    /// <summary>
    /// Partner ids of 0 or less are skipped. An empty partner list, or one with no positive ids,
    /// matches any list.
    /// </summary>
    public bool Match(List<int> cids)
    {
        for(int i = 0; i < Partners.Count; i++)
        {
            if(Partners[i] <= 0)
                continue;

            if(cids.Contains(Partners[i]) == false)
                return false;
        }
        return true;
    }
    
    // カードを引数のリストからさがして、見つかったら ボーナスの効果を適用する
    public void ApplyBonus(List<TeamCharacter> cards)
    {
        // Null entries are skipped. The factor is 1 plus the percent, so AtkPercent 0.1 calls
        // CalcAttack(1.1), and HP is scaled the same way.
        for (int i = 0; i < cards.Count; i++)
        {
            if(cards[i] != null && Partners.Contains(cards[i].CharacterId))
            {
                cards[i].CalcAttack(1f + AtkPercent);
                cards[i].CalcHp(1f + HpPercent);
            }
        }
    }
    
    public bool ContainParty(int cid)
    {
        return Partners.Contains(cid);
    }
}
