/*
 * Fills one boss-kill ranking row: BossType 1 selects one boss title and any other value the
 * other, each followed by "Lv." and BossLevel, then the player name and rank.
 */
using UnityEngine;

public class GuildBossKillItemUI : MonoBehaviour {
    public UILabel lblBoss;
    public UILabel lblName;
    public UILabel lblRank;
    public UISprite spUnderline;

    public void SetBossKillItem(BossKillRankNetMsg bosskillInfo) {
        lblBoss.text = (bosskillInfo.BossType != 1) ? ("剑神Lv." + bosskillInfo.BossLevel) : ("盾霸Lv." + bosskillInfo.BossLevel);
        lblName.text = bosskillInfo.Name;
        lblRank.text = bosskillInfo.Rank.ToString();
    }

}
