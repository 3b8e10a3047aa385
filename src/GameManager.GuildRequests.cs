/*
 * Sends guild requests to the game server as Unity coroutines and copies successful replies into
 * the GuildSystem cache. Most methods follow one pattern. They read a typed payload from the
 * NetSystem.Message, POST it to an endpoint under SERVER_URL through CreatePostRequest, and yield
 * until the request finishes. They then check HasNetError; on success they mark the message NetOK,
 * decrypt the JSON reply with Utils.FastDecryptJsonObject, store it back on the message and often
 * update GuildSystem.Instance, and on failure they log through PrintNetError. Exceptions raised
 * after the yield go to HandleException, and FinalProcess runs in finally on every path. All
 * methods share the errorCount field, and each one zeroes it before sending.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Newtonsoft.Json;
using UnityEngine;
using NetSystem;

using debug = UnityEngine.Debug;
using Random = UnityEngine.Random;
using GameTable;

[Serializable]
public partial class GameManager
{
    #region 公会
    #region 公会请求
    /// <summary>
    /// Loads the player's own guild. On success it replaces the cached guild with
    /// respNetMsg.GuildData, hands the returned member list to AddMemberList and copies
    /// LessLiveness into GuildSystem.
    /// </summary>
    public IEnumerator GuildLoad(string openid,Utils.NetMessageDelegate callback,NetSystem.Message netmsg)
    {
        
        // The request name and the start time are passed to FinalProcess, and the name also labels
        // PrintNetError output.
        string requestName = "LoadGuildInfoMsg";
        DateTime requestTime = serverTime.Now;

        // errorCount is a GameManager field shared with every request method here, so it is zeroed
        // before each send and a count left by an earlier request does not carry over.
        errorCount = 0;
        // The caller must have stored a GuildLoadNetMsg on the message; the same message object
        // later carries the reply back to the callback.
        GuildLoadNetMsg loadNetMsg = netmsg.GetData<GuildLoadNetMsg>();
        string url = string.Format("{0}/GuildLoad", SERVER_URL);
        var www = CreatePostRequest(url, loadNetMsg);
        // The yield sits outside the try because C# forbids yield return inside a try block that
        // has a catch clause. Exceptions from GetData or CreatePostRequest above therefore do not
        // reach HandleException.
        yield return www;
        try
        {
            // HasNetError writes the failure code into netmsg.errorCode through ref, so that code
            // travels with the message into FinalProcess and the callback.
            if (!HasNetError(www, ref netmsg.errorCode))
            {
                //更新网络状态
                netmsg.State = NetSystem.Message.EState.NetOK;
                //获取相应消息。
                byte[] datas = www.bytes;
                // The reply is decoded as the same type that was sent, so one class describes both
                // the request and the response.
                GuildLoadNetMsg respNetMsg = Utils.FastDecryptJsonObject<GuildLoadNetMsg>(datas);
                // SetData replaces the request payload with the server's reply, so the callback
                // reads the reply rather than what was sent.
                netmsg.SetData<GuildLoadNetMsg>(respNetMsg);
                //更新cache,并通知
                GuildSystem.Instance.SetMyGuild(respNetMsg.GuildData);
                // The member list goes into the cache only after SetMyGuild has stored the guild
                // data.
                GuildSystem.Instance.AddMemberList(respNetMsg.MemberList);
                GuildSystem.Instance.LessLiveness = respNetMsg.LessLiveness;
            }
            else
            {
                // On a network error GuildSystem is left untouched, so the cache keeps whatever it
                // held before the call.
                PrintNetError(requestName, www, netmsg.errorCode);
            }
        }
        catch (Exception ex)
        {
            HandleException(ex);
        }
        finally
        {
            // Being in finally, FinalProcess runs after success, after a network error and after a
            // caught exception alike.
            FinalProcess(callback, www, requestName, requestTime, netmsg);
        }
    }

    /// <summary>
    /// Posts a guild notice and stores the decoded reply on the message; unlike GuildLoad, it makes
    /// no GuildSystem update.
    /// </summary>
    public IEnumerator SendPostGuildNoticeMsg(Utils.NetMessageDelegate callback, NetSystem.Message netmsg)
    {
        string requestName = "PostGuildNoticeMsg";
        DateTime requestTime = serverTime.Now;

        errorCount = 0;
        // Despite its name, this variable holds the outgoing request payload; the decoded reply is
        // guildNoticeNetMsg further down.
        GuildNoticeNetMsg respNetMsg = netmsg.GetData<GuildNoticeNetMsg>();
        string url = string.Format("{0}/GuildNotice", SERVER_URL);
        var www = CreatePostRequest(url, respNetMsg);
        yield return www;
        try
        {
            if (!HasNetError(www, ref netmsg.errorCode))
            {
                //更新网络状态
                netmsg.State = NetSystem.Message.EState.NetOK;
                //获取相应消息。
                byte[] datas = www.bytes;
                GuildNoticeNetMsg guildNoticeNetMsg = Utils.FastDecryptJsonObject<GuildNoticeNetMsg>(datas);
                netmsg.SetData<GuildNoticeNetMsg>(guildNoticeNetMsg);
            }
            else
            {
                PrintNetError(requestName, www, netmsg.errorCode);
            }
        }
        catch (Exception ex)
        {
            HandleException(ex);
        }
        finally
        {
            FinalProcess(callback, www, requestName, requestTime, netmsg);
        }
        
    }

    /// <summary>
    /// Joins a guild. On success it resets GuildSystem and then loads the joined guild and its
    /// members.
    /// </summary>
    public IEnumerator SendGuildJoinMsg(Utils.NetMessageDelegate callback, NetSystem.Message netmsg)
    {
        string requestName = "SendGuildJoinMsg";
        debug.Log("SendGuildJoinMsg");
        DateTime requestTime = serverTime.Now;

        errorCount = 0;
        GuildJoinNetMsg joinNetMsg = netmsg.GetData<GuildJoinNetMsg>();
        string url = string.Format("{0}/GuildJoin", SERVER_URL);
        var www = CreatePostRequest(url, joinNetMsg);
        yield return www;
        try
        {
            if (!HasNetError(www, ref netmsg.errorCode))
            {
                //更新网络状态
                netmsg.State = NetSystem.Message.EState.NetOK;
                //获取相应消息。
                byte[] datas = www.bytes;
                GuildJoinNetMsg respNetMsg = Utils.FastDecryptJsonObject<GuildJoinNetMsg>(datas);
                netmsg.SetData<GuildJoinNetMsg>(respNetMsg);
                // Reset is called before the new guild and member list are stored, so whatever
                // Reset clears cannot include the data just received.
                GuildSystem.Instance.Reset();
                GuildSystem.Instance.SetMyGuild(respNetMsg.GuildData);
                GuildSystem.Instance.AddMemberList(respNetMsg.MemberList);
            }
            else
            {
                PrintNetError(requestName, www, netmsg.errorCode);
            }
        }
        catch (Exception ex)
        {
            HandleException(ex);
        }
        finally
        {
            FinalProcess(callback, www, requestName, requestTime, netmsg);
        }
    }

    /// <summary>
    /// Removes a member. On success it refreshes the cached guild and removes the member the server
    /// names in Loser, not the one taken from the request.
    /// </summary>
    public IEnumerator SendGuildKickOutMsg(Utils.NetMessageDelegate callback, NetSystem.Message netmsg)
    {
        string requestName = "SendGuildKickOutMsg";
        DateTime requestTime = serverTime.Now;

        errorCount = 0;
        GuildKickOutNetMsg reqNetMsg = netmsg.GetData<GuildKickOutNetMsg>();
        string url = string.Format("{0}/GuildKickOut", SERVER_URL);
        var www = CreatePostRequest(url, reqNetMsg);
        yield return www;
        try
        {
            if (!HasNetError(www, ref netmsg.errorCode))
            {
                //更新网络状态
                netmsg.State = NetSystem.Message.EState.NetOK;
                //获取相应消息。
                byte[] datas = www.bytes;
                GuildKickOutNetMsg respNetMsg = Utils.FastDecryptJsonObject<GuildKickOutNetMsg>(datas);
                netmsg.SetData<GuildKickOutNetMsg>(respNetMsg);
                GuildSystem.Instance.SetMyGuild(respNetMsg.GuildData);
                GuildSystem.Instance.RemoveMember(respNetMsg.Loser);
            }
            else
            {
                PrintNetError(requestName, www, netmsg.errorCode);
            }
        }
        catch (Exception ex)
        {
            HandleException(ex);
        }
        finally
        {
            FinalProcess(callback, www, requestName, requestTime, netmsg);
        }
    }


    /// <summary>
    /// Promotes a member. On success it stores the returned guild and passes the updated member to
    /// AddMemberAndResortRank so the cached ranking is reordered.
    /// </summary>
    public IEnumerator SendGuildPromotetMsg(Utils.NetMessageDelegate callback, NetSystem.Message netmsg)
    {
        string requestName = "SendGuildPromotetMsg";
		debug.Log(requestName);
        DateTime requestTime = serverTime.Now;

        errorCount = 0;
        GuildPromoteNetMsg reqNetMsg = netmsg.GetData<GuildPromoteNetMsg>();
        string url = string.Format("{0}/GuildPromote", SERVER_URL);
        var www = CreatePostRequest(url, reqNetMsg);
        yield return www;
        try
        {
			// The raw response text is logged before the error check, so failing responses show up
			// in the log as well.
			debug.Log (www.text);

            if (!HasNetError(www, ref netmsg.errorCode))
            {
                //更新网络状态
                netmsg.State = NetSystem.Message.EState.NetOK;
                //获取相应消息。
                byte[] datas = www.bytes;
                GuildPromoteNetMsg respNetMsg = Utils.FastDecryptJsonObject<GuildPromoteNetMsg>(datas);
                netmsg.SetData<GuildPromoteNetMsg>(respNetMsg);
                GuildSystem.Instance.SetMyGuild(respNetMsg.GuildData);
                GuildSystem.Instance.AddMemberAndResortRank(respNetMsg.Member);
            }
            else
            {
                PrintNetError(requestName, www, netmsg.errorCode);
            }
        }
        catch (Exception ex)
        {
            HandleException(ex);
        }
        finally
        {
            FinalProcess(callback, www, requestName, requestTime, netmsg);
        }
    }

    /// <summary>
    /// Searches for guilds. The results live only on the message for the callback, and GuildSystem
    /// is not changed.
    /// </summary>
    public IEnumerator SendGuildSearchMsg(Utils.NetMessageDelegate callback, NetSystem.Message netmsg)
    {
        string requestName = "SendGuildSearchMsg";
        DateTime requestTime = serverTime.Now;

        errorCount = 0;
        GuildSearchNetMsg reqNetMsg = netmsg.GetData<GuildSearchNetMsg>();
        string url = string.Format("{0}/GuildSearch", SERVER_URL);
        var www = CreatePostRequest(url, reqNetMsg);
        yield return www;
        try
        {
            if (!HasNetError(www, ref netmsg.errorCode))
            {
                //更新网络状态
                netmsg.State = NetSystem.Message.EState.NetOK;
                //获取相应消息。
                byte[] datas = www.bytes;
                GuildSearchNetMsg respNetMsg = Utils.FastDecryptJsonObject<GuildSearchNetMsg>(datas);
                netmsg.SetData<GuildSearchNetMsg>(respNetMsg);
            }
            else
            {
                PrintNetError(requestName, www, netmsg.errorCode);
            }
        }
        catch (Exception ex)
        {
            HandleException(ex);
        }
        finally
        {
            FinalProcess(callback, www, requestName, requestTime, netmsg);
        }
    }


    /// <summary>
    /// This method differs from the others. It takes its arguments as query parameters with a null
    /// body, builds its own Message only to receive the error code and state, and calls the
    /// FinalProcess overload without a message. The caller therefore gets the GeneralDelegate
    /// callback but no reply object.
    /// </summary>
    public IEnumerator SendGuildReOpenBossMsg(int modelid, int bosstype, Utils.GeneralDelegate callback)
    {
        string requestName = "SendGuildReOpenBossMsg";
        DateTime requestTime = serverTime.Now;

        errorCount = 0;
        NetSystem.Message netmsg = new NetSystem.Message();
        // For example, modelid 3 and bosstype 1 produce
        // "<SERVER_URL>/GuildOpenBoss?modelid=3&bosstype=1", the same endpoint that
        // SendGuildOpenBossMsg posts to.
        string url = string.Format("{0}/GuildOpenBoss?modelid={1}&bosstype={2}", SERVER_URL, modelid, bosstype);

        var www = CreatePostRequest(url, null);
        yield return www;
        try
        {
            if (!HasNetError(www, ref netmsg.errorCode))
            {
                //更新网络状态
                netmsg.State = NetSystem.Message.EState.NetOK;
                //获取相应消息。
                byte[] datas = www.bytes;
                // The reply is decoded as a bare GuildModel, not as a wrapper message type.
                GuildModel respNetMsg = Utils.FastDecryptJsonObject<GuildModel>(datas);
                // The cached guild is replaced only when decoding yields an object; a null result
                // leaves the existing guild in place.
                if (respNetMsg != null)
                {
                    GuildSystem.Instance.SetMyGuild(respNetMsg);
                }
            }
            else
            {
                PrintNetError(requestName, www, netmsg.errorCode);
            }
        }
        catch (Exception ex)
        {
            HandleException(ex);
        }
        finally
        {
            FinalProcess(callback, www, requestName, requestTime);
        }
    }

    /// <summary>
    /// Opens a guild boss using the payload from the message. The reply is decoded as a GuildModel
    /// and goes only to GuildSystem, with no SetData call, so the message still holds the request
    /// when the callback runs.
    /// </summary>
    public IEnumerator SendGuildOpenBossMsg(Utils.NetMessageDelegate callback, NetSystem.Message netmsg)
    {
        string requestName = "SendGuildOpenBossMsg";
        DateTime requestTime = serverTime.Now;

        errorCount = 0;
        GuildOpenBossNetMsg reqNetMsg = netmsg.GetData<GuildOpenBossNetMsg>();
        string url = string.Format("{0}/GuildOpenBoss", SERVER_URL);
        var www = CreatePostRequest(url, reqNetMsg);
        yield return www;
        try
        {
            if (!HasNetError(www, ref netmsg.errorCode))
            {
                //更新网络状态
                netmsg.State = NetSystem.Message.EState.NetOK;
                //获取相应消息。
                byte[] datas = www.bytes;
                GuildModel respNetMsg = Utils.FastDecryptJsonObject<GuildModel>(datas);
                if (respNetMsg != null)
                {
                    GuildSystem.Instance.SetMyGuild(respNetMsg);
                }
            }
            else
            {
                // A GuildNoBossLiveness error is not logged, but the code stays on
                // netmsg.errorCode and still reaches FinalProcess and the callback.
                if (netmsg.errorCode != MNEErrorCode.GuildNoBossLiveness)
                    PrintNetError(requestName, www, netmsg.errorCode);
            }
        }
        catch (Exception ex)
        {
            HandleException(ex);
        }
        finally
        {
            FinalProcess(callback, www, requestName, requestTime, netmsg);
        }
    }

    /// <summary>
    /// Renames the guild. On success it stores the reply on the message and writes NewName directly
    /// onto the cached guild object.
    /// </summary>
    public IEnumerator SendGuildChangeNameMsg(Utils.NetMessageDelegate callback, NetSystem.Message netmsg)
    {

        string requestName = "SendGuildChangeNameMsg";
        DateTime requestTime = serverTime.Now;

        errorCount = 0;
        GuildChangeNameNetMsg reqNetMsg = netmsg.GetData<GuildChangeNameNetMsg>();
        string url = string.Format("{0}/GuildChangeName", SERVER_URL);
        var www = CreatePostRequest(url, reqNetMsg);
        yield return www;
        try
        {
            if (!HasNetError(www, ref netmsg.errorCode))
            {
                //更新网络状态
                netmsg.State = NetSystem.Message.EState.NetOK;
                //获取相应消息。
                byte[] datas = www.bytes;
                GuildChangeNameNetMsg respNetMsg = Utils.FastDecryptJsonObject<GuildChangeNameNetMsg>(datas);
                netmsg.SetData<GuildChangeNameNetMsg>(respNetMsg);
                // The reply is already stored on the message here. If GetMyGuild returns null, the
                // next assignment throws and the exception goes to HandleException, with the state
                // already set to NetOK.
                GuildModel guild = GuildSystem.Instance.GetMyGuild();
                guild.Name = respNetMsg.NewName;

            }
            else
            {
                PrintNetError(requestName, www, netmsg.errorCode);
            }
        }
        catch (Exception ex)
        {
            HandleException(ex);
        }
        finally
        {
            FinalProcess(callback, www, requestName, requestTime, netmsg);
        }
    }

    /// <summary>
    /// Leaves the guild; on success GuildSystem.Reset is called and nothing new is loaded.
    /// </summary>
    public IEnumerator SendGuildQuitMsg(Utils.NetMessageDelegate callback, NetSystem.Message netmsg)
    {
        string requestName = "SendGuildQuitMsg";
        DateTime requestTime = serverTime.Now;

        errorCount = 0;
        GuildQuitNetMsg reqNetMsg = netmsg.GetData<GuildQuitNetMsg>();
        string url = string.Format("{0}/GuildQuit", SERVER_URL);
        var www = CreatePostRequest(url, reqNetMsg);
        yield return www;
        try
        {
            if (!HasNetError(www, ref netmsg.errorCode))
            {
                //更新网络状态
                netmsg.State = NetSystem.Message.EState.NetOK;
                //获取相应消息。
                byte[] datas = www.bytes;
                GuildQuitNetMsg respNetMsg = Utils.FastDecryptJsonObject<GuildQuitNetMsg>(datas);
                netmsg.SetData<GuildQuitNetMsg>(respNetMsg);
                GuildSystem.Instance.Reset();
            }
            else
            {
                // The raw response text is logged in addition to PrintNetError's output.
                debug.Log("WWW error!: " + www.text);
                PrintNetError(requestName, www, netmsg.errorCode);
            }
        }
        catch (Exception ex)
        {
            HandleException(ex);
        }
        finally
        {
            FinalProcess(callback, www, requestName, requestTime, netmsg);
        }
    }

    /// <summary>
    /// Claims a guild reward. On success only the returned member goes to AddMemberAndResortRank;
    /// the cached guild itself is not refreshed.
    /// </summary>
    public IEnumerator SendGuildRewardtMsg(Utils.NetMessageDelegate callback, NetSystem.Message netmsg)
    {
        string requestName = "SendGuildRewardtMsg";
        DateTime requestTime = serverTime.Now;

        errorCount = 0;
        GuildRewardNetMsg reqNetMsg = netmsg.GetData<GuildRewardNetMsg>();
        string url = string.Format("{0}/GuildReward", SERVER_URL);
        var www = CreatePostRequest(url, reqNetMsg);
        yield return www;
        try
        {
            if (!HasNetError(www, ref netmsg.errorCode))
            {
                //更新网络状态
                netmsg.State = NetSystem.Message.EState.NetOK;
                //获取相应消息。
                byte[] datas = www.bytes;
                GuildRewardNetMsg respNetMsg = Utils.FastDecryptJsonObject<GuildRewardNetMsg>(datas);
                netmsg.SetData<GuildRewardNetMsg>(respNetMsg);
                GuildSystem.Instance.AddMemberAndResortRank(respNetMsg.Member);
            }
            else
            {
                PrintNetError(requestName, www, netmsg.errorCode);
            }
        }
        catch (Exception ex)
        {
            HandleException(ex);
        }
        finally
        {
            FinalProcess(callback, www, requestName, requestTime, netmsg);
        }
    }

    /// <summary>
    /// Posts a CheckTaskMsg to the CheckReward endpoint and stores the decoded reply on the
    /// message, with no GuildSystem update.
    /// </summary>
    public IEnumerator LoadRewardCountMsg(Utils.NetMessageDelegate callback, NetSystem.Message netmsg)
    {
        string requestName = "LoadRewardCountMsg";
        DateTime requestTime = serverTime.Now;

        errorCount = 0;
        CheckTaskMsg reqNetMsg = netmsg.GetData<CheckTaskMsg>();
        string url = string.Format("{0}/CheckReward", SERVER_URL);
        var www = CreatePostRequest(url, reqNetMsg);
        yield return www;
        try
        {
            if (!HasNetError(www, ref netmsg.errorCode))
            {
                //更新网络状态
                netmsg.State = NetSystem.Message.EState.NetOK;
                //获取相应消息。
                byte[] datas = www.bytes;
                CheckTaskMsg respNetMsg = Utils.FastDecryptJsonObject<CheckTaskMsg>(datas);
                netmsg.SetData<CheckTaskMsg>(respNetMsg);
            }
            else
            {
                PrintNetError(requestName, www, netmsg.errorCode);
            }
        }
        catch (Exception ex)
        {
            HandleException(ex);
        }
        finally
        {
            FinalProcess(callback, www, requestName, requestTime, netmsg);
        }
    }

        
    #endregion
    #endregion
}
