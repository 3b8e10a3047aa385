/*
 * Sends the battle result on entry, then picks the next battle-end state once the network result
 * event arrives. Players whose tutorial step comes before chooseDifficultWindow_18 are first sent
 * to a name dialog, and its callback sets the player name and then sends the result. NextStage
 * goes to BattleEndAddFriendState only when a friend with a hero joined the battle and is not yet
 * a friend; otherwise it goes to BattleEndReturnState. A duplicate-name failure retitles the open
 * dialog, and any other failure posts the login event again.
 */
using UnityEngine;
using StateChart;


public class BattleEndSaveState : IState<BattleEndStateMachine>
{
    /// <summary>
    /// Set once the name dialog has been shown, so a later successful result also logs the
    /// registration event.
    /// </summary>
    private bool bFirstLogin = false;

    public BattleEndSaveState(IState<BattleEndStateMachine> outer)
        : base(outer)
    {
        Bind(typeof(UpdateEvent), new Reaction<BattleEndStateMachine, IEvent>(Update));
        Bind(typeof(BattleEndNetResultEvent), new Reaction<BattleEndStateMachine, IEvent>(NextStage));
        Bind(typeof(BattleEndLoginEvent), new Reaction<BattleEndStateMachine, IEvent>(ToLogin));
        Bind(typeof(BattleEndLoginFailEvent), new Reaction<BattleEndStateMachine, IEvent>(ShowLoginFail));
    }

    /// <summary>
    /// Kept from OnEntry because the dialog calls LoginConfigCallback without passing a state
    /// machine.
    /// </summary>
    private BattleEndStateMachine _fsm;
    protected override void OnEntry(BattleEndStateMachine fsm)
    {
        _fsm = fsm;


        {
            GameManager gm = GameManager.GetInstance();
            // The steps are compared as shorts, so any step ordered before
            // chooseDifficultWindow_18 posts the login event and returns before SendResult is
            // called.
            if ((short)gm.CurrentPlayer.TutorialStep < (short)TutorialStep.chooseDifficultWindow_18)
            {
                fsm.PostEvent(new BattleEndLoginEvent());
                return;
            }
        }
        fsm.battleEndScript.SendResult();
    }

    protected override void OnExit(BattleEndStateMachine fsm)
    {
        loginConfigScript = null;
    }

    private EResult Update(BattleEndStateMachine fsm, IEvent evt)
    {
        return EResult.Forward;
    }

    private EResult NextStage(BattleEndStateMachine fsm,IEvent evt)
    {
        if (bFirstLogin)
        {
            UserDataLogger.LogEvent("E_TUT_REG_SUCCESS");
        }

        GameManager gm = GameManager.GetInstance();
        // Quests in scene 1900 or 1901 skip the friend check and always return.
        if (gm.CurrentQuest.SceneId == 1901 || gm.CurrentQuest.SceneId == 1900)
        {
            return fsm.Transit(typeof(BattleEndReturnState));
        }

        if (gm.friend == null)
        {
            return fsm.Transit(typeof(BattleEndReturnState));
        }

        // 检查好友是否真的已经加到Friend里面去
        int friendhero = gm.friendHeroId;
        Friend mFriend = gm.friend;
        // Example: a friend whose FriendHero is set and whose FriendId is not yet in the friend
        // list leads to the add-friend state.
        if (mFriend != null && mFriend.FriendHero != null && !FriendSystem.Instance.IsMyFriend(mFriend.FriendId))
        {
            return fsm.Transit(typeof(BattleEndAddFriendState));
        }
        else
        {
            return fsm.Transit(typeof(BattleEndReturnState));
        }

    }

    private LoginConfigUI loginConfigScript;
    private EResult ToLogin(BattleEndStateMachine fsm, IEvent evt)
    {
        bFirstLogin = true;
        CurtainAnimation curtain = fsm.battleEndScript.GetComponentInChildren<CurtainAnimation>();
        curtain.Open();

        // The dialog prefab is loaded under the first UICamera found in the scene.
        UICamera uiCamera = GameObject.FindObjectOfType(typeof(UICamera)) as UICamera;

        GameObject go = UISystem.Instance.LoadUIPrefab("LoginConfigUI", uiCamera.gameObject, "UIPrefabs/LoginConfigTemplate");
        loginConfigScript = go.GetComponent<LoginConfigUI>();

        string nickname = string.Empty;
        loginConfigScript.Show(nickname, LoginConfigCallback);
        return EResult.Forward;
    }

    private void LoginConfigCallback(LoginConfigInfo info)
    {
        GameManager gm = GameManager.GetInstance();
        Player player = gm.CurrentPlayer;
        player.Name = info.name;

        UserDataLogger.LogEvent("E_TUT_NAME_ENTER");

        _fsm.battleEndScript.SendResult();
    }

    private EResult ShowLoginFail(BattleEndStateMachine fsm, IEvent ievt)
    {
        BattleEndLoginFailEvent evt = ievt as BattleEndLoginFailEvent;
        if (evt.ErrorCode == MNEErrorCode.DuplicatePlayerName)
        {
            // The dialog stays open with a new title, so the player can enter another name and the
            // callback sends the result again.
            loginConfigScript.SetTitle("该名字已经存在");
            return EResult.Forward;
        }
        

        // Any other error posts the login event so ToLogin runs again, reopens the curtain and
        // loads the dialog prefab again.
        fsm.PostEvent(new BattleEndLoginEvent());
        return EResult.Forward;
    }
}
