/*
 * Fills the friend panel of the battle-end screen. SetFriendPoint writes the gained and current
 * friend points through localized format strings, and SetFriend shows a friend's name, level and
 * gender icon. SetVisible shows or hides the whole panel by activating its GameObject.
 */
using UnityEngine;

public class BattleEndFriendUI : MonoBehaviour 
{
    public UILabel  CurFriendPointLabel;
    public UILabel  GainFriendPointLabel;
    public UILabel  friendNameLabel;
    public UILabel  friendLevelLabel;
    public UISprite genderIcon;


	void Start () 
    {
		
	}
	
	void Update () 
    {
		
	}

	public void SetVisible(bool enable_)
	{
		this.gameObject.SetActive(enable_);
	}

    public void SetFriendPoint( int gain, int cur)
    {
        GainFriendPointLabel.text = string.Format(LocalizationX.instance.Get("FRIEND_POINT_BATTLE_GAIN"), gain);
        CurFriendPointLabel.text = string.Format(LocalizationX.instance.Get("FRIEND_POINT_CURENT"), cur);
    }

    public void SetFriend( Friend friend)
    {
        friendNameLabel.text = friend.FriendName;
        friendLevelLabel.text = string.Format("Lv:{0}", friend.FriendLevel);
        // Any gender other than Male gets the female icon.
        if( friend.FriendGender == Gender.Male)
        {
            genderIcon.spriteName = "icon_male";
        }
        else
        {
            genderIcon.spriteName = "icon_female";
        }
    }

}
