/*
 * Issues the game's server calls as Unity coroutines on the shared GameManager, and adds a few
 * local helpers for team slots, friend requests and a fixed tutorial quest. Each request coroutine
 * records a name and a server-clock start time, builds a URL from SERVER_URL, and yields a WWW
 * from CreatePostRequest or CreatePutRequest. It then decodes the reply bytes with
 * Utils.FastDecryptJsonObject and always finishes in FinalProcess with the caller's callback. The
 * older variants report through errorCount and shared members such as TempPlayer, TempCharacter
 * and currentPlayer. The NetSystem.Message variants fill errorCode through HasNetError, set State
 * to NetOK and return decoded data inside the message. Because errorCount and the Temp members are
 * shared, overlapping requests overwrite each other's results.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Linq;

public partial class GameManager  
{
    /// <summary>
    /// Every access goes through GetInstance, so code here can reach the same manager either
    /// through Instance or through its own members.
    /// </summary>
    public static GameManager Instance { get { return GetInstance(); } }

    /// <summary>
    /// Searches the current player's own cards by Id first, then falls back to the hero of a friend
    /// whose friend id equals the same number. Returns null when neither matches. For example, an
    /// id that is missing from MyCharacter but equals a friend's FriendId returns that friend's
    /// FriendHero.
    /// </summary>
    public TeamCharacter FindTeamMember(int id)
    {
        TeamCharacter res = CurrentPlayer.MyCharacter.Find(p => p.Id == id);

        // The friend lookup runs only when no owned card matched, so an owned card wins if its Id
        // equals a friend id.
        if (res == null)
        {
            Friend friend = FriendSystem.Instance.FindFriendByFriendId(id);
            if (friend != null)
            {
                res = friend.FriendHero;                
            }
        }


        return res;
    }


    /// <summary>
    /// Cleans the battle team in three passes. First it zeroes slots that point at cards the player
    /// does not own, then it resets friendHeroId to -1, then it removes duplicate ids. Finally it
    /// logs the slots with the owned-card count.
    /// </summary>
    public void ResetFriendTeamMember()
    {
        // The first pass always checks exactly six slots, so WarTeam must hold at least six
        // entries. It reads through WarTeam but writes through warTeam. A slot holding an id that
        // matches no owned card, such as one filled from FindTeamMember's friend branch, becomes
        // 0.
        for (int i = 0; i < 6; i++)
        {
            TeamCharacter res = CurrentPlayer.MyCharacter.Find(p => p.Id == WarTeam[i]);
            if (res == null)
            {
                warTeam[i] = 0;
            }
        }
        friendHeroId = -1;

        // For each slot, every other slot with the same id is zeroed, so the first occurrence
        // survives. Example: {5, 7, 5, 0, 0, 0} becomes {5, 7, 0, 0, 0, 0} when i is 0. Empty
        // slots also match each other, but writing 0 over 0 changes nothing.
        for (int i = 0; i < warTeam.Length; i++)
        {
            int heroId = warTeam[i];
            for (int k = 0; k < warTeam.Length; k++)
            {
                if (k != i && warTeam[k] == heroId)
                {
                    warTeam[k] = 0;
                }
            }
        }

        // Builds a line such as " 5 7 0 0 0 0   card count:12", with a leading space before each
        // slot.
        string log = string.Empty;
        for (int i = 0; i < WarTeam.Length; i++)
        {
            log += " " + WarTeam[i].ToString();
        }

        Debug.Log(log + "   card count:" + CurrentPlayer.MyCharacter.Count.ToString());
    }   

    /// <summary>
    /// Keeps only friends that are not Invalid and whose request is Accepted. ToList returns a new
    /// list, so adding or removing entries in it leaves MyFriends unchanged.
    /// </summary>
    public List<Friend> GetMyFriend()
    {
        IEnumerable<Friend> friend = MyFriends.Where(f => f.Status != PlayerStatus.Invalid && f.RequestState == StateType.Accepted);
        return friend.ToList<Friend>();
    }

    /// <summary>
    /// Marks the incoming request with the chosen state and sets its FriendLevel to the current
    /// player's level, changing the caller's object. It then returns a new Friend seen from the
    /// current player's side.
    /// </summary>
    public Friend ConfirmFriend(ref Friend friendRequest, StateType selection)
    {
        friendRequest.RequestState = selection;
        friendRequest.FriendLevel = CurrentPlayer.Level;

        // The Player fields come from the current player and the Friend fields from the request's
        // Player fields. Example: a request sent by player A to the current player B yields
        // PlayerId B and FriendId A. Status and FriendHero are copied across unchanged.
        Friend response = new Friend();
        response.PlayerId = CurrentPlayer.PlayerId;
        response.PlayerName = CurrentPlayer.Name;
        response.PlayerLevel = CurrentPlayer.Level;
        response.PlayerGender = CurrentPlayer.Gender;
        response.FriendId = friendRequest.PlayerId;
        response.FriendName = friendRequest.PlayerName;
        response.FriendLevel = friendRequest.PlayerLevel;
        response.FriendGender = friendRequest.PlayerGender;
        response.RequestState = selection;
        response.Status = friendRequest.Status;
        response.FriendHero = friendRequest.FriendHero;
        return response;
    }

    /// <summary>
    /// Builds a one-battle quest with fixed rewards of 100 coins and 10 exp. BattleList is used
    /// directly, so a new Quest must already hold a non-null list.
    /// </summary>
    public Quest CreateTutorialQuest()
    {
        Quest quest = new Quest();
        Battle battle = new Battle();

        quest.Coins = 100;
        quest.Exp = 10;

        // The monster arrays run in parallel over six slots. Only the first three are filled, each
        // with probability 1, attack 5 and HP 5. MonsterCount 3 matches those three filled slots.
        battle.Monsters = new int[] { 62, 95, 80, 0, 0, 0 };
        battle.MonsterProbability = new float[] { 1.0f, 1.0f, 1.0f, 0.0f, 0.0f, 0.0f };
        battle.MonsterAttack = new int[] { 5, 5, 5, 0, 0, 0 };
        battle.MonsterHP = new int[] { 5, 5, 5, 0, 0, 0 };
        battle.MonsterCount = 3;

        quest.BattleList.Add(battle);

        return quest;
    }

    /// <summary>
    /// Fetches a player by id through /player/{id} and leaves the decoded result in TempPlayer
    /// without touching currentPlayer. It reuses the name "LoadPlayer", so FinalProcess and the
    /// logs see it the same as LoadPlayer below.
    /// </summary>
    public IEnumerator LoadPlayer1(int id, Utils.GeneralDelegate callback)
    {
        string funcName = "LoadPlayer";
        Debug.Log(funcName);
        // The start time comes from serverTime rather than the device clock. It is handed to
        // FinalProcess together with funcName.
        DateTime beginTime = serverTime.Now;

        // errorCount restarts at 0 for each request, and the else branch adds one, so after this
        // coroutine it holds 0 or 1.
        errorCount = 0;

        string url = string.Format("{0}/player/{1}", SERVER_URL, id);
        Debug.Log("url in LoadPlayer : " + url);

        WWW www = CreatePostRequest(url, null);
        // Yielding the WWW suspends the coroutine until the request finishes. The method only runs
        // when iterated, for example through StartCoroutine.
        yield return www;

        if (www.error == null)
        {
            Debug.Log("WWW OK! for LoadPlayer");
            byte[] data = www.bytes;
            TempPlayer = Utils.FastDecryptJsonObject<Player>(data);
            // The sync flag is set only on success. A failed load leaves it at whatever value it
            // already had.
            hasInitSyncPlayerData = true;
        }
        else
        {
            Debug.Log(www.error);
            errorCount++;
        }
        FinalProcess(callback, www, funcName, beginTime);
    }


    /// <summary>
    /// Loads a player by id like LoadPlayer1, but first creates a random login timestamp, keeps it
    /// locally and sends it in the query.
    /// </summary>
    public IEnumerator LoadPlayer(int id, Utils.GeneralDelegate callback)
    {
        string funcName = "LoadPlayer";
        Debug.Log(funcName);
        DateTime beginTime = serverTime.Now;

        // 生成随机数并保存
        int logintimestamp = UnityEngine.Random.Range(10000, 99999999);
        // The key is "loginTimeStamp" followed by the id, for example "loginTimeStamp42".
        // Random.Range with ints excludes its upper bound, so the value lies between 10000 and
        // 99999998. It is saved before sending, so it persists even if the request fails.
        // LoadPlayerByEmailPwd2 writes the same key from the server's reply.
        PlayerPrefs.SetInt("loginTimeStamp" +id, logintimestamp);
        PlayerPrefs.Save();


        errorCount = 0;

        string url = string.Format("{0}/player?id={1}&logintimestamp={2}", SERVER_URL, id, logintimestamp);
        Debug.Log("url in LoadPlayer : " + url);

        WWW www = CreatePostRequest(url, null);
        // Among the requests in this file, only this one adds its WWW to process.
        process.Add(www);
        yield return www;

        if (www.error == null)
        {
            Debug.Log("WWW OK! for LoadPlayer");
            byte[] data = www.bytes;
            TempPlayer = Utils.FastDecryptJsonObject<Player>(data);
            hasInitSyncPlayerData = true;
        }
        else
        {
            Debug.Log(www.error);
            errorCount++;
        }
        FinalProcess(callback, www, funcName, beginTime);
    }

    /// <summary>
    /// Holds the outcome of checkEmail. It is the current player while the request is pending, the
    /// decoded reply after success, and null after failure.
    /// </summary>
    public Player emailCheckPlayer { get; set; }

    public IEnumerator checkEmail(string email, Utils.GeneralDelegate callback)
    {
        string funcName = "checkEmail";
        Debug.Log(funcName);
        DateTime beginTime = serverTime.Now;

        errorCount = 0;

        string url = string.Format("{0}/player?email={1}", SERVER_URL, email);
        Debug.Log("url in checkEmail : " + url);
        // Set before the request so that readers during the wait see the current player rather
        // than a stale earlier result.
        emailCheckPlayer = currentPlayer;

        WWW www = CreatePostRequest(url, null);
        yield return www;

        if (www.error == null)
        {
            byte[] data = www.bytes;
            emailCheckPlayer = Utils.FastDecryptJsonObject<Player>(data);

        }
        else
        {
            errorCount++;
            emailCheckPlayer = null;
        }
        FinalProcess(callback, www, funcName, beginTime);
    }


    /// <summary>
    /// Holds the most recent word-memory table decoded by LoadWordMemory. It is set to null when
    /// that request fails.
    /// </summary>
    public WordMemoryTable wmtInfo { get; set; }
    public IEnumerator LoadWordMemory(int playerid, Utils.GeneralDelegate callback)
    {
        string funcName = "LoadWordMemory";
        Debug.Log(funcName);
        DateTime beginTime = serverTime.Now;

        errorCount = 0;

        
        string url = string.Format("{0}/WordMemory?playerid={1}", SERVER_URL, playerid);
        Debug.Log("url in WordMemory : " + url);

        WWW www = CreatePostRequest(url, null);
        yield return www;

        if (www.error == null)
        {
            byte[] data = www.bytes;
            // Reply bodies of four bytes or fewer are not decoded, and wmtInfo keeps its previous
            // value. An empty successful reply therefore does not clear the table, while a failed
            // request does.
            if (data.Length > 4)
            {
                wmtInfo = Utils.FastDecryptJsonObject<WordMemoryTable>(data);
            }

        }
        else
        {
            errorCount++;
            wmtInfo = null;
        }
        FinalProcess(callback, www, funcName, beginTime);
    }

   
    /// <summary>
    /// Logs in by email and password through the message-based callback. On success TempPlayer and
    /// currentPlayer point at the same decoded player, and the server's LoginTimeStamp is stored
    /// locally.
    /// </summary>
    public IEnumerator LoadPlayerByEmailPwd2(string email, string pwd, Utils.NetMessageDelegate callback)
    {
        string funcName = "LoadPlayerByEmailPwd2";
        Debug.Log(funcName);
        DateTime beginTime = serverTime.Now;
        NetSystem.Message netmsg = new NetSystem.Message();

        errorCount = 0;

        string pwdmd5 = pwd;
        // A password shorter than 31 characters is hashed with Utils.GetMd5Hash. Anything of 31
        // characters or more is sent unchanged, so a 32-character hex digest is not hashed a
        // second time.
        if (pwdmd5.Length < 31)
        {
            pwdmd5 = Utils.GetMd5Hash(pwd);
        }

        // This random timestamp is sent but not saved. The value kept locally comes from the
        // server's reply further down.
        int logintimestamp = UnityEngine.Random.Range(10000, 99999999);


        string url = string.Format("{0}/player?email={1}&pwd={2}&logintimestamp={3}", SERVER_URL, email, pwdmd5, logintimestamp);
        // The logged URL is built again from the email alone, so the password and timestamp never
        // reach the log.
        Debug.Log("url in LoadPlayerByEmailPwd2 : " + string.Format("{0}/player?email={1}", SERVER_URL, email));

        WWW www = CreatePostRequest(url, null);
        yield return www;

        // HasNetError writes the outcome into netmsg.errorCode through ref, and a true result
        // means failure. Only the success branch sets State to NetOK.
        if (!HasNetError(www, ref netmsg.errorCode))
        {
            netmsg.State = NetSystem.Message.EState.NetOK;
            byte[] data = www.bytes;
            TempPlayer = Utils.FastDecryptJsonObject<Player>(data);
            currentPlayer = TempPlayer;
            // 保存当前登录时间戳
            PlayerPrefs.SetInt("loginTimeStamp" + TempPlayer.PlayerId, TempPlayer.LoginTimeStamp);
            PlayerPrefs.Save();
           
        }
        else
        {
            Debug.Log("WWW Error for LoadPlayerByEmailPwd2.");
        }
        FinalProcess(callback, www, funcName, beginTime, netmsg);
    }

    /// <summary>
    /// Sends the message's UnknownFriendNetMsg as the body and replaces the message data with the
    /// server's reply. When the reply carries a friend list, that list replaces the old system
    /// friends in FriendSystem.
    /// </summary>
    public IEnumerator LoadUnknownFriendNew(NetSystem.Message netmsg, Utils.NetMessageDelegate callback)
    {
        string funcName = "LoadUnknownFriendNew";
        Debug.Log(funcName);
        DateTime beginTime = serverTime.Now;

        errorCount = 0;
        UnknownFriendNetMsg unknownfrienddatas = netmsg.GetData<UnknownFriendNetMsg>();

        string url = string.Format("{0}/UnknownFriend", SERVER_URL);
        Debug.Log("url in LoadUnknownFriendNew : " + url);

        WWW www = CreatePostRequest(url, unknownfrienddatas);
        yield return www;

        if (!HasNetError(www, ref netmsg.errorCode))
        {
            Debug.Log("WWW OK! for LoadUnknownFriendNew.");
            netmsg.State = NetSystem.Message.EState.NetOK;
            byte[] data = www.bytes;
            unknownfrienddatas = Utils.FastDecryptJsonObject<UnknownFriendNetMsg>(data);
            netmsg.SetData<UnknownFriendNetMsg>(unknownfrienddatas);


         
            // A reply with a null FriendList leaves FriendSystem untouched. RemoveOldSystemFriends
            // runs before AddFriendList, so the removal cannot drop the entries just added.
            if (null != unknownfrienddatas.FriendList)
            {
                Friend[] unknownfriends = unknownfrienddatas.FriendList.ToArray();
                FriendSystem.Instance.RemoveOldSystemFriends();
                FriendSystem.Instance.AddFriendList(unknownfriends);
            }
        }
        else
        {
            PrintNetError(funcName, www, netmsg.errorCode);
        }
        FinalProcess(callback, www, funcName, beginTime, netmsg);
    }


    /// <summary>
    /// Posts the player with action "add" when isNewPlayer is true and "update" otherwise.
    /// TempPlayer is cleared first, so it stays null if the request fails.
    /// </summary>
    public IEnumerator SavePlayer(Player player, bool isNewPlayer, Utils.GeneralDelegate callback)
    {
        string funcName = "SavePlayer";
        Debug.Log(funcName);
        DateTime beginTime = serverTime.Now;

        errorCount = 0;

        TempPlayer = null;

        string url = string.Format("{0}/player?action={1}", SERVER_URL, (isNewPlayer == true) ? "add" : "update");
        Debug.Log("url in SavePlayer : " + url);

        WWW www = CreatePostRequest(url, player);
        yield return www;

        if (www.error == null)
        {
            Debug.Log("WWW OK! for SavePlayer : " + www.text);

            byte[] data = www.bytes;
            TempPlayer = Utils.FastDecryptJsonObject<Player>(data);
            // When NeedUpdate is true, currentPlayer becomes the decoded server copy. Otherwise it
            // becomes the very object the caller passed in, and the server copy is kept only in
            // TempPlayer.
            if (player.NeedUpdate == true)
            {
                currentPlayer = TempPlayer;
            }
            else
            {
                currentPlayer = player;
            }
        }
        else
        {
            Debug.Log("WWW Error for SavePlayer.");
            errorCount++;
            TempPlayer = null;
        }

        FinalProcess(callback, www, funcName, beginTime);
    }

    /// <summary>
    /// Same save as SavePlayer, but failure is reported through a message's errorCode and the
    /// decoded reply is placed in the message for the callback.
    /// </summary>
    public IEnumerator SavePlayerNew(Player player, bool isNewPlayer, Utils.NetMessageDelegate callback)
    {
        string funcName = "SavePlayerNew";
        Debug.Log(funcName);
        DateTime beginTime = serverTime.Now;

        errorCount = 0;

        TempPlayer = null;

        string url = string.Format("{0}/player?action={1}", SERVER_URL, (isNewPlayer == true) ? "add" : "update");
        Debug.Log("url in SavePlayerNew : " + url);

        WWW www = CreatePostRequest(url, player);
        yield return www;

        // The message is created only after the request completes, because this caller supplies
        // none. It carries only the error code and the reply player.
        NetSystem.Message netmsg = new NetSystem.Message();
        if (!HasNetError(www, ref netmsg.errorCode))
        {
            Debug.Log("WWW OK! for SavePlayer : " + www.text);

            byte[] data = www.bytes;
            TempPlayer = Utils.FastDecryptJsonObject<Player>(data);
            netmsg.SetData<Player>(TempPlayer);
            if (player.NeedUpdate == true)
            {
                currentPlayer = TempPlayer;
            }
            else
            {
                currentPlayer = player;
            }
        }
        else
        {
            Debug.Log("WWW Error for SavePlayerNew.");
            TempPlayer = null;
            PrintNetError(funcName, www, netmsg.errorCode);
        }

        FinalProcess(callback, www, funcName, beginTime, netmsg);
    }


    /// <summary>
    /// Same save as SavePlayerNew with a guidstr query value added. It also sets State to NetOK on
    /// success.
    /// </summary>
    public IEnumerator GuidSavePlayerNew(Player player, bool isNewPlayer, string guidStr, Utils.NetMessageDelegate callback)
    {
        string funcName = "GuidSavePlayerNew";
        Debug.Log(funcName);
        DateTime beginTime = serverTime.Now;

        errorCount = 0;

        TempPlayer = null;

        string url = string.Format("{0}/player?action={1}&guidstr={2}", SERVER_URL, (isNewPlayer == true) ? "add" : "update", guidStr);
        Debug.Log("url in GuidSavePlayerNew : " + url);

        WWW www = CreatePostRequest(url, player);
        yield return www;

        NetSystem.Message netmsg = new NetSystem.Message();
        if (!HasNetError(www, ref netmsg.errorCode))
        {
            Debug.Log("WWW OK! for GuidSavePlayerNew : " + www.text);
            netmsg.State = NetSystem.Message.EState.NetOK;

            byte[] data = www.bytes;
            TempPlayer = Utils.FastDecryptJsonObject<Player>(data);
            netmsg.SetData<Player>(TempPlayer);
            if (player.NeedUpdate == true)
            {
                currentPlayer = TempPlayer;
            }
            else
            {
                currentPlayer = player;
            }
        }
        else
        {
            Debug.Log("WWW Error for GuidSavePlayerNew.");
            TempPlayer = null;
            PrintNetError(funcName, www, netmsg.errorCode);
        }

        FinalProcess(callback, www, funcName, beginTime, netmsg);
    }

    /// <summary>
    /// Posts a card with action "addorupdate", or "delete" when isDelete is true. The decoded reply
    /// goes into TempCharacter, which was nulled first so a failed request leaves it empty.
    /// </summary>
    public IEnumerator SaveTeamCharacter(TeamCharacter character, Utils.GeneralDelegate callback, bool isDelete)
    {
        string funcName = "SaveTeamCharacter";
        Debug.Log(funcName);
        DateTime beginTime = serverTime.Now;

        errorCount = 0;

        TempCharacter = null;

        string url = string.Format("{0}/TeamCharacter?action=addorupdate", SERVER_URL);
        if (isDelete)
        {
            url = string.Format("{0}/TeamCharacter?action=delete", SERVER_URL);
        }

        WWW www = CreatePostRequest(url, character);
        yield return www;

        if (www.error == null)
        {
            Debug.Log("WWW Ok!: " + www.text);

            byte[] data = www.bytes;
            TempCharacter = Utils.FastDecryptJsonObject<TeamCharacter>(data);
            // EvolutionItem is filled from the local character config looked up by CharacterId and
            // Level. If that config entry is missing, an error is logged and the decoded value
            // stays.
            Character ocard = CharacterContainer.GetCharacter(TempCharacter.CharacterId, TempCharacter.Level);
            if (ocard != null)
                TempCharacter.EvolutionItem = ocard.EvolutionItem;
            else
                GameApplication.Instance.LogError("chracter config lose: " + TempCharacter.CharacterId + " " + TempCharacter.Level);
        }
        else
        {
            Debug.Log(www.error);
            errorCount++;
        }

        FinalProcess(callback, www, funcName, beginTime);
    }


    /// <summary>
    /// Message-based form of SaveTeamCharacter. The card to send is read from the message, and the
    /// player's own card list is updated to match the server's reply.
    /// </summary>
    public IEnumerator SaveTeamCharacterNew(NetSystem.Message netmsg, Utils.NetMessageDelegate callback, bool isDelete)
    {
        string funcName = "SaveTeamCharacterNew";
        Debug.Log(funcName);
        DateTime beginTime = serverTime.Now;
        errorCount = 0;
        TeamCharacter character = netmsg.GetData<TeamCharacter>();
        TempCharacter = null;
        string url = string.Format("{0}/TeamCharacter?action=addorupdate", SERVER_URL);
        if (isDelete)
        {
            url = string.Format("{0}/TeamCharacter?action=delete", SERVER_URL);
        }

        WWW www = CreatePostRequest(url, character);
        yield return www;

        if (!HasNetError(www, ref netmsg.errorCode))
        {
            netmsg.State = NetSystem.Message.EState.NetOK;
            Debug.Log("WWW Ok!: " + www.text);

            byte[] data = www.bytes;
            TeamCharacter tempCard = Utils.FastDecryptJsonObject<TeamCharacter>(data);
            Character ocard = CharacterContainer.GetCharacter(tempCard.CharacterId, tempCard.Level);
            if (ocard != null)
                tempCard.EvolutionItem = ocard.EvolutionItem;
            else
                GameApplication.Instance.LogError("chracter config lose: " + tempCard.CharacterId + " " + tempCard.Level);

            netmsg.SetData<TeamCharacter>(tempCard);
            if (tempCard != null)
            {
                netmsg.SetData<TeamCharacter>(tempCard);
                netmsg.State = NetSystem.Message.EState.NetOK;
                // The old entry with the same Id is removed before the reply is appended, so
                // MyCharacter keeps one card per Id. Example: a reply with Id 17 removes the
                // existing card 17 and adds the new one at the end of the list, which changes the
                // list order.
                TeamCharacter myCard =  CurrentPlayer.MyCharacter.Find(c => c.Id == tempCard.Id);
                if (myCard != null)
                {
                    CurrentPlayer.MyCharacter.Remove(myCard);
                }

                // On delete the reply only identifies which card to drop, and nothing is added
                // back.
                if (!isDelete)
                {
                    CurrentPlayer.MyCharacter.Add(tempCard);

                    Debug.Log("gameManager.CurrentPlayer.MyCharacte:" + CurrentPlayer.MyCharacter.Count);
                }
            }

        }
        else
        {
            PrintNetError(funcName, www, netmsg.errorCode);
        }

        FinalProcess(callback, www, funcName, beginTime, netmsg);
    }

    /// <summary>
    /// Posts an empty body to /Test. Only the error code and State tell the callback whether the
    /// server answered, and no data is placed in the message.
    /// </summary>
    public IEnumerator SendTestMsg(NetSystem.Message netmsg, Utils.NetMessageDelegate callback)
    {
        string funcName = "SendTestMsg";
        Debug.Log(funcName);
        DateTime beginTime = serverTime.Now;

        errorCount = 0;

        string url = string.Format("{0}/Test", SERVER_URL);
        Debug.Log("url in SendTestMsg : " + url);

        WWW www = CreatePostRequest(url, null);
        yield return www;



        if (!HasNetError(www, ref netmsg.errorCode))
        {
            Debug.Log("WWW OK! for SendTestMsg");



        }
        else
        {

            Debug.Log("WWW Error for SendTestMsg.");

        }
        FinalProcess(callback, www, funcName, beginTime, netmsg);
    }

    /// <summary>
    /// Posts the current player to BattleScene with its id in the query. The decoded reply becomes
    /// ValiPlayer and is also returned in the message.
    /// </summary>
    public IEnumerator LoadBattleSceneMsg(NetSystem.Message netmsg, Utils.NetMessageDelegate callback)
    {
        string funcName = "LoadBattleSceneMsg";
        Debug.Log(funcName);
        DateTime beginTime = serverTime.Now;

        errorCount = 0;
        // This local hides the currentPlayer member within the method and is read through
        // Instance.CurrentPlayer.
        Player currentPlayer = GameManager.Instance.CurrentPlayer;
        string url = string.Format("{0}/BattleScene?id={1}", SERVER_URL, currentPlayer.PlayerId);
        Debug.Log("url in LoadBattleSceneMsg : " + url);

        WWW www = CreatePostRequest(url, currentPlayer);
        yield return www;



        if (!HasNetError(www, ref netmsg.errorCode))
        {
            netmsg.State = NetSystem.Message.EState.NetOK;
            Debug.Log("WWW OK! for LoadBattleSceneMsg");
            byte[] data = www.bytes;
            Player tempPlayer = Utils.FastDecryptJsonObject<Player>(data);
            GameManager.Instance.ValiPlayer = tempPlayer;
            netmsg.SetData<Player>(tempPlayer);


        }
        else
        {
            PrintNetError(funcName, www, netmsg.errorCode);
        }
        FinalProcess(callback, www, funcName, beginTime, netmsg);
    }

    /// <summary>
    /// Posts the whole message as the body with action "add". The decoded Guild replaces the
    /// message data, so the callback reads the created guild with GetData&lt;Guild&gt;.
    /// </summary>
    public IEnumerator SendGuildCreateMsg(NetSystem.Message netmsg, Utils.NetMessageDelegate callback)
    {
        string funcName = "SendGuildCreateMsg";
        Debug.Log(funcName);
        DateTime beginTime = serverTime.Now;

        errorCount = 0;
        Player currentPlayer = GameManager.Instance.CurrentPlayer;
        string url = string.Format("{0}/Guild?action=add", SERVER_URL);
        Debug.Log("url in SendGuildCreateMsg : " + url);

        WWW www = CreatePostRequest(url, netmsg);
        yield return www;

        if (!HasNetError(www, ref netmsg.errorCode))
        {
            netmsg.State = NetSystem.Message.EState.NetOK;
            Debug.Log("WWW OK! for SendGuildCreateMsg");
            byte[] data = www.bytes;
            Guild tempGuild = Utils.FastDecryptJsonObject<Guild>(data);
            netmsg.SetData<Guild>(tempGuild);

        }
        else
        {
            PrintNetError(funcName, www, netmsg.errorCode);
        }
        FinalProcess(callback, www, funcName, beginTime, netmsg);
    }

    /// <summary>
    /// Sends no body and returns the decoded RankData in the message.
    /// </summary>
    public IEnumerator SendGuildRankMsg(NetSystem.Message netmsg, Utils.NetMessageDelegate callback)
    {
        string funcName = "SendGuildRankMsg";
        Debug.Log(funcName);
        DateTime beginTime = serverTime.Now;

        errorCount = 0;
        Player currentPlayer = GameManager.Instance.CurrentPlayer;
        string url = string.Format("{0}/Guild?action=rank", SERVER_URL);
        Debug.Log("url in SendGuildRankMsg : " + url);

        WWW www = CreatePostRequest(url, null);
        yield return www;

        if (!HasNetError(www, ref netmsg.errorCode))
        {
            netmsg.State = NetSystem.Message.EState.NetOK;
            Debug.Log("WWW OK! for SendGuildRankMsg");
            byte[] data = www.bytes;
            RankData tempData = Utils.FastDecryptJsonObject<RankData>(data);
            netmsg.SetData<RankData>(tempData);
        }
        else
        {
            PrintNetError(funcName, www, netmsg.errorCode);
        }
        FinalProcess(callback, www, funcName, beginTime, netmsg);
    }

    /// <summary>
    /// Sends no body and returns the decoded RecommendData in the message.
    /// </summary>
    public IEnumerator SendGuildRecommendMsg(NetSystem.Message netmsg, Utils.NetMessageDelegate callback)
    {
        string funcName = "SendGuildRecommendMsg";
        Debug.Log(funcName);
        DateTime beginTime = serverTime.Now;

        errorCount = 0;
        Player currentPlayer = GameManager.Instance.CurrentPlayer;
        string url = string.Format("{0}/Guild?action=recommend", SERVER_URL);
        Debug.Log("url in SendGuildRecommendMsg : " + url);

        WWW www = CreatePostRequest(url, null);
        yield return www;

        if (!HasNetError(www, ref netmsg.errorCode))
        {
            netmsg.State = NetSystem.Message.EState.NetOK;
            Debug.Log("WWW OK! for SendGuildRecommendMsg");
            byte[] data = www.bytes;
            RecommendData tempData = Utils.FastDecryptJsonObject<RecommendData>(data);
            netmsg.SetData<RecommendData>(tempData);

        }
        else
        {
            PrintNetError(funcName, www, netmsg.errorCode);
        }
        FinalProcess(callback, www, funcName, beginTime, netmsg);
    }


    /// <summary>
    /// Fetches the guild task list for the given player id and stores it on
    /// CurrentPlayer.guildTask. Unlike the other coroutines, it does not log its name before
    /// starting.
    /// </summary>
    public IEnumerator LoadGuildTaskNetMsg(int playerid,Utils.GeneralDelegate callback)
    {
        string funcName = "LoadGuildTaskNetMsg";

        DateTime beginTime = serverTime.Now;

        errorCount = 0;
        Player currentPlayer = GameManager.Instance.CurrentPlayer;
        string index = CurrentPlayer.GuildTaskDateIndex;
        string url = string.Format("{0}/GetTaskNet?playerid={1}", SERVER_URL, playerid);
        Debug.Log("url in LoadGuildTaskNetMsg : " + url);

        WWW www = CreatePostRequest(url, null);
        yield return www;
        // Decoding runs inside try/catch. If decoding throws, guildTask keeps its old list and
        // FinalProcess after the block still runs the callback.
        try
        {
            if (www.error == null)
            {
                Debug.Log("WWW OK! for LoadGuildTaskNetMsg");
                byte[] data = www.bytes;

                // A null body skips decoding, and the previous task list is kept.
                if (data != null)
                {
                    List<GuildTask> list = Utils.FastDecryptJsonObject<List<GuildTask>>(data);
                    CurrentPlayer.guildTask = list;
                    currentPlayer = CurrentPlayer;
                }
               
            }
            else
            {
                Debug.Log("WWW Error for LoadGuildTaskNetMsg");
            }
        }
        catch (Exception e)
        {
        }
        FinalProcess(callback, www, funcName, beginTime);
    }

    /// <summary>
    /// Reads an int guild id from the message data into the query. On success the decoded Guild
    /// replaces that int, so the message no longer holds the id afterwards.
    /// </summary>
    public IEnumerator LoadGuildInfoMsg(NetSystem.Message netmsg, Utils.NetMessageDelegate callback)
    {
        string funcName = "LoadGuildInfoMsg";
        Debug.Log(funcName);
        DateTime beginTime = serverTime.Now;

        errorCount = 0;
        Player currentPlayer = GameManager.Instance.CurrentPlayer;
        string url = string.Format("{0}/Guild?action=loadinfo&id={1}", SERVER_URL, netmsg.GetData<int>());
        Debug.Log("url in LoadGuildInfoMsg : " + url);

        WWW www = CreatePostRequest(url, null);
        yield return www;

        if (!HasNetError(www, ref netmsg.errorCode))
        {
            netmsg.State = NetSystem.Message.EState.NetOK;
            Debug.Log("WWW OK! for LoadGuildInfoMsg");
            byte[] data = www.bytes;
            Guild tempData = Utils.FastDecryptJsonObject<Guild>(data);
            netmsg.SetData<Guild>(tempData);

        }
        else
        {
            PrintNetError(funcName, www, netmsg.errorCode);
        }
        FinalProcess(callback, www, funcName, beginTime, netmsg);
    }

    /// <summary>
    /// Posts the message with action "update" and replaces its data with the decoded Guild from the
    /// reply.
    /// </summary>
    public IEnumerator PostGuildNoticeMsg(NetSystem.Message netmsg, Utils.NetMessageDelegate callback)
    {
        string funcName = "PostGuildNoticeMsg";
        Debug.Log(funcName);
        DateTime beginTime = serverTime.Now;

        errorCount = 0;

        string url = string.Format("{0}/Guild?action=update", SERVER_URL);
        Debug.Log("url in PostGuildNoticeMsg : " + url);

        WWW www = CreatePostRequest(url, netmsg);
        yield return www;

        if (!HasNetError(www, ref netmsg.errorCode))
        {
            netmsg.State = NetSystem.Message.EState.NetOK;
            Debug.Log("WWW OK! for PostGuildNoticeMsg");
            byte[] data = www.bytes;
            Guild tempData = Utils.FastDecryptJsonObject<Guild>(data);
            netmsg.SetData<Guild>(tempData);

        }
        else
        {
            PrintNetError(funcName, www, netmsg.errorCode);
        }
        FinalProcess(callback, www, funcName, beginTime, netmsg);
    }

    /// <summary>
    /// Posts the message with action "join". The reply body is not decoded, so success shows only
    /// as State NetOK with the message data unchanged.
    /// </summary>
    public IEnumerator SendGuildJoinMsg(NetSystem.Message netmsg, Utils.NetMessageDelegate callback)
    {
        string funcName = "SendGuildJoinMsg";
        Debug.Log(funcName);
        DateTime beginTime = serverTime.Now;

        errorCount = 0;
        Player currentPlayer = GameManager.Instance.CurrentPlayer;
        string url = string.Format("{0}/Guild?action=join", SERVER_URL);
        Debug.Log("url in SendGuildJoinMsg : " + url);

        WWW www = CreatePostRequest(url, netmsg);
        yield return www;

        if (!HasNetError(www, ref netmsg.errorCode))
        {
            netmsg.State = NetSystem.Message.EState.NetOK;
            Debug.Log("WWW OK! for SendGuildJoinMsg");


        }
        else
        {
            PrintNetError(funcName, www, netmsg.errorCode);
        }
        FinalProcess(callback, www, funcName, beginTime, netmsg);
    }

    /// <summary>
    /// Posts the message with action "kickout". Like join, only State and errorCode report the
    /// result.
    /// </summary>
    public IEnumerator SendGuildKickOutMsg(NetSystem.Message netmsg, Utils.NetMessageDelegate callback)
    {
        string funcName = "SendGuildKickOutMsg";
        Debug.Log(funcName);
        DateTime beginTime = serverTime.Now;

        errorCount = 0;
        Player currentPlayer = GameManager.Instance.CurrentPlayer;
        string url = string.Format("{0}/Guild?action=kickout", SERVER_URL);
        Debug.Log("url in SendGuildKickOutMsg : " + url);

        WWW www = CreatePostRequest(url, netmsg);
        yield return www;

        if (!HasNetError(www, ref netmsg.errorCode))
        {
            netmsg.State = NetSystem.Message.EState.NetOK;
            Debug.Log("WWW OK! for SendGuildKickOutMsg");
        }
        else
        {
            PrintNetError(funcName, www, netmsg.errorCode);
        }
        FinalProcess(callback, www, funcName, beginTime, netmsg);
    }

    /// <summary>
    /// Posts the message with action "promote". The reply body is not read.
    /// </summary>
    public IEnumerator SendGuildPromotetMsg(NetSystem.Message netmsg, Utils.NetMessageDelegate callback)
    {
        string funcName = "SendGuildPromotetMsg";
        Debug.Log(funcName);
        DateTime beginTime = serverTime.Now;

        errorCount = 0;
        Player currentPlayer = GameManager.Instance.CurrentPlayer;
        string url = string.Format("{0}/Guild?action=promote", SERVER_URL);
        Debug.Log("url in SendGuildPromotetMsg : " + url);

        WWW www = CreatePostRequest(url, netmsg);
        yield return www;

        if (!HasNetError(www, ref netmsg.errorCode))
        {
            netmsg.State = NetSystem.Message.EState.NetOK;
            Debug.Log("WWW OK! for SendGuildPromotetMsg");
        }
        else
        {
            PrintNetError(funcName, www, netmsg.errorCode);
        }
        FinalProcess(callback, www, funcName, beginTime, netmsg);
    }

    /// <summary>
    /// Posts the message with action "search" and decodes the reply as a single Guild, not a list.
    /// </summary>
    public IEnumerator SendGuildSearchMsg(NetSystem.Message netmsg, Utils.NetMessageDelegate callback)
    {
        string funcName = "SendGuildSearchMsg";
        Debug.Log(funcName);
        DateTime beginTime = serverTime.Now;

        errorCount = 0;
        Player currentPlayer = GameManager.Instance.CurrentPlayer;
        string url = string.Format("{0}/Guild?action=search", SERVER_URL);
        Debug.Log("url in SendGuildSearchMsg : " + url);

        WWW www = CreatePostRequest(url, netmsg);
        yield return www;

        if (!HasNetError(www, ref netmsg.errorCode))
        {
            netmsg.State = NetSystem.Message.EState.NetOK;
            Debug.Log("WWW OK! for SendGuildSearchMsg");
            byte[] data = www.bytes;
            Guild tempData = Utils.FastDecryptJsonObject<Guild>(data);
            netmsg.SetData<Guild>(tempData);
        }
        else
        {
            PrintNetError(funcName, www, netmsg.errorCode);
        }
        FinalProcess(callback, www, funcName, beginTime, netmsg);
    }

    /// <summary>
    /// Calls the GuildBoss endpoint with action "open" and returns the decoded GuildBoss in the
    /// message.
    /// </summary>
    public IEnumerator SendGuildOpenBossMsg(NetSystem.Message netmsg, Utils.NetMessageDelegate callback)
    {
        string funcName = "SendGuildOpenBossMsg";
        Debug.Log(funcName);
        DateTime beginTime = serverTime.Now;

        errorCount = 0;
        Player currentPlayer = GameManager.Instance.CurrentPlayer;
        string url = string.Format("{0}/GuildBoss?action=open", SERVER_URL);
        Debug.Log("url in SendGuildOpenBossMsg : " + url);

        WWW www = CreatePostRequest(url, netmsg);
        yield return www;

        if (!HasNetError(www, ref netmsg.errorCode))
        {
            netmsg.State = NetSystem.Message.EState.NetOK;

            Debug.Log("WWW OK! for SendGuildOpenBossMsg");
            byte[] data = www.bytes;
            GuildBoss bossdata = Utils.FastDecryptJsonObject<GuildBoss>(data);
            netmsg.SetData<GuildBoss>(bossdata);

        }
        else
        {
            PrintNetError(funcName, www, netmsg.errorCode);
        }
        FinalProcess(callback, www, funcName, beginTime, netmsg);
    }

    /// <summary>
    /// Posts the message with action "changename". Only State and errorCode change on the message.
    /// </summary>
    public IEnumerator SendGuildChangeNameMsg(NetSystem.Message netmsg, Utils.NetMessageDelegate callback)
    {
        string funcName = "SendGuildChangeNameMsg";
        Debug.Log(funcName);
        DateTime beginTime = serverTime.Now;

        errorCount = 0;
        Player currentPlayer = GameManager.Instance.CurrentPlayer;
        string url = string.Format("{0}/Guild?action=changename", SERVER_URL);
        Debug.Log("url in SendGuildChangeNameMsg : " + url);

        WWW www = CreatePostRequest(url, netmsg);
        yield return www;

        if (!HasNetError(www, ref netmsg.errorCode))
        {
            netmsg.State = NetSystem.Message.EState.NetOK;

            Debug.Log("WWW OK! for SendGuildChangeNameMsg");

        }
        else
        {
            PrintNetError(funcName, www, netmsg.errorCode);
        }
        FinalProcess(callback, www, funcName, beginTime, netmsg);
    }

    /// <summary>
    /// Posts the message with action "quit". No reply data is read.
    /// </summary>
    public IEnumerator SendGuildQuitMsg(NetSystem.Message netmsg, Utils.NetMessageDelegate callback)
    {
        string funcName = "SendGuildQuitMsg";
        Debug.Log(funcName);
        DateTime beginTime = serverTime.Now;

        errorCount = 0;
        Player currentPlayer = GameManager.Instance.CurrentPlayer;
        string url = string.Format("{0}/Guild?action=quit", SERVER_URL);
        Debug.Log("url in SendGuildQuitMsg : " + url);

        WWW www = CreatePostRequest(url, netmsg);
        yield return www;

        if (!HasNetError(www, ref netmsg.errorCode))
        {
            netmsg.State = NetSystem.Message.EState.NetOK;

            Debug.Log("WWW OK! for SendGuildQuitMsg");

        }
        else
        {
            PrintNetError(funcName, www, netmsg.errorCode);
        }
        FinalProcess(callback, www, funcName, beginTime, netmsg);
    }

    /// <summary>
    /// Posts the message with action "reward" and returns a GuildBossRewardCount.
    /// LoadRewardCountMsg and SendChangeScheduleMsg decode the same type, so their callbacks read
    /// the message the same way.
    /// </summary>
    public IEnumerator SendGuildRewardtMsg(NetSystem.Message netmsg, Utils.NetMessageDelegate callback)
    {
        string funcName = "SendGuildRewardtMsg";
        Debug.Log(funcName);
        DateTime beginTime = serverTime.Now;

        errorCount = 0;
        Player currentPlayer = GameManager.Instance.CurrentPlayer;
        string url = string.Format("{0}/GuildBoss?action=reward", SERVER_URL);
        Debug.Log("url in SendGuildRewardtMsg : " + url);

        WWW www = CreatePostRequest(url, netmsg);
        yield return www;

        if (!HasNetError(www, ref netmsg.errorCode))
        {
            netmsg.State = NetSystem.Message.EState.NetOK;
            Debug.Log("WWW OK! for SendGuildRewardtMsg");
            byte[] data = www.bytes;
            GuildBossRewardCount countdata = Utils.FastDecryptJsonObject<GuildBossRewardCount>(data);
            netmsg.SetData<GuildBossRewardCount>(countdata);

        }
        else
        {
            PrintNetError(funcName, www, netmsg.errorCode);
        }
        FinalProcess(callback, www, funcName, beginTime, netmsg);
    }

    /// <summary>
    /// Sends no body with action "load" and returns the decoded GuildBossRewardCount.
    /// </summary>
    public IEnumerator LoadRewardCountMsg(NetSystem.Message netmsg, Utils.NetMessageDelegate callback)
    {
        string funcName = "LoadRewardCountMsg";
        Debug.Log(funcName);
        DateTime beginTime = serverTime.Now;

        errorCount = 0;
        Player currentPlayer = GameManager.Instance.CurrentPlayer;
        string url = string.Format("{0}/GuildBoss?action=load", SERVER_URL);
        Debug.Log("url in LoadRewardCountMsg : " + url);

        WWW www = CreatePostRequest(url,null);
        yield return www;

        if (!HasNetError(www, ref netmsg.errorCode))
        {
            netmsg.State = NetSystem.Message.EState.NetOK;
            Debug.Log("WWW OK! for LoadRewardCountMsg");
            byte[] data = www.bytes;
            GuildBossRewardCount countdata = Utils.FastDecryptJsonObject<GuildBossRewardCount>(data);
            netmsg.SetData<GuildBossRewardCount>(countdata);

        }
        else
        {
            PrintNetError(funcName, www, netmsg.errorCode);
        }
        FinalProcess(callback, www, funcName, beginTime, netmsg);
    }

    /// <summary>
    /// Posts the message with action "taskreward". Success shows only as State NetOK.
    /// </summary>
    public IEnumerator SendTaskRewardMsg(NetSystem.Message netmsg, Utils.NetMessageDelegate callback)
    {
        string funcName = "SendTaskRewardMsg";
        Debug.Log(funcName);
        DateTime beginTime = serverTime.Now;

        errorCount = 0;
        Player currentPlayer = GameManager.Instance.CurrentPlayer;
        string url = string.Format("{0}/GuildBoss?action=taskreward", SERVER_URL);
        Debug.Log("url in SendTaskRewardMsg : " + url);

        WWW www = CreatePostRequest(url, netmsg);
        yield return www;

        if (!HasNetError(www, ref netmsg.errorCode))
        {
            netmsg.State = NetSystem.Message.EState.NetOK;
            Debug.Log("WWW OK! for SendTaskRewardMsg");


        }
        else
        {
            PrintNetError(funcName, www, netmsg.errorCode);
        }
        FinalProcess(callback, www, funcName, beginTime, netmsg);
    }

    /// <summary>
    /// Posts the message with action "changeschedule" and decodes the reply as the reward-count
    /// type used by the two calls above.
    /// </summary>
    public IEnumerator SendChangeScheduleMsg(NetSystem.Message netmsg, Utils.NetMessageDelegate callback)
    {
        string funcName = "SendChangeScheduleMsg";
        Debug.Log(funcName);
        DateTime beginTime = serverTime.Now;

        errorCount = 0;
        Player currentPlayer = GameManager.Instance.CurrentPlayer;
        string url = string.Format("{0}/GuildBoss?action=changeschedule", SERVER_URL);
        Debug.Log("url in SendChangeScheduleMsg : " + url);

        WWW www = CreatePostRequest(url, netmsg);
        yield return www;

        if (!HasNetError(www, ref netmsg.errorCode))
        {
            netmsg.State = NetSystem.Message.EState.NetOK;
            Debug.Log("WWW OK! for SendChangeScheduleMsg");
            byte[] data = www.bytes;
            GuildBossRewardCount countdata = Utils.FastDecryptJsonObject<GuildBossRewardCount>(data);
            netmsg.SetData<GuildBossRewardCount>(countdata);

        }
        else
        {
            PrintNetError(funcName, www, netmsg.errorCode);
        }
        FinalProcess(callback, www, funcName, beginTime, netmsg);
    }

    /// <summary>
    /// Sends no body to /Nickname and returns the decoded NicknameData in the message.
    /// </summary>
    public IEnumerator SendChangeNickNameMsg(NetSystem.Message netmsg, Utils.NetMessageDelegate callback)
    {
        string funcName = "SendChangeNickNameMsg";
        Debug.Log(funcName);
        DateTime beginTime = serverTime.Now;

        errorCount = 0;
        Player currentPlayer = GameManager.Instance.CurrentPlayer;
        string url = string.Format("{0}/Nickname", SERVER_URL);
        Debug.Log("url in SendChangeNickNameMsg : " + url);

        WWW www = CreatePostRequest(url, null);
        yield return www;

        if (!HasNetError(www, ref netmsg.errorCode))
        {
            netmsg.State = NetSystem.Message.EState.NetOK;
            Debug.Log("WWW OK! for SendChangeNickNameMsg");
            byte[] data = www.bytes;
            NicknameData nickname = Utils.FastDecryptJsonObject<NicknameData>(data);
            netmsg.SetData<NicknameData>(nickname);

        }
        else
        {
            PrintNetError(funcName, www, netmsg.errorCode);
        }
        FinalProcess(callback, www, funcName, beginTime, netmsg);
    }

    /// <summary>
    /// Posts the message with action "sell". The local card list is not changed here, so
    /// MyCharacter reflects the sale only once other code updates it.
    /// </summary>
    public IEnumerator SendSellCardMsg(NetSystem.Message netmsg,Utils.NetMessageDelegate callback)
    {
        string funcName = "SendSellCardMsg";
        Debug.Log(funcName);
        DateTime beginTime = serverTime.Now;

        errorCount = 0;
        Player currentPlayer = GameManager.Instance.CurrentPlayer;
        string url = string.Format("{0}/TeamCharacter?action=sell", SERVER_URL);
        Debug.Log("url in SendSellCardMsg : " + url);

        WWW www = CreatePostRequest(url, netmsg);
        yield return www;

        if (!HasNetError(www, ref netmsg.errorCode))
        {
            netmsg.State = NetSystem.Message.EState.NetOK;
            Debug.Log("WWW OK! for SendSellCardMsg");
        }
        else
        {
            PrintNetError(funcName, www, netmsg.errorCode);
        }
        FinalProcess(callback, www, funcName, beginTime, netmsg);
    }

    /// <summary>
    /// Posts the message with action "team" to TeamCharacter. No reply data is read.
    /// </summary>
    public IEnumerator SendChangeTeamMsg(NetSystem.Message netmsg, Utils.NetMessageDelegate callback)
    {
        string funcName = "SendChangeTeamMsg";
        Debug.Log(funcName);
        DateTime beginTime = serverTime.Now;

        errorCount = 0;
        Player currentPlayer = GameManager.Instance.CurrentPlayer;
        string url = string.Format("{0}/TeamCharacter?action=team", SERVER_URL);
        Debug.Log("url in SendChangeTeamMsg : " + url);

        WWW www = CreatePostRequest(url, netmsg);
        yield return www;

        if (!HasNetError(www, ref netmsg.errorCode))
        {
            netmsg.State = NetSystem.Message.EState.NetOK;
            Debug.Log("WWW OK! for SendChangeTeamMsg");
        }
        else
        {
            PrintNetError(funcName, www, netmsg.errorCode);
        }
        FinalProcess(callback, www, funcName, beginTime, netmsg);
    }


    /// <summary>
    /// Saves a team to /team/teammate/. A TeamId of 0 goes out as a POST, and any other id as a PUT
    /// to the same URL, for example TeamId 3. The decoded PlayerTeamInfo replaces the message data,
    /// so the callback reads the server's version, including its TeamId.
    /// </summary>
    public IEnumerator SendChangeTeamMsgNew(NetSystem.Message netmsg, Utils.NetMessageDelegate callback)
    {
        string funcName = "SendChangeTeamMsgNew";
        Debug.Log(funcName);
        DateTime beginTime = serverTime.Now;

        errorCount = 0;
        Player currentPlayer = GameManager.Instance.CurrentPlayer;
        string url = string.Format("{0}/team/teammate/", SERVER_URL);
     
        WWW www;
        PlayerTeamInfo teaminfo = netmsg.GetData<PlayerTeamInfo>();
        if (teaminfo.TeamId == 0)
        {
            // msgType is cleared only on the POST path, before the message itself becomes the
            // request body, so that body carries msgType 0.
            netmsg.msgType = 0;
            www = CreatePostRequest(url, netmsg);
        }
        else
        {
            www = CreatePutRequest(url, netmsg);
        }
        Debug.Log("url in SendChangeTeamMsgNew : " + url);

       
        yield return www;

        if (!HasNetError(www, ref netmsg.errorCode))
        {
            netmsg.State = NetSystem.Message.EState.NetOK;
            byte[] data = www.bytes;
            PlayerTeamInfo bossdata = Utils.FastDecryptJsonObject<PlayerTeamInfo>(data);
            netmsg.SetData<PlayerTeamInfo>(bossdata);
            Debug.Log("WWW OK! for SendChangeTeamMsgNew");
        }
        else
        {
            PrintNetError(funcName, www, netmsg.errorCode);
        }
        FinalProcess(callback, www, funcName, beginTime, netmsg);
    }

    /// <summary>
    /// Posts the message with action "levelup". The callback learns only State and errorCode.
    /// </summary>
    public IEnumerator SendLevelUpMsg(NetSystem.Message netmsg, Utils.NetMessageDelegate callback)
    {
        string funcName = "SendLevelUpMsg";
        Debug.Log(funcName);

        DateTime beginTime = serverTime.Now;

        errorCount = 0;
        Player currentPlayer = GameManager.Instance.CurrentPlayer;
        string url = string.Format("{0}/TeamCharacter?action=levelup", SERVER_URL);
        Debug.Log("url in SendLevelUpMsg : " + url);

        WWW www = CreatePostRequest(url, netmsg);
        yield return www;

        if (!HasNetError(www, ref netmsg.errorCode))
        {
            netmsg.State = NetSystem.Message.EState.NetOK;
            Debug.Log("WWW OK! for SendLevelUpMsg");
        }
        else
        {
            PrintNetError(funcName, www, netmsg.errorCode);
        }
        FinalProcess(callback, www, funcName, beginTime, netmsg);
    }

    /// <summary>
    /// Posts the message with action "evolution". No reply data is read.
    /// </summary>
    public IEnumerator SendEvolutionMsg(NetSystem.Message netmsg, Utils.NetMessageDelegate callback)
    {
        string funcName = "SendEvolutionMsg";
        Debug.Log(funcName);
        DateTime beginTime = serverTime.Now;

        errorCount = 0;
        Player currentPlayer = GameManager.Instance.CurrentPlayer;
        string url = string.Format("{0}/TeamCharacter?action=evolution", SERVER_URL);
        Debug.Log("url in SendEvolutionMsg: " + url);

        WWW www = CreatePostRequest(url, netmsg);
        yield return www;

        if (!HasNetError(www, ref netmsg.errorCode))
        {
            netmsg.State = NetSystem.Message.EState.NetOK;
            Debug.Log("WWW OK! for SendEvolutionMsg");
        }
        else
        {
            PrintNetError(funcName, www, netmsg.errorCode);
        }
        FinalProcess(callback, www, funcName, beginTime, netmsg);
    }

    /// <summary>
    /// GeneralDelegate counterpart of LoadBattleSceneMsg. It sends no body, takes the id from the
    /// currentPlayer member and stores the decoded reply in ValiPlayer. Its log lines say
    /// LoadPlayer, while FinalProcess receives "SendBattleVali".
    /// </summary>
    public IEnumerator SendBattleVali(Utils.GeneralDelegate callback)
    {
        string funcName = "SendBattleVali";
        Debug.Log(funcName);
        DateTime beginTime = serverTime.Now;

        errorCount = 0;

        string url = string.Format("{0}/BattleScene?id={1}", SERVER_URL, currentPlayer.PlayerId);
        Debug.Log("url in LoadPlayer : " + url);

        WWW www = CreatePostRequest(url, null);
        yield return www;

        if (www.error == null)
        {
            Debug.Log("WWW OK! for LoadPlayer");
            byte[] data = www.bytes;
            ValiPlayer = Utils.FastDecryptJsonObject<Player>(data);
        }
        else
        {
            Debug.Log(www.error);
            errorCount++;
        }
        FinalProcess(callback, www, funcName, beginTime);
    }

    /// <summary>
    /// Posts the message to /BattleResult. Success shows only as State NetOK.
    /// </summary>
    public IEnumerator SendBattleResultMsg(NetSystem.Message netmsg, Utils.NetMessageDelegate callback)
    {
        string funcName = "SendBattleResultMsg";
        Debug.Log(funcName);
        DateTime beginTime = serverTime.Now;

        errorCount = 0;
        Player currentPlayer = GameManager.Instance.CurrentPlayer;
        string url = string.Format("{0}/BattleResult", SERVER_URL);
        Debug.Log("url in SendBattleResultMsg: " + url);

        WWW www = CreatePostRequest(url, netmsg);
        yield return www;

        if (!HasNetError(www, ref netmsg.errorCode))
        {
            netmsg.State = NetSystem.Message.EState.NetOK;
            Debug.Log("WWW OK! for SendBattleResultMsg");
        }
        else
        {
            PrintNetError(funcName, www, netmsg.errorCode);
        }
        FinalProcess(callback, www, funcName, beginTime, netmsg);
    }

    /// <summary>
    /// The message's msgType becomes the action value in the query as its ToString text. The
    /// decoded RewardRecord is returned in the message.
    /// </summary>
    public IEnumerator SendShareRewardMsg(NetSystem.Message netmsg, Utils.NetMessageDelegate callback)
    {
        string funcName = "SendShareRewardMsg";
        Debug.Log(funcName);
        DateTime beginTime = serverTime.Now;

        errorCount = 0;
        Player currentPlayer = GameManager.Instance.CurrentPlayer;
        string url = string.Format("{0}/Reward?action={1}", SERVER_URL, netmsg.msgType);
        Debug.Log("url in SendShareRewardMsg : " + url);

        WWW www = CreatePostRequest(url, null);
        yield return www;

        if (!HasNetError(www, ref netmsg.errorCode))
        {
            netmsg.State = NetSystem.Message.EState.NetOK;
            byte[] data = www.bytes;
            RewardRecord record = Utils.FastDecryptJsonObject<RewardRecord>(data);
            netmsg.SetData<RewardRecord>(record);
            Debug.Log("WWW OK! for SendShareRewardMsg");
        }
        else
        {
            PrintNetError(funcName, www, netmsg.errorCode);
        }
        FinalProcess(callback, www, funcName, beginTime, netmsg);
    }

    public IEnumerator GetDonateRank(int guildid,int ranktype,int identi, Utils.GeneralDelegate callback)
    {
        string funcName = "GetDonateRank";
        Debug.Log(funcName);
        DateTime beginTime = serverTime.Now;

        errorCount = 0;
        
        string url = string.Format("{0}/Guild?action=donaterank&type={1}&guildid={2}&identi={3}", SERVER_URL, ranktype, guildid, identi);
        Debug.Log("url in GetDonateRank: " + url);

        WWW www = CreatePostRequest(url, null);
        yield return www;

        if(www.error == null)
        {
            Debug.Log("WWW OK! for GetDonateRank");
        } else
        {
            Debug.Log(www.error);
            errorCount++;
        }
        FinalProcess(callback, www, funcName, beginTime);
    }

    public IEnumerator GetGuildBossKill(int bosstype, Utils.GeneralDelegate callback)
    {
        string funcName = "GetGuildBossKill";
        Debug.Log(funcName);
        DateTime beginTime = serverTime.Now;

        errorCount = 0;

        string url = string.Format("{0}/GuildBoss?action=kiininfo&type={1}", SERVER_URL, bosstype);
        Debug.Log("url in GetGuildBossKill: " + url);

        WWW www = CreatePostRequest(url, null);
        yield return www;

        if (www.error == null)
        {
            Debug.Log("WWW OK! for GetGuildBossKill");
        }
        else
        {
            Debug.Log(www.error);
            errorCount++;
        }
        FinalProcess(callback, www, funcName, beginTime);
    }

    /// <summary>
    /// Sends sid as the playerid query value. Its log lines say GetInvites, while FinalProcess
    /// receives "GetInviteeTask".
    /// </summary>
    public IEnumerator GetInviteeTask(int sid, Utils.GeneralDelegate callback)
    {
        string funcName = "GetInviteeTask";
        Debug.Log(funcName);
        DateTime beginTime = serverTime.Now;

        errorCount = 0;

        string url = string.Format("{0}/Invite?action=record&playerid={1}", SERVER_URL, sid);
        Debug.Log("url in GetInvites: " + url);

        WWW www = CreatePostRequest(url, null);
        yield return www;

        if (www.error == null)
        {
            Debug.Log("WWW OK! for GetInvites");
        }
        else
        {
            Debug.Log(www.error);
            errorCount++;
        }
        FinalProcess(callback, www, funcName, beginTime);
    }

    public IEnumerator GetApply(int playerid, Utils.GeneralDelegate callback)
    {
        string funcName = "GetApply";
        Debug.Log(funcName);
        DateTime beginTime = serverTime.Now;

        errorCount = 0;

        // RewardAction.InviteTotal is written into the action value as its ToString text, and the
        // player id goes in as id. The reply is not decoded here.
        string url = string.Format("{0}/Reward?action={1}&id={2}", SERVER_URL, RewardAction.InviteTotal, playerid);
        Debug.Log("url in SendApply: " + url);

        WWW www = CreatePostRequest(url, null);
        yield return www;

        if (www.error == null)
        {
            Debug.Log("WWW OK! for SendApply");
        }
        else
        {
            Debug.Log(www.error);
            errorCount++;
        }
        FinalProcess(callback, www, funcName, beginTime);
    }
}
