/*
 * Holds the client-side guild cache behind a lazily created singleton: the player's own guild, the
 * recommended and ranking guild lists, and the member list. Network handlers fill the lists
 * through the list adders, which clear the list and then insert each item through the single-item
 * adders, so an Id that appears twice keeps only its last entry. Guild windows then read filtered,
 * sorted or paged views such as SelectMembers and SelectRankGuildList. Reset empties the guild and
 * all three lists but leaves LessLiveness as it was.
 */
using UnityEngine;

using System.Collections.Generic;
using System;


public class GuildSystem
{
    /// <summary>
    /// Page size that SelectMembers uses to compute start and end indexes.
    /// </summary>
    public static int MEMBER_ROW_PER_PAGE = 10;

    static GuildSystem mInstance;
    public static GuildSystem Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new GuildSystem();

            }
            return mInstance;
        }
    }


    GuildModel myGuild = null;      //玩家工會
    List<GuildModel> recommendedGuilds = new List<GuildModel>();        //超值推薦列表
    List<GuildModel> rankGuilds = new List<GuildModel>();               //工會排名
    List<GuildMember> members = new List<GuildMember>();                //工會成員
    int lessLiveness;       //由服務器决定的活動度

    public int LessLiveness
    {
        get
        { 
            return lessLiveness;
        }
        set 
        { 
            lessLiveness = value; 
        }
    }


    // Use this for initialization
    public void Init()
    {
        GuildConfigTable.Instance.LoadTable();
    }

    public void Reset()
    {
        myGuild = null;
        recommendedGuilds.Clear();
        rankGuilds.Clear();
        members.Clear();
    }

    public bool HasLoadGuild()
    {
        // True once SetMyGuild has been given a non-null guild; Reset makes it false again.
        return (myGuild != null);
    }

    public bool HasLoadMembers()
    {
        // Based on count, so a loaded but empty member list reads as not loaded.
        return members.Count > 0;
    }

    //工會

    /// <summary>
    /// 设置玩家加入的工会数据
    /// </summary>
    /// <param name="guild">Guild.</param>
    public void SetMyGuild(GuildModel guild)
    {
        myGuild = guild;
    }

    public GuildModel GetMyGuild()
    {
        return myGuild;
    }


    /// <summary>
    /// 添加排名列表
    /// </summary>
    /// <param name="guilds"></param>
    public void AddRandGuildList(List<GuildModel> guilds)
    {
        // A null list is ignored and keeps the current ranking, while an empty list clears it.
        if (guilds == null)
        {
            return;
        }

        rankGuilds.Clear();
        for (int i = 0; i < guilds.Count; i++)
        {
            AddRankGuild(guilds[i]);
        }
    }

    public void SetGuildMemberDonate(int playerid, int donatecount, int type)
    {
        // Looks the member up by PlayerId; a player who is not in the cache is skipped without any
        // message.
        GuildMember member = GetMember(playerid);
        if (member != null)
        {
            // Any type other than 1 writes the defense count.
            if (type == 1)//进攻
            {
                member.AttackDonateCount = donatecount;
            }
            else {
                member.DefenseDonateCount = donatecount;
            }
            
            // Re-adding the same object removes it and appends it, so the member moves to the end
            // of the list and any earlier sort order is lost.
            AddMember(member);
        }
    }

    public void SetGuildMember(int playerid, int curGuildDefenseFight, int curGuildAttackFight)
    {
        GuildMember member = GetMember(playerid);
        if (member != null)
        {
            // Only positive values overwrite, so passing 0 leaves that field as it was.
            if (curGuildDefenseFight > 0)
            {
                member.CurGuildDefenseFight = curGuildDefenseFight;
            }
            if (curGuildAttackFight > 0)
            {
                member.CurGuildAttackFight = curGuildAttackFight;
            }
            AddMember(member);
        }
    }


    /// <summary>
    /// 添排名列表
    /// </summary>
    /// <param name="guild"></param>
    public void AddRankGuild(GuildModel guild)
    {
        if (guild == null)
        {
            return;
        }

        // Replacement matches on Id, and the new entry is appended at the end rather than put back
        // in its old slot.
        GuildModel m = rankGuilds.Find(p => p.Id == guild.Id);
        if (m != null)
        {
            rankGuilds.Remove(m);
        }

        rankGuilds.Add(guild);
    }

    /// <summary>
    /// 筛选工会列表
    /// </summary>
    /// <param name="thisweek">是否为本周</param>
    /// <returns></returns>
    public List<GuildModel> SelectRankGuildList(bool thisweek)
    {
        List<GuildModel> guilds = null;
        if (thisweek)
        {
            // This week's view is every cached guild whose Rank is 10 or lower, kept in list
            // order.
            guilds = rankGuilds.FindAll(p => p.Rank <= 10);
        }
        else
        {
            // Last week's view keeps guilds whose RankOld is 10 or lower and drops any whose
            // creation date Utils.IsThisWeek places in the current server week.
            guilds = rankGuilds.FindAll(p => (((Utils.IsThisWeek(ServerTime.GetNewTime().Now, p.CreateDate) == false)) && (p.RankOld <= 10)));            
        }

        if (guilds == null)
        {
            guilds = new List<GuildModel>();
        }
        return guilds;
    }

    //超值工會

    /// <summary>
    /// 设置推荐工会列表
    /// </summary>
    /// <param name="guilds"></param>
    public void AddRecommendGuildList(List<GuildModel> guilds)
    {
        if (guilds == null)
        {
            return;
        }

        recommendedGuilds.Clear();
        for (int i = 0; i < guilds.Count; i++)
        {
            AddRecommendedGuild(guilds[i]);
        }
    }

    /// <summary>
    /// 添加超值推荐
    /// </summary>
    /// <param name="guild"></param>
    public void AddRecommendedGuild(GuildModel guild)
    {
        if (guild == null)
        {
            return;
        }

        // Same rule as AddRankGuild: replace by Id, then append.
        GuildModel m = recommendedGuilds.Find(p => p.Id == guild.Id);
        if (m != null)
        {
            recommendedGuilds.Remove(m);
        }

        recommendedGuilds.Add(guild);
    }



    /// <summary>
    /// 取得超值推薦工會列表
    /// </summary>
    /// <returns></returns>
    public List<GuildModel> GetRecommendedGuildList()
    {
        // Returns the cached list itself, so a caller that modifies it changes the cache.
        return recommendedGuilds;
    }

    void ResortGuildList(List<GuildModel> guildlist)
    {
        if ((guildlist == null) || (guildlist.Count == 0))
        {
            return;
        }
    }

    /// <summary>
    /// Orders ascending by Liveness, then ascending by RankOld on a tie, and returns 0 only when
    /// both are equal.
    /// </summary>
    static int GuildRankCompareFunc(GuildModel a, GuildModel b)
    {
        if (a.Liveness < b.Liveness)
        {
            return -1;
        }
        else if (a.Liveness > b.Liveness)
        {
            return 1;
        }
        else
        {
            if (a.RankOld < b.RankOld)
            {
                return -1;
            }
            else if (a.RankOld > b.RankOld)
            {
                return 1;
            }
        }

        return 0;
    }


    //工會成員
    /// <summary>
    /// 设置工会成员数据
    /// </summary>
    /// <param name="member"></param>
    public void AddMember(GuildMember member)
    {
        if (member == null)
        {
            return;
        }

        // Matches on Id, while GetMember looks up by PlayerId. A replaced member is appended at
        // the end, which is why AddMemberAndResortRank sorts again afterwards.
        GuildMember m = members.Find(p => p.Id == member.Id);
        if (m != null)
        {
            members.Remove(m);
        }

        members.Add(member);
    }

    public void AddMemberAndResortRank(GuildMember member)
    { 
        AddMember(member);
        ResortMemberRank();
    }

    /// <summary>
    /// A null list leaves the cache alone; any other list replaces it, and duplicate Ids keep the
    /// last entry.
    /// </summary>
    public void AddMemberList(List<GuildMember> memberlist)
    {
        if (memberlist == null)
        {
            return;
        }

        members.Clear();
        for (int i = 0; i < memberlist.Count; i++)
        {
            AddMember(memberlist[i]);
        }
    }
    /// <summary>
    /// 选择工会成员列表
    /// </summary>
    /// <param name="thisweek"></param>
    /// <returns></returns>
    public List<GuildMember> SelectMembers(bool thisweek, ref int page, ref int maxpage)
    {        
        // This week lists members with a positive Id, sorted by Liveness descending. Last week
        // lists members whose JoinDate Utils.IsThisWeek does not place in the current server week,
        // sorted by OldLiveness descending.
        List<GuildMember> memberlist = null;
        if (thisweek)
        {            
            memberlist = members.FindAll(p => p.Id > 0);
            if (memberlist != null)
            {
                memberlist.Sort((x, y) => (y.Liveness - x.Liveness));
            }
        }
        else
        {
            memberlist = members.FindAll(p => (((Utils.IsThisWeek((ServerTime.GetNewTime().Now).Date, p.JoinDate)) == false)));
            if (memberlist != null)
            {                
                memberlist.Sort((x, y) => (y.OldLiveness - x.OldLiveness));
            }
        }
        if (memberlist == null)
        {
            return new List<GuildMember>();
        }

        // Paging example with 23 members and page 5: maxpage = 22/10+1 = 3, maxlast = 22, start =
        // min(40, 20) = 20 and last = min(29, 22) = 22, so page is rewritten to 3 and num = 3,
        // returning entries 20 to 22. With page 2, start is 10 and last is 19, page stays 2 and
        // ten entries come back.
        maxpage = (memberlist.Count - 1) / 10 + 1;
        int maxlast = Mathf.Max(0, memberlist.Count - 1);
        // A page past the end is clamped to the start of the last page, so callers may pass an
        // oversized page and still get the last page back.
        int start = Math.Min((page - 1) * MEMBER_ROW_PER_PAGE, (maxpage - 1) * MEMBER_ROW_PER_PAGE);
        int last = start + MEMBER_ROW_PER_PAGE - 1;
        last = Math.Min(last, maxlast);
        if (last == maxlast) { page = maxpage; }
        int num = Mathf.Min(last - start + 1, memberlist.Count);
        // With no members, maxpage is 1, start and last are 0, page becomes 1 and num = min(1, 0)
        // = 0, which gives an empty list.
        if (num == 0)
        {
            return new List<GuildMember>();
        }
        return memberlist.GetRange(start, num);
    }	

    /// <summary>
    /// 移除成员
    /// </summary>
    /// <param name="member"></param>
    public void RemoveMember(GuildMember member)
    {
        // Removal matches by Id, and a member not in the cache is ignored.
        GuildMember m = members.Find(p => p.Id == member.Id);
        if (m != null)
        {
            members.Remove(m);
        }
    }

    /// <summary>
    /// 取得成员资料
    /// </summary>
    /// <param name="playerid"></param>
    /// <returns></returns>
    public GuildMember GetMember(int playerid)
    {
        GuildMember m = members.Find(p => p.PlayerId == playerid);
        return m;
    }
	
    /// <summary>
    /// 排序排行榜
    /// </summary>
	public void ResortMemberRank()
	{
        if ((members == null) || (members.Count == 0))
        {
            return;
        }

        // Sorts descending by Liveness: for x = 5 and y = 8 the comparison returns 3, so y comes
        // first.
        members.Sort((x, y) => (y.Liveness - x.Liveness));
	}	

	public void ResortMemberByTitle()
	{
		if( (members == null) || (members.Count == 0) )
		{
			return;
		}
		
        // Members with a higher EGuildTitle numeric value come first.
        members.Sort((x, y) => ((int)y.Title - (int)x.Title));
	}

    static int MemberRankCompareFunc(GuildMember a, GuildMember b)
    {
        return b.Liveness - a.Liveness;
    }

    static int MemberOldRankCompareFunc(GuildMember a, GuildMember b)
    {
        return b.OldLiveness - a.OldLiveness;
    }

    /// <summary>
    /// 取出团长
    /// </summary>
    /// <returns></returns>
    public GuildMember GetMaster()
    {
        // Returns the first match in the current list order, or null.
        GuildMember m = members.Find(p => p.Title == EGuildTitle.Master);
        return m;
    }

    /// <summary>
    /// 取出副团长
    /// </summary>
    /// <returns></returns>
    public GuildMember GetFirstElder()
    {
        GuildMember m = members.Find(p => p.Title == EGuildTitle.Elder);
        return m;
    }

    /// <summary>
    /// 是否还有提升副团长名额
    /// </summary>
    /// <returns></returns>
    public bool CouldPromoteElder()
    {
        // True while fewer than two members answer IsElder, so a third promotion is refused.
        List<GuildMember> mlist = members.FindAll(p => p.IsElder());
        if (mlist == null || mlist.Count < 2)
        {
            return true;
        }

        return false;
    }



    /// <summary>
    /// 增加活跃度
    /// </summary>
    /// <param name="liveness"></param>
    /// <param name="playerid"></param>
    public void AddLiveness(int liveness,int playerid, DateTime curdate)
    {
        // The guild total and the member's daily total are updated independently; a missing guild
        // or member only skips its own half.
        if (myGuild != null)
        {
            myGuild.AddLiveness(liveness);
        }

        GuildMember member = GetMember(playerid);
        if (member != null)
        {
            member.AddTodayLiveness(liveness, curdate);
        }
    }
}
