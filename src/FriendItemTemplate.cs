/*
 * Fills one row of a friend list with a name, level, time-card badge, gender icon and a hero card
 * held in a child CardItemUI. Menus call SetFriend, SetFriend1 or a SetDefenseRank overload to
 * fill the row. They then bind a handler for the row's own button with BindEventCallback and a
 * handler for card clicks with BindCardClickedCallback. A card click goes from the child
 * CardItemUI to OnCardItemClicked, which passes the row's GameObject on only when clicks are
 * enabled and the stored Friend has a hero. Menu handlers then call GetFriend to read the data
 * back from the row.
 */
using UnityEngine;

public class FriendItemTemplate : MonoBehaviour
{
    public UILabel nameLabel;
    public UILabel levelLabel;
    public GameObject bottomArea;
    public UISprite timeCardIcon;
    public UILabel timeCardDescLabel;
    public UISprite genderIcon;
    public delegate void UIEventDelegate(GameObject go);
    /// <summary>
    /// Single handler for card clicks, set by BindCardClickedCallback and called with this row's
    /// GameObject from OnCardItemClicked; while null, card clicks reach nobody.
    /// </summary>
    UIEventDelegate CardClickedCallback = null;

    /// <summary>
    /// The row's data. Only SetFriend and SetFriend1 set it; GetFriend,
    /// CheckAndShowAcceptFriendIcon and OnCardItemClicked read it.
    /// </summary>
    Friend curFriend = null;

    /// <summary>
    /// When false, OnCardItemClicked returns before the callback, which turns card clicks off
    /// without unbinding anything.
    /// </summary>
    public bool EnableClickableCard = true;

	// Use this for initialization
	void Start () {
	
	}

    void Update()
    {

    }

    public void SetFriend(Friend  friend)
    {
        curFriend = friend;
        nameLabel.text = curFriend.FriendName;
        // The localized FRIEND_LEVEL string is a format pattern, and the level fills its {0} slot.
        levelLabel.text = string.Format(LocalizationX.instance.Get("FRIEND_LEVEL"), curFriend.FriendLevel);

        //是否是月卡好友
        if (Player.IsTimeCard(friend.MonthTaskType))
        {
            // The badge sprite name is "mark" plus a tier digit: tier 1 gives mark2, tier 2 gives
            // mark3 and tier 3 gives mark4. If IsTimeCard holds but none of the three tiers match,
            // the name stays plain "mark".
            string tempstring = "mark";
            if (Player.IsTimeCard1(friend.MonthTaskType))
            {
                tempstring += "2";
            }
            else if (Player.IsTimeCard2(friend.MonthTaskType))
            {
                tempstring += "3";
            }
            else if (Player.IsTimeCard3(friend.MonthTaskType))
            {
                tempstring += "4";
            }
            timeCardIcon.spriteName = tempstring;
        }
        else
        {
            // A friend without a time card has the badge object hidden rather than given a blank
            // sprite.
            timeCardIcon.gameObject.SetActive(false);
        }
        // The gain shown is 20 when IsAcceptFriend is true and 5 otherwise, and it is put into the
        // FRIEND_POINT_GAIN pattern.
        int gainvalue = friend.IsAcceptFriend() ? 20 : 5;
        timeCardDescLabel.text = string.Format(LocalizationX.instance.Get("FRIEND_POINT_GAIN"), gainvalue);
        // Any gender other than Man gets the female icon.
        if (curFriend.FriendGender == Gender.Man)
        {
            genderIcon.spriteName = "icon_male";
        }
        else
        {
            genderIcon.spriteName = "icon_female";
        }

        if (friend.FriendHero != null)
        {
            // The card is the first CardItemUI found under this row. SetCard and the click binding
            // run only when a hero exists, so a hero-less friend leaves the card as the prefab had
            // it.
            CardItemUI cardui = gameObject.GetComponentInChildren<CardItemUI>();
            cardui.SetCard(friend.FriendHero);
            cardui.BindEventCallback(OnCardItemClicked);
        }
    }
    /// <summary>
    /// Fills the row from a guild member instead of a Friend and leaves curFriend untouched, so
    /// GetFriend and card-click forwarding depend on any earlier SetFriend call.
    /// </summary>
    public void SetDefenseRank(GuildMember defenseRank)
    {
        nameLabel.text = defenseRank.Name;
        levelLabel.text = string.Format(LocalizationX.instance.Get("FRIEND_LEVEL"), defenseRank.Level);
        //是否是月卡好友
        if (Player.IsTimeCard(defenseRank.MonthTaskType))
        {
            string tempstring = "mark";
            if (Player.IsTimeCard1(defenseRank.MonthTaskType))
            {
                tempstring += "2";
            }
            else if (Player.IsTimeCard2(defenseRank.MonthTaskType))
            {
                tempstring += "3";
            }
            else if (Player.IsTimeCard3(defenseRank.MonthTaskType))
            {
                tempstring += "4";
            }
            timeCardIcon.spriteName = tempstring;
        }
        else
        {
            timeCardIcon.gameObject.SetActive(false);
        }

        if (defenseRank.Leader != null)
        {
            CardItemUI cardui = gameObject.GetComponentInChildren<CardItemUI>();
            cardui.SetCard(defenseRank.Leader);
            cardui.BindEventCallback(OnCardItemClicked);
        }
    }


    //工会BOSS防守
    public void SetDefenseRank(GuildDefenseBossRank defenseRank)
    {
        // Same steps as the GuildMember overload, reading PlayerName, PlayerLevel and Hero
        // instead; no gender icon or point-gain text is set.
        nameLabel.text = defenseRank.PlayerName;
        levelLabel.text = string.Format(LocalizationX.instance.Get("FRIEND_LEVEL"), defenseRank.PlayerLevel);
        //是否是月卡好友
        if (Player.IsTimeCard(defenseRank.MonthTaskType))
        {
            string tempstring = "mark";
            if (Player.IsTimeCard1(defenseRank.MonthTaskType))
            {
                tempstring += "2";
            }
            else if (Player.IsTimeCard2(defenseRank.MonthTaskType))
            {
                tempstring += "3";
            }
            else if (Player.IsTimeCard3(defenseRank.MonthTaskType))
            {
                tempstring += "4";
            }
            timeCardIcon.spriteName = tempstring;
        }
        else
        {
            timeCardIcon.gameObject.SetActive(false);
        }
        if (defenseRank.Hero != null)
        {
            CardItemUI cardui = gameObject.GetComponentInChildren<CardItemUI>();
            cardui.SetCard(defenseRank.Hero);
            cardui.BindEventCallback(OnCardItemClicked);
        }
    }

    /// <summary>
    /// Same as SetFriend, except that the point-gain label is left as it was.
    /// </summary>
    public void SetFriend1(Friend friend)
    {
        curFriend = friend;
        nameLabel.text = curFriend.FriendName;
        levelLabel.text = string.Format(LocalizationX.instance.Get("FRIEND_LEVEL"), curFriend.FriendLevel);

        //是否是月卡好友
        if (Player.IsTimeCard(friend.MonthTaskType))
        {
            string tempstring = "mark";
            if (Player.IsTimeCard1(friend.MonthTaskType))
            {
                tempstring += "2";
            }
            else if (Player.IsTimeCard2(friend.MonthTaskType))
            {
                tempstring += "3";
            }
            else if (Player.IsTimeCard3(friend.MonthTaskType))
            {
                tempstring += "4";
            }
            timeCardIcon.spriteName = tempstring;
        }
        else
        {
            timeCardIcon.gameObject.SetActive(false);
        }

        if (curFriend.FriendGender == Gender.Man)
        {
            genderIcon.spriteName = "icon_male";
        }
        else
        {
            genderIcon.spriteName = "icon_female";
        }

        if (friend.FriendHero != null)
        {
            CardItemUI cardui = gameObject.GetComponentInChildren<CardItemUI>();
            cardui.SetCard(friend.FriendHero);
            cardui.BindEventCallback(OnCardItemClicked);
        }
    }
    public void CheckAndShowAcceptFriendIcon()
    {
        // A row filled only through SetDefenseRank has no friend, so nothing changes.
        if (curFriend ==null)
            return;
        CardItemUI cardui = gameObject.GetComponentInChildren<CardItemUI>();
        // The flag is set only for accepted friends; for any other friend the card keeps whatever
        // flag it already had.
        if (curFriend.IsAcceptFriend())
        {
            cardui.SetFlagIcon("isfriend");
        }
    }
    public Friend GetFriend() {

        return curFriend;
    }
    public void OnCardItemClicked()
    {
        Debug.Log("OnCardItemClicked");
        if (!EnableClickableCard)
            return;
        // Because of this check, every click passed on carries a friend with a hero, and the
        // menus' OnShowCard handlers read GetFriend().FriendHero directly.
        if (curFriend == null || curFriend.FriendHero == null)
            return;
        if (CardClickedCallback != null)
        {
            CardClickedCallback(this.gameObject);
        }
    }
    public void BindEventCallback(EventDelegate.Callback callback){
        UIButton ubutton = gameObject.GetComponent <UIButton>();
        // Clearing first leaves exactly one handler, so calling this again replaces the handler
        // instead of adding another.
        ubutton.onClick.Clear();
        ubutton.onClick.Add(new EventDelegate(callback));
    }
    public void BindCardClickedCallback(UIEventDelegate callback)
    {
        // Replaces any earlier callback; passing null turns card forwarding off.
        CardClickedCallback = callback;
    }
}
