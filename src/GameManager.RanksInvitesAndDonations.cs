/*
 * Each method is a coroutine that builds a query URL on SERVER_URL, posts it with
 * CreatePostRequest, and waits on the WWW until the response arrives. It then decodes the body
 * with Utils.FastDecryptJsonObject into a typed array or object and swaps it into a matching
 * GameManager list or field. Every method resets errorCount and stamps tbegin from serverTime
 * first. HasNetError fills netmsg.errorCode, exceptions go to HandleException, and FinalProcess
 * runs in finally with the callback, the request, the func label and tbegin. The invite and apply
 * methods also set hasLoadTask and can copy tasks into TaskSystem history.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class GameManager {

/// <summary>
/// Replaces GuildDefenseRankList with the rows returned for one boss model and level. On a network
/// error or a null decode the list keeps its previous contents. The local netmsg is not handed to
/// FinalProcess, so the callback never sees its State.
/// </summary>
public IEnumerator GetDefenseRank(int modelid, int bosslevel, Utils.GeneralDelegate callback)
	{
		string func = "GetDefenseRank";
		// Taken before the request is built, so the span FinalProcess receives covers the whole
		// round trip.
		DateTime tbegin = serverTime.Now;
		errorCount = 0;
		// For modelid 3 and bosslevel 5 this gives SERVER_URL +
		// "/GuildDefenseBossRank?modelid=3&bosslevel=5".
		string url = string.Format("{0}/GuildDefenseBossRank?modelid={1}&bosslevel={2}", SERVER_URL, modelid, bosslevel);
		NetSystem.Message netmsg = new NetSystem.Message ();
		WWW www = CreatePostRequest (url, null);
		// The coroutine resumes here only after the download finishes. CreatePostRequest sits
		// outside the try, so an exception there skips FinalProcess.
		yield return www;
		try {
			if (!HasNetError (www, ref netmsg.errorCode)) {

				byte[] bytes = www.bytes;
				GuildDefenseBossRank[] guilddf = Utils.FastDecryptJsonObject<GuildDefenseBossRank[]> (bytes);
				if (guilddf != null) {
					netmsg.State = NetSystem.Message.EState.NetOK;
					// Clear comes after the null check, so old ranks are dropped only when a
					// usable array has arrived, and the list then holds exactly the latest
					// response.
					this.GuildDefenseRankList.Clear ();
					this.GuildDefenseRankList.AddRange (guilddf);
				}
			}
		} catch (Exception e) {
			HandleException (e);
		} finally {
			FinalProcess (callback, www, func, tbegin);
		}
	}

	/// <summary>
	/// Same flow as GetDefenseRank, but it hits GuildAttackBossRank and refills
	/// GuildAttackRankList.
	/// </summary>
	public IEnumerator GetAttackRank(int modelid, int bosslevel, Utils.GeneralDelegate callback)
	{
		string func = "GetDefenseRank";
		DateTime tbegin = serverTime.Now;
		errorCount = 0;
		string url = string.Format("{0}/GuildAttackBossRank?modelid={1}&bosslevel={2}", SERVER_URL, modelid, bosslevel);
		NetSystem.Message netmsg = new NetSystem.Message ();
		WWW www = CreatePostRequest (url, null);
		yield return www;
		try {
			if (!HasNetError (www, ref netmsg.errorCode)) {

				byte[] bytes = www.bytes;
				GuildAttackBossRank[] guildat = Utils.FastDecryptJsonObject<GuildAttackBossRank[]> (bytes);
				if (guildat != null) {
					netmsg.State = NetSystem.Message.EState.NetOK;
					this.GuildAttackRankList.Clear ();
					this.GuildAttackRankList.AddRange (guildat);
				}
			}
		} catch (Exception e) {
			HandleException (e);
		} finally {
			FinalProcess (callback, www, func, tbegin);
		}
	}

	/// <summary>
	/// Posts bosstype to GuildLoad and replaces BossKillRankList with the decoded entries,
	/// following the same keep-on-failure rule.
	/// </summary>
	public IEnumerator GetLoad(int bosstype, Utils.GeneralDelegate callback)
	{
		string func = "GetGuildBossKill";
		DateTime tbegin = serverTime.Now;
		errorCount = 0;
		string url = string.Format("{0}/GuildLoad?bosstype={1}", SERVER_URL, bosstype);
		NetSystem.Message netmsg = new NetSystem.Message ();
		WWW www = CreatePostRequest (url, null);
		yield return www;
		try {
			if (!HasNetError (www, ref netmsg.errorCode)) {
				
				byte[] bytes = www.bytes;
				BossKillRankNetMsg[] bosskilnetrank = Utils.FastDecryptJsonObject<BossKillRankNetMsg[]> (bytes);
				if (bosskilnetrank != null) {
					netmsg.State = NetSystem.Message.EState.NetOK;
					this.BossKillRankList.Clear ();
					this.BossKillRankList.AddRange (bosskilnetrank);
				}
			}
		} catch (Exception e) {
			HandleException (e);
		} finally {
			FinalProcess (callback, www, func, tbegin);
		}
	}

	/// <summary>
	/// Loads the players tied to invite id iid into TaskMyInvitee. hasLoadTask becomes true only
	/// when a non-null array decodes.
	/// </summary>
	public IEnumerator GetInvites(int iid, Utils.GeneralDelegate callback)
	{
		string func = "GetInvites";
		DateTime tbegin = serverTime.Now;
		errorCount = 0;
		string url = string.Format("{0}/Invite?iid={1}", SERVER_URL, iid);
		NetSystem.Message netmsg = new NetSystem.Message ();
		WWW www = CreatePostRequest (url, null);
		yield return www;
		try {
			if (!HasNetError (www, ref netmsg.errorCode)) {
				
				byte[] bytes = www.bytes;
				Friend[] inviter = Utils.FastDecryptJsonObject<Friend[]> (bytes);
				if (inviter != null) {
					netmsg.State = NetSystem.Message.EState.NetOK;
					this.TaskMyInvitee.Clear ();
					this.TaskMyInvitee.AddRange (inviter);
					this.hasLoadTask = true;
				}
			}
		} catch (Exception e) {
			HandleException (e);
		} finally {
			FinalProcess (callback, www, func, tbegin);
		}
	}

	/// <summary>
	/// Registers the invite for sid with the fixed aid, bid and cid values 1, 1, 1. On success it
	/// stores the returned tasks in TaskInvitee and sets currentPlayer.IsInvitee to 1.
	/// </summary>
	public IEnumerator CreateInvite(int sid, Utils.GeneralDelegate callback)
	{
		string func = "CreateInvite";
		DateTime tbegin = serverTime.Now;
		errorCount = 0;
		string url = string.Format("{0}/Invite?sid={1}&aid=1&bid=1&cid=1", SERVER_URL, sid);
		NetSystem.Message netmsg = new NetSystem.Message ();
		WWW www = CreatePostRequest (url, null);
		yield return www;
		try {
			if (!HasNetError (www, ref netmsg.errorCode)) {
				
				byte[] bytes = www.bytes;
				// A body of 10 bytes or fewer is never decoded. For example, a 4-byte reply leaves
				// TaskInvitee, hasLoadTask and IsInvitee untouched.
				if (bytes.Length > 10) {
					TaskProgress[] tasklist = Utils.FastDecryptJsonObject<TaskProgress[]> (bytes);
					if (tasklist != null) {
						netmsg.State = NetSystem.Message.EState.NetOK;
						this.TaskInvitee.Clear ();
						this.TaskInvitee.AddRange (tasklist);
						this.hasLoadTask = true;
						this.currentPlayer.IsInvitee = 1;
					}
				}
			}
		} catch (Exception e) {
			HandleException (e);
		} finally {
			FinalProcess (callback, www, func, tbegin);
		}
	}

	/// <summary>
	/// Variant that sends an explicit iid instead of the fixed aid, bid and cid. Besides filling
	/// TaskInvitee, it records every returned task in TaskSystem history.
	/// </summary>
	public IEnumerator CreateInvite(int sid, int iid, Utils.GeneralDelegate callback)
	{
		string func = "CreateInvite";
		DateTime tbegin = serverTime.Now;
		errorCount = 0;
		string url = string.Format("{0}/Invite?sid={1}&iid={2}", SERVER_URL, sid, iid);
		NetSystem.Message netmsg = new NetSystem.Message ();
		WWW www = CreatePostRequest (url, null);
		yield return www;
		try {
			if (!HasNetError (www, ref netmsg.errorCode)) {

				byte[] bytes = www.bytes;
				if (bytes.Length > 10) {
					TaskProgress[] tasklist = Utils.FastDecryptJsonObject<TaskProgress[]> (bytes);
					if (tasklist != null) {
						netmsg.State = NetSystem.Message.EState.NetOK;
						this.TaskInvitee.Clear ();
						this.TaskInvitee.AddRange (tasklist);
						this.hasLoadTask = true;
						this.currentPlayer.IsInvitee = 1;
					}
					// History is written only for a decoded array. AddTaskHistoryNoDuplicate keeps
					// repeated calls from adding the same task twice.
					if (tasklist != null) {
						for (int i = 0; i < tasklist.Length; i++) {
							// 加到历史记录
							TaskSystem.Instance.AddTaskHistoryNoDuplicate (tasklist[i]);
						}
					}
				}
			}
		} catch (Exception e) {
			HandleException (e);
		} finally {
			FinalProcess (callback, www, func, tbegin);
		}
	}

	/// <summary>
	/// Applies for playerid. On a decoded task array it sets CurrentPlayer.IsInviter to 1, replaces
	/// TaskInvite, and copies each task into history.
	/// </summary>
	public IEnumerator SendApply(int playerid, Utils.GeneralDelegate callback)
	{
		string func = "SendApply";
		DateTime tbegin = serverTime.Now;
		errorCount = 0;
		string url = string.Format("{0}/Invite?playerid={1}", SERVER_URL, playerid);
		NetSystem.Message netmsg = new NetSystem.Message ();
		WWW www = CreatePostRequest (url, null);
		yield return www;
		try {
			if (!HasNetError (www, ref netmsg.errorCode)) {
				
				byte[] bytes = www.bytes;
				TaskProgress[] tasklist = Utils.FastDecryptJsonObject<TaskProgress[]> (bytes);
				if (tasklist != null) {
					netmsg.State = NetSystem.Message.EState.NetOK;
					this.CurrentPlayer.IsInviter = 1;
					this.TaskInvite.Clear ();
					this.TaskInvite.AddRange (tasklist);
					this.hasLoadTask = true;
				}
				if (tasklist != null) {
					for (int i = 0; i < tasklist.Length; i++) {
						// 加到历史记录
						TaskSystem.Instance.AddTaskHistoryNoDuplicate (tasklist [i]);
					}
				}
			}
		} catch (Exception e) {
			HandleException (e);
		} finally {
			FinalProcess (callback, www, func, tbegin);
		}
	}

	/// <summary>
	/// Sends pid with the fixed aid 4 and bid 3. It refills TaskInvite and history like the other
	/// overload, but it leaves IsInviter unchanged.
	/// </summary>
	public IEnumerator SendApply(int playerid, int type, Utils.GeneralDelegate callback)
	{
		string func = "SendApply";
		DateTime tbegin = serverTime.Now;
		errorCount = 0;
		string url = string.Format("{0}/Invite?pid={1}&aid=4&bid=3", SERVER_URL, playerid);
		NetSystem.Message netmsg = new NetSystem.Message ();
		WWW www = CreatePostRequest (url, null);
		yield return www;
		try {
			if (!HasNetError (www, ref netmsg.errorCode)) {
				byte[] bytes = www.bytes;
				TaskProgress[] tasklist = Utils.FastDecryptJsonObject<TaskProgress[]> (bytes);
				if (tasklist != null) {
					netmsg.State = NetSystem.Message.EState.NetOK;
					this.TaskInvite.Clear ();
					this.TaskInvite.AddRange (tasklist);
					this.hasLoadTask = true;
				}
				if (tasklist != null) {
					for (int i = 0; i < tasklist.Length; i++) {
						// 加到历史记录
						TaskSystem.Instance.AddTaskHistoryNoDuplicate (tasklist [i]);
					}
				}
			}
		} catch (Exception e) {
			HandleException (e);
		} finally {
			FinalProcess (callback, www, func, tbegin);
		}
	}

	/// <summary>
	/// Donates on behalf of playerid in guildID and replaces GDonateNetMsg with the server's
	/// answer. Unlike the methods above, it passes netmsg to FinalProcess, so the callback receives
	/// State and errorCode.
	/// </summary>
	public IEnumerator SendDonateMsg(int guildID, int playerid, int type, Utils.NetMessageDelegate callback)
	{
		string func = "SendDonateMsg";
		DateTime tbegin = serverTime.Now;
		errorCount = 0;
		// The explicit object array maps SERVER_URL, playerid, type and guildID to {0} through
		// {3}. Note that the query order differs from the argument order.
		string url = string.Format("{0}/GuildMember?playerid={1}&donatetype={2}&guildid={3}", new object[] {SERVER_URL, playerid, type, guildID});
		NetSystem.Message netmsg = new NetSystem.Message ();
		WWW www = CreatePostRequest (url, null);
		yield return www;
		try {
			if (!HasNetError (www, ref netmsg.errorCode)) {
				byte[] bytes = www.bytes;
				GuildDonateNetMsg donatemsg = Utils.FastDecryptJsonObject<GuildDonateNetMsg> (bytes);
				if (donatemsg != null) {
					netmsg.State = NetSystem.Message.EState.NetOK;
					// Zeroes LevelUp on the instance about to be replaced. Only code still holding
					// that old reference sees the change, because the next line swaps in
					// donatemsg.
					this.GDonateNetMsg.LevelUp = 0;
					this.GDonateNetMsg = donatemsg;
				}
			}
		} catch (Exception e) {
			HandleException (e);
		} finally {
			FinalProcess (callback, www, func, tbegin, netmsg);
		}
	}

	/*-----------商城相关----------*/
	public IEnumerator SendShoppingMsg(NetSystem.Message netmsg, Utils.NetMessageDelegate callback)
	{
		string func = "SendShoppingMsg";
		DateTime tbegin = serverTime.Now;
		errorCount = 0;
		ShoppingMsg msgshopping = netmsg.GetData<ShoppingMsg>();
		string url = string.Format("{0}/Shopping", SERVER_URL);
		WWW www = CreatePostRequest(url, msgshopping);
		GameApplication.Instance.Log("SendShoppingMsg");
		yield return www;

		try
		{
			if (!HasNetError(www, ref netmsg.errorCode))
			{
				GameApplication.Instance.Log("SendShoppingMsg");
				// State is set to NetOK before decoding here. A reply that decodes to null still
				// reports NetOK and stores null as the data.
				netmsg.State = NetSystem.Message.EState.NetOK;
				byte[] bytes = www.bytes;
				ShoppingMsg shopping = Utils.FastDecryptJsonObject<ShoppingMsg>(bytes);
				netmsg.SetData<ShoppingMsg>(shopping);
			}
			else
			{
				// On failure it logs both the error code and the raw response text before
				// PrintNetError, which helps diagnose rejected purchases.
				GameApplication.Instance.Log("SendShoppingMsg error " + netmsg.ErrorCode);
				GameApplication.Instance.Log("SendShoppingMsg text " + www.text);
				PrintNetError(func, www, netmsg.errorCode);
			}
		}
		catch (Exception e)
		{
			HandleException(e);
		}
		finally
		{
			FinalProcess(callback, www, func, tbegin, netmsg);
		}

	}  

	/// <summary>
	/// Reloads the player's team cards from TeamCharacter into CurrentPlayer.MyCharacter. On
	/// success it marks hasInitSyncTeamData, which the other methods here never set.
	/// </summary>
	public IEnumerator LoadTeamCharacterNew(int playerId, Utils.NetMessageDelegate callback)
	{
		string func = "LoadTeamCharacterNew";
		DateTime tbegin = serverTime.Now;
		errorCount = 0;
		NetSystem.Message netmsg = new NetSystem.Message ();
		string url = string.Format("{0}/TeamCharacter?playerid={1}", SERVER_URL, playerId);
        Debug.Log("url in LoadTeamCharacterNew: " + url);
		WWW www = CreatePostRequest(url, null);
        // Of the methods here, only this one adds its request to process.
        process.Add(www);
		yield return www;
		try {
			if (!HasNetError(www, ref netmsg.errorCode)) {
                Debug.Log("WWW OK! for LoadTeamCharacterNew.");
                // NetOK is set only once the list is applied; a null array makes AddRange throw,
                // so the callback sees a failure and hasInitSyncTeamData stays unchanged.
				byte[] bytes = www.bytes;
				TeamCharacter[] tcs = Utils.FastDecryptJsonObject<TeamCharacter[]> (bytes);								

				CurrentPlayer.MyCharacter.Clear();
				this.CurrentPlayer.MyCharacter.AddRange(tcs);
				// Runs after the whole list has been added. Each card passes through
				// FixNewTeamCard, and its CharacterId is flagged as found on CurrentPlayer.
				foreach (var item in tcs) {
					this.FixNewTeamCard (item);
					CurrentPlayer.SetHeroFoundFlag (item.CharacterId);
				}				
                netmsg.State = NetSystem.Message.EState.NetOK;
				this.hasInitSyncTeamData = true;
			} else {
				PrintNetError(func, www, netmsg.errorCode);			
			}
		} catch (Exception e) {
			HandleException (e);
		} finally {
			FinalProcess (callback, www, func, tbegin, netmsg);
		}
	}

}
