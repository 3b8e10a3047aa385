using UnityEngine;
using System;
using System.Linq;


public partial class Player
{
    const ulong DAILYMASK = int.MaxValue;

    //[ID]
    int playerId;
    public int PlayerId
    {
        get { return playerId; }
        set { playerId = value; }
    }

    //[账号]
    string loginId = string.Empty;
    public string LoginId
    {
        get { return loginId; }
        set { loginId = value; }
    }

    //[密码]
    string password = string.Empty;
    public string Password
    {
        get { return password; }
        set { password = value; }
    }

    //[邮箱]
    string email = string.Empty;
    public string Email
    {
        get { return email; }
        set { email = value; }
    }

    //[名称]
#if UNITY_EDITOR
    public
#endif
        string name = string.Empty;
    public string Name
    {
        get { return name; }
        set { name = value; }
    }

    //[性别]
    Gender gender;
    public Gender Gender
    {
        get { return gender; }
        set { gender = value; }
    }

    //[等级]
    int level = 1;
    public int Level
    {
        get { return level; }
        set { level = value; }
    }

    //[体力]
    int stamina = 10;
    public int Stamina
    {
        get { return stamina; }
        set { stamina = value; }
    }

    //[当前体力]
    int currentStamina = 10;
    public int CurrentStamina
    {
        get { return currentStamina; }
        set { currentStamina = value; }
    }

    //[领导力]
    int leadership = 20;
    public int Leadership
    {
        get { return leadership; }
        set { leadership = value; }
    }

    //[经验]
    int exp;
    public int Exp
    {
        get { return exp; }
        set { exp = value; }
    }

    //[金币]
#if UNITY_EDITOR
    public
#endif
        int coin = 20000;
    public int Coin
    {
        get { return coin; }
        set { coin = value; }
    }

    //[钻]
    int diamond = 60;
    public int Diamond
    {
        get { return diamond; }
        set { diamond = value; }
    }

    //[友情点]
    int friendPoint;
    public int FriendPoint
    {
        get { return friendPoint; }
        set { friendPoint = value; }
    }

    //最大角色数量
    int maxCharacterCount = 40;
    public int MaxCharacterCount
    {
        get { return maxCharacterCount; }
        set { maxCharacterCount = value; }
    }

    //最大好友数量
    int maxFriendCount = 10;
    public int MaxFriendCount
    {
        get { return maxFriendCount; }
        set { maxFriendCount = value; }
    }

    //是否受邀
    int isInviter;
    public int IsInviter
    {
        get { return isInviter; }
        set { isInviter = value; }
    }

    //是否被邀
    int isInvitee;
    public int IsInvitee
    {
        get { return isInvitee; }
        set { isInvitee = value; }
    }

    //已经领取奖励数据
    string receivePS = "0-0";
    public string ReceivePS
    {
        get { return receivePS; }
        set { receivePS = value; }
    }

    //公会金币
    int guildCoin;
    public int GuildCoin
    {
        get { return guildCoin; }
        set { guildCoin = value; }
    }

    //保存后是否采用服务器返回的玩家数据
    bool needUpdate;
    public bool NeedUpdate
    {
        get { return needUpdate; }
        set { needUpdate = value; }
    }

    public void Clone(Player player)
    {
        PlayerId = player.PlayerId;
        Level = player.Level;
        Diamond = player.Diamond;
        LoginId = player.LoginId;
        Password = player.Password;
        Email = player.Email;
        Name = player.Name;
        this.Gender = player.Gender;
        Leader = player.Leader;
        Stamina = player.Stamina;
        CurrentStamina = player.CurrentStamina;
        Leadership = player.Leadership;
        Exp = player.Exp;
        Coin = player.Coin;
        FriendPoint = player.FriendPoint;
        MaxCharacterCount = player.MaxCharacterCount;
        MaxFriendCount = player.MaxFriendCount;
        IsInviter = player.IsInviter;
        IsInvitee = player.IsInvitee;
        ReceivePS = player.ReceivePS;
        GuildCoin = player.GuildCoin;
    }

    //我的角色
    System.Collections.Generic.List<TeamCharacter> myCharacter = new System.Collections.Generic.List<TeamCharacter>();
    public System.Collections.Generic.List<TeamCharacter> MyCharacter
    {
        get { return myCharacter; }
        set { myCharacter = value; }
    }

    public TeamCharacter GetCardById(int cardid)
    {
        return myCharacter.Find(p => p.Id == cardid);
    }

    public void SetCardTeamOrder(int id, int order)
    {
        var card = GetCardById(id);
        if (card != null)
        {
            card.TeamOrder = order;
        }
    }

    public void AddCard(TeamCharacter card, bool checkid)
    {
        if (!checkid)
        {
            myCharacter.Add(card);
        }
        else
        {
            var oldcard = myCharacter.Find(p => p.Id == card.Id);
            if (oldcard != null)
            {
                myCharacter.Remove(oldcard);
            }

            myCharacter.Add(card);
        }
    }

    public void RemoveCard(TeamCharacter card)
    {
        var oldcard = myCharacter.Find(p => p.Id == card.Id);
        if (oldcard != null)
        {
            myCharacter.Remove(oldcard);
        }
    }

    public void ClearCards()
    {
        myCharacter.Clear();
    }

    public TeamCharacter FindCardById(int id)
    {
        return myCharacter.Find(p => p.Id == id);
    }

    public System.Collections.Generic.List<TeamCharacter> GetCardsInTeam(System.Comparison<TeamCharacter> func = null)
    {
        var teamcards = myCharacter.FindAll(p => p.IsInTeam() && p.TeamIndex < 5);
        if (func != null)
        {
            teamcards.Sort(func);
        }

        return teamcards;
    }

    public static int TeamOrderCompareFunc(TeamCharacter a, TeamCharacter b)
    {
        if (a.TeamOrder < 0)
        {
            return 1;
        }
        else
        {
            return a.TeamOrder - b.TeamOrder;
        }
    }

    public static int TeamIndexCompareFunc(TeamCharacter a, TeamCharacter b)
    {
        return a.TeamIndex - b.TeamIndex;
    }

    public int GetCardsInTeamCount()
    {
        var cards = GetCardsInTeam(null);
        return (cards != null) ? (cards.Count) : (0);
    }

    public int GetCardCount()
    {
        return myCharacter.Count;
    }

    public void AutoResortTeamByIndex()
    {
        var cards = GetCardsInTeam(TeamIndexCompareFunc);
        for (int i = 0; i < cards.Count; i++)
        {
            cards[i].TeamIndex = i;
        }

        if (cards.Count > 0)
        {
            Leader = (cards[0]).Id;
        }
    }

    public System.Collections.Generic.List<TeamCharacter> TakeCards(int startindex, int count)
    {
        return myCharacter.GetRange(startindex, count);
    }

    public void JoinTeam(TeamCharacter newcard, int teamindex)
    {
        var findcardtarget = myCharacter.Find(p => p.TeamIndex == teamindex);
        if (findcardtarget != null)
        {
            if (newcard.IsInTeam())
            {
                if (newcard.Id == findcardtarget.Id)
                {
                    findcardtarget.LeaveTeam();
                }
                else
                {
                    newcard.SwapTeam(findcardtarget);
                }
            }
            else
            {
                newcard.JoinTeam(teamindex, findcardtarget.TeamOrder);
                findcardtarget.LeaveTeam();
            }
        }
        else
        {
            if (newcard.IsInTeam())
            {
                newcard.JoinTeam(teamindex, newcard.TeamOrder);
            }
            else
            {
                var cards = GetCardsInTeam(TeamOrderCompareFunc);
                for (int i = 0; i < 6; i++)
                {
                    var order = cards.Find(p => p.TeamOrder == i);
                    if (order == null)
                    {
                        newcard.JoinTeam(teamindex, i);
                        break;
                    }
                }
            }
        }

        AutoResortTeamByIndex();
    }

    public enum CardSortOrder
    {
        Level,
        Color,
        FeedPoint,
        Time,
        EndCount,
    }

    public void ResortCards(CardSortOrder eorder)
    {
        if (myCharacter == null)
        {
            return;
        }
        switch (eorder)
        {
            case CardSortOrder.Level:
                {
                    myCharacter.Sort(ResortCardByLevel);
                }
                break;
            case CardSortOrder.Color:
                {
                    myCharacter.Sort(ResortCardByColor);
                }
                break;
            case CardSortOrder.FeedPoint:
                {
                    myCharacter.Sort(ResortCardByFeedPoint);
                }
                break;
            case CardSortOrder.Time:
                {
                    myCharacter.Sort(ResortCardByTime);
                }
                break;
        }
    }

    private static int ResortCardByLevel(TeamCharacter a, TeamCharacter b)
    {
        if (a.IsInTeam() && b.IsInTeam())
        {
            return a.CharacterId - b.CharacterId;
        }
        else if (a.IsInTeam() && !b.IsInTeam())
        {
            return -1;
        }
        else if (!a.IsInTeam() && b.IsInTeam())
        {
            return 1;
        }

        if (a.Level == b.Level)
        {
            return a.CharacterId - b.CharacterId;
        }
        else
        {
            return -a.Level + b.Level;
        }
    }

    private static int ResortCardByColor(TeamCharacter a, TeamCharacter b)
    {
        if (a.IsInTeam() && b.IsInTeam())
        {
            return a.CharacterId - b.CharacterId;
        }
        else if (a.IsInTeam() && !b.IsInTeam())
        {
            return -1;
        }
        else if (!a.IsInTeam() && b.IsInTeam())
        {
            return 1;
        }

        if (a.Type == b.Type)
        {
            return a.CharacterId - b.CharacterId;
        }
        else
        {
            return (int)(a.Type) - (int)(b.Type);
        }
    }

    private static int ResortCardByFeedPoint(TeamCharacter a, TeamCharacter b)
    {
        if (a.IsInTeam() && b.IsInTeam())
        {
            return a.CharacterId - b.CharacterId;
        }
        else if (a.IsInTeam() && !b.IsInTeam())
        {
            return -1;
        }
        else if (!a.IsInTeam() && b.IsInTeam())
        {
            return 1;
        }

        if (a.GetFeedPoint() == b.GetFeedPoint())
        {
            return a.CharacterId - b.CharacterId;
        }
        else
        {
            return -a.GetFeedPoint() + b.GetFeedPoint();
        }
    }

    private static int ResortCardByTime(TeamCharacter a, TeamCharacter b)
    {
        if (a.IsInTeam() && b.IsInTeam())
        {
            return a.CharacterId - b.CharacterId;
        }
        else if (a.IsInTeam() && !b.IsInTeam())
        {
            return -1;
        }
        else if (!a.IsInTeam() && b.IsInTeam())
        {
            return 1;
        }

        return -a.Id + b.Id;
    }

    //[队长ID]
    int leader;
    public int Leader
    {
        get { return leader; }
        set { leader = value; }
    }

    //[队伍]
    int[] team = new int[6];
    public int[] Team
    {
        get { return team; }
        set { team = value; }
    }

    //[总生命]
    int totalHp;
    public int TotalHP
    {
        get { return totalHp; }
        set { totalHp = value; }
    }

    //[当前生命]
    int currentHp;
    public int CurrentHp
    {
        get { return currentHp; }
        set { currentHp = value; }
    }

    //[总攻击力]
    int totalAttack;
    public int TotalAttack
    {
        get { return totalAttack; }
        set { totalAttack = value; }
    }

    //[最后回复体力时间]
    DateTime lastRecoverTime = DateTime.UtcNow;
    public DateTime LastRecoverTime
    {
        get { return lastRecoverTime; }
        set { lastRecoverTime = value; }
    }

    //[每天登陆信息的时间]
    int loginTimeStamp;
    public int LoginTimeStamp
    {
        get { return loginTimeStamp; }
        set { loginTimeStamp = value; }
    }

    public void CalcStaminaByTime(DateTime curtime)
    {
        TimeSpan timediff = curtime.Subtract(LastRecoverTime);
        float totalsecond = (float)timediff.TotalSeconds;
        if (totalsecond < 0)
        {
            LastRecoverTime = curtime;
            totalsecond = 0;
        }

        int recoverPoint = GetRecoverPointByEslapseTime(totalsecond);
        AddToPlayerStamina(curtime, recoverPoint);
    }

    private int GetRecoverPointByEslapseTime(float timeEslapse)
    {
        return (int)timeEslapse / 300;
    }

    private void AddToPlayerStamina(DateTime curtime, int recoverPoint)
    {
        int sum = CurrentStamina + recoverPoint;
        if (sum >= Stamina)
        {
            CurrentStamina = Stamina;
        }
        else
        {
            CurrentStamina = sum;
        }

        if (recoverPoint > 0)
        {
            LastRecoverTime = curtime;
        }
    }
}
