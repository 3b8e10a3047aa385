/*
 * Coroutines on GameManager that call the game server for card draws, the server version, the
 * server clock and the active book's word progress. Each one notes beginTime, builds a URL on
 * SERVER_URL, posts it with CreatePostRequest and yields until the WWW finishes. It then parses
 * the reply inside try. Exceptions go to HandleException, and FinalProcess runs in finally, so it
 * is reached on success, on a network error and on an exception. The book methods merge server
 * progress into BookShelf and the current player's BookRecord.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

using UnityEngine;

using NetSystem;

using StatusCode = PurchaseApproveHandler.StatusCode;

using Global;

using Newtonsoft.Json;
public partial class GameManager
{



	public IEnumerator DrawCard(int playerId, DrawType drawType, int count, Utils.GeneralDelegate callback = null)
	{
		string funName = "DrawCard";
		Debug.Log(funName);

		DateTime beginTime = serverTime.Now;

		// Reset per call; a WWW error below raises it to 1.
		errorCount = 0;

		string url = string.Format("{0}/TeamCharacter?playerid={1}&drawType={2}&count={3}&action=draw", SERVER_URL, playerId, (short)drawType, count);
		Debug.Log("url in big drawcard : " + url);

		WWW request = CreatePostRequest(url);

		yield return request;

		try
		{
			if(request.error == null)
			{
				byte[] bytes = request.bytes;

				TeamCharacter[] tmpCharacter = Utils.FastDecryptJsonObject<TeamCharacter[]>(bytes);

				if(tmpCharacter != null)
				{
					// The three ten-card draw types are kept as they are; every other type is
					// recorded as FriendDraw.
					if(drawType == DrawType.BigDiamondDraw10)
						CommonDrawType = DrawType.BigDiamondDraw10;
					else if(drawType == DrawType.DiamondDraw10)
						CommonDrawType = DrawType.DiamondDraw10;
					else if(drawType == DrawType.FriendDraw10)
						CommonDrawType = DrawType.FriendDraw10;
					else
						CommonDrawType = DrawType.FriendDraw;
					// The first drawn card becomes TempCharacter. An empty array would throw here
					// and be handled in catch, with nothing added.
					TempCharacter = tmpCharacter[0];
					drawType = DrawType.FriendDraw10;
					// All drawn cards are appended to the player's collection, and
					// DrawTenCharacter keeps this draw's cards as a separate list.
					CurrentPlayer.MyCharacter.AddRange(tmpCharacter);
					DrawTenCharacter = tmpCharacter.ToList();
				}
			}
			else
			{
				Debug.Log("WWW Error: " + request.error);
				errorCount++;

			}

		}
		catch (Exception e)
		{
			HandleException(e);
		}
		finally
		{
			FinalProcess(callback, request, funName, beginTime);
		}

	}



	private IEnumerator DrawCard(int playerId, int count, Utils.GeneralDelegate callback = null)
	{
		string funName = "DrawCard";
		Debug.Log(funName);

		DateTime beginTime = serverTime.Now;

		errorCount = 0;

		string url = string.Format("{0}/TeamCharacter?playerid={1}&count={2}&action=draw", SERVER_URL, playerId, count);
		Debug.Log("url in drawcard : " + url);

		WWW request = CreatePostRequest(url);
		// This request is also registered in process before it is awaited.
		process.Add(request);


		yield return request;

		try
		{
			if(request.error == null)
			{
				byte[] bytes = request.bytes;

				TeamCharacter[] tmpCharacter = Utils.FastDecryptJsonObject<TeamCharacter[]>(bytes);

				if(tmpCharacter != null)
				{
					TempCharacter = tmpCharacter[0];
					CurrentPlayer.MyCharacter.AddRange(tmpCharacter);
				}
			}
			else
			{
				Debug.Log("WWW Error: " + request.error);
				errorCount++;

			}

		}
		catch (Exception e)
		{
			HandleException(e);
		}
		finally
		{
			FinalProcess(callback, request, funName, beginTime);
		}

	}


	public IEnumerator LoadVersion(Utils.NetMessageDelegate callback = null)
	{
		string funName = "LoadVersion";
		Debug.Log("GameManager.LoadVersion");
		GameApplication.Instance.LogLabel("GameManager.LoadVersion");

		DateTime beginTime = serverTime.Now;

		NetSystem.Message newMsg = new NetSystem.Message();

		string url = string.Format("{0}/SystemSettings/{1}", SERVER_URL, 0);

		Debug.Log(url);

		WWW request = CreatePostRequest(url);


		yield return request;


		try
		{
			Debug.Log(newMsg.errorCode);
			if (!HasNetError(request, ref newMsg.errorCode))
			{
				Debug.Log(request.text);
				newMsg.State = NetSystem.Message.EState.NetOK;

				string tmp = request.text;
				// The reply is read as plain text and deserialized directly, unlike the other
				// calls here that decrypt request.bytes. A null result leaves serverVersion
				// unchanged.
				SystemSettings setttings = Utils.DeserializeObject<SystemSettings>(tmp);

				if(setttings != null)
				{
					Debug.Log("loadversion setttings");
					serverVersion = setttings.Version;

					Debug.Log("serverVersion: " + serverVersion);
				}

			}
			else
			{
				
				// On a network error, serverVersion falls back to the client's own version, so it
				// is still set after the call.
				serverVersion = Utils.GetClientVersion();
				
				PrintNetError(funName, request, newMsg.errorCode);
				
			}

		}
		catch (Exception e)
		{
			HandleException(e);
		}
		finally
		{
			FinalProcess(callback, request, funName, beginTime, newMsg);
		}

	}

	public IEnumerator LoadServerTime(Utils.NetMessageDelegate callback = null)
	{
		string funName = "LoadServerTime";

		Debug.Log("GameManager.LoadServerTime");
		GameApplication.Instance.LogLabel("GameManager.LoadServerTime");

		DateTime beginTime = serverTime.Now;

		NetSystem.Message newMsg = new NetSystem.Message();

		string url = string.Format("{0}/values/0", SERVER_URL);

		WWW request = CreatePostRequest(url);



		yield return request;

		try
		{
			if (!HasNetError(request, ref newMsg.errorCode))
			{
				newMsg.State = NetSystem.Message.EState.NetOK;

				string tmp = Utils.FastDecryptJsonObject<string>(request.bytes);
				// Double quotes are removed from the decrypted string before parsing.
				tmp= tmp.Replace("\"",string.Empty);

				// The text must match "yyyy-MM-dd HH:mm:ss" exactly. Otherwise ParseExact throws a
				// FormatException, catch handles it and the server time is not updated.
				ServerTime.GetNewTime().Now =
					DateTime.ParseExact(tmp, "yyyy-MM-dd HH:mm:ss", new System.Globalization.CultureInfo("zh-CN"));
				Debug.Log(ServerTime.GetNewTime().Now.ToString("yyyy-MM-dd HH:mm:ss", new System.Globalization.CultureInfo("zh-CN")));
			}
			else
			{
				PrintNetError(funName, request, newMsg.errorCode);
			}

		}
		catch (Exception e)
		{
			HandleException(e);
		}
		finally
		{
			FinalProcess(callback, request, funName, beginTime, newMsg);
		}

	}

	public IEnumerator LoadActiveBookProcess(int bookid, Utils.NetMessageDelegate callback = null)
	{
		string funName = "LoadActiveBookProcess";

		DateTime beginTime = serverTime.Now;

		errorCount = 0;

		NetSystem.Message newMsg = new NetSystem.Message();

		string url = string.Format("{0}/WordTable?playerid={1}&bookid={2}", SERVER_URL,
			   CurrentPlayer.PlayerId,
			   bookid);
		WWW request = CreatePostRequest(url);

		yield return request;

		try
		{
			if (!HasNetError(request, ref newMsg.errorCode))
			{
				newMsg.State = NetSystem.Message.EState.NetOK;

				byte[] bytes = request.bytes;

				WordHistory wHis = Utils.FastDecryptJsonObject<WordHistory>(bytes);
				BookShelf.Instance.SaveActiveBookId(bookid);

				// WordJson that is non-empty and does not start with '[' is treated as compressed
				// and decompressed first. BookId is stamped only in that branch.
				if(wHis.WordJson.Length>0 && (wHis.WordJson[0]!='['))
				{
					string decodeStr = ZipHelper.DecompressString(wHis.WordJson);
					wHis.WordJson = decodeStr;
					wHis.BookId = bookid;
				}

				BookProgress tmpProcess = Utils.DeserializeObject<BookProgress>(wHis.WordJson);

				// Merge rule: if there is no local progress, or it belongs to another player, the
				// server copy wins.
				if(BookShelf.Instance.ActiveBookProcess != null)
				{
					if(BookShelf.Instance.GetBookPlayerId(BookShelf.Instance.ActiveBookProcess) == CurrentPlayer.PlayerId)
					{
						if(BookShelf.Instance.ActiveBookProcess.BookId != bookid)
						{
							//If the id of book are different, we compare the date to check which one is newer.
							DateTime lastTime1 = BookShelf.Instance.ActiveBookProcess.LastUpdate;

							// Only calendar dates are compared, so the server copy replaces local
							// progress only when its LastUpdate falls on a strictly later day. Two
							// saves on the same day keep the local one.
							if ( lastTime1.Date.CompareTo(tmpProcess.LastUpdate.Date) < 0)
							{
								//If the book is older book, we use the progress we get from the server
								BookShelf.Instance.ActiveBookProcess = tmpProcess;
							}

						}else
						{
							//If the id of book are same, we compare the date
							DateTime lastTime1 = BookShelf.Instance.ActiveBookProcess.LastUpdate;

							// Same rule as the different-book case above: the server copy wins
							// only on a later date.
							if(lastTime1.Date.CompareTo(tmpProcess.LastUpdate.Date) < 0)
							{
								//If the progress stored locally is older, we use the book progress we get from the server
								BookShelf.Instance.ActiveBookProcess = tmpProcess;
							}

						}

					}else
					{
						BookShelf.Instance.ActiveBookProcess = tmpProcess;
					}
				}else
				{
					BookShelf.Instance.ActiveBookProcess = tmpProcess;
				}

				// BookRecord is rebuilt so that it holds exactly one entry, the chosen active
				// progress.
				CurrentPlayer.BookRecord.Clear();
				CurrentPlayer.BookRecord.Add(BookShelf.Instance.ActiveBookProcess);

				BookShelf.Instance.ResetDailyProgress(BookShelf.Instance.ActiveBookProcess);

				BookShelf.Instance.SaveLocalBookProgress(bookid);
			}
			else if (newMsg.errorCode == MNEErrorCode.BookProgressNotFound)
			{
				Debug.LogError("LoadActiveBookProcess record dnot saved on server yet");
				//Use the local record instand
				BookProgress tmpProcess = BookShelf.Instance.CreateNewProcess(CurrentPlayer, bookid);

				BookShelf.Instance.SaveActiveBookId(bookid);
				BookShelf.Instance.SaveLocalBookProgress(bookid);
				BookShelf.Instance.ActiveBookProcess = tmpProcess;
				CurrentPlayer.BookRecord.Clear();
				CurrentPlayer.BookRecord.Add(tmpProcess);
				BookShelf.Instance.SaveLocalBookProgress();
					
			}
			else
			{
				PrintNetError(funName, request, newMsg.errorCode);

			}

		}
		catch (Exception e)
		{
			HandleException(e);
		}
		finally
		{
			FinalProcess(callback, request, funName, beginTime, newMsg);
		}

	}

	public IEnumerator SaveActiveBookProcess(int bookid, Utils.NetMessageDelegate callback = null)
	{
		string funName = "SaveActiveBookProcess";

		Debug.Log(funName);

		DateTime beginTime = serverTime.Now;

		errorCount = 0;

		NetSystem.Message newMsg = new NetSystem.Message();

		BookProgress tmpProgress = BookShelf.Instance.GetBookProcess(bookid);

		string url = string.Format("{0}/WordTable?playerid={1}", SERVER_URL, CurrentPlayer.PlayerId);

		WordHistory tmpHis = new WordHistory();
		tmpHis.PlayerId = CurrentPlayer.PlayerId;
		// The progress is serialized, compressed with ZipHelper and posted inside a WordHistory
		// carrying the player id. LoadActiveBookProcess reverses this through its decompress step.
		tmpHis.WordJson = ZipHelper.CompressString(Utils.ObjectToString(tmpProgress));

		WWW request = CreatePostRequest(url, tmpHis);

		yield return request;

		try
		{
			if (!HasNetError(request, ref newMsg.errorCode))
			{
				newMsg.State = NetSystem.Message.EState.NetOK;

				BookShelf.Instance.SaveLocalBookProgress(bookid);
			}
			else if (newMsg.ErrorCode == MNEErrorCode.BookProgressNotFound)
			{
				newMsg.State = NetSystem.Message.EState.NetOK;
				BookShelf.Instance.SaveLocalBookProgress(bookid);
			}
			else
			{
				PrintNetError(funName, request, newMsg.errorCode);
			}

		}
		catch (Exception e)
		{
			HandleException(e);
		}
		finally
		{
			FinalProcess(callback, request, funName, beginTime, newMsg);
		}
	}


}
