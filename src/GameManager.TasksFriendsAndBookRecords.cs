/*
 * These coroutines each send one request to an endpoint under SERVER_URL, wait for the WWW to
 * finish, and decode the reply with Utils.FastDecryptJsonObject. The decoded result then goes into
 * task history, FriendSystem, the current player, the passed message, or shared fields. Each one
 * first resets errorCount and records beginTime from serverTime. It then checks HasNetError and
 * sets NetOK only on success. FinalProcess runs in a finally block, so it gets the callback
 * whether the reply succeeded, failed or threw. Callers must run these as coroutines, because
 * nothing after the yield executes until Unity resumes them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class GameManager
{
	/// <summary>
	/// Loads every task progress record for playerId. Only a non-null decoded array sets NetOK. A
	/// null decode leaves msg in its initial state even though the network call succeeded. There is
	/// no catch here, so a decoding exception leaves the coroutine after FinalProcess has run.
	/// </summary>
	public IEnumerator LoadTaskProgressNew(int playerId, Utils.NetMessageDelegate callback)
	{
		string MethodTag = "LoadTaskProgressNew";
		DateTime beginTime = serverTime.Now;
		errorCount = 0;

		// 送出封包
		string url = string.Format("{0}/Task?playerid={1}", SERVER_URL, playerId);
		NetSystem.Message msg = new NetSystem.Message();
		// A null body is passed, so the player id travels only in the query string.
		WWW www = CreatePostRequest(url, null);
		// The pending request is tracked in process; among these methods only the two task methods
		// do this.
		process.Add(www);
		yield return www;

		try {
			// 接收封包
			if(!HasNetError(www, ref msg.errorCode))
			{
				byte[] jsonBytes = www.bytes;
				TaskProgress[] taskList = Utils.FastDecryptJsonObject<TaskProgress[]>(jsonBytes);
				if(taskList != null) {
					msg.State = NetSystem.Message.EState.NetOK;
					// Clearing before AddRange makes TaskHistory mirror the server reply exactly.
					// Without it, every reload would append the same tasks again.
					TaskHistory.Clear();
					TaskHistory.AddRange(taskList);	
					hasLoadTask = true;				
				}

				if(taskList != null)
				{
					for(int i = 0; i < taskList.Length; i++)
					{
						// TaskSystem keeps its own history, and it is fed through the no-duplicate
						// add so that repeated loads do not stack entries there.
						TaskSystem.Instance.AddTaskHistoryNoDuplicate(taskList[i]);
					}
				}
			} else {
				PrintNetError(MethodTag, www, msg.errorCode);
			}
		} finally {
			FinalProcess(callback, www, MethodTag, beginTime, msg);
		}
	}

	/// <summary>
	/// Saves one task taken from netmsg. UpdateDate is stamped on that object before sending, so
	/// the caller's data changes even if the request later fails.
	/// </summary>
	private IEnumerator SaveTaskProgress(NetSystem.Message netmsg, Utils.NetMessageDelegate callback)
	{
		string MethodTag = "SaveTaskProgress";
		DateTime beginTime = serverTime.Now;
		errorCount = 0;
		
		TaskProgress data = netmsg.GetData<TaskProgress>();
		string url = string.Format("{0}/Task", SERVER_URL);

		// The timestamp comes from serverTime rather than the device clock, which keeps saved
		// dates comparable with server-side values.
		data.UpdateDate = serverTime.Now;
		WWW www = CreatePostRequest(url, data);
		process.Add(www);
		yield return www;

		try {
			if(!HasNetError(www, ref netmsg.errorCode))
			{
				netmsg.State = NetSystem.Message.EState.NetOK;
				Debug.Log ("SaveTaskProgress OK");
				var bytes = www.bytes;
				TempTaskProgress = Utils.FastDecryptJsonObject<TaskProgress>(bytes);

				// TaskHistory is expected to contain the saved task. TodayTask may not contain it,
				// which is why only the second lookup is null-checked.
				TaskProgress t = TaskHistory.Find (p => p.TaskId == TempTaskProgress.TaskId);
				t.Status = TaskStatus.Close;
				t.UpdateDate = TempTaskProgress.UpdateDate;

				TaskProgress t2 = TodayTask.Find (p => p.TaskId == TempTaskProgress.TaskId);
				if (t2 != null) {
					t2.Status = TaskStatus.Close;
					t2.UpdateDate = TempTaskProgress.UpdateDate;
				}
				// The message payload is swapped for the server's copy, so the callback sees the
				// server's UpdateDate and fields, not the object that was sent.
				netmsg.SetData<TaskProgress>(TempTaskProgress);
			} else {
				Debug.Log("WWW Error: " + www.error);
				netmsg.State = NetSystem.Message.EState.NetError;			
			}
		} catch (Exception ex) {
			HandleException(ex);
		} finally {
			FinalProcess(callback, www, MethodTag, beginTime, netmsg);
		}
	}

	/// <summary>
	/// Posts the Friend from netmsg with a fresh UpdateDate. On success, the object FriendSystem
	/// receives is the server's returned copy, not the one that was sent.
	/// </summary>
	public IEnumerator SaveFriendNew(NetSystem.Message netmsg, Utils.NetMessageDelegate callback)
	{
		string MethodTag = "SaveFriendNew";
		DateTime beginTime = serverTime.Now;
		errorCount = 0;
		
		Friend data = netmsg.GetData<Friend>();
		string url = string.Format("{0}/Friend", SERVER_URL);
		data.UpdateDate = serverTime.Now;
		WWW www = CreatePostRequest(url, data);
		yield return www;

		try {
			if(!HasNetError(www, ref netmsg.errorCode))
			{
				netmsg.State = NetSystem.Message.EState.NetOK;
				Debug.Log ("WWW OK! for SaveFriendNew: ");
				var bytes = www.bytes;
				TempFriend = Utils.FastDecryptJsonObject<Friend>(bytes);
				FriendSystem.Instance.AddFriend(TempFriend);
			} else {
				PrintNetError(MethodTag, www, netmsg.errorCode);
			}
		} catch (Exception ex) {
			HandleException(ex);
		} finally {
			FinalProcess(callback, www, MethodTag, beginTime, netmsg);
		}
	}
	
	/// <summary>
	/// Fetches the friend list for playerId. NetOK is set before decoding, so a null list still
	/// reports success and simply adds nothing.
	/// </summary>
	public IEnumerator LoadFriendNew(int playerId, Utils.NetMessageDelegate callback)
	{
		string MethodTag = "LoadFriendNew";
		DateTime beginTime = serverTime.Now;
		errorCount = 0;
		
		NetSystem.Message netmsg = new NetSystem.Message();
		string url = string.Format("{0}/Friend?playerid={1}", SERVER_URL,playerId );
		Debug.Log("url in LoadFriendNew: " +url);
		WWW www = CreatePostRequest(url, null);
		yield return www;

		try {
			if(!HasNetError(www, ref netmsg.errorCode))
			{
				Debug.Log ("WWW OK! for LoadFriendNew");
				netmsg.State = NetSystem.Message.EState.NetOK;
				var bytes = www.bytes;
				Friend[] FriendList = Utils.FastDecryptJsonObject<Friend[]>(bytes);
				if(FriendList != null)
				{
					FriendSystem.Instance.AddFriendList(FriendList);
				}
			} else {
				PrintNetError(MethodTag, www, netmsg.errorCode);
			}
		} catch (Exception ex) {
			HandleException(ex);
		} finally {
			FinalProcess(callback, www, MethodTag, beginTime, netmsg);
		}
	}

	/// <summary>
	/// The friend to delete is posted to the same Friend endpoint as the save, with the current
	/// player's id in the query.
	/// </summary>
	public IEnumerator DeleteFriend(NetSystem.Message netmsg, Utils.NetMessageDelegate callback)
	{
		string MethodTag = "DeleteFriend";
		DateTime beginTime = serverTime.Now;
		errorCount = 0;
		
		Friend toDelete = netmsg.GetData<Friend>();
		string url = string.Format("{0}/Friend?playerid={1}", SERVER_URL, CurrentPlayer.PlayerId);
		Debug.Log("url in DeleteFriend: " +url);
		WWW www = CreatePostRequest(url, toDelete);
		yield return www;

		try {
			if(!HasNetError(www, ref netmsg.errorCode))
			{
				Debug.Log ("WWW OK! for DeleteFriend");
				netmsg.State = NetSystem.Message.EState.NetOK;
				var bytes = www.bytes;
				// The reply overwrites toDelete and the netmsg payload. If decoding gives null,
				// the callback sees null data and no friend is removed locally.
				toDelete = Utils.FastDecryptJsonObject<Friend>(bytes);
				netmsg.SetData<Friend>(toDelete);
				if(toDelete != null)
				{
					// Removal uses the FriendId from the server's copy, so only what the server
					// confirms is dropped from FriendSystem.
					FriendSystem.Instance.RemoveFriend(toDelete.FriendId);
				}
			} else {
				PrintNetError(MethodTag, www, netmsg.errorCode);
			}
		} catch (Exception ex) {
			HandleException(ex);
		} finally {
			FinalProcess(callback, www, MethodTag, beginTime, netmsg);
		}
	}

	/// <summary>
	/// Buys a guild hero identified by cid and type for the current player. On success the whole
	/// reply is kept in buyGuildHeroNetMsg. CurrentPlayer.GuildCoin is then overwritten with the
	/// server's balance rather than decremented locally.
	/// </summary>
	public IEnumerator BuyGuildHero(int cid, int type, Utils.NetMessageDelegate callback)
	{	
		string MethodTag = "BuyGuildHero";
		DateTime beginTime = serverTime.Now;
		errorCount = 0;

		var netmsg = new NetSystem.Message();
		string url = string.Format("{0}/GuildBuyHero?playerid={1}&cid={2}&type={3}", this.SERVER_URL, CurrentPlayer.PlayerId, cid, type);
		Debug.Log("url in BuyGuildHero: " +url);
		WWW www = CreatePostRequest(url, null);
		yield return www;
		
		try {
			if(!HasNetError(www, ref netmsg.errorCode))
			{
				Debug.Log ("WWW OK! for BuyGuildHero");
				netmsg.State = NetSystem.Message.EState.NetOK;
				var bytes = www.bytes;
				buyGuildHeroNetMsg = Utils.FastDecryptJsonObject<BuyGuildHeroNetMsg>(bytes);
				CurrentPlayer.GuildCoin = buyGuildHeroNetMsg.GuildCoin;
			} else {
				PrintNetError(MethodTag, www, netmsg.errorCode);
			}
		} catch (Exception ex) {
			HandleException(ex);
		} finally {
			FinalProcess(callback, www, MethodTag, beginTime, netmsg);
		}
	}

	/// <summary>
	/// Builds the love-me query entirely in the URL: friendid is the current player, istatetype is
	/// FriendState.LoveMe, and page is passed straight through as lastcount. Its tag matches the
	/// public LoadFriendsLoveMe, so log lines from the two cannot be told apart.
	/// </summary>
	private IEnumerator LoadFriendsLoveMeNew(int page, Utils.NetMessageDelegate callback)
	{	
		string MethodTag = "LoadFriendsLoveMe";
		DateTime beginTime = serverTime.Now;
		errorCount = 0;		
		var netmsg = new NetSystem.Message();

		// istatetype 1是loveme 2leftloveme
		// playerid是要被送禮的對象, lastcount=-1第一次查詢，往最大查 
		//   post傳回來的結束位置放在 lastcount，這次從 lastcount - 10開始查，
		//   直到回傳到 0 值得到的資料表示都拿完了。

		string url = string.Format("{0}/Friend?friendid={1}&istatetype={2}&lastcount={3}", 
		                           SERVER_URL, CurrentPlayer.PlayerId, (int)FriendState.LoveMe, page);

		Debug.Log("url in LoadFriendsLoveMe: " +url);
		WWW www = CreatePostRequest(url, null);
		yield return www;
		
		try {
			if(!HasNetError(www, ref netmsg.errorCode))
			{
				Debug.Log ("WWW OK! for LoadFriendsLoveMe");
				netmsg.State = NetSystem.Message.EState.NetOK;
				var bytes = www.bytes;
				Friend[] FriendList = Utils.FastDecryptJsonObject<Friend[]>(bytes);
				
				if(FriendList != null)
				{
					FriendSystem.Instance.AddFriendsLoveMe(FriendList);
				}
			} else {
				PrintNetError(MethodTag, www, netmsg.errorCode);
			}
		} catch (Exception ex) {
			HandleException(ex);
		} finally {
			FinalProcess(callback, www, MethodTag, beginTime, netmsg);
		}
	}	
	
	/// <summary>
	/// Same query as the private variant, but the paging parameters travel as a FriendsLoveMeNetMsg
	/// body taken from netmsg. The decoded reply replaces only the local getFriend, so netmsg's
	/// payload is not updated with the returned paging position.
	/// </summary>
	public IEnumerator LoadFriendsLoveMe(NetSystem.Message netmsg, Utils.NetMessageDelegate callback)
	{
		var MethodTag = "LoadFriendsLoveMe";
		DateTime beginTime = serverTime.Now;
		errorCount = 0;
		
		FriendsLoveMeNetMsg getFriend = netmsg.GetData<FriendsLoveMeNetMsg>();
		
		// istatetype 1是loveme 2leftloveme
		// playerid是要被送禮的對象, lastcount=-1第一次查詢，往最大查 
		//   post傳回來的結束位置放在 lastcount，這次從 lastcount - 10開始查，
		//   直到回傳到 0 值得到的資料表示都拿完了。

		string url = string.Format("{0}/LoadFriendsLoveMe", SERVER_URL);
		Debug.Log("url in LoadFriendsLoveMe: " +url);
		WWW www = CreatePostRequest(url, getFriend);
		yield return www;
		
		try {
			if(!HasNetError(www, ref netmsg.errorCode))
			{
				Debug.Log ("WWW OK! for LoadFriendsLoveMe");
				netmsg.State = NetSystem.Message.EState.NetOK;
				var bytes = www.bytes;
				getFriend = Utils.FastDecryptJsonObject<FriendsLoveMeNetMsg>(bytes);

				if(getFriend != null)
				{
					// Only the FriendList inside the reply is forwarded; any other fields in the
					// reply are not stored here.
					FriendSystem.Instance.AddFriendsLoveMe(getFriend.FriendList);
				}
			} else {
				PrintNetError(MethodTag, www, netmsg.errorCode);
			}
		} catch (Exception ex) {
			HandleException(ex);
		} finally {
			FinalProcess(callback, www, MethodTag, beginTime, netmsg);
		}
	}

	/// <summary>
	/// Saves a book consumption record with guidstr in the query. On success the message payload
	/// becomes only the int BookId from the server's echoed record, not the record itself.
	/// </summary>
	public IEnumerator SaveBookConsumeRecrod(string guidstr, BookConsumeRecord record, Utils.NetMessageDelegate callback)	
	{
		var MethodTag = "SaveBookConsumeRecrod";
		NetSystem.Message netmsg = new NetSystem.Message();
		DateTime beginTime = serverTime.Now;
		errorCount = 0;

		var url = string.Format("{0}/BookConsume?guidstr={1}", SERVER_URL, guidstr);
		WWW www = CreatePostRequest(url, record);
		yield return www;
		
		try {
			if (!HasNetError(www, ref netmsg.errorCode)) {
				Debug.Log("WWW OK: SaveBookConsumeRecrod()");
				netmsg.State = NetSystem.Message.EState.NetOK;
				var bytes = www.bytes;
				var bookRecord = Utils.FastDecryptJsonObject<BookConsumeRecord>(bytes);
				// If decoding returns null, this dereference throws. The catch hands the exception
				// to HandleException, and the callback still runs through FinalProcess.
				int bookID = bookRecord.BookId;
				netmsg.State = NetSystem.Message.EState.NetOK;
				netmsg.SetData<int>(bookID);	
			} else {
				PrintNetError(MethodTag, www, netmsg.errorCode);
			}
		} catch (Exception ex) {
			HandleException(ex);
		} finally {
			FinalProcess(callback, www, MethodTag, beginTime, netmsg);
		}
	}	
	
	/// <summary>
	/// Private overload that posts the record without a guidstr query parameter. It is otherwise
	/// identical, including reporting BookId as the payload.
	/// </summary>
	private IEnumerator SaveBookConsumeRecrod(BookConsumeRecord record, Utils.NetMessageDelegate callback)	
	{	
		var MethodTag = "SaveBookConsumeRecrod";
		NetSystem.Message netmsg = new NetSystem.Message();
		DateTime beginTime = serverTime.Now;
		errorCount = 0;
		
		var url = string.Format("{0}/BookConsume", SERVER_URL);
		WWW www = CreatePostRequest(url, record);
		yield return www;
		
		try {
			if (!HasNetError(www, ref netmsg.errorCode)) {
				Debug.Log("WWW OK: SaveBookConsumeRecrod()");
				netmsg.State = NetSystem.Message.EState.NetOK;
				var bytes = www.bytes;
				var bookRecord = Utils.FastDecryptJsonObject<BookConsumeRecord>(bytes);
				var bookID = bookRecord.BookId;
				netmsg.State = NetSystem.Message.EState.NetOK;
				netmsg.SetData<int>(bookID);	
			} else {
				PrintNetError(MethodTag, www, netmsg.errorCode);
			}
		} catch (Exception ex) {
			HandleException(ex);
		} finally {
			FinalProcess(callback, www, MethodTag, beginTime, netmsg);
		}
	}
	
	

	// 抽取新卡
	public MNEErrorCode errorCode;
	/// <summary>
	/// Appended as-is to the DrawCharacter URL by GetNewTeam; whatever value is set here before the
	/// call is what the server receives.
	/// </summary>
	public string guidstr;

	/// <summary>
	/// Draws count characters of drawType for playerId. There is no message object, so results are
	/// left in shared fields instead: DrawTenCharacter holds the characters, errorCode holds the
	/// status from HasNetError, and errorCount is incremented on failure. FinalProcess is called
	/// without a message here.
	/// </summary>
	public IEnumerator GetNewTeam(int playerId, DrawType drawType, int count, Utils.GeneralDelegate callback)
	{
		var MethodTag = "GetNewTeam";
		DateTime beginTime = serverTime.Now;
		errorCount = 0;
		DrawTenCharacter = null;

		var url = string.Format("{0}/DrawCharacter?playerid={1}&drawType={2}&count={3}&guidstr={4}", SERVER_URL, playerId, (int)drawType, count, this.guidstr);
		Debug.Log("url:" +url);
		WWW www = CreatePostRequest(url, null);
		yield return www;
		try {
			// Success needs both no network error and an errorCode of zero. A reply that carries a
			// nonzero server code counts as a failure even when the transport succeeded.
			if(!HasNetError(www, ref this.errorCode) && this.errorCode == 0)
			{
				var bytes = www.bytes;
				TeamCharacter[] teams = Utils.FastDecryptJsonObject<TeamCharacter[]>(bytes);			

				// The decoded characters, which may be null, go to DrawTenCharacter.
				DrawTenCharacter = (teams != null) ? new List<TeamCharacter>(teams) : null;
			}
			else
			{
				// On failure DrawTenCharacter stays null (cleared above); FinalProcess below
				// invokes the callback either way.
				this.errorCount++;
			}
		} catch (Exception ex) {
			HandleException(ex);
		} finally {
			FinalProcess(callback, www, MethodTag, beginTime);
		}
	}
}
