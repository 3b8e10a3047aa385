/*
 * Sends player actions (task reward, schedule, nickname, card sale, team, level-up, evolution,
 * battle result, share reward) to the game server as POST requests and fetches two guild rankings.
 * Each coroutine takes its typed payload out of the NetSystem.Message, builds a URL from
 * SERVER_URL, creates the request with CreatePostRequest, yields until it finishes and then checks
 * it with HasNetError. On success the reply bytes are decrypted with Utils.FastDecryptJsonObject
 * and written back into the message or into a list on GameManager; failures are logged with
 * PrintNetError and exceptions go to HandleException. FinalProcess runs in every finally block
 * with the callback, the request, a tag and the start time. All of the coroutines write the shared
 * errorCount field, which each one resets when it starts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using NetSystem;
using SimpleFraction;
using System.Security.Cryptography;
using NetSystem.Helpers;
using Newtonsoft.Json;
using UniRx;
using Object = UnityEngine.Object;

public partial class GameManager
{
 
    /// <summary>
    /// Claims a task reward for the current player. The server's reply replaces the message
    /// payload, and the reply's TargetTask is added to the local task history. Run it as a
    /// coroutine; the callback is reached through FinalProcess.
    /// </summary>
    public IEnumerator PostMessage_SendTaskRewardMsg(NetSystem.Message netmsg, Utils.NetMessageDelegate callback = null)
    {
        // The tag names this request in PrintNetError and FinalProcess output.
        string t = "SendTaskRewardMsg";
        // Taken from serverTime rather than the device clock and handed to FinalProcess together
        // with the tag.
        DateTime start = serverTime.Now;
        // errorCount is a field, not a local, so requests running at the same time reset the same
        // counter.
        errorCount = 0;
        var msg = netmsg.GetData<TaskRewardNetMsg>();
       
        string url = string.Format("{0}/TaskReward/?playerid={1}", SERVER_URL,CurrentPlayer.PlayerId );
      
        var www = CreatePostRequest(url, msg);
       
        yield return www;
       
        // The try opens after the yield because C# does not allow yield return inside a try block
        // that has a catch clause. So only reply handling is covered, and an exception thrown
        // while building the URL or request leaves the coroutine before FinalProcess.
        try
        {
           
            // HasNetError writes the error code straight into the message through ref, so
            // FinalProcess and the callback see it on both paths.
            if (!HasNetError(www, ref netmsg.errorCode))
            {
                netmsg.State = NetSystem.Message.EState.NetOK;
                byte[] data = www.bytes;
               
                // The reply is decoded to the same type that was sent, and SetData then swaps the
                // caller's payload for the server's version.
                var tempmsg = Utils.FastDecryptJsonObject<TaskRewardNetMsg>(data);
                
                netmsg.SetData(tempmsg);

                // This runs after SetData. If it throws, the message already holds NetOK and the
                // new data when HandleException and FinalProcess run.
                TaskSystem.Instance.AddTaskHistoryNoDuplicate(tempmsg.TargetTask);
                
            }
            else
            {
                PrintNetError(t, www, netmsg.errorCode);
            }
        }
        catch(System.Exception e)
        {
            HandleException(e);
        }
        finally
        {
            // Runs on success, network error and exception alike, so the callback is reached on
            // each of these paths.
            FinalProcess(callback, www, t, start, netmsg);
        }

    }
    
    /// <summary>
    /// Sends a schedule change for the current player and replaces the message payload with the
    /// server's reply. Unlike the task reward, it has no local side effects.
    /// </summary>
    public IEnumerator PostMessage_SendChangeScheduleMsg(NetSystem.Message netmsg, Utils.NetMessageDelegate callback = null)
    {
        string t = "SendChangeScheduleMsg";
        DateTime start = serverTime.Now;
        errorCount = 0;
        var msg = netmsg.GetData<ChangeScheduleNetMsg>();
        string url = string.Format("{0}/ChangeSchedule/?playerid={1}", SERVER_URL, CurrentPlayer.PlayerId);
        var www = CreatePostRequest(url, msg);
        yield return www;
        try
        {

            if (!HasNetError(www, ref netmsg.errorCode))
            {
                netmsg.State = NetSystem.Message.EState.NetOK;
                byte[] data = www.bytes;
                var tempmsg = Utils.FastDecryptJsonObject<ChangeScheduleNetMsg>(data);
                netmsg.SetData(tempmsg);
            }
            else
            {
                PrintNetError(t, www, netmsg.errorCode);
            }
        }
        catch (System.Exception e)
        {
            HandleException(e);
        }
        finally
        {
            FinalProcess(callback, www, t, start, netmsg);
        }

    }
    

    /// <summary>
    /// Sends a nickname change for the current player. The reply replaces the payload; nothing else
    /// is updated here.
    /// </summary>
    public IEnumerator PostMessage_SendChangeNickNameMsg(NetSystem.Message netmsg, Utils.NetMessageDelegate callback = null)
    {
        string t = "SendChangeNickNameMsg";
        DateTime start = serverTime.Now;
        errorCount = 0;
        var msg = netmsg.GetData<ChangeNickNameNetMsg>();
        string url = string.Format("{0}/ChangeNickName/?playerid={1}", SERVER_URL, CurrentPlayer.PlayerId);
        var www = CreatePostRequest(url, msg);
        yield return www;
        try
        {

            if (!HasNetError(www, ref netmsg.errorCode))
            {
                netmsg.State = NetSystem.Message.EState.NetOK;
                byte[] data = www.bytes;
                var tempmsg = Utils.FastDecryptJsonObject<ChangeNickNameNetMsg>(data);
                netmsg.SetData(tempmsg);
            }
            else
            {
                PrintNetError(t, www, netmsg.errorCode);
            }
        }
        catch (System.Exception e)
        {
            HandleException(e);
        }
        finally
        {
            FinalProcess(callback, www, t, start, netmsg);
        }

    }

    public IEnumerator PostMessage_SendSellCardMsg(NetSystem.Message netmsg, Utils.NetMessageDelegate callback = null)
    {
        string t = "SendSellCardMsg";
        DateTime start = serverTime.Now;
        errorCount = 0;
        var msg = netmsg.GetData<SellCardNetMsg>();
        // Unlike most requests in this file, this URL has no playerid query parameter.
        string url = string.Format("{0}/SellCard", SERVER_URL);
        var www = CreatePostRequest(url, msg);
        yield return www;
        try
        {

            if (!HasNetError(www, ref netmsg.errorCode))
            {
                netmsg.State = NetSystem.Message.EState.NetOK;
                byte[] data = www.bytes;
                var tempmsg = Utils.FastDecryptJsonObject<SellCardNetMsg>(data);
                netmsg.SetData(tempmsg);
            }
            else
            {
                PrintNetError(t, www, netmsg.errorCode);
            }
        }
        catch (System.Exception e)
        {
            HandleException(e);
        }
        finally
        {
            FinalProcess(callback, www, t, start, netmsg);
        }
    }

    /// <summary>
    /// Not public, unlike the other senders. It posts ChangeTeamNetMsg to /ChangeTeam with the
    /// playerid query.
    /// </summary>
    IEnumerator PostMessage_SendChangeTeamMsg(NetSystem.Message netmsg, Utils.NetMessageDelegate callback = null)
    {
        string t = "SendChangeTeamMsg";
        DateTime start = serverTime.Now;
        errorCount = 0;
        var msg = netmsg.GetData<ChangeTeamNetMsg>();

        string url = string.Format("{0}/ChangeTeam?playerid={1}", SERVER_URL, CurrentPlayer.PlayerId);

        var www = CreatePostRequest(url, msg);
        yield return www;

        try
        {

            if (!HasNetError(www, ref netmsg.errorCode))
            {
                netmsg.State = NetSystem.Message.EState.NetOK;
                byte[] data = www.bytes;

                var tempmsg = Utils.FastDecryptJsonObject<ChangeTeamNetMsg>(data);
               
                netmsg.SetData(tempmsg);
            }
            else
            {
                PrintNetError(t, www, netmsg.errorCode);
            }
        }
        catch (System.Exception e)
        {
            HandleException(e);
        }
        finally
        {
            FinalProcess(callback, www, t, start, netmsg);
        }

    }
    
    /// <summary>
    /// Posts the same ChangeTeamNetMsg payload to the same /ChangeTeam path. Unlike the private
    /// variant, it adds no playerid to the URL.
    /// </summary>
    public IEnumerator PostMessage_SendChangeTeamMsgNew(NetSystem.Message netmsg, Utils.NetMessageDelegate callback = null)
{
    string t = "SendChangeTeamMsgNew";
    DateTime start = serverTime.Now;
    errorCount = 0;
    var msg = netmsg.GetData<ChangeTeamNetMsg>();

    string url = string.Format("{0}/ChangeTeam", SERVER_URL);

    var www = CreatePostRequest(url, msg);
    yield return www;

    try
    {

        if (!HasNetError(www, ref netmsg.errorCode))
        {
            netmsg.State = NetSystem.Message.EState.NetOK;
            byte[] data = www.bytes;

            var tempmsg = Utils.FastDecryptJsonObject<ChangeTeamNetMsg>(data);

            netmsg.SetData(tempmsg);
        }
        else
        {
            PrintNetError(t, www, netmsg.errorCode);
        }
    }
    catch (System.Exception e)
    {
        HandleException(e);
    }
    finally
    {
        FinalProcess(callback, www, t, start, netmsg);
    }

}

    /// <summary>
    /// Sends a level-up request for the current player; the reply replaces the message payload.
    /// </summary>
    public IEnumerator PostMessage_SendLevelUpMsg(NetSystem.Message netmsg, Utils.NetMessageDelegate callback = null)
    {
        string t = "SendLevelUpMsg";
        DateTime start = serverTime.Now;
        errorCount = 0;
        var msg = netmsg.GetData<LevelUpNetMsg>();
        string url = string.Format("{0}/LevelUp?playerid={1}", SERVER_URL, CurrentPlayer.PlayerId);
        var www = CreatePostRequest(url, msg);
        yield return www;
        try
        {

            if (!HasNetError(www, ref netmsg.errorCode))
            {
                netmsg.State = NetSystem.Message.EState.NetOK;
                byte[] data = www.bytes;
                var tempmsg = Utils.FastDecryptJsonObject<LevelUpNetMsg>(data);
                netmsg.SetData(tempmsg);
            }
            else
            {
                PrintNetError(t, www, netmsg.errorCode);
            }
        }
        catch (System.Exception e)
        {
            HandleException(e);
        }
        finally
        {
            FinalProcess(callback, www, t, start, netmsg);
        }

    }

    /// <summary>
    /// Sends an evolution request for the current player; the reply replaces the message payload.
    /// </summary>
    public IEnumerator PostMessage_SendEvolutionMesg(NetSystem.Message netmsg, Utils.NetMessageDelegate callback = null)
    {
        string t = "SendEvolutionMesg";
        DateTime start = serverTime.Now;
        errorCount = 0;
        var msg = netmsg.GetData<EvolutionNetMsg>();
        string url = string.Format("{0}/Evolution?playerid={1}", SERVER_URL, CurrentPlayer.PlayerId);
        var www = CreatePostRequest(url, msg);
        yield return www;
        try
        {

            if (!HasNetError(www, ref netmsg.errorCode))
            {
                netmsg.State = NetSystem.Message.EState.NetOK;
                byte[] data = www.bytes;
                var tempmsg = Utils.FastDecryptJsonObject<EvolutionNetMsg>(data);
                netmsg.SetData(tempmsg);
            }
            else
            {
                PrintNetError(t, www, netmsg.errorCode);
            }
        }
        catch (System.Exception e)
        {
            HandleException(e);
        }
        finally
        {
            FinalProcess(callback, www, t, start, netmsg);
        }

    }

    /// <summary>
    /// Reports a battle result. Before sending, it stamps the payload with the stored login
    /// timestamp and a fresh GUID. Afterwards it keeps the server's login timestamp and may update
    /// the player's guild fight values.
    /// </summary>
    public IEnumerator PostMessage_SendBattleResultMsg(NetSystem.Message netmsg, Utils.NetMessageDelegate callback = null)
    {
        string t = "SendBattleResultMsg";
        Debug.Log(t);
        DateTime start = serverTime.Now;
        errorCount = 0;
        var msg = netmsg.GetData<BattleResultNetMsg>();
        // PlayerPrefs keys are per player: the key is "loginTimeStamp" followed by the player id.
        // A missing key reads as 0.
        var oldLoginTimeStamp = PlayerPrefs.GetInt("loginTimeStamp" + currentPlayer.PlayerId, 0);
        msg.LoginTimeStamp = PlayerPrefs.GetInt("loginTimeStamp" + currentPlayer.PlayerId, 0);
        // A new GUID is made on every call, so two sends of the same message carry different
        // GuidStr values.
        msg.GuidStr = Guid.NewGuid().ToString();
        string url = string.Format("{0}/BattleEndResult?playerid={1}", SERVER_URL, CurrentPlayer.PlayerId);
     
        var www = CreatePostRequest(url, msg);
        Debug.Log(url);
        yield return www;
        try
        {

            if (!HasNetError(www, ref netmsg.errorCode))
            {
                netmsg.State = NetSystem.Message.EState.NetOK;
                byte[] data = www.bytes;
                var tempmsg = Utils.FastDecryptJsonObject<BattleResultNetMsg>(data);
               
                netmsg.SetData(tempmsg);

                // The timestamp echoed by the server is kept in FinalLoginTimeStamp, not written
                // back to PlayerPrefs here.
                FinalLoginTimeStamp = tempmsg.LoginTimeStamp;
                // The guild member is updated only when at least one fight value is positive. For
                // example, attack 0 and defense 3 updates it, but 0 and 0 leaves it unchanged. The
                // defense value is passed before the attack value.
                if(tempmsg.CurGuildAttackFight > 0 || tempmsg.CurGuildDefenseFight > 0)
                {
                    GuildSystem.Instance.SetGuildMember(tempmsg.PlayerId,tempmsg.CurGuildDefenseFight, tempmsg.CurGuildAttackFight);
                }
            }
            else
            {
                PrintNetError(t, www, netmsg.errorCode);
            }
        }
        catch (System.Exception e)
        {
            HandleException(e);
        }
        finally
        {
            FinalProcess(callback, www, t, start, netmsg);
        }

    }

    /// <summary>
    /// Not public. Claims a share reward for the current player; the reply replaces the message
    /// payload.
    /// </summary>
    IEnumerator PostMessage_SendShareRewardMsg(NetSystem.Message netmsg, Utils.NetMessageDelegate callback = null)
    {
        string t = "SendShareRewardMsg";
        DateTime start = serverTime.Now;
        errorCount = 0;
        var msg = netmsg.GetData<ShareRewardNetMsg>();
        string url = string.Format("{0}/ShareReward?playerid={1}", SERVER_URL, CurrentPlayer.PlayerId);
        var www = CreatePostRequest(url, msg);
        yield return www;
        try
        {

            if (!HasNetError(www, ref netmsg.errorCode))
            {
                netmsg.State = NetSystem.Message.EState.NetOK;
                byte[] data = www.bytes;
                var tempmsg = Utils.FastDecryptJsonObject<ShareRewardNetMsg>(data);
                netmsg.SetData(tempmsg);
            }
            else
            {
                PrintNetError(t, www, netmsg.errorCode);
            }
        }
        catch (System.Exception e)
        {
            HandleException(e);
        }
        finally
        {
            FinalProcess(callback, www, t, start, netmsg);
        }

    }
    
    /// <summary>
    /// Fetches a guild's member list, filtered by the rank type and identi arguments, and loads the
    /// reply into GuildDonateList. The callback is a GeneralDelegate, so no message is handed to
    /// it.
    /// </summary>
    public IEnumerator RequestGuildMemberList(int guildid, int ranktype, int identi, Utils.GeneralDelegate callback)
    {
        string t = "GetDefenseRank";
        DateTime start = serverTime.Now;
        errorCount = 0;
        string url = string.Format("{0}/GuildMember?guildid={1}&rankType={2}&identi={3}", SERVER_URL, guildid, ranktype, identi);
        // Built locally only so that HasNetError has an errorCode to write into.
        var netmsg = new NetSystem.Message();
        // The request carries no payload; all parameters travel in the query string.
        var www = CreatePostRequest(url, null);
        yield return www;
        try
        {

            if (!HasNetError(www, ref netmsg.errorCode))
            {
                byte[] data = www.bytes;
                var tempmsg = Utils.FastDecryptJsonObject<GuildMember[]>(data);
                // A null decode leaves the existing list as it was. Only a non-null array clears
                // it and copies every entry in.
                if (tempmsg != null)
                {
                    netmsg.State = NetSystem.Message.EState.NetOK;
                    GuildDonateList.Clear();
                    GuildDonateList.AddRange(tempmsg);
                }
            }
        }
        catch (System.Exception e)
        {
            HandleException(e);
        }
        finally
        {
            // This FinalProcess overload takes no message, since the result lives in
            // GuildDonateList.
            FinalProcess(callback, www, t, start);
        }
    }

    /// <summary>
    /// Requests the guild defense boss ranking for a model and boss level; a non-null reply
    /// replaces GuildDefenseRankList, as GetDefenseRank does.
    /// </summary>
    public IEnumerator RequestGuildDefenseBossRank(int modelid, int bosslevel, Utils.GeneralDelegate callback)
    {
        string t = "GetDefenseRank";
        DateTime start = serverTime.Now;
        errorCount = 0;
        string url = string.Format("{0}/GuildDefenseBossRank?modelid={1}&bosslevel={2}", SERVER_URL, modelid, bosslevel);
        var netmsg = new NetSystem.Message();
        var www = CreatePostRequest(url, null);
        yield return www;
        try
        {

            if (!HasNetError(www, ref netmsg.errorCode))
            {
                byte[] data = www.bytes;
                var tempmsg = Utils.FastDecryptJsonObject<GuildDefenseBossRank[]>(data);
                // If the decode returns null, the previous ranking stays in place and State is
                // never set to NetOK.
                if (tempmsg != null)
                {
                    netmsg.State = NetSystem.Message.EState.NetOK;
                    this.GuildDefenseRankList.Clear();
                    this.GuildDefenseRankList.AddRange(tempmsg);
                }
            }
        }
        catch (System.Exception e)
        {
            HandleException(e);
        }
        finally
        {
            // The callback is invoked through FinalProcess without a message; callers read
            // GuildDefenseRankList afterwards.
            FinalProcess(callback, www, t, start);
        }
    }
}
