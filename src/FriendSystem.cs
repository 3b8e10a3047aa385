/*
 * Keeps two in-memory friend lists behind a lazily created singleton: the player's friends, keyed
 * by FriendId, and a second list keyed by PlayerId that the request menu reads. The add methods
 * first remove any entry with the same key, so each key appears at most once in its list. The
 * select methods filter by Accepted state. SelectBattleFriend makes a pick that repeats through
 * the day, using a seed taken from the server date, and NeedReload applies the same date filters
 * to decide whether the list holds too few entries.
 */
using System;
using System.Collections.Generic;

public class FriendSystem
{
    static FriendSystem mInstance;

    List<Friend> myFriends;
    List<Friend> FriendsLoveMe;

    public static FriendSystem Instance { get {
        if (mInstance == null){
            mInstance = new FriendSystem();
        }
        return mInstance;
    }}

    public FriendSystem()
    {
        myFriends = new List<Friend>();
        FriendsLoveMe = new List<Friend>();
    }
    
    public void AddFriend(Friend friend){

        // Removing first turns this into insert-or-replace, and a replaced friend moves to the end
        // of the list.
        RemoveFriend(friend.FriendId);
        myFriends.Add(friend);
    }
    public void AddFriendList(Friend[] friends){
        if (friends == null)
            return;
        
        for (var i = 0; i < friends.Length; i++) {
            AddFriend(friends[i]);
        }
    }
    public void RemoveFriend(int friendid){

        var friend = myFriends.Find( p => p.FriendId == friendid);
        if (friend != null)
        {
            myFriends.Remove(friend);
        }
    }
    public void RemoveOldSystemFriends() {
        
        myFriends.RemoveAll(delegate(Friend p) {
            // Drops entries that are not accepted and have not met today by server time; accepted
            // entries always stay.
            return p.RequestState != StateType.Accepted && (!p.HaveMeetToday(ServerTime.GetNewTime().Now));
            });

    }
    public Friend FindFriendByFriendId(int friendid){
        return myFriends.Find(p => p.FriendId == friendid);  
    }
    public bool IsMyFriend(int friendid){
        var friend = FindFriendByFriendId(friendid);
        // False both when the id is missing and when the entry is not Accepted.
        return friend != null ? friend.RequestState == StateType.Accepted : false;
    }
    public List<Friend> SelectAcceptFriend()
    {
        var r = myFriends.FindAll(p => p.RequestState == StateType.Accepted);
        if (r == null)
        r = new List<Friend>();
        return r;
    }
    public List<Friend> SelectBattleFriend() {
        // The seed is the number of whole days since 1 January of year 1 on server time, so every
        // call on the same day gets the same random sequence and, with the same lists, the same
        // picks.
        var today = ServerTime.GetNewTime().Now.Subtract(new DateTime(1,1,1)).Days;
        Random rd = new Random(today);
        //随机数
        DateTime curdate = ServerTime.GetNewTime().Now;
        List<Friend> r = myFriends.FindAll(p => p.IsOldAcceptFriend(curdate));
        if (r == null)
            r = new List<Friend>();
        var r2 = myFriends.FindAll(p=>p.IsOldSystemFriend(curdate));
        if (r2 == null)
            r2 = new List<Friend>();

        // rlist is r2 itself, so the system friends come first and the random picks are added
        // after them.
        var rlist = r2;
        //随机将 r列表里的人插入到
        // 保证有12个条目
        var left = 12-r2.Count;
        // The draws fill the list up to 12: 4 system friends and 20 candidates give 8 draws, while
        // only 3 candidates give 3 draws. With 12 or more system friends there are no draws, and
        // the result is not trimmed.
        left = UnityEngine.Mathf.Min(r.Count, left);
        for (var i = 0; i < left;i++ )
        {
            // Draws from the friends not drawn yet, so left different friends are added.
            var index = rd.Next(0, r.Count);
            var findone = r[index];
            var findit = rlist.Find(p=>p.FriendId == findone.FriendId);
            // A drawn friend already in rlist is not added but still uses up one draw, so the
            // result can hold fewer than 12.
            if (findit == null)
                rlist.Add(r[index]);
            r.RemoveAt(index);
        }


        
        return rlist;
    }
    public bool NeedReload()
    {
        DateTime curdate = ServerTime.GetNewTime().Now;
        List<Friend> r = myFriends.FindAll(p => p.IsOldAcceptFriend(curdate));
        if (r == null)
            r = new List<Friend>();
        var r2 = myFriends.FindAll(p => p.IsOldSystemFriend(curdate));
        if (r2 == null)
            r2 = new List<Friend>();
        // For example, no system friends give true, 2 system plus 4 accepted friends (6 in all)
        // give true, and 2 plus 5 give false.
        if (r2.Count == 0)
            return true;
        if (r.Count + r2.Count <= 6)
            return true;

        return false;
    }

    #region 好友请求（粉丝）
    public void AddFriendLoveMe(Friend friend){

        // Entries without a hero are never stored.
        if (friend.FriendHero == null)
        {
            return;
        }
        // This list is keyed by PlayerId, not by FriendId.
        RemoveFriendLoveMe(friend.PlayerId);
        FriendsLoveMe.Add(friend);
    }

    public void AddFriendsLoveMe(Friend[] friends){

        if (friends == null)
            return;
        
        for (var i = 0; i < friends.Length; i++) {
            AddFriendLoveMe(friends[i]);
        }
    }

       public void AddFriendsLoveMe(List<Friend> friends){

        if (friends == null)
            return;
        
        for (var i = 0; i < friends.Count; i++) {
            AddFriendLoveMe(friends[i]);
        }
    }

    public void RemoveFriendLoveMe(int playerid){

        var friend = FriendsLoveMe.Find( p => p.PlayerId == playerid);
        if (friend != null)
        {
            FriendsLoveMe.Remove(friend);
        }
    }

    public List<Friend> SelectFriendsLoveMe()
    {
        // Only Accepted entries are returned.
        var r = FriendsLoveMe.FindAll(p => p.RequestState == StateType.Accepted);
        if (r == null)
        r = new List<Friend>();
        return r;
    }
    #endregion
}
