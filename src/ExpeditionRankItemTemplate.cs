/*
 * One row of the expedition ranking list. SetItem keeps the record and fills the name, rank, level
 * and damage labels, the gender icon, and a child CardItemUI showing the leader card.
 * ExpeditionRankWindow later reads the kept record back through GetItem to sort the rows by rank.
 */
using UnityEngine;

public class ExpeditionRankItemTemplate : MonoBehaviour {

    public UILabel nameLabel;
    public UILabel rankLabel;
    public UILabel levelLabel;
    public UILabel damageLabel;
    public UISprite genderIcon;

    private BattlePlayerRecordRankItem mRankItem;
    void Start () {
	
	}

	void Update () {
	
	}

    public void SetItem(BattlePlayerRecordRankItem item)
    {
        mRankItem = item;
        nameLabel.text = item.name;
        rankLabel.text = item.rank.ToString();
        levelLabel.text = item.level.ToString();
        damageLabel.text = item.record.Damage.ToString();
        
        // Any gender other than Male gets the female icon.
        if(item.gender == Gender.Male)
        {
            genderIcon.spriteName = "icon_male";
        }
        else
        {
            genderIcon.spriteName = "icon_female";
        }

        CardItemUI cardItemUI = gameObject.GetComponentInChildren<CardItemUI>();
        cardItemUI.SetCard(item.leader);
    }

    public BattlePlayerRecordRankItem GetItem()
    {
        return mRankItem;
    }
}
