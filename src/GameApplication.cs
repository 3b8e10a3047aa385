/*
 * Persistent Unity component that owns the top-level GameStateMachine and feeds engine callbacks,
 * input and network replies into it. Start builds the states around one GameGlobalState and starts
 * the machine in GameInitState. Each frame Update advances ServerTime, sends an UpdateEvent, and
 * on Escape shows a quit popup with Time.timeScale set to 0. Network callbacks and the player's
 * message-box choices become state machine events, and LoadLevelAsync posts
 * LoadingLevelSuccessEvent when a scene finishes loading.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 业务逻辑层直接接口
/// </summary>
public class GameApplication : MonoBehaviour {
	/// <summary>
	/// When true, Update passes RealTime.deltaTime to the state machine instead of Time.deltaTime,
	/// which Time.timeScale scales (the Escape popup sets that scale to 0).
	/// </summary>
	public bool isIgnoreTimeScale;
	public bool IsIngoreTimeScale 
	{
		get {return isIgnoreTimeScale;}
		set {isIgnoreTimeScale = value;}
	}
    /// <summary>
    /// Null until InitMainLogic runs from Start; Update and the callbacks use it unchecked, so they
    /// must not run before Start.
    /// </summary>
    private GameStateMachine gameStateMachine;
	
	private System.DateTime pauseTimeRecorder = ServerTime.GetNewTime().Now;

	/// <summary>
	/// Time scale that cancelling the Escape popup restores. With timeScale 1, the first Escape
	/// stores 1 and sets 0; a second Escape while the popup is open sees 0 but reuses the stored 1,
	/// so cancel still restores 1.
	/// </summary>
	private float escapeOldTimeScale = 1.0f;
	
	public StateChart.IStateMachine<GameStateMachine> IGameFsm
    {
        get { return gameStateMachine; }
    }

    private static GameApplication mInstance = null;

    /// <summary>
    /// On first access it finds a GameApplication in the scene or, if none exists, creates a
    /// persistent GameObject and adds one; later accesses return the cached component.
    /// </summary>
    public static GameApplication Instance
    {
        get {
            // Instance required for the game object to call coroutines
            if (mInstance == null) {
                mInstance = (GameApplication)FindObjectOfType(typeof(GameApplication));
                if (mInstance == null) {
                    GameObject go = new GameObject("GameApplication");
                    DontDestroyOnLoad(go);
                    mInstance = go.AddComponent<GameApplication>();
                }
            }
            return mInstance;
        }
    }

    /// <summary>
    /// Keeps a scene-placed instance alive across the scene changes LoadLevelAsync makes.
    /// </summary>
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

	// Use this for initialization
	void Start () {
        InitMainLogic();
	}
	
	// Update is called once per frame
	void Update () {
		// The server clock moves before the UpdateEvent, so that event's handlers see a time that
		// includes this frame.
		ServerTime.GetNewTime().UpdateTime(RealTime.deltaTime);
        gameStateMachine.ProcessEvent(new UpdateEvent(IsIngoreTimeScale ? RealTime.deltaTime : Time.deltaTime));
		
		//监控按键
        #region Input Check
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            float oldtimescale = Time.timeScale;
            GameObject gameLoadingPopupObj_Escape = GameObject.Find ("GameLoadingPopup_Escape");
            // An open popup from an earlier Escape is replaced, reusing the saved scale because
            // timeScale is already 0 here.
            if (gameLoadingPopupObj_Escape != null)
            {
                DestroyImmediate(gameLoadingPopupObj_Escape);
                gameLoadingPopupObj_Escape = null;
                oldtimescale = escapeOldTimeScale;
            }
            escapeOldTimeScale = oldtimescale;
            // Requires a UICamera in the scene; the popup's name lets the next Escape find it.
            UICamera uicameara = FindObjectOfType(typeof(UICamera)) as UICamera;
            GameObject prefabObj = UISystem.Instance.LoadUIPrefab("GameLoadingPopup_Escape", uicameara.gameObject, "UIPrefabs/GameLoadingPopup");
            GameLoadingPopup prefabScript = prefabObj.GetComponent<GameLoadingPopup>();
            prefabScript.ShowTip(LocalizationX.instance.Get("ARE_YOU_SURE_QUIT") , () =>
                                 {
                                  	QuitGame();
                                 }, ()=>
                                 {
                                 	Time.timeScale = oldtimescale;
                                 }, GameLoadingPopup.ButtonStyle.OKCANCEL);
            Time.timeScale = 0.0f;
        }
        #endregion
	}
	
	/// <summary>
	/// Application.Quit runs from a coroutine after the current frame ends.
	/// </summary>
	public void QuitGame()
	{
		StartCoroutine(QuitGameYield());
	}
	
	public IEnumerator QuitGameYield()
	{
		yield return new WaitForEndOfFrame();
		Application.Quit();
	}
	
	void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus)
		{
			pauseTimeRecorder = ServerTime.GetNewTime().Now;
		
		}
	}

	/// <summary>
	/// 业务逻辑接口的直接数据访问
	/// </summary>
	public T GetGameComponent<T>() where T : Component
	{
		return gameObject.GetComponent<T>();
	}

	/// <summary>
	/// 业务逻辑接口的直接数据访问
	/// </summary>
	public T GetGameComponentInChildren<T>() where T : Component
	{
		return gameObject.GetComponentInChildren<T>();
	}

	/// <summary>
	/// Every state but the root is given gameGlobalState as its outer state. The machine then
	/// starts in GameInitState, whose OnEntry posts GotoCheckVersionEvent.
	/// </summary>
	public void InitMainLogic()
	{
		gameStateMachine = new GameStateMachine();

		NetSystem.Message msg = new NetSystem.Message();
		
		GameGlobalState gameGlobalState = new GameGlobalState(null);
        GameInitState gameInitState = new GameInitState(gameGlobalState);
        GameCheckVersionState gameCheckVersionState = new GameCheckVersionState(gameGlobalState);
	    GameLoadServerTimeState gameLoadServerTimeState = new GameLoadServerTimeState(gameGlobalState);
	    GameSplashState gameSplashState = new GameSplashState(gameGlobalState);
        GameMainMenuState gameMainMenuState = new GameMainMenuState(gameGlobalState);
        GameBattleState gameBattleState = new GameBattleState(gameGlobalState);
		GameBattleEndState gameBattleEndState = new GameBattleEndState(gameGlobalState);
        gameStateMachine.Init(gameInitState);

	}
	
	public void InitSocialKit()
	{
		ShareSocialKit.Init();
	}

    /// <summary>
    /// Once the AsyncOperation completes, LoadingLevelSuccessEvent with the same name is posted,
    /// and the current state picks the next step: GameLoadServerTimeState goes to splash,
    /// GameSplashState to main menu.
    /// </summary>
    public void LoadLevelAsync(string levelname)
    {
        StartCoroutine(YieldLoadLevelAsync(levelname));
    }

    public IEnumerator YieldLoadLevelAsync(string levelname)
    {
        AsyncOperation loadoperation = Application.LoadLevelAsync(levelname);
        yield return loadoperation;
        gameStateMachine.PostEvent(new LoadingLevelSuccessEvent(levelname));
    }

	
	//logic
	public void Print(string msg, bool bclear = false)
	{
	}
	
	public void LogObject(object obj)
	{
		string soText = Utils.ObjectToString(obj);
		
		Debug.Log(soText);
	}
	
	public void Log(string msg)
	{
		GameManager gm = GameManager.GetInstance();
		string path = gm.GetFilePath("log.txt");
	}
	
	public void LogError(string msg)
	{
		GameManager gm = GameManager.GetInstance();
		string path = gm.GetFilePath("log.txt");
	}
	public void LogLabel(string msg)
	{
	}

	public void CheckVersionByServer()
	{
		StartCoroutine(GameManager.GetInstance().LoadVersion(CheckVersionByServerCallback));
	}
	
	/// <summary>
	/// NetOK with a non-negative Utils.CheckVersion result sends CheckVersionSuccessEvent; a
	/// negative result sends CheckVersionNeedUpgrateEvent. On network failure a message box
	/// appears: Confirm sends CheckVersionNetErrorEvent so the state asks again, and any other
	/// button continues as if the check succeeded.
	/// </summary>
	private void CheckVersionByServerCallback(NetSystem.Message netmsg) 
	{
		if(netmsg.State == NetSystem.Message.EState.NetOK) 
		{
			Debug.Log("CheckVersionByServer success");
			int result = Utils.CheckVersion(GameManager.GetInstance().serverVersion);
			if(result >= 0)
			{
				gameStateMachine.ProcessEvent(new CheckVersionSuccessEvent());
			}
			else
			{
				gameStateMachine.ProcessEvent(new CheckVersionNeedUpgrateEvent());
			}
		}
		else
		{
            GameLoadingPopupManager.Instance.HideLoadingPopup();
            MessageBoxManager.Instance.ShowMessage(GameManager.GetInstance().errorStr, 
			                                       LocalizationX.instance.Get("NET_ERROR_TIP"), 
			                                       GameMessageBox.Style.Confirm, 
			                                       (GameMessageBox.ButtonType s) =>
			{
                if (s == GameMessageBox.ButtonType.Button_Confirm)
                {
                    gameStateMachine.ProcessEvent(new CheckVersionNetErrorEvent());
                }
                else
                {
                    gameStateMachine.ProcessEvent(new CheckVersionSuccessEvent());
                }
			});
		}
	}
	
	public void LoadServerTime()
	{
		StartCoroutine(GameManager.GetInstance().LoadServerTime(LoadServerTimeCallback));
	}
	
	/// <summary>
	/// Success sends LoadServerTimeSuccessEvent; on failure, Confirm sends
	/// LoadServerTimeNetErrorEvent and any other button continues as though the time loaded.
	/// </summary>
	private void LoadServerTimeCallback(NetSystem.Message netmsg) 
	{
		if(netmsg.State == NetSystem.Message.EState.NetOK) 
		{
			Debug.Log("LoadServerTime success");
			gameStateMachine.ProcessEvent(new LoadServerTimeSuccessEvent());
		}
		else
		{
            GameLoadingPopupManager.Instance.HideLoadingPopup();
            MessageBoxManager.Instance.ShowMessage("1234567", 
			                                       LocalizationX.instance.Get("NET_ERROR_TIP"), 
			                                       GameMessageBox.Style.Confirm, 
			                                       (GameMessageBox.ButtonType s) =>
			{
                if (s == GameMessageBox.ButtonType.Button_Confirm)
                {
                    gameStateMachine.ProcessEvent(new LoadServerTimeNetErrorEvent());
                }
                else
                {
                    gameStateMachine.ProcessEvent(new LoadServerTimeSuccessEvent());
                }
			});
		}
	}
	
}
