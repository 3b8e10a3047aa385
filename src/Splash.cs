/*
 * Runs the start screen. Start restores saved settings and volumes, shows a Play or a Continue
 * button depending on whether a local player id is stored, and fills the preview cards. Play for a
 * new player builds a default Player, gives it a BookProgress and loads the battle scene. Continue
 * and email login run a chain of gameManager coroutines whose callbacks lead through LoadHero and
 * LoadWordMemoryAfter to GotoMain or GotoMainAfter, which choose the next scene from the tutorial
 * step. The IsLogin flag, set only after a successful login, decides whether book progress comes
 * from local storage or the server, and whether it is saved locally when leaving.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;
using StateChart;

public class Splash : BaseGUI
{
    public UIButton buttonMale;
    public UIButton buttonFemale;
    public UIButton btnPlay;

    public UIButton btnContinue;

    public LoadingPopup loadingPopup;
    public GameObject playButton;

    public GameObject startMenu;

    public GameObject registerationMenu;

    public Camera cameraUI;

    public UILabel versionLabel;

    public UIButton loginButton;

    public bool isCheck;

    public UIInput _emailLabel;

    public UIInput _passWordLabel;

    public GameObject _loginMenu;

    public GameObject loginCnfirm;

    public UILabel _loginHitText;

    public UILabel serverLabel;

    /// <summary>
    /// 0 until a login succeeds in CheckLoginAfter or checkLoginCallback, then 1.
    /// LoadWordMemoryAfter, GotoMain and GotoMainAfter read it.
    /// </summary>
    int IsLogin = 0;

    void Awake()
    {
        Application.targetFrameRate = 60;
    }

    float curente = 0;

    bool testok;

    IEnumerator Start()
    {

        // Yielding once moves the rest of the setup to the next frame.
        yield return null;

        Debug.Log("Splash Level Start");

        GameApplication.Instance.LogLabel("Splash Level Start");


        Utils.SetUseMouse(cameraUI);

        // UpdatePlayer fills Team from this slot upward, because slot 0 is kept for the leader.
        index = 1;
        btnPlay.gameObject.SetActive(false);
        serverLabel.text = PlatformDefine.GetServerName();

        startMenu.SetActive(true);

        gameManager.LoadData();
        versionLabel.text = string.Format("version {0}", Utils.GetClientVersion());

        gameManager.WarTeam = gameManager.LoadWarTeam();
        gameManager.MusicFlag = gameManager.LoadMusicFlag();
        gameManager.SoundFlag = gameManager.LoadSoundFlag();
        gameManager.SentenseFlag = PlayerPrefs.GetInt(Constants.SHOW_SENTENSE);

        // A stored value of 0 is treated as "nothing saved", so it falls back to the default. For
        // example, LoadMusicVolum() returning 0 gives 0.4, which means a volume deliberately set
        // to exactly 0 also comes back as 0.4.
        gameManager.MusicVolum = gameManager.LoadMusicVolum() != 0 ? gameManager.LoadMusicVolum() : 0.4f;
        gameManager.SoundVolum = gameManager.LoadSoundVolum() != 0 ? gameManager.LoadSoundVolum() : 0.6f;
        gameManager.SoundWord = gameManager.LoadSoundWord() != 0 ? gameManager.LoadSoundWord() : 0.8f;


        ShowNewOrContinue();


        // Each child card template gets the character whose id is 342 plus its index: the first
        // gets 342, the second 343, and so on.
        CardModelTemplate[] cardscripts = gameObject.GetComponentsInChildren<CardModelTemplate>();
        for (int i = 0; i < cardscripts.Length; i++)
        {
            TeamCharacter card = new TeamCharacter(gameManager.CharacterContainer.GetCharacter(342 + i, 1));
            cardscripts[i].SetCard(card, false, false);
        }

        CardUnionTable.Instance.LoadTable();
    }

    void LoadPlayerInfoCallback(NetSystem.Message netmsg)
    {
        if (netmsg.State == NetSystem.Message.EState.NetOK)
        {
            PlayerAssembledInfo pinfo = netmsg.GetData<PlayerAssembledInfo>();
            if (pinfo != null)
            {
            }
        }
    }

    public void Init()
    {
        BuildLoginStateMachine();
    }

    StateChart.IStateMachine<LoginStateMachine> ILoginFsm;


    /// <summary>
    /// Each child state is built with the GameLoginState instance as its outer state. The machine
    /// starts in the idle state.
    /// </summary>
    void BuildLoginStateMachine()
    {
        ILoginFsm = new LoginStateMachine();

        var IGameLoginState = new GameLoginState(null);

        var IGameLoginIdleState = new GameLoginIdleState(IGameLoginState);
        var IGameLoginEmailState = new GameLoginEmailState(IGameLoginState);

        var IGameLoginContinueState = new GameLoginContinueState(IGameLoginState);

        var IGameLoginCreateState = new GameLoginCreateState(IGameLoginState);




        ILoginFsm.Init(IGameLoginIdleState);

    }

    bool errorLogged = false;

    void Update()
    {
        CheckTimeout();

        // errorLogged stays true after the first report, so a nonzero errorCount is logged only
        // once per scene rather than every frame.
        if (!errorLogged)
        {

            if (GameManager.GetInstance().errorCount > 0)
            {

                Debug.Log("errorcout > 0 ************************");
                errorLogged = true;
            }
        }

    }

    /// <summary>
    /// A stored player id of 0 means no local player. Play is shown only for 0 and Continue only
    /// for a nonzero id, so exactly one of the two is visible.
    /// </summary>
    void ShowNewOrContinue()
    {
        int playerId = gameManager.LoadLocalPlayerId();

        btnContinue.gameObject.SetActive(playerId == 0 ? false : true);
        btnPlay.gameObject.SetActive(playerId == 0);
        versionLabel.gameObject.SetActive(true);
        loginButton.gameObject.SetActive(true);

    }

    /// <summary>
    /// With a saved id, retryFunc is set to this method so a retry from the loading popup reruns
    /// the whole flow, and LoadPlayer calls LoadHero when it finishes. Without one, a new player is
    /// built instead.
    /// </summary>
    public void OnPlay()
    {
        Debug.Log("OnPlay");

        btnPlay.gameObject.SetActive(false);
        btnContinue.gameObject.SetActive(false);
        _loginMenu.SetActive(false);

        UserDataLogger.LogEvent("E_CLICK_ENTER_GAME");

        int playerId = gameManager.LoadLocalPlayerId();

        Debug.Log("playerId in OnPlay : " + playerId);

        if (playerId != 0)
        {
            loadingPopup.ShowLoading();
            loadingPopup.retryFunc = OnPlay;
            StartCoroutine(gameManager.LoadPlayer(playerId, LoadHero));


        }
        else
        {
            OnSimulationPlayer();
        }

    }

    /// <summary>
    /// Builds an unnamed male player with the level-1 stamina, leadership and friend-count bonuses
    /// and 60 diamonds. It must be stored as CurrentPlayer before InitSimulationHero, which does
    /// nothing when CurrentPlayer is null.
    /// </summary>
    public void OnSimulationPlayer()
    {

        Debug.Log("OnSimulationPlayer");

        UserDataLogger.LogEvent("E_CLICK_NEW_PLAYER");

        String name = String.Empty;

        Player p = new Player();
        p.Name = name;

        p.Gender = Gender.Male;

        p.HeroHistory = gameManager.IsHaveCharacter();

        PlayerLevel pl = gameManager.PlayerLevelContainer.GetPlayerLevel(1);
        p.Stamina = pl.StaminaBonus;
        p.Leadership = pl.LeadershipBonus;
        p.MaxFriendCount = pl.MaxfriendBonus;
        p.Diamond = 60;
        gameManager.CurrentPlayer = p;

        InitSimulationHero();



    }

    /// <summary>
    /// Does nothing while gameManager.Process still has entries or errorCount is nonzero, so
    /// callers such as InitHero and UpdatePlayer can call it after each step and only the last one
    /// moves on. Steps below alphabetSet_17_Finish go to the battle screen; later steps go to the
    /// main menu with SyncDataInMainMenu set.
    /// </summary>
    void GotoMain()
    {

        if (gameManager.Process.Count == 0)
        {
            loadingPopup.Hide();
            if (gameManager.errorCount == 0)
            {
                if (gameManager.CurrentPlayer.TutorialStep < TutorialStep.alphabetSet_17_Finish)
                {
                    StartCoroutine(LoadSceneAsync(Constants.BATTLE_SCREEN, loadingPopup));



                }
                else
                {
                    gameManager.SyncDataInMainMenu = true;
                    StartCoroutine(LoadSceneAsync(Constants.MAINMENU_SCREEN, loadingPopup));

                }


                if (IsLogin == 1)
                {
                    BookShelf.Instance.SaveLocalBookProgress();
                }
                // The id string has the form "PlayerId:Name", for example "12:Hero" for player 12
                // named Hero.
                UmengAgent.SetUserId(string.Format("{0}:{1}", gameManager.CurrentPlayer.PlayerId.ToString(), gameManager.CurrentPlayer.Name), gameManager.CurrentPlayer.Gender);
            }
        }
    }

    /// <summary>
    /// BookProgressNotFound counts as success, so a player with no progress on the server still
    /// moves on. Any other failure leaves the screen unchanged, with the loading popup still shown.
    /// </summary>
    void GotoMainAfter(NetSystem.Message netmsg)
    {
        Debug.Log("GotoMainAfter");

        if (netmsg.State == NetSystem.Message.EState.NetOK || netmsg.ErrorCode == MNEErrorCode.BookProgressNotFound)
        {
            Debug.Log("GotoMainAfter ok");
            loadingPopup.Hide();
            if (gameManager.CurrentPlayer.TutorialStep < TutorialStep.alphabetSet_17_Finish)
            {
                StartCoroutine(LoadSceneAsync(Constants.BATTLE_SCREEN, loadingPopup));


            }
            else
            {
                gameManager.SyncDataInMainMenu = true;
                StartCoroutine(LoadSceneAsync(Constants.MAINMENU_SCREEN, loadingPopup));


            }

            if (IsLogin == 1)
            {
                BookShelf.Instance.SaveLocalBookProgress();
            }

            UmengAgent.SetUserId(string.Format("{0}:{1}", gameManager.CurrentPlayer.PlayerId.ToString(), gameManager.CurrentPlayer.Name), gameManager.CurrentPlayer.Gender);
        }
    }

    /// <summary>
    /// Saves the player locally, then creates a BookProgress whose EndDate is 200 days after the
    /// default EndDate of a new BookProgress, with a plan of 50 words a day and TodayWord worked
    /// out by WordScheduler. It becomes the active book and is saved locally before the battle
    /// scene starts loading.
    /// </summary>
    void InitSimulationHero()
    {
        if (gameManager.CurrentPlayer != null)
        {

            gameManager.SaveLocalPlayer(gameManager.CurrentPlayer);

            BookProgress bookProgress;

            bookProgress = new BookProgress();
            bookProgress.PlayerId = gameManager.CurrentPlayer.PlayerId;
            bookProgress.TotalWord = BookShelf.Instance.GetBookWordCount(-1);
            bookProgress.EndDate = bookProgress.EndDate.AddDays(200);
            bookProgress.TodayPlanWord = 50;
            bookProgress.TodayWord = WordScheduler.GetInstance().CalcTodayWord(bookProgress.TodayPlanWord, bookProgress.InProgress);
            gameManager.CurrentPlayer.BookRecord.Add(bookProgress);
            BookShelf.Instance.ActiveBookProcess = bookProgress;
            BookShelf.Instance.SaveLocalBookProgress();
            Application.LoadLevelAsync (Constants.BATTLE_SCREEN);
        }
    }

    /// <summary>
    /// Does the same as InitSimulationHero, but only once Process is empty. It does not set
    /// ActiveBookProcess and goes on through GotoMain instead of loading the battle scene directly.
    /// </summary>
    void InitHero()
    {

        if (gameManager.Process.Count == 0)
        {

            loadingPopup.Hide();
            if (gameManager.errorCount == 0 && gameManager.CurrentPlayer != null)
            {
                gameManager.SaveLocalPlayer(gameManager.CurrentPlayer);
                BookProgress bookProgress;

                bookProgress = new BookProgress();
                bookProgress.PlayerId = gameManager.CurrentPlayer.PlayerId;
                bookProgress.TotalWord = BookShelf.Instance.GetBookWordCount(-1);
                bookProgress.EndDate = bookProgress.EndDate.AddDays(200);
                bookProgress.TodayPlanWord = 50;
                bookProgress.TodayWord = WordScheduler.GetInstance().CalcTodayWord(bookProgress.TodayPlanWord, bookProgress.InProgress);
                gameManager.CurrentPlayer.BookRecord.Add(bookProgress);
                BookShelf.Instance.SaveLocalBookProgress();
                GotoMain();

            }
            else
            {
                Debug.Log("player name is taken");
            }
        }
    }

    /// <summary>
    /// TempPlayer holds the player returned by the last load. When it is present it becomes
    /// CurrentPlayer and its word memory is loaded. When it is null, only the loading popup is
    /// hidden.
    /// </summary>
    void LoadHero()
    {

        Debug.Log("beging loadhero");


        if (gameManager.errorCount != 0)
        {
            Debug.Log("loadhero errorcount > 0");
        }

        if (gameManager.TempPlayer == null)
        {
            Debug.Log("loadhero TempPlayer null");
        }


        if (gameManager.TempPlayer != null)
        {


            gameManager.CurrentPlayer = gameManager.TempPlayer;

            StartCoroutine(gameManager.LoadWordMemory(gameManager.CurrentPlayer.PlayerId, LoadWordMemoryAfter));
        }
        else
        {
            loadingPopup.Hide();
        }
    }

    /// <summary>
    /// As in GotoMainAfter, a missing book progress is not an error. Any other failure reopens the
    /// login menu.
    /// </summary>
    void LoadBookProcessAfter(NetSystem.Message netmsg)
    {

        Debug.Log("LoadBookProcessAfter");

        if (netmsg.State == NetSystem.Message.EState.NetOK)
        {
            Debug.Log("LoadBookProcessAfter ok");
            LoadHero();
        }
        else if (netmsg.ErrorCode == MNEErrorCode.BookProgressNotFound)
        {
            LoadHero();
        }
        else
        {
            _loginMenu.SetActive(true);
        }


    }

    /// <summary>
    /// Only players at or past alphabetSet_17_Finish leave the scene from here. A guest (IsLogin 0)
    /// uses local book progress when LoadLocalBookProgress succeeds and otherwise asks the server;
    /// a logged-in player always asks the server.
    /// </summary>
    void LoadWordMemoryAfter()
    {

        Debug.Log("logintimestamp is " + PlayerPrefs.GetInt("loginTimeStamp" + gameManager.TempPlayer.PlayerId,0));


        Debug.Log("gameManager.CurrentPlayer.Gender :" + gameManager.CurrentPlayer.TutorialStep);
        if (gameManager.CurrentPlayer.TutorialStep >= TutorialStep.alphabetSet_17_Finish)
        {
            Debug.Log("IsLogin over is : " + IsLogin);
            if (IsLogin == 0)
            {


                if (BookShelf.Instance.LoadLocalBookProgress())
                {
                    Debug.Log("loadhero fuck 1");
                    GotoMain();
                }
                else
                {
                    Debug.Log("loadhero fuck 2");
                    var bookId = BookShelf.Instance.LoadActiveBookId();
                    StartCoroutine(gameManager.LoadActiveBookProcess(bookId, GotoMainAfter));
                }
            }
            else
            {
                Debug.Log("loadhero fuck 3");
                var bookId = BookShelf.Instance.LoadActiveBookId();
                StartCoroutine(gameManager.LoadActiveBookProcess(bookId, GotoMainAfter));
            }

        }
        Debug.Log("TutorialStep in loadHero no1 : " + gameManager.CurrentPlayer.TutorialStep);

        // Runs after the branch above whatever its result: any step below tearmSet_43 is raised to
        // it, and the player is saved locally.
        if (gameManager.CurrentPlayer.TutorialStep < TutorialStep.tearmSet_43)
        {

            gameManager.CurrentPlayer.TutorialStep = TutorialStep.tearmSet_43;

        }

        gameManager.SaveLocalPlayer(gameManager.CurrentPlayer);



    }


    /// <summary>
    /// Handles one TempCharacter per call. TeamPos 0 makes it leader and Team[0]; any other
    /// non-negative position takes the next slot from index; negative positions are ignored. For
    /// example, calls with TeamPos 0, 2 and 5 fill Team[0], Team[1] and Team[2].
    /// </summary>
    private void UpdatePlayer()
    {
        TeamCharacter teamCharacter = gameManager.TempCharacter;
        if (teamCharacter != null)
        {
            if (teamCharacter.TeamPos == 0)
            {
                gameManager.CurrentPlayer.Leader = teamCharacter.Id;
                gameManager.CurrentPlayer.Team[0] = teamCharacter.Id;
            }
            else if (teamCharacter.TeamPos > -1)
            {
                gameManager.CurrentPlayer.Team[index] = teamCharacter.Id;
                index++;
            }
        }

        // Once Process is empty, TempBookProgress replaces the first book record and becomes the
        // current progress id, then GotoMain runs.
        if (gameManager.Process.Count == 0)
        {
            gameManager.CurrentPlayer.CurrentBookProgressId = gameManager.TempBookProgress.Id;
            gameManager.CurrentPlayer.BookRecord[0] = gameManager.TempBookProgress;
            GotoMain();
        }

    }

    private int index = 1;

    public void onShowLogin()
    {
        loadingPopup.gameObject.SetActive(false);
        startMenu.SetActive(false);
        _loginMenu.SetActive(true);
        Utils.EnableButton(loginCnfirm, -3);

        // Both fields are cleared every time the menu opens, so earlier input is not kept.
        _emailLabel.value = string.Empty;
        _passWordLabel.value = string.Empty;
    }

    public void OnCloseLogin()
    {
        startMenu.SetActive(true);
        _loginMenu.SetActive(false);
    }

    /// <summary>
    /// The email format and a non-empty password are checked before any network call, and both
    /// failures show the same generic message. Input is trimmed, so a password of only spaces
    /// counts as empty.
    /// </summary>
    public void OnLogin()
    {

        Debug.Log("_emailLabel : "+_emailLabel);
        var email = _emailLabel.value.Trim();

        Debug.Log("email : "+ email+", is ok : "+ Utils.IsEmail(email));
        if (!Utils.IsEmail(email))
        {

            Debug.Log("email worng!");
            _loginHitText.text = LocalizationX.instance.Get("USERNAME_OR_PASSWORD_ERROR");
            return;
        }

        var password = _passWordLabel.value.Trim();

        if (string.IsNullOrEmpty(password))
        {

            Debug.Log("password is null!");
            _loginHitText.text = LocalizationX.instance.Get("USERNAME_OR_PASSWORD_ERROR");
            return;

        }
        GameLoadingPopupManager.Instance.ShowLoadingPopup();

        StartCoroutine(gameManager.LoadPlayerByEmailPwd2(email, password, CheckLoginAfter));

    }

    void checkLoginCallback()
    {
        if (gameManager.TempPlayer == null)
        {
            Debug.Log("login fail!!!!");
            loadingPopup.gameObject.SetActive(false);
            _loginHitText.text = LocalizationX.instance.Get("USERNAME_OR_PASSWORD_ERROR");
        }
        else
        {
            IsLogin = 1;
            Debug.Log("abadon login sucessed!!! " + gameManager.TempPlayer);

            _loginMenu.SetActive(false);
            // Copies the first WarTeam.Length entries of CurrentPlayer.Team, so Team must have at
            // least that many entries. The result is saved as the local war team.
            for (int i = 0; i < gameManager.WarTeam.Length; i++)
            {
                gameManager.WarTeam[i] = gameManager.CurrentPlayer.Team[i];
            }
            gameManager.SaveWarTeam(gameManager.WarTeam);


        }
    }

    /// <summary>
    /// NetOK with a null TempPlayer and NoPlayerFound both mean wrong credentials. On success the
    /// active book progress is then loaded, and LoadBookProcessAfter continues the chain.
    /// </summary>
    void CheckLoginAfter(NetSystem.Message netMsg)
    {
        if (netMsg.State == NetSystem.Message.EState.NetOK)
        {
            GameLoadingPopupManager.Instance.HideLoadingPopup();
            if (gameManager.TempPlayer == null)
            {
                Debug.Log("login fail!!!!");
                _loginHitText.text = LocalizationX.instance.Get("USERNAME_OR_PASSWORD_ERROR");
            }
            else
            {
                IsLogin = 1;
                Debug.Log("login sucessed!!! " + gameManager.TempPlayer);

                _loginMenu.SetActive(false);
                

                for (int i = 0; i < gameManager.WarTeam.Length; i++)
                {
                    gameManager.WarTeam[i] = gameManager.CurrentPlayer.Team[i];
                }
                gameManager.SaveWarTeam(gameManager.WarTeam);
                var bookId = BookShelf.Instance.LoadActiveBookId();
                StartCoroutine(gameManager.LoadActiveBookProcess(bookId, LoadBookProcessAfter));
            }
        }
        else if (netMsg.ErrorCode == MNEErrorCode.NoPlayerFound)
        {
            GameLoadingPopupManager.Instance.HideLoadingPopup();
            Debug.Log("login fail!!!!");
            _loginHitText.text = LocalizationX.instance.Get("USERNAME_OR_PASSWORD_ERROR");
        }
        else
        {
            // Any other network error repeats the same request with the current field text and
            // this callback, so it keeps retrying until a NetOK or NoPlayerFound result arrives,
            // with the popup still shown.
            string email = _emailLabel.value.Trim();
            string password = _passWordLabel.value.Trim();
            StartCoroutine(gameManager.LoadPlayerByEmailPwd2(email, password, CheckLoginAfter));
        }
    }
}
