using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Newtonsoft.Json;
using Json = Newtonsoft.Json;
using System.Text;
using Newtonsoft.Json.Linq;
using System.Security.Cryptography;

public partial class GameManager
{
    /// <summary>
    /// Plain holder for an id and a version string; Version starts as an empty string rather than
    /// null and id starts at 0.
    /// </summary>
    public class SystemSettings
    {
        private int id;

        private string version = string.Empty;

        public SystemSettings() { }

        public int Id
        {
            get { return this.id; }
            set { this.id = value; }
        }

        public string Version
        {
            get { return this.version; }
            set { this.version = value; }
        }
    }

    /// <summary>
    /// Lowercase alias for the SceneContainer property; both spellings refer to the same container
    /// in this file.
    /// </summary>
    private SceneContainer sceneContainer { get { return SceneContainer; } }

    #region time consuming methods

    public IEnumerator LoadPlayerAssembledInfo(
        Utils.NetMessageDelegate callback)
    {
        string funcName = "LoadPlayerAssembledInfo";
        DateTime beginTime = this.serverTime.Now;

        // errorCount is a shared field, so starting any request here resets the count for every
        // other request still in flight.
        this.errorCount = 0;
        NetSystem.Message netmsg = new NetSystem.Message();

        // Uses Constants.PLAYER_ID, not a parameter, so this always loads the assembled info of
        // the configured player.
        string url = string.Format("{0}/PlayerAssemble?playerid={1}", SERVER_URL, Constants.PLAYER_ID);
        WWW www = this.CreatePostRequest(url, null);

        yield return www;

        // HasNetError fills netmsg.errorCode through the ref argument, and the callback later
        // reads that code from the same message object.
        if (!HasNetError(www, ref netmsg.errorCode))
        {
            netmsg.State = NetSystem.Message.EState.NetOK;
            byte[] data = www.bytes;

            PlayerAssembledInfo responseMsg = Utils.FastDecryptJsonObject<PlayerAssembledInfo>(data);
            netmsg.SetData<PlayerAssembledInfo>(responseMsg);
        }
        else
        {
            PrintNetError(funcName, www, netmsg.errorCode);
        }

        FinalProcess(callback, www, funcName, beginTime, netmsg);
    }

    public IEnumerator LoadQuestProgressNew(int id, Utils.NetMessageDelegate callback)
    {
        string funcName = "LoadQuestProgressNew";
        DateTime beginTime = this.serverTime.Now;

        this.errorCount = 0;
        NetSystem.Message netmsg = new NetSystem.Message();

		// The id parameter is used as the player id in the query string.
		string url = string.Format("{0}/QuestProgress?playerid={1}", SERVER_URL, id);
        Debug.Log("url in LoadQuestProgressNew : " + url);
        WWW www = this.CreatePostRequest(url, null);

        yield return www;

        try
        {
            if (!HasNetError(www, ref netmsg.errorCode))
            {
                Debug.Log("WWW OK! for LoadQuestProgressNew");
                netmsg.State = NetSystem.Message.EState.NetOK;

                byte[] data = www.bytes;
                QuestProgress[] progresses = Utils.FastDecryptJsonObject<QuestProgress[]>(data);
                // The local list is cleared and refilled only after a successful reply, so a
                // failed request leaves the previous progress in place.
                this.GameProgress.Clear();
                this.GameProgress.AddRange(progresses);

                // Each progress row is applied to the scene graph in list order. A later row for
                // the same scene whose quest is not Complete sets the scene back to Unlocked, so
                // the final scene status depends on the order of rows in the reply.
                foreach (QuestProgress prog in this.GameProgress)
                {
                    Scene s = this.sceneContainer.GetScene(prog.SceneId);
                    if (s == null) continue;

                    Quest q = this.sceneContainer.GetQuest(prog.SceneId, prog.QuestId);

                    if (q == null) continue;
                    q.Status = prog.Status;

                    // For a main scene, a completed quest unlocks its scene. If it is the last
                    // quest, the scene becomes Complete. For example, with 5 quests, QuestId 4 is
                    // the last and scene 2 of 6 becomes Complete while scene 3 is unlocked.
                    if (q.Status == GameStatus.Complete && s.Category == Category.MainScene)
                    {
                        s.Status = GameStatus.Unlocked;
                        // Treats quest ids as zero-based positions in QuestList, so the last quest
                        // has id Count - 1.
                        if (q.QuestId == s.QuestList.Count - 1)
                        {
                            // scene completed
                            // unlocked next scene
                            s.Status = GameStatus.Complete;
                            // check is last scene
                            if (s.SceneId < this.sceneContainer.scenes.Count - 1)
                            {
                                Scene ns = this.sceneContainer.GetScene(s.SceneId + 1);
                                ns.Status = GameStatus.Unlocked;
                            }
                        }

                        this.SceneContainer.UnlockNextQuest(prog.SceneId, prog.QuestId);
                    }
                    else
                    {
                        // Quests that are not complete, and completed quests in non-main scenes,
                        // still mark their scene Unlocked.
                        s.Status = GameStatus.Unlocked;
                    }

                    // handle event scene
                    if (s.Category == Category.EventScene)
                    {
                        if (s.CouldActive(ServerTime.GetNewTime().Now))
                        {
                            s.Status = GameStatus.Unlocked;
                            q.Status = GameStatus.Unlocked;
                        }
                        else
                        {
                            s.Status = GameStatus.Locked;
                            q.Status = GameStatus.Locked;
                        }
                    }
                }
            }
            else
            {
                PrintNetError(funcName, www, netmsg.errorCode);
            }
        }
        catch (Exception ex)
        {
            // Exceptions from decoding or from the scene updates are logged here; the finally
            // block still runs FinalProcess, so the callback fires even then, possibly with State
            // already set to NetOK.
            HandleException(ex);
        }
        finally
        {
            FinalProcess(callback, www, funcName, beginTime, netmsg);
        }
    }

    public IEnumerator SaveQuestProgressNew(NetSystem.Message netmsg, Utils.NetMessageDelegate callback)
    {
        string funcName = "SaveQuestProgressNew";
        DateTime beginTime = this.serverTime.Now;

        this.errorCount = 0;
        // The incoming message carries the Quest to save and is the same object returned to the
        // callback with the result.
        Quest quest = netmsg.GetData<Quest>();

        string url = string.Format("{0}/QuestProgress", SERVER_URL);

        // An existing local progress record is changed in place before the request is sent, so the
        // local list already holds the new status even if the save fails. A new record is not
        // added until the server replies.
        QuestProgress prog = this.FindProgress(quest.SceneId, quest.QuestId);
        if (prog == null)
        {
            prog = new QuestProgress
            {
                PlayerId = this.CurrentPlayer.PlayerId,
                QuestId = quest.QuestId,
                SceneId = quest.SceneId
            };
        }

        prog.Status = quest.Status;
        prog.UpdateDate = this.serverTime.Now;
        // UpdateChecksum is called after Status and UpdateDate are assigned and before
        // CreatePostRequest encrypts the object.
        prog.UpdateChecksum();

        WWW www = this.CreatePostRequest(url, prog);

        yield return www;

        try
        {
            if (!HasNetError(www, ref netmsg.errorCode))
            {
                netmsg.State = NetSystem.Message.EState.NetOK;

                byte[] data = www.bytes;

                QuestProgress retVal = Utils.FastDecryptJsonObject<QuestProgress>(data);

                if (retVal != null)
                {
                    // The server's copy is merged by the pair of scene id and quest id: an
                    // existing record takes the returned Status and UpdateDate, and a missing one
                    // is appended.
                    QuestProgress found = this.FindProgress(retVal.SceneId, retVal.QuestId);

                    if (found != null)
                    {
                        found.Status = retVal.Status;
                        found.UpdateDate = retVal.UpdateDate;
                    }
                    else
                    {
                        this.GameProgress.Add(retVal);
                    }
                }
            }
            else
            {
                PrintNetError(funcName, www, netmsg.errorCode);
            }
        }
        catch (Exception ex)
        {
            HandleException(ex);
        }
        finally
        {
            FinalProcess(callback, www, funcName, beginTime, netmsg);
        }
    }

    public IEnumerator SaveTaskProgressNew(NetSystem.Message netmsg, Utils.NetMessageDelegate callback)
    {
        string funcName = "SaveTaskProgressNew";
        DateTime beginTime = this.serverTime.Now;

        this.errorCount = 0;
        // Same flow as SaveQuestProgressNew, but the message carries a QuestProgress instead of a
        // Quest, and there is no try/catch around the reply handling.
        QuestProgress progress = netmsg.GetData<QuestProgress>();

        string url = string.Format("{0}/QuestProgress", SERVER_URL);

        QuestProgress prog = this.FindProgress(progress.SceneId, progress.QuestId);
        if (prog == null)
        {
            prog = new QuestProgress
            {
                PlayerId = this.CurrentPlayer.PlayerId,
                QuestId = progress.QuestId,
                SceneId = progress.SceneId
            };
        }

        prog.Status = progress.Status;
        prog.UpdateDate = this.serverTime.Now;

        prog.UpdateChecksum();
        WWW www = this.CreatePostRequest(url, prog);

        yield return www;

        if (!HasNetError(www, ref netmsg.errorCode))
        {
            netmsg.State = NetSystem.Message.EState.NetOK;

            byte[] data = www.bytes;

            QuestProgress retVal = Utils.FastDecryptJsonObject<QuestProgress>(data);

            if (retVal != null)
            {
                QuestProgress found = this.FindProgress(retVal.SceneId, retVal.QuestId);

                if (found != null)
                {
                    found.Status = retVal.Status;
                    found.UpdateDate = retVal.UpdateDate;
                }
                else
                {
                    this.GameProgress.Add(retVal);
                }
            }
        }
        else
        {
            PrintNetError(funcName, www, netmsg.errorCode);
        }

        FinalProcess(callback, www, funcName, beginTime, netmsg);
    }

    public IEnumerator LoadFriendsLoveMe(int page, Utils.NetMessageDelegate callback)
    {
        string funcName = "LoadFriendLoveMe";
        DateTime beginTime = this.serverTime.Now;

        this.errorCount = 0;
        NetSystem.Message netmsg = new NetSystem.Message();

        GamePreferences.Default.LogLabel("ENTERED");
        // The page number is serialized with JsonConvert, so an int such as 2 becomes the path
        // segment "2", giving a URL ending in /Friend/{player id}/2.
        WWW www = this.CreatePostRequest(String.Format("{0}/Friend/{1}/{2}", SERVER_URL, Constants.PLAYER_ID, JsonConvert.SerializeObject(page)), null);

        yield return www;

        if (!HasNetError(www, ref netmsg.errorCode))
        {
            byte[] data = www.bytes;

            Friend[] requests = Utils.FastDecryptJsonObject<Friend[]>(data);
            netmsg.SetData<Friend[]>(requests);

            netmsg.State = NetSystem.Message.EState.NetOK;
        }
        else
        {
            PrintNetError(funcName, www, netmsg.errorCode);
        }

        FinalProcess(callback, www, funcName, beginTime, netmsg);
    }

    public IEnumerator LoadSurvey(int playerId, int surveyId, Utils.GeneralDelegate callback)
    {
        string funcName = "LoadSurvey";
        var beginTime = serverTime.Now;
        Debug.Log(funcName);

        errorCount = 0;

        string url = string.Format("{0}/GameSurvey?playerid={1}&surveyId={2}", SERVER_URL, playerId, surveyId);

        WWW www = CreatePostRequest(url, null);

        // Registers the request in process; FinalProcess removes it when the coroutine ends.
        process.Add(www);

        yield return www;

        if (www.error == null)
        {
            byte[] data = www.bytes;
            GameSurvey[] surveys = Utils.FastDecryptJsonObject<GameSurvey[]>(data);

            if (surveys != null)
            {
                foreach (GameSurvey survey in surveys)
                {
                    // A returned survey whose id matches the current SurveySystem survey means it
                    // was already submitted; the flag and the PlayerPrefs entry keep it from being
                    // shown again.
                    if (SurveySystem.GetInstance().SurveyId == survey.SurveyId) // mean user had done this survey
                    {
                        // donot trigger survey
                        SurveySystem.GetInstance().IsCommitedOnServer = true;
                        PlayerPrefs.SetInt(Constants.KEY_SURVEY, Constants.SURVEY_ID);
                    }
                }
            }
        }
        else
        {
            Debug.Log("WWW Error: " + www.error);
            errorCount++;
        }

        FinalProcess(callback, www, funcName, beginTime);
    }

    public IEnumerator SaveSurvey(GameSurvey survey, Utils.GeneralDelegate callback)
    {
        string funcName = "SaveSurvey";
        var beginTime = DateTime.Now;
        Debug.Log(funcName);
        errorCount = 0;

        string url = string.Format("{0}/GameSurvey", SERVER_URL);

        // Null surveys skip the checksum and are sent without a body, which makes
        // CreatePostRequest use the static TOKEN header instead.
        if (survey != null) survey.UpdateChecksum();

        WWW www = this.CreatePostRequest(url, survey);

        process.Add(www);

        yield return www;

        if (www.error == null)
        {
            Debug.Log("WWW OK: " + funcName);
            // Marks the survey committed on any response without a transport error; the response
            // body is not read.
            SurveySystem.GetInstance().IsCommitedOnServer = true;  
        }
        else
        {
            Debug.Log("WWW Error: " + www.error);
            errorCount++;
        }

        FinalProcess(callback, www, funcName, beginTime);
    }

    public IEnumerator LoadBookConsumeRecord(int playerId, Utils.GeneralDelegate callback)
    {
        string funcName = "LoadBookConsumeRecord";
        var beginTime = serverTime.Now;
        Debug.Log(funcName);
        errorCount = 0;

        string url = string.Format("{0}/BookConsume?playerid={1}", SERVER_URL, playerId);

        WWW www = this.CreatePostRequest(url, null);

        process.Add(www);

        yield return www;

        if (www.error == null)
        {
            Debug.Log("WWW OK: LoadBookConsumeRecord()");

            byte[] data = www.bytes;
            // The decoded records are not stored anywhere in this method; only success or failure
            // shows, through errorCount.
            BookConsumeRecord[] bookrecords = Utils.FastDecryptJsonObject<BookConsumeRecord[]>(data);
            if (bookrecords != null)
            {
                // do nothing
            }
        }
        else
        {
            Debug.Log("WWW Error! LoadBookConsumeRecord(): " + www.error);
            errorCount++;
        }

        FinalProcess(callback, www, funcName, beginTime);
    }

    public IEnumerator GuidSaveBookConsumeRecrod(BookConsumeRecord record, string guidstr, Utils.NetMessageDelegate callback)
    {
        string funcName = "GuidSaveBookConsumeRecrod";
        DateTime beginTime = this.serverTime.Now;
        Debug.Log(funcName);

        errorCount = 0;

        NetSystem.Message netmsg = new NetSystem.Message();

        // The guid is passed as a query parameter, beside the record itself in the encrypted body.
        string url = string.Format("{0}/BookConsume?guid={1}", SERVER_URL, guidstr);

        record.UpdateChecksum();

        WWW www = this.CreatePostRequest(url, record);

        process.Add(www);

        yield return www;

        if (!HasNetError(www, ref netmsg.errorCode))
        {
            Debug.Log("WWW OK! for GuidSaveBookRecrod");

            byte[] data = www.bytes;

            BookConsumeRecord consumeRecord = Utils.FastDecryptJsonObject<BookConsumeRecord>(data);
            // On success the decoded record is handed back through netmsg; on failure netmsg only
            // carries the error code.
            netmsg.SetData<BookConsumeRecord>(consumeRecord);
        }
        else
        {
            PrintNetError(funcName, www, netmsg.errorCode);
        }

        FinalProcess(callback, www, funcName, beginTime, netmsg);
    }

    public IEnumerator LoadFriendRequest(int playerId, Utils.GeneralDelegate callback)
    {
        string funcName = "LoadFriendRequest";
        var beginTime = serverTime.Now;
        errorCount = 0;

        string url = string.Format("{0}/Friend?friendid={1}", SERVER_URL, playerId);

        WWW www = this.CreatePostRequest(url, null);

        process.Add(www);

        yield return www;

        if (www.error == null)
        {
            byte[] data = www.bytes;
            Friend[] friends = Utils.FastDecryptJsonObject<Friend[]>(data);

            // A null decode keeps the previous MyFriendRequest contents; a non-null array, even an
            // empty one, replaces them.
            if (friends != null)
            {
                this.MyFriendRequest.Clear();
                this.MyFriendRequest.AddRange(friends);
            }
        }
        else
        {
            Debug.Log("WWW Error: " + www.error);
            errorCount++;
        }

        FinalProcess(callback, www, funcName, beginTime);
    }
    #endregion

    #region query search
    public QuestProgress FindProgress(int sceneId, int questId)
    {
        // Returns the first entry matching both ids, or null when none matches.
        return GameProgress.Find(g => g.SceneId == sceneId && g.QuestId == questId);
    }

    public QuestProgress FindProgress(Quest q)
    {
        // Same lookup as the id-based overload, taking both ids from the quest.
        return GameProgress.Find(g => g.SceneId == q.SceneId && g.QuestId == q.QuestId);
    }

	public QuestProgress GetOrCreateQuestProgress(Quest q)
	{
		// A progress record missing from GameProgress is built from the quest's current status and
		// the server time, but it is not added to the list; use AddQuestProgress to store it.
		QuestProgress p = GameProgress.Find(g => g.SceneId == q.SceneId && g.QuestId == q.QuestId);
		if (p == null) {
			p = new QuestProgress ();
			p.PlayerId = CurrentPlayer.PlayerId;
			p.QuestId = q.QuestId;
			p.SceneId = q.SceneId;
			p.Status = q.Status;
			p.UpdateDate = ServerTime.GetNewTime ().Now;
		}
		return p;
	}

	public void AddQuestProgress(QuestProgress questProgress)
	{
		if (questProgress == null) {
			return;
		}
		// Replaces the first entry with the same scene and quest ids, so the replacement ends up
		// at the end of GameProgress. A null argument is ignored.
		QuestProgress progress = FindProgress (questProgress.SceneId, questProgress.QuestId);
		if (progress != null) {
			GameProgress.Remove (progress);
			GameProgress.Add (questProgress);
		}
		else {
			GameProgress.Add (questProgress);
		}
	}

	public Scene GetMaxUnlockedScene(Category cat)
	{
		List<QuestProgress> progresses = null;
		// Scene ids below 1000 count as main scenes and ids of 1000 or more as event scenes; any
		// other category returns null.
		if (cat == Category.MainScene)
		{
			progresses = this.gameProgress.FindAll(s => s.SceneId < 1000);
		}
		else if (cat == Category.EventScene)
		{
			progresses = this.gameProgress.FindAll(s => s.SceneId >= 1000);
		}

		if (progresses == null || progresses.Count == 0)
			return null;

		// For example, main progress on scenes 0, 1 and 3 gives max 3; if scene 3 is Complete, the
		// scene with id 4 is returned.
		int max = FindMaxSceneIdInList(progresses);
		
		Scene scene = this.sceneContainer.GetScene(max);
		if (scene == null)
			return null;
		
		if (scene.Status == GameStatus.Unlocked || scene.Status == GameStatus.InGame)
		{
			return scene;
		}
		else if (scene.Status == GameStatus.Complete)
		{
			return this.sceneContainer.GetScene(max + 1);
		}

		// Locked or any other status returns the highest scene itself.
		return scene;
	}

	private int FindMaxSceneIdInList(List<QuestProgress> progresses)
	{
		// Starts at 0, so negative scene ids never win and an all-zero list yields 0.
		int ret = 0;
		for (int i = 0; i < progresses.Count; ++i) {
			if (progresses[i].SceneId > ret)
			{
				ret = progresses[i].SceneId;
			}
		}
		return ret;
	}
	#endregion

	#region io relative
	public WWW CreatePostRequest(string url, System.Object obj = null)
	{
		byte[]  postData = null;
		WWW www = null;

        // With a body, the object is encrypted as JSON, sent as text/plain, and authorized by the
        // QuickKey of the encrypted bytes. Without one, the static TOKEN is used with
        // application/json and no post data.
        if (obj != null)
        {
            postData = Utils.FastEncryptJsonObject(obj);
            uint key = Utils.QuickKey(postData);

            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers.Add("Authorization-Token", key.ToString());
            headers.Add("Content-Type", "text/plain");
            headers.Add("SERVER_ID", SERVER_ID);
            www = new WWW(url, postData, headers);
        }
        else
        {
            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers.Add("Authorization-Token", TOKEN);
            headers.Add("Content-Type", "application/json");
            headers.Add("SERVER_ID", SERVER_ID);
            www = new WWW(url, null, headers);
        }

        return www;
	}

	// PUT counterpart of CreatePostRequest: WWW only does GET and POST, so the verb travels in a header.
	public WWW CreatePutRequest(string url, System.Object body)
	{
        byte[] postData = Utils.FastEncryptJsonObject(body);
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Authorization-Token", Utils.QuickKey(postData).ToString());
        headers.Add("Content-Type", "text/plain");
        headers.Add("SERVER_ID", SERVER_ID);
        headers.Add("X-HTTP-Method-Override", "PUT");
        return new WWW(url, postData, headers);
	}

	/// <summary>
	/// Behaves like CreatePostRequest, except that obj has no default value and must be passed.
	/// </summary>
	public WWW CreateEncryptRequest(string url, System.Object obj)
	{
		byte[]  postData = null;
		WWW www = null;
		
		if (obj != null) {
            postData = Utils.FastEncryptJsonObject(obj);
            uint key = Utils.QuickKey(postData);
			
			Dictionary<string, string> headers = new Dictionary<string, string> ();
			headers.Add ("Authorization-Token", key.ToString());
			headers.Add ("Content-Type", "text/plain");
            headers.Add("SERVER_ID", SERVER_ID);
			www = new WWW (url, postData, headers);
		} else {
			Dictionary<string, string> headers = new Dictionary<string, string> ();
			headers.Add ("Authorization-Token", TOKEN);
			headers.Add ("Content-Type", "application/json");
            headers.Add("SERVER_ID", SERVER_ID);
			www = new WWW (url, null, headers);
		}
		
		return www;

	}

	public string GetFilePath(string fileName)
	{
		string retVal = string.Empty;

        // Joins with a forward slash, e.g. "save.dat" becomes persistentDataPath + "/save.dat".
        retVal = Application.persistentDataPath + "/" + fileName;

        return retVal;
	}

	private byte[] StringToAscii(string s)
	{
		// One byte per UTF-16 char: chars above 127 become 63 ('?'), so "é1" gives {63, 49}, and a
		// surrogate pair gives two '?' bytes.
		byte[] retval = new byte[s.Length];
		for (int i = 0; i < s.Length; i ++)
		{
			char ch = s[i];
			if (ch <= 127)
				retval[i] = (byte)ch;
			else
				retval[i] = (byte)63;
		}
		return retval;
	}

	private void HandleException(Exception ex)
	{
        // Sends the message and stack trace as an E_EXCEPTION event and also shows them through
        // the application's log label.
        Dictionary<string, string> attr = new Dictionary<string, string>();
        attr.Add("Message", ex.Message);
        attr.Add("StackTrace", ex.StackTrace);
        UserDataLogger.LogEvent("E_EXCEPTION", attr);
        GameApplication.Instance.LogLabel(ex.Message + "\n" + ex.StackTrace);
	}
	#endregion

	#region helper functions
    // common usage, without netmsg object
	private void FinalProcess(Utils.GeneralDelegate callback, 
		WWW www, string funcName, DateTime beginTime)
	{
		// Runs after the request finishes; removing a request that was never added to process, as
		// in several methods here, is attempted the same way.
		Utils.LogExecuteTime(funcName, beginTime);
		this.process.Remove(www);
		if (callback != null)
		{
			callback();
		}
	}


    // common usage, with NetMessage object
	public void FinalProcess(Utils.NetMessageDelegate callback,
		WWW www, string funcName, DateTime beginTime, NetSystem.Message msg)
	{
		// Passes the same message object the coroutine filled, so callers read State, errorCode
		// and data from it.
		Utils.LogExecuteTime(funcName, beginTime);
		this.process.Remove (www);
		if (callback != null) {
			callback(msg);
		}
	}
	
	public string IsHaveCharacter()
	{
        // Builds one '0' per known character, e.g. 3 characters give "000", the same
        // one-char-per-index layout that IsHeroHaveFound reads.
        StringBuilder sb = new StringBuilder();

		for (int i = 0; i < CharacterContainer.characters.Count; ++i) {
			char zero = '0';
			 sb.Append(zero);
		}

        string retstr = sb.ToString();
        return retstr;
	}
	
	public bool IsHeroHaveFound(int charid)
	{
		// Reads the player from the singleton instance, not from this object's own CurrentPlayer.
		GameManager current = GetInstance();
		Player CurrentPlayer = current.CurrentPlayer;

		if (CurrentPlayer == null) return false;
		// Ids outside HeroHistory, and a missing player, count as not found.
		if (charid < 0 || charid >= CurrentPlayer.HeroHistory.Length) return false;

		// Only the char '1' means found, e.g. "0100" with charid 1 returns true.
		return CurrentPlayer.HeroHistory[charid].Equals('1');
	}
	
	public void SetHeroFoundFlag(int charid) {
		GameManager current = GetInstance();
		Player CurrentPlayer = current.CurrentPlayer;

		if (CurrentPlayer == null)  return;
		if (charid < 0 || charid >= CurrentPlayer.HeroHistory.Length) return;

		// Remove then Insert replaces one char in place, e.g. "0000" with charid 2 becomes "0010";
		// the length never changes and out-of-range ids are ignored.
		CurrentPlayer.HeroHistory = CurrentPlayer.HeroHistory.Remove (charid, 1);
		CurrentPlayer.HeroHistory = CurrentPlayer.HeroHistory.Insert (charid, "1");

        Debug.Log(charid);
        Debug.Log(CurrentPlayer.HeroHistory);
	}


	public void FixTeam()
	{
	}

    public void SetTeamMember(int id, int selectedindex)
    {
    }

	public int GetTotalTeamLeadership()
	{
		int ret = 0;

        // Requires CurrentPlayer to be set; the result is the sum of each team card's Cost, and 0
        // for an empty team.
        List<TeamCharacter> team = CurrentPlayer.GetCardsInTeam();
        for (int i = 0; i < team.Count; i ++ )
        {
            TeamCharacter tc = team[i];
            ret += tc.Cost;
        }

		return ret;
	}

    
    private bool HasNetError(WWW www, ref MNEErrorCode errorcode)
    {
        // An unfinished request counts as an error and leaves errorcode unchanged.
        if (!www.isDone) return true;

        errorcode = MNEErrorCode.Unknown;
        // A transport error always counts as an error; the parse only refines errorcode.
        if (www.error != null)
        {
            Utils.TryParseErrorMessage(www.error, ref errorcode);
            return true;
        }

        // With no transport error, the result depends on whether the body parses as a server error
        // message, so an HTTP success can still report an error; a null body never does.
        return (www.text == null) 
            ? false : Utils.TryParseErrorMessage(www.text, ref errorcode);
    }

    private bool HasNetError(string errormsg, string text, ref MNEErrorCode errorcode)
    {
        // Same rules as the WWW overload, without the isDone check, for callers that already hold
        // the error and body strings.
        errorcode = MNEErrorCode.Unknown;
        if (errormsg != null)
        {
            Utils.TryParseErrorMessage(errormsg, ref errorcode);
            return true;
        }

        return (text == null)
            ? false : Utils.TryParseErrorMessage(text, ref errorcode);
    }

    public bool IsNullNetObject(WWW www)
    {
        // True only when the body is exactly the text "null", compared case-sensitively.
        return www.text.Equals("null");
    }

    private void PrintNetError(string funcinfo, WWW www, MNEErrorCode errorCode)
    {
        // Transport errors print the WWW error text; otherwise the raw body is logged first, then
        // the code name, e.g. "Server Error in [LoadQuestProgressNew]: Unknown".
        if (www.error != null)
        {
            string msg = string.Format("Connect Error in [{0}]: {1}", funcinfo, www.error);

            Debug.LogError(msg);
            GameApplication.Instance.LogLabel(msg);
        }
        else
        {
            Debug.Log(www.text);
            string msg = string.Format("Server Error in [{0}]: {1}", funcinfo, errorCode.ToString());

            Debug.LogError(msg);
            GameApplication.Instance.LogLabel(msg);

        }
    }
	#endregion
}
