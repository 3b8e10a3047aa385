using UnityEngine;

/// <summary>
/// Row for a team invite list; shows only the gender icon.
/// </summary>
public class InvitFriendItemTemplate : MonoBehaviour {
    TeamFriend mfriend;
    public UISprite genderSprite;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void SetFriendItem(TeamFriend friend)
    {
        mfriend = friend;
        // Any gender other than Man gets the female icon.
        genderSprite.spriteName = mfriend.PlayerProp.Gender == Gender.Man ? "icon_male" : "icon_female";
    }
}
