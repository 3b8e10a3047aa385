/*
 * Coroutines on GameManager that each send one POST to the game server, yield until the reply
 * arrives, decode the encrypted JSON body and fold the result into shared state such as
 * CurrentPlayer, TempPlayer, TempCharacter, GuildSystem or GuildBossTaskList. Every method
 * captures requestTime from serverTime, resets errorCount, and ends in a finally block that calls
 * FinalProcess, so the callback path runs on success, on a network error and on an exception
 * alike. The GeneralDelegate variants report through shared fields, while the NetMessageDelegate
 * variants report through a NetSystem.Message whose errorCode is filled by HasNetError and whose
 * State becomes NetOK only on success. Only the first SavePlayer overload and SaveTeamCharacter
 * add their request to process.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Newtonsoft.Json;
using System;
using static Utils;
using BestHTTP;
using System.Xml.Serialization;
using System.Xml.Linq;
using NetSystem;

public partial class GameManager
{
	//WWW
	public IEnumerator SavePlayer(GeneralDelegate callback, Player player, bool isNewPlayer = false)
	{
		string funcName = "SavePlayer";
		
		Debug.Log(funcName);

		// Taken before the request is built and handed to FinalProcess together with the request
		// and the function name.
		DateTime requestTime = serverTime.Now;

		// errorCount is shared by every request here; in this overload a failed reply raises it
		// from 0 to 1, and the NetMessageDelegate overloads leave it at 0.
		errorCount = 0;

		// The book records and team characters are moved out of the player and cleared before
		// serializing, so the POST body carries the player without them; the finally block appends
		// them to CurrentPlayer afterwards.
		List<BookProgress> list = new List<BookProgress>();
		list.AddRange(player.BookRecord);
		player.BookRecord.Clear();

		List<TeamCharacter> teamCharacterList = new List<TeamCharacter>();
		teamCharacterList.AddRange(player.MyCharacter);
		player.MyCharacter.Clear();

		// The same Player endpoint serves both cases; isNewPlayer only switches the action from
		// update to create.
		string reqestURL = string.Format("{0}/Player?action=update", SERVER_URL);
		if (isNewPlayer)
			reqestURL = string.Format("{0}/Player?action=create", SERVER_URL);
		
		Debug.Log("Url in SavePlayer : " + reqestURL);
		// process.Add keeps a reference to the live request in the shared list, which the
		// NetMessageDelegate overloads do not do.
		WWW www = CreatePostRequest(reqestURL, player);
		process.Add(www);

		yield return www;

		try
		{
			if (www.error == null)
			{
				Debug.Log("WWW Ok for SavePlayer: " + www.text);

				byte[] decodedBytes = www.bytes;
				// The reply is kept in TempPlayer even when it is not accepted; CurrentPlayer is
				// replaced only when decoding gives a player whose PlayerId is not 0.
				TempPlayer = Utils.FastDecryptJsonObject<Player>(decodedBytes);
				
				if (TempPlayer != null && TempPlayer.PlayerId != 0)
				{
					CurrentPlayer = TempPlayer;
				}
			}
			else
			{
				Debug.Log("WWW Error in SavePlayer: " + www.error);
				// The failure is also sent to UserDataLogger with the error text and the PlayerId
				// of the player that was sent.
				errorCount++;

				Dictionary<string, string> eventArgs = new Dictionary<string, string>();
				eventArgs.Add("Message", www.error);
				eventArgs.Add("PlayerId", player.PlayerId.ToString());
				UserDataLogger.LogEvent("E_WWW_ERROR", eventArgs);
			}
		}
		catch(Exception e)
		{
			// A decode or state-update exception is passed to HandleException instead of escaping
			// the coroutine, so the finally block still runs.
			HandleException(e);
		}
		finally
		{
			// When CurrentPlayer was replaced by the reply, the saved lists are appended to the
			// new object; when it was not replaced, they go back onto the old CurrentPlayer. If
			// CurrentPlayer is null, they are put back nowhere and the passed player keeps empty
			// lists.
			if (CurrentPlayer != null)
			{
				CurrentPlayer.BookRecord.AddRange(list);
				CurrentPlayer.MyCharacter.AddRange(teamCharacterList);
			}
			FinalProcess(callback, www, funcName, requestTime);
		}
	}
	/// <summary>
	/// Works like the GeneralDelegate overload, but HasNetError decides success and fills
	/// netmsg.errorCode, netmsg.State is set to NetOK only on success, and netmsg reaches the
	/// callback through FinalProcess.
	/// </summary>
	public IEnumerator SavePlayer(NetMessageDelegate callback, Player player, bool isNewPlayer = false)
	{
		string funcName = "SavePlayerNewVersion";
		NetSystem.Message netmsg = new NetSystem.Message();
		DateTime requestTime = serverTime.Now;

		errorCount = 0;

		List<BookProgress> list = new List<BookProgress>();
		list.AddRange(player.BookRecord);
		player.BookRecord.Clear();

		List<TeamCharacter> teamCharacterList = new List<TeamCharacter>();
		teamCharacterList.AddRange(player.MyCharacter);
		player.MyCharacter.Clear();

		string reqestURL = string.Format("{0}/Player?action=update", SERVER_URL);
		if (isNewPlayer)
			reqestURL = string.Format("{0}/Player?action=create", SERVER_URL);
		
		Debug.Log("Url in SavePlayer : " + reqestURL);
		WWW www = CreatePostRequest(reqestURL, player);

		yield return www;
		try
		{

			// The error branch runs whenever HasNetError returns true, so netmsg keeps its default
			// State and carries the errorCode that HasNetError wrote.
			if (!HasNetError(www, ref netmsg.errorCode))
			{
				netmsg.State = NetSystem.Message.EState.NetOK;
				Debug.Log("WWW Ok for SavePlayer: " + www.text);
				
				byte[] decodedBytes = www.bytes;
				TempPlayer = Utils.FastDecryptJsonObject<Player>(decodedBytes);
				
				if (TempPlayer != null && TempPlayer.PlayerId != 0)
				{
					CurrentPlayer = TempPlayer;
				}
			}
			else
			{
				PrintNetError(funcName, www, netmsg.errorCode); 

				Dictionary<string, string> eventArgs = new Dictionary<string, string>();
				eventArgs.Add("Message", www.error);
				eventArgs.Add("PlayerId", player.PlayerId.ToString());
				UserDataLogger.LogEvent("E_WWW_ERROR", eventArgs);
			}
		}
		catch(Exception e)
		{
			HandleException(e);
		}
		finally
		{
			if (CurrentPlayer != null)
			{
				CurrentPlayer.BookRecord.AddRange(list);
				CurrentPlayer.MyCharacter.AddRange(teamCharacterList);
			}
			FinalProcess(callback, www, funcName, requestTime, netmsg);
		}
	}

	/// <summary>
	/// Same flow as the previous overload, with guidStr added as a guidstr query parameter to both
	/// the update and the create URL. It is inserted as given, without URL escaping.
	/// </summary>
	public IEnumerator SavePlayer(NetMessageDelegate callback, Player player, string guidStr, bool isNewPlayer = false)
	{
		string funcName = "SavePlayerNewVersion";
		NetSystem.Message netmsg = new NetSystem.Message();
		DateTime requestTime = serverTime.Now;
		
		errorCount = 0;
		
		List<BookProgress> list = new List<BookProgress>();
		list.AddRange(player.BookRecord);
		player.BookRecord.Clear();
		
		List<TeamCharacter> teamCharacterList = new List<TeamCharacter>();
		teamCharacterList.AddRange(player.MyCharacter);
		player.MyCharacter.Clear();
		
		// new add params
		string reqestURL = string.Format("{0}/Player?action=update&guidstr={1}", SERVER_URL, guidStr);
		if (isNewPlayer)
			reqestURL = string.Format("{0}/Player?action=create&guidstr={1}", SERVER_URL, guidStr);
		
		Debug.Log("Url in SavePlayer : " + reqestURL);
		WWW www = CreatePostRequest(reqestURL, player);
		
		yield return www;
		try
		{
			
			if (!HasNetError(www, ref netmsg.errorCode))
			{
				netmsg.State = NetSystem.Message.EState.NetOK;
				Debug.Log("WWW Ok for SavePlayer: " + www.text);
				
				byte[] decodedBytes = www.bytes;
				TempPlayer = Utils.FastDecryptJsonObject<Player>(decodedBytes);
				
				if (TempPlayer != null && TempPlayer.PlayerId != 0)
				{
					CurrentPlayer = TempPlayer;
				}
			}
			else
			{
				PrintNetError(funcName, www, netmsg.errorCode); 
				
				Dictionary<string, string> eventArgs = new Dictionary<string, string>();
				eventArgs.Add("Message", www.error);
				eventArgs.Add("PlayerId", player.PlayerId.ToString());
				UserDataLogger.LogEvent("E_WWW_ERROR", eventArgs);
			}
		}
		catch(Exception e)
		{
			HandleException(e);
		}
		finally
		{
			if (CurrentPlayer != null)
			{
				CurrentPlayer.BookRecord.AddRange(list);
				CurrentPlayer.MyCharacter.AddRange(teamCharacterList);
			}
			FinalProcess(callback, www, funcName, requestTime, netmsg);
		}
	}
		
	/// <summary>
	/// Adds or updates one team character, or deletes it when isDelete is set, and applies the
	/// server's reply to CurrentPlayer.MyCharacter.
	/// </summary>
	public IEnumerator SaveTeamCharacter(GeneralDelegate callback, TeamCharacter character, bool isDelete)
	{
		string funcName = "SaveTeamCharacter";

		DateTime requestTime = serverTime.Now;
		
		errorCount = 0;

		// Cleared first, so after a failed or undecodable reply TempCharacter stays null.
		TempCharacter = null;

		string reqestURL = string.Format("{0}/TeamCharacter?action=addorupdate", SERVER_URL);
		if (isDelete)
			reqestURL = string.Format("{0}/TeamCharacter?action=delete", SERVER_URL);
		
		WWW www = CreatePostRequest(reqestURL, character);
		process.Add(www);
		
		yield return www;

		try
		{
			if(www.error == null)
			{
				byte[] decodedBytes = www.bytes;

				TeamCharacter pchr = Utils.FastDecryptJsonObject<TeamCharacter>(decodedBytes);
				// EvolutionItem comes from the local character config for the reply's CharacterId
				// and Level. When the config entry is missing, an error is logged but the
				// character is still stored, without that item.
				Character cha = pchr == null ? null : CharacterContainer.GetCharacter(pchr.CharacterId, pchr.Level);
				if (cha!=null) {
					pchr.EvolutionItem = cha.EvolutionItem;
				}else if (pchr != null){
					GameApplication.Instance.LogError("chracter config lose: "+pchr.CharacterId + " " + pchr.Level);
				}

				if (pchr != null)
				{
					// TempCharacter receives pchr.Clone() rather than the instance that is added
					// to MyCharacter.
					TempCharacter = pchr.Clone();

					// The match uses the reply's Id, not the request's, and Find removes only the
					// first match. For example, a reply with Id 42 removes the entry with Id 42
					// and, unless deleting, adds the new one, so the count stays the same on
					// update. A null CurrentPlayer throws here and ends up in HandleException.
					TeamCharacter oldOne = CurrentPlayer.MyCharacter.Find(c=>c.Id == pchr.Id);
					if (oldOne != null)
					{
						CurrentPlayer.MyCharacter.Remove(oldOne);
					}

					if (isDelete == false)
					{
						CurrentPlayer.MyCharacter.Add(pchr);
						Debug.Log("gameManager.CurrentPlayer.MyCharacte:"+CurrentPlayer.MyCharacter.Count);
					}
				}
			}
			else
			{
				Debug.Log("WWW Error: " + www.error);

				Dictionary<string, string> eventArgs = new Dictionary<string, string>();
				eventArgs.Add("Message", www.error);
				eventArgs.Add("Id", character.Id.ToString());
				eventArgs.Add("PlayerId", character.PlayerId.ToString());
				eventArgs.Add("CharacterId", character.CharacterId.ToString());
				UserDataLogger.LogEvent("E_WWW_ERROR", eventArgs);
			}
		}
		catch (Exception e)
		{
			HandleException(e);
		}
		finally
		{
			FinalProcess(callback, www, funcName, requestTime);
		}
	}
	
	/// <summary>
	/// Sends the WordHistory carried by netmsg through CreateEncryptRequest rather than
	/// CreatePostRequest, and logs both the error and the reply text at error level before checking
	/// the result.
	/// </summary>
	public IEnumerator SendTestMsg(NetMessageDelegate callback, NetSystem.Message netmsg)
	{
		string funcName = "SendTestMsg";
		
		DateTime requestTime = serverTime.Now;

		errorCount = 0;

		WordHistory data = netmsg.GetData<WordHistory>();
		
		string reqestURL = string.Format("{0}/Test", SERVER_URL);
		
		WWW www = CreateEncryptRequest(reqestURL, data);
		
		yield return www;
		
		try
		{
			if (www.error != null)
			{
				Debug.LogError("error" + www.error);
			}
			Debug.LogError("text " + www.text);
			// On success only netmsg.State changes; the decoded reply is not stored in netmsg.
			if (!HasNetError(www, ref netmsg.errorCode))
			{
				netmsg.State = global::NetSystem.Message.EState.NetOK;
				
				byte[] decodedBytes = www.bytes;
				
				WordHistory history = Utils.FastDecryptJsonObject(decodedBytes) as WordHistory;
								
			}
			else
			{
				PrintNetError(funcName, www, netmsg.errorCode); 
			}
		}
		catch(Exception e)
		{
			HandleException(e);
		}
		finally
		{			
			FinalProcess(callback, www, funcName, requestTime, netmsg);
		}
	}
	
	/// <summary>
	/// The request body is the BattleSceneMsg inside netmsg, and on success SetData replaces it
	/// with the decoded reply, so the callback reads the response from the same message object.
	/// </summary>
	public IEnumerator LoadBattleSceneMsg(NetMessageDelegate callback, NetSystem.Message netmsg)
	{
		string funcName = "LoadBattleSceneMsg";
		
		Debug.Log(funcName);

		DateTime requestTime = serverTime.Now;

		errorCount = 0;
		
		BattleSceneMsg data = netmsg.GetData<BattleSceneMsg>();
		
		string reqestURL = string.Format("{0}/BattleScene", SERVER_URL);
		
		WWW www = CreatePostRequest(reqestURL, data);
		
		yield return www;
		
		try
		{
			if (!HasNetError(www, ref netmsg.errorCode))
			{
				netmsg.State = global::NetSystem.Message.EState.NetOK;

				byte[] decodedBytes = www.bytes;

				BattleSceneMsg resp = Utils.FastDecryptJsonObject<BattleSceneMsg>(decodedBytes);

				netmsg.SetData(resp);
			}
			else
			{
				PrintNetError(funcName, www, netmsg.errorCode); 
			}
		}
		catch(Exception e)
		{
			HandleException(e);
		}
		finally
		{			
			FinalProcess(callback, www, funcName, requestTime, netmsg);
		}
	}
	
	/// <summary>
	/// On success the reply replaces the data in netmsg and also updates GuildSystem with the new
	/// guild and its first member. On failure GuildSystem is left unchanged.
	/// </summary>
	public IEnumerator SendGuildCreateMsg(NetMessageDelegate callback, NetSystem.Message netmsg)
	{
		string funcName = "SendGuildCreateMsg";
		
		DateTime requestTime = serverTime.Now;

		errorCount = 0;

		GuildCreateNetMsg data = netmsg.GetData<GuildCreateNetMsg>();
		
		string reqestURL = string.Format("{0}/GuildCreate", SERVER_URL);
		
		WWW www = CreatePostRequest(reqestURL, data);

		yield return www;
		
		try
		{
			if (!HasNetError(www, ref netmsg.errorCode))
			{
				netmsg.State = NetSystem.Message.EState.NetOK;

				byte[] decodedBytes = www.bytes;

				GuildCreateNetMsg resp = Utils.FastDecryptJsonObject<GuildCreateNetMsg>(decodedBytes);

				netmsg.SetData(resp);

				//创建公会成功，会得到一个公会信息对象
				GuildSystem.Instance.SetMyGuild(resp.GuildData);
				
				//添加一个公会成员，并重新排序
				GuildSystem.Instance.AddMemberAndResortRank(resp.Member);
			}
			else
			{
				PrintNetError(funcName, www, netmsg.errorCode); 
			}
		}
		catch(Exception e)
		{
			HandleException(e);
		}
		finally
		{
			FinalProcess(callback, www, funcName, requestTime, netmsg);
		}
	}
	
	/// <summary>
	/// Sends the GuildRankNetMsg from netmsg and, on success, stores the reply in netmsg and adds
	/// its GuildList to GuildSystem's random list.
	/// </summary>
	public IEnumerator SendGuildRankMsg(NetMessageDelegate callback, NetSystem.Message netmsg)
	{
		string funcName = "SendGuildRankMsg";
		
		DateTime requestTime = serverTime.Now;

		errorCount = 0;

		GuildRankNetMsg data = netmsg.GetData<GuildRankNetMsg>();
		
		string reqestURL = string.Format("{0}/GuildRank", SERVER_URL);
		
		WWW www = CreatePostRequest(reqestURL, data);
		
		yield return www;
		
		try
		{

			if (!HasNetError(www, ref netmsg.errorCode))
			{
				netmsg.State = global::NetSystem.Message.EState.NetOK;

				byte[] decodedBytes = www.bytes;

				GuildRankNetMsg resp = Utils.FastDecryptJsonObject<GuildRankNetMsg>(decodedBytes);

				netmsg.SetData(resp);

				//会长请求排名相关的公会之后，需要更新随机推荐列表
				GuildSystem.Instance.AddRandGuildList(resp.GuildList);
				
			}
			else
			{
				PrintNetError(funcName, www, netmsg.errorCode); 
			}
		}
		catch(Exception e)
		{
			HandleException(e);
		}
		finally
		{

			FinalProcess(callback, www, funcName, requestTime, netmsg);
		}
	}
	
	/// <summary>
	/// Same flow as the rank request, except that the reply text is logged and its GuildList goes
	/// to GuildSystem's recommended list.
	/// </summary>
	public IEnumerator SendGuildRecommendMsg(NetMessageDelegate callback, NetSystem.Message netmsg)
	{
		string funcName = "SendGuildRecommendMsg";
		
		DateTime requestTime = serverTime.Now;

		errorCount = 0;

		GuildRecommendNetMsg data = netmsg.GetData<GuildRecommendNetMsg>();
		
		string reqestURL = string.Format("{0}/GuildRecommend", SERVER_URL);
		
		WWW www = CreatePostRequest(reqestURL, data);
		
		yield return www;
		
		try
		{
			
			if (!HasNetError(www, ref netmsg.errorCode))
			{
				netmsg.State = global::NetSystem.Message.EState.NetOK;
				
				Debug.Log("WWW Ok!: " + www.text); 
				
				byte[] decodedBytes = www.bytes;
				
				GuildRecommendNetMsg resp = Utils.FastDecryptJsonObject<GuildRecommendNetMsg>(decodedBytes);
				
				netmsg.SetData(resp);
				
				//首次打开公会界面，请求随机推荐列表
				GuildSystem.Instance.AddRecommendGuildList(resp.GuildList);
				
			}
			else
			{
				PrintNetError(funcName, www, netmsg.errorCode); 
			}
		}
		catch(Exception e)
		{
			HandleException(e);
		}
		finally
		{

			FinalProcess(callback, www, funcName, requestTime, netmsg);
		}
	}
	
	/// <summary>
	/// The player id travels in the query string and the POST body is null. The local netmsg only
	/// captures errorCode for HasNetError and never reaches the GeneralDelegate callback.
	/// </summary>
	public IEnumerator GetInvites(GeneralDelegate callback, int playerid)
	{
		string funcName = "GetInvites";
		
		DateTime requestTime = serverTime.Now;
		
		errorCount = 0;

		string reqestURL = string.Format("{0}/LoadGuildTask?playerid={1}", SERVER_URL, playerid);
		
		NetSystem.Message netmsg = new NetSystem.Message();
		
		WWW www = CreatePostRequest(reqestURL, null);
		
		yield return www;

		try
		{
			if (!HasNetError(www, ref netmsg.errorCode))
			{
				
				byte[] decodedBytes = www.bytes;
				
				TaskProgress[] progressArr = Utils.FastDecryptJsonObject<TaskProgress[]>(decodedBytes); 
				
				// GuildBossTaskList is cleared and refilled only when the reply decodes to an
				// array, so a null decode or a network error leaves the previous task list in
				// place; an empty array empties it.
				if (progressArr != null)
				{
					netmsg.State = NetSystem.Message.EState.NetOK;

					GuildBossTaskList.Clear();
					GuildBossTaskList.AddRange(progressArr);
				}
			}
		}
		catch(Exception e)
		{
			HandleException(e);
		}
		finally
		{
			
			FinalProcess(callback, www, funcName, requestTime);
		}
	}
}
