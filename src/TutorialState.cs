/*
 * Runs a linear series of main-menu tutorial steps, each one a state of TutorialStateMachine. On
 * entry a state usually records a TutorialStep on the current player and builds one
 * TutorialTemplate overlay with a dialog line and a highlighted UI target. On exit it destroys
 * that overlay and undoes any sorting-order or collider change it made. Every constructor wires
 * event types to reactions through Bind, and a transition reaction calls fsm.Transit to the next
 * class, running from TutorialMainMenutearmSet5 through TutorialMainMenutearmSet18 and then to
 * SecondBattleTimeChangeState. The states share no fields; they meet only through GameManager's
 * current player, MainMenu.instance and its screen array, PocketUI.Instance and TutorialSystem's
 * template and static flags.
 */
using System.Collections.Generic;
using UnityEngine;

#region TeraMainMenutearmSet_Blaaaa
/// <summary>
/// Shows the hero team on select screen 0 and advances to TutorialMainMenutearmSet6 on
/// ToTutorialNextEvent. The TutorialStep it stores is tearmSet_6, one ahead of the class number,
/// and Set6 to Set9 keep that same offset. Code that reads the saved step must therefore go by the
/// stored value, not by the class name.
/// </summary>
public class TutorialMainMenutearmSet5 : StateChart.IState<TutorialStateMachine>
{
    /// <summary>
    /// Bind maps an event type to a reaction on this state. TutorialSpecialCaseEvent only logs and
    /// returns Forward, so of these three events only ToTutorialNextEvent leads to Transit.
    /// </summary>
    public TutorialMainMenutearmSet5(StateChart.IState<TutorialStateMachine> outer)
        : base(outer)
    {
        Bind(typeof(UpdateEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(Update));
        Bind(typeof(ToTutorialNextEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(ToNextTutorial));
        Bind(typeof(TutorialSpecialCaseEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(OurSpecialCase));
    }

    protected override void OnEntry(TutorialStateMachine fsm)
    {
        // The step is written before any UI call, so it is already saved even if a lookup further
        // down fails.
        GameManager.GetInstance().CurrentPlayer.TutorialStep = TutorialStep.tearmSet_6;
        // Unity's GetComponentInChildren skips inactive objects by default, which is why the
        // screen switch happens before the HeroTeamUI lookup below.
        MainMenu.instance.shopScreen.OnToBack();
        MainMenu.instance.ShowSelectScreen(0);
        // Sorting order 10 is paired with the reset to 0 in OnExit; any new value here needs the
        // matching reset there.
        MainMenu.instance.GetComponentInChildren<HeroTeamUI>().SetAllModelSortingOrder(10);

        // The team's colliders are switched off for this talk-only step. OnExit switches them back
        // on, and without that the team would stay unclickable after the tutorial moves on.
        TutorialSystem.EnableAllCollider("ShowStageShortcutUI/HeroTeam", false);

        // tt is not kept in a field; OnExit removes the overlay through
        // TutorialSystem.DestroyTutorialTemplate instead of through this reference.
        var tt = TutorialSystem.CreateTutorialTemplate().GetComponent<TutorialTemplate>();
        tt.SetDialog("这是您当前出战的阵容，最多可以率领5个英雄出战哦！");
        // True here, while the steps that point at a slot, card or button pass false. Either way,
        // the state changes only in ToNextTutorial.
        tt.ConinueOnAnywhereClick(true);
        tt.ToggleTargetOn("ShowStageShortcutUI/HeroTeam", false);
        tt.setPos(TutorialTemplate.position.Top);
    }

    /// <summary>
    /// This has to reverse every change OnEntry made to shared UI, because HeroTeamUI and its
    /// colliders live on after this state is gone.
    /// </summary>
    protected override void OnExit(TutorialStateMachine fsm)
    {
        TutorialSystem.EnableAllCollider("ShowStageShortcutUI/HeroTeam", true);

        TutorialSystem.DestroyTutorialTemplate();
        MainMenu.instance.GetComponentInChildren<HeroTeamUI>().SetAllModelSortingOrder(0);
    }

    /// <summary>
    /// The UpdateEvent cast feeds nothing. The reaction returns Forward and never calls Transit, so
    /// the step stays where it is.
    /// </summary>
    StateChart.EResult Update(TutorialStateMachine fsm, StateChart.IEvent ievt)
    {
        UpdateEvent update = ievt as UpdateEvent;
        return StateChart.EResult.Forward;
    }

    /// <summary>
    /// Returns Transit's result, so the state machine receives the transition to Set6 rather than
    /// Forward.
    /// </summary>
    StateChart.EResult ToNextTutorial(TutorialStateMachine fsm, StateChart.IEvent ievt)
    {
        Debug.Log("jump to next tutorial");
        return fsm.Transit(typeof(TutorialMainMenutearmSet6));
    }

    /// <summary>
    /// Logs only; a TutorialSpecialCaseEvent leaves the step and its overlay untouched.
    /// </summary>
    StateChart.EResult OurSpecialCase(TutorialStateMachine fsm, StateChart.IEvent ievt)
    {
        Debug.Log("some special case to do....");
        return StateChart.EResult.Forward;
    }
}

/// <summary>
/// Highlights team slot index 0 while explaining the leader position, then advances to Set7.
/// </summary>
public class TutorialMainMenutearmSet6 : StateChart.IState<TutorialStateMachine>
{
    public TutorialMainMenutearmSet6(StateChart.IState<TutorialStateMachine> outer)
        : base(outer)
    {
        Bind(typeof(UpdateEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(Update));
        Bind(typeof(ToTutorialNextEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(ToNextTutorial));
        Bind(typeof(TutorialSpecialCaseEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(OurSpecialCase));
    }

    protected override void OnEntry(TutorialStateMachine fsm)
    {
        GameManager.GetInstance().CurrentPlayer.TutorialStep = TutorialStep.tearmSet_7;
        // Slot 0 is looked up again in OnExit rather than saved, so the team layout must not
        // change between entry and exit or the reset lands on a different slot.
        var slot = MainMenu.instance.GetComponentInChildren<HeroTeamUI>().GetSlotUIByIndex(0);
        // This raises only this slot's model to order 10, not the whole team as Set5 did; OnExit
        // sets it back to 0.
        slot.GetComponentInChildren<CardModelTemplate>().SetModelSordingOrder(10);

        var tt = TutorialSystem.CreateTutorialTemplate().GetComponent<TutorialTemplate>();
        tt.SetDialog("这是队长的位置，队长可能会被其他玩家雇佣而获得友情点数哦！");
        tt.ConinueOnAnywhereClick(true);
        // The slot object is passed here, whereas Set5 targets a hierarchy path string.
        tt.ToggleTargetOn(slot, false);
        tt.setPos(TutorialTemplate.position.Top);
    }

    protected override void OnExit(TutorialStateMachine fsm)
    {
        // This must use the same index as OnEntry (0), or the raised model keeps order 10.
        var slot = MainMenu.instance.GetComponentInChildren<HeroTeamUI>().GetSlotUIByIndex(0);
        slot.GetComponentInChildren<CardModelTemplate>().SetModelSordingOrder(0);

        TutorialSystem.DestroyTutorialTemplate();
    }

    StateChart.EResult Update(TutorialStateMachine fsm, StateChart.IEvent ievt)
    {
        UpdateEvent update = ievt as UpdateEvent;
        return StateChart.EResult.Forward;
    }

    StateChart.EResult ToNextTutorial(TutorialStateMachine fsm, StateChart.IEvent ievt)
    {
        Debug.Log("jump to next tutorial");
        return fsm.Transit(typeof(TutorialMainMenutearmSet7));
    }

    StateChart.EResult OurSpecialCase(TutorialStateMachine fsm, StateChart.IEvent ievt)
    {
        Debug.Log("some special case to do....");
        return StateChart.EResult.Forward;
    }
}



/// <summary>
/// Explains leadership with an outlined target and the dialog at middleBottom. It changes no shared
/// UI, so OnExit only destroys the overlay.
/// </summary>
public class TutorialMainMenutearmSet7 : StateChart.IState<TutorialStateMachine>
{
    public TutorialMainMenutearmSet7(StateChart.IState<TutorialStateMachine> outer)
        : base(outer)
    {
        Bind(typeof(UpdateEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(Update));
        Bind(typeof(ToTutorialNextEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(ToNextTutorial));
        Bind(typeof(TutorialSpecialCaseEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(OurSpecialCase));
    }

    protected override void OnEntry(TutorialStateMachine fsm)
    {
        // Stores tearmSet_8 for class Set7, keeping the one-ahead offset.
        GameManager.GetInstance().CurrentPlayer.TutorialStep = TutorialStep.tearmSet_8;
        var tt = TutorialSystem.CreateTutorialTemplate().GetComponent<TutorialTemplate>();
        tt.SetDialog("这是您当前的领导力，这说明您能率领的所有英雄的能力。当您升级的时候领导力 也会提升！");
        tt.ConinueOnAnywhereClick(true);
        tt.ToggleTargetOn("ShowStageShortcutUI/Leadership", false);
        tt.TargetOutline(true);
        tt.setPos(TutorialTemplate.position.middleBottom);
    }

    protected override void OnExit(TutorialStateMachine fsm)
    {
        TutorialSystem.DestroyTutorialTemplate();
    }

    StateChart.EResult Update(TutorialStateMachine fsm, StateChart.IEvent ievt)
    {
        UpdateEvent update = ievt as UpdateEvent;
        return StateChart.EResult.Forward;
    }

    StateChart.EResult ToNextTutorial(TutorialStateMachine fsm, StateChart.IEvent ievt)
    {
        Debug.Log("jump to next tutorial");
        // Goes to Set8, the first step after Set5 that waits on a specific slot instead of any
        // tap.
        return fsm.Transit(typeof(TutorialMainMenutearmSet8));
    }

    StateChart.EResult OurSpecialCase(TutorialStateMachine fsm, StateChart.IEvent ievt)
    {
        Debug.Log("some special case to do....");
        return StateChart.EResult.Forward;
    }
}


/// <summary>
/// Points an arrow at team slot index 1. Continue-anywhere is off, so only a ToTutorialNextEvent
/// reaching this state moves on to Set9.
/// </summary>
public class TutorialMainMenutearmSet8 : StateChart.IState<TutorialStateMachine>
{
    public TutorialMainMenutearmSet8(StateChart.IState<TutorialStateMachine> outer)
        : base(outer)
    {
        Bind(typeof(UpdateEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(Update));
        Bind(typeof(ToTutorialNextEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(ToNextTutorial));
        Bind(typeof(TutorialSpecialCaseEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(OurSpecialCase));
    }

    protected override void OnEntry(TutorialStateMachine fsm)
    {
        GameManager.GetInstance().CurrentPlayer.TutorialStep = TutorialStep.tearmSet_9;
        // Same HeroTeamUI search as Set6, run from MainMenu.instance.gameObject, but with slot
        // index 1. OnExit repeats index 1 to undo the order change.
        var slot = MainMenu.instance.gameObject.GetComponentInChildren<HeroTeamUI>().GetSlotUIByIndex(1);
        slot.GetComponentInChildren<CardModelTemplate>().SetModelSordingOrder(10);

        var tt = TutorialSystem.CreateTutorialTemplate().GetComponent<TutorialTemplate>();
        tt.SetDialog("点击阵容中英 雄的位置就可以增加或者更换英雄的！");
        tt.ConinueOnAnywhereClick(false);
        tt.ToggleTargetOn(slot, false);
        // The arrow goes below the slot with 0 as its last argument; Set10 places its arrow above
        // with 8.
        tt.TargetArrow(true, PointerArrow.AboveBellow.below, 0);
        tt.setPos(TutorialTemplate.position.Top);
    }

    protected override void OnExit(TutorialStateMachine fsm)
    {
        var slot = MainMenu.instance.gameObject.GetComponentInChildren<HeroTeamUI>().GetSlotUIByIndex(1);
        slot.GetComponentInChildren<CardModelTemplate>().SetModelSordingOrder(0);

        TutorialSystem.DestroyTutorialTemplate();
    }

    StateChart.EResult Update(TutorialStateMachine fsm, StateChart.IEvent ievt)
    {
        UpdateEvent update = ievt as UpdateEvent;
        return StateChart.EResult.Forward;
    }

    StateChart.EResult ToNextTutorial(TutorialStateMachine fsm, StateChart.IEvent ievt)
    {
        Debug.Log("jump to next tutorial");
        return fsm.Transit(typeof(TutorialMainMenutearmSet9));
    }

    StateChart.EResult OurSpecialCase(TutorialStateMachine fsm, StateChart.IEvent ievt)
    {
        Debug.Log("some special case to do....");
        return StateChart.EResult.Forward;
    }
}


/// <summary>
/// Talk-only step with no target and the dialog in the middle. It stores tearmSet_10, and Set10
/// writes that same value again.
/// </summary>
public class TutorialMainMenutearmSet9 : StateChart.IState<TutorialStateMachine>
{
    public TutorialMainMenutearmSet9(StateChart.IState<TutorialStateMachine> outer)
        : base(outer)
    {
        Bind(typeof(UpdateEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(Update));
        Bind(typeof(ToTutorialNextEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(ToNextTutorial));
        Bind(typeof(TutorialSpecialCaseEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(OurSpecialCase));
    }

    protected override void OnEntry(TutorialStateMachine fsm)
    {
        GameManager.GetInstance().CurrentPlayer.TutorialStep = TutorialStep.tearmSet_10;
        var tt = TutorialSystem.CreateTutorialTemplate().GetComponent<TutorialTemplate>();
        tt.SetDialog("选择你需要更换的英雄。当你领导力不足以携带英雄时，该英雄就不可点。");
        tt.ConinueOnAnywhereClick(true);
        tt.setPos(TutorialTemplate.position.middle);
    }

    protected override void OnExit(TutorialStateMachine fsm)
    {
        TutorialSystem.DestroyTutorialTemplate();
    }

    StateChart.EResult Update(TutorialStateMachine fsm, StateChart.IEvent ievt)
    {
        UpdateEvent update = ievt as UpdateEvent;
        return StateChart.EResult.Forward;
    }

    StateChart.EResult ToNextTutorial(TutorialStateMachine fsm, StateChart.IEvent ievt)
    {
        Debug.Log("jump to next tutorial");
        // Moves to Set10, which needs a card already present in the pocket grid.
        return fsm.Transit(typeof(TutorialMainMenutearmSet10));
    }

    StateChart.EResult OurSpecialCase(TutorialStateMachine fsm, StateChart.IEvent ievt)
    {
        Debug.Log("some special case to do....");
        return StateChart.EResult.Forward;
    }
}




/// <summary>
/// Points an arrow at the pocket card at grid index 1 and waits; continue-anywhere is off.
/// </summary>
public class TutorialMainMenutearmSet10 : StateChart.IState<TutorialStateMachine>
{
    public TutorialMainMenutearmSet10(StateChart.IState<TutorialStateMachine> outer)
        : base(outer)
    {
        Bind(typeof(UpdateEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(Update));
        Bind(typeof(ToTutorialNextEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(ToNextTutorial));
        Bind(typeof(TutorialSpecialCaseEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(OurSpecialCase));
    }

    protected override void OnEntry(TutorialStateMachine fsm)
    {
        GameManager.GetInstance().CurrentPlayer.TutorialStep = TutorialStep.tearmSet_10;
        // The card is read once at entry, so PocketUI.Instance must already return a card for
        // index 1 when this state starts.
        var card = PocketUI.Instance.GetCardByGridIndex(1).gameObject;

        var tt = TutorialSystem.CreateTutorialTemplate().GetComponent<TutorialTemplate>();
        tt.SetDialog("选择一个强力的英雄吧。");
        tt.ConinueOnAnywhereClick(false);
        tt.ToggleTargetOn(card, false);
        tt.TargetArrow(true, PointerArrow.AboveBellow.above, 8);
        tt.setPos(TutorialTemplate.position.middle);
    }

    protected override void OnExit(TutorialStateMachine fsm)
    {
        TutorialSystem.DestroyTutorialTemplate();
    }

    StateChart.EResult Update(TutorialStateMachine fsm, StateChart.IEvent ievt)
    {
        UpdateEvent update = ievt as UpdateEvent;
        return StateChart.EResult.Forward;
    }

    StateChart.EResult ToNextTutorial(TutorialStateMachine fsm, StateChart.IEvent ievt)
    {
        Debug.Log("jump to next tutorial");
        return fsm.Transit(typeof(TutorialMainMenutearmSet11));
    }

    StateChart.EResult OurSpecialCase(TutorialStateMachine fsm, StateChart.IEvent ievt)
    {
        Debug.Log("some special case to do....");
        return StateChart.EResult.Forward;
    }
}







/// <summary>
/// Targets the confirm button of the CardInfoShowUI on screen[7]. Unlike most steps it calls no
/// setPos, so the template gets no position from this state.
/// </summary>
public class TutorialMainMenutearmSet11 : StateChart.IState<TutorialStateMachine>
{
    public TutorialMainMenutearmSet11(StateChart.IState<TutorialStateMachine> outer)
        : base(outer)
    {
        Bind(typeof(UpdateEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(Update));
        Bind(typeof(ToTutorialNextEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(ToNextTutorial));
        Bind(typeof(TutorialSpecialCaseEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(OurSpecialCase));
    }

    protected override void OnEntry(TutorialStateMachine fsm)
    {
        // Stores tearmSet_12, so Set12, which writes no step, leaves the player at tearmSet_12.
        GameManager.GetInstance().CurrentPlayer.TutorialStep = TutorialStep.tearmSet_12;

        // Depends on screen[7] carrying CardInfoShowUI; if MainMenu's screen order changes, this
        // lookup breaks.
        var card = MainMenu.instance.screen[7].GetComponent<CardInfoShowUI>().GetButtonConfirm();

        var tt = TutorialSystem.CreateTutorialTemplate().GetComponent<TutorialTemplate>();
        tt.SetDialog("这是你选择英雄的详细信息，请确认。");
        tt.ConinueOnAnywhereClick(false);
        tt.ToggleTargetOn(card, false);
    }

    protected override void OnExit(TutorialStateMachine fsm)
    {
        TutorialSystem.DestroyTutorialTemplate();
    }

    StateChart.EResult Update(TutorialStateMachine fsm, StateChart.IEvent ievt)
    {
        UpdateEvent update = ievt as UpdateEvent;
        return StateChart.EResult.Forward;
    }

    StateChart.EResult ToNextTutorial(TutorialStateMachine fsm, StateChart.IEvent ievt)
    {
        Debug.Log("jump to next tutorial");
        return fsm.Transit(typeof(TutorialMainMenutearmSet12));
    }

    StateChart.EResult OurSpecialCase(TutorialStateMachine fsm, StateChart.IEvent ievt)
    {
        Debug.Log("some special case to do....");
        return StateChart.EResult.Forward;
    }
}


/// <summary>
/// Points at the Battle shortcut button with the dialog at the bottom, and advances to Set13.
/// </summary>
public class TutorialMainMenutearmSet12 : StateChart.IState<TutorialStateMachine>
{
    public TutorialMainMenutearmSet12(StateChart.IState<TutorialStateMachine> outer)
        : base(outer)
    {
        Bind(typeof(UpdateEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(Update));
        Bind(typeof(ToTutorialNextEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(ToNextTutorial));
        Bind(typeof(TutorialSpecialCaseEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(OurSpecialCase));
    }

    protected override void OnEntry(TutorialStateMachine fsm)
    {
        var tt = TutorialSystem.CreateTutorialTemplate().GetComponent<TutorialTemplate>();
        tt.SetDialog("殿下，率领您的队伍出击吧！我们已经迫不及待了！");
        tt.ConinueOnAnywhereClick(false);
        // GetComponent runs on MainMenu.instance itself, not on its children, so MainWindowUI must
        // sit on that same GameObject.
        ShowStageShortcutUI uiShortcut = MainMenu.instance.GetComponent<MainWindowUI>().GetShowStageShortcutUI();
        tt.ToggleTargetOn(uiShortcut.GetShortcutButton(EShortcutButton.Battle), false);
        tt.setPos(TutorialTemplate.position.bottom);
    }

    protected override void OnExit(TutorialStateMachine fsm)
    {
        TutorialSystem.DestroyTutorialTemplate();
    }

    StateChart.EResult Update(TutorialStateMachine fsm, StateChart.IEvent ievt)
    {
        UpdateEvent update = ievt as UpdateEvent;
        return StateChart.EResult.Forward;
    }

    StateChart.EResult ToNextTutorial(TutorialStateMachine fsm, StateChart.IEvent ievt)
    {
        Debug.Log("jump to next tutorial");
        return fsm.Transit(typeof(TutorialMainMenutearmSet13));
    }

    StateChart.EResult OurSpecialCase(TutorialStateMachine fsm, StateChart.IEvent ievt)
    {
        Debug.Log("some special case to do....");
        return StateChart.EResult.Forward;
    }
}



/// <summary>
/// Asks the player to enter an area from the AdventureUI grid on screen[1]. It binds
/// TutorialLevelListLoadEvent in place of TutorialSpecialCaseEvent so the overlay can be rebuilt
/// after the list loads.
/// </summary>
public class TutorialMainMenutearmSet13 : StateChart.IState<TutorialStateMachine>
{
    public TutorialMainMenutearmSet13(StateChart.IState<TutorialStateMachine> outer)
        : base(outer)
    {
        Bind(typeof(UpdateEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(Update));
        Bind(typeof(ToTutorialNextEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(ToNextTutorial));
        Bind(typeof(TutorialLevelListLoadEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(LevelListLoad));
    }

    protected override void OnEntry(TutorialStateMachine fsm)
    {
        // MainMenu.OnScene moves on at this stored step: the scene item's click rebuilds the list
        // (its own trigger is gone before it hears the click).
        GameManager.GetInstance().CurrentPlayer.TutorialStep = TutorialStep.tearmSet_14;
        // The grid is fetched here and fetched again in LevelListLoad, so each overlay aims at the
        // grid as it is at that moment.
        var grid = MainMenu.instance.screen[1].GetComponent<AdventureUI>().GetItemGrid();

        var tt = TutorialSystem.CreateTutorialTemplate().GetComponent<TutorialTemplate>();
        tt.SetDialog("进入这个地区吧，每个地区都有不同的战斗等待着您哦");
        tt.ConinueOnAnywhereClick(false);
        tt.ToggleTargetOn(grid, false);
        tt.setPos(TutorialTemplate.position.middleTop);
    }

    protected override void OnExit(TutorialStateMachine fsm)
    {
        TutorialSystem.DestroyTutorialTemplate();
    }

    StateChart.EResult Update(TutorialStateMachine fsm, StateChart.IEvent ievt)
    {
        UpdateEvent update = ievt as UpdateEvent;
        return StateChart.EResult.Forward;
    }

    StateChart.EResult ToNextTutorial(TutorialStateMachine fsm, StateChart.IEvent ievt)
    {
        Debug.Log("jump to next tutorial");
        // Set14 highlights this same AdventureUI grid on entry, so the area list stays lit across
        // the change.
        return fsm.Transit(typeof(TutorialMainMenutearmSet14));
    }

    /// <summary>
    /// Destroys the current overlay before creating the next one, then rebuilds it with the same
    /// dialog and a freshly fetched grid. No setPos is called, so the rebuilt template does not get
    /// OnEntry's middleTop setting. It returns Forward, so the step does not change.
    /// </summary>
    StateChart.EResult LevelListLoad(TutorialStateMachine fsm, StateChart.IEvent ievt)
    {
        TutorialSystem.DestroyTutorialTemplate();
        var grid = MainMenu.instance.screen[1].GetComponent<AdventureUI>().GetItemGrid();
        Debug.Log("Loaded Level List");
        var tt = TutorialSystem.CreateTutorialTemplate().GetComponent<TutorialTemplate>();
        tt.SetDialog("进入这个地区吧，每个地区都有不同的战斗等待着您哦");
        tt.ConinueOnAnywhereClick(false);
        tt.ToggleTargetOn(grid, false);
        return StateChart.EResult.Forward;
    }
}

/// <summary>
/// Highlights the adventure grid on entry, then retargets child "1" of MainMenu.instance.gameList
/// once TutorialLevelListLoadEvent is handled. Advances to Set15.
/// </summary>
public class TutorialMainMenutearmSet14 : StateChart.IState<TutorialStateMachine>
{
    public TutorialMainMenutearmSet14(StateChart.IState<TutorialStateMachine> outer)
        : base(outer)
    {
        Bind(typeof(UpdateEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(Update));
        Bind(typeof(ToTutorialNextEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(ToNextTutorial));
        Bind(typeof(TutorialLevelListLoadEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(LevelListLoad));

    }

    protected override void OnEntry(TutorialStateMachine fsm)
    {
        // LevelListLoad writes tearmSet_15 again, so the value also holds when a later list load
        // triggers that reaction on its own.
        GameManager.GetInstance().CurrentPlayer.TutorialStep = TutorialStep.tearmSet_15;
        var grid = MainMenu.instance.screen[1].GetComponent<AdventureUI>().GetItemGrid();
        var tt = TutorialSystem.CreateTutorialTemplate().GetComponent<TutorialTemplate>();
        tt.SetDialog("点击进入战斗小关卡。每完成一个小关卡，就会有新小关卡开启哦！");
        tt.ConinueOnAnywhereClick(false);
        tt.ToggleTargetOn(grid, false);
        tt.setPos(TutorialTemplate.position.middleTop);
        // Raised from inside OnEntry. If TutorialSystem delivers it to this state, LevelListLoad
        // at once swaps the overlay just built for one aimed at the level list.
        TutorialSystem.Instance.ProcessEvent(new TutorialLevelListLoadEvent());
    }

    protected override void OnExit(TutorialStateMachine fsm)
    {
        TutorialSystem.DestroyTutorialTemplate();
    }

    StateChart.EResult Update(TutorialStateMachine fsm, StateChart.IEvent ievt)
    {
        // No cast and no work; the step stays put.
        return StateChart.EResult.Forward;
    }

    StateChart.EResult ToNextTutorial(TutorialStateMachine fsm, StateChart.IEvent ievt)
    {
        Debug.Log("jump to next tutorial");
        return fsm.Transit(typeof(TutorialMainMenutearmSet15));
    }

    /// <summary>
    /// Same destroy-then-create order as in Set13. Here the target is gameList's child rather than
    /// the AdventureUI grid, and no setPos is called.
    /// </summary>
    StateChart.EResult LevelListLoad(TutorialStateMachine fsm, StateChart.IEvent ievt)
    {
        TutorialSystem.DestroyTutorialTemplate();
        GameManager.GetInstance().CurrentPlayer.TutorialStep = TutorialStep.tearmSet_15;
        var grid = MainMenu.instance.gameList;
        var tt = TutorialSystem.CreateTutorialTemplate().GetComponent<TutorialTemplate>();
        tt.SetDialog("点击进入战斗小关卡。每完成一个小关卡，就会有新小关卡开启哦！");
        tt.ConinueOnAnywhereClick(false);
        // Transform.FindChild returns null when gameList has no child named "1", and .gameObject
        // would then fail, so the level list must be filled before this event arrives.
        tt.ToggleTargetOn(grid.transform.FindChild("1").gameObject, false);
        return StateChart.EResult.Forward;
    }
}



/// <summary>
/// Talk-only note about hiring other players' heroes, with continue-anywhere on. Stores no step, so
/// the player stays at tearmSet_15.
/// </summary>
public class TutorialMainMenutearmSet15 : StateChart.IState<TutorialStateMachine>
{
    public TutorialMainMenutearmSet15(StateChart.IState<TutorialStateMachine> outer)
        : base(outer)
    {
        Bind(typeof(UpdateEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(Update));
        Bind(typeof(ToTutorialNextEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(ToNextTutorial));
        Bind(typeof(TutorialLevelListLoadEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(LevelListLoad));
    }

    protected override void OnEntry(TutorialStateMachine fsm)
    {
        var tt = TutorialSystem.CreateTutorialTemplate().GetComponent<TutorialTemplate>();
        tt.SetDialog("战斗前，可以雇佣其他玩家的英雄来帮忙哦！");
        tt.ConinueOnAnywhereClick(true);
        tt.ToggleTargetOn(string.Empty, false);
        tt.setPos(TutorialTemplate.position.middleBottom);
    }

    protected override void OnExit(TutorialStateMachine fsm)
    {
        TutorialSystem.DestroyTutorialTemplate();
    }

    StateChart.EResult Update(TutorialStateMachine fsm, StateChart.IEvent ievt)
    {
        UpdateEvent update = ievt as UpdateEvent;
        return StateChart.EResult.Forward;
    }

    StateChart.EResult ToNextTutorial(TutorialStateMachine fsm, StateChart.IEvent ievt)
    {
        Debug.Log("jump to next tutorial");
        return fsm.Transit(typeof(TutorialMainMenutearmSet16));
    }

    /// <summary>
    /// Takes TutorialLevelListLoadEvent without acting on it, so a list reload during this step
    /// leaves the overlay as it is.
    /// </summary>
    StateChart.EResult LevelListLoad(TutorialStateMachine fsm, StateChart.IEvent ievt)
    {
        return StateChart.EResult.Forward;
    }
}

/// <summary>
/// Friend-selection step. Either ToTutorialNextEvent or TutorialSelectFriend moves on to Set17,
/// because both are bound to the same ToNextTutorial.
/// </summary>
public class TutorialMainMenutearmSet16 : StateChart.IState<TutorialStateMachine>
{
    public TutorialMainMenutearmSet16(StateChart.IState<TutorialStateMachine> outer)
        : base(outer)
    {
        Bind(typeof(UpdateEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(Update));
        Bind(typeof(ToTutorialNextEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(ToNextTutorial));
        Bind(typeof(TutorialSelectFriend), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(ToNextTutorial));
        Bind(typeof(TutorialLevelListLoadEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(LevelListLoad));
    }

    protected override void OnEntry(TutorialStateMachine fsm)
    {
        // Friend attributes are hidden on screen[13] and shown again in OnExit. The grid below is
        // found instead with GetComponentInChildren<SelectFriendMenu>, which returns the first
        // active match under MainMenu.
        MainMenu.instance.screen[13].GetComponent<SelectFriendMenu>().EnableShowFriendAttribute(false);
        var grid = MainMenu.instance.transform.GetComponentInChildren<SelectFriendMenu>().GetFriendGrid().gameObject;
        Debug.Log("Loaded Friend List");
        var tt = TutorialSystem.CreateTutorialTemplate().GetComponent<TutorialTemplate>();
        tt.SetDialog("点击出战来开始战斗吧！");
        tt.ConinueOnAnywhereClick(false);
        // Transform.GetChild(0) throws when the grid has no children, so the friend list must be
        // filled before this state is entered.
        tt.ToggleTargetOn(grid.transform.GetChild(0).gameObject, false);
    }

    protected override void OnExit(TutorialStateMachine fsm)
    {
        MainMenu.instance.screen[13].GetComponent<SelectFriendMenu>().EnableShowFriendAttribute(true);
        TutorialSystem.DestroyTutorialTemplate();
    }

    StateChart.EResult Update(TutorialStateMachine fsm, StateChart.IEvent ievt)
    {
        UpdateEvent update = ievt as UpdateEvent;
        return StateChart.EResult.Forward;
    }

    StateChart.EResult ToNextTutorial(TutorialStateMachine fsm, StateChart.IEvent ievt)
    {
        Debug.Log("jump to next tutorial");
        // Goes to Set17, which reacts only to TutorialTeamBeforeFightEvent.
        return fsm.Transit(typeof(TutorialMainMenutearmSet17));
    }

    StateChart.EResult LevelListLoad(TutorialStateMachine fsm, StateChart.IEvent ievt)
    {
        return StateChart.EResult.Forward;
    }
}





/// <summary>
/// Event type with no data. Set17 binds it as its only way forward.
/// </summary>
public class TutorialTeamBeforeFightEvent : StateChart.IEvent
{
}

/// <summary>
/// Drag step on the confirm-hero element list. Only TutorialTeamBeforeFightEvent is bound, so
/// ToTutorialNextEvent and UpdateEvent get no reaction in this state.
/// </summary>
public class TutorialMainMenutearmSet17 : StateChart.IState<TutorialStateMachine>
{
    public TutorialMainMenutearmSet17(StateChart.IState<TutorialStateMachine> outer)
        : base(outer)
    {
        Bind(typeof(TutorialTeamBeforeFightEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(ToNextTutorial));
    }

    protected override void OnEntry(TutorialStateMachine fsm)
    {
        var tt = TutorialSystem.CreateTutorialTemplate().GetComponent<TutorialTemplate>();
        tt.ConinueOnAnywhereClick(false);
        tt.SetDialog("Drag the guy ** FIX TO ALLOW NO SIGNS **");
        tt.ToggleTargetOn("Hero/ConfirmHero/HeroElementList", false);
        // Uses the float overload of setPos rather than a TutorialTemplate.position value.
        tt.setPos(800f);
        // Adds the dragAnim extra to this template; OnExit only destroys the template and makes no
        // separate call to turn it off.
        tt.enableOther(TutorialTemplate.other.dragAnim);
    }

    protected override void OnExit(TutorialStateMachine fsm)
    {
        TutorialSystem.DestroyTutorialTemplate();
    }

    StateChart.EResult ToNextTutorial(TutorialStateMachine fsm, StateChart.IEvent ievt)
    {
        Debug.Log("jump to next tutorial");
        return fsm.Transit(typeof(TutorialMainMenutearmSet18));
    }

}


/// <summary>
/// Targets the confirm-hero button. On exit it sets two TutorialSystem flags and calls
/// MainMenu.instance.OnIsWar, then transits to SecondBattleTimeChangeState.
/// </summary>
public class TutorialMainMenutearmSet18 : StateChart.IState<TutorialStateMachine>
{
    public TutorialMainMenutearmSet18(StateChart.IState<TutorialStateMachine> outer)
        : base(outer)
    {
        Bind(typeof(UpdateEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(Update));
        Bind(typeof(ToTutorialNextEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(ToNextTutorial));
        Bind(typeof(TutorialSpecialCaseEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(OurSpecialCase));
    }

    protected override void OnEntry(TutorialStateMachine fsm)
    {
        var tt = TutorialSystem.CreateTutorialTemplate().GetComponent<TutorialTemplate>();
        tt.SetDialog("点击出战来开始战斗吧！");
        tt.ConinueOnAnywhereClick(false);
        tt.ToggleTargetOn("Hero/ConfirmHero/btnComfirmHero", false);
    }

    protected override void OnExit(TutorialStateMachine fsm)
    {
        TutorialSystem.DestroyTutorialTemplate();
        // Both flags are set before OnIsWar runs, so anything that call reads already sees them as
        // true. All of this sits in OnExit, so it runs whenever the machine leaves this state.
        TutorialSystem.isSpeedTutorial = true;
        TutorialSystem.isMainMenu2 = true;
        MainMenu.instance.OnIsWar();
    }

    StateChart.EResult Update(TutorialStateMachine fsm, StateChart.IEvent ievt)
    {
        UpdateEvent update = ievt as UpdateEvent;
        return StateChart.EResult.Forward;
    }

    StateChart.EResult ToNextTutorial(TutorialStateMachine fsm, StateChart.IEvent ievt)
    {
        Debug.Log("jump to next tutorial");
        // The transition leaves this file's series and goes to SecondBattleTimeChangeState.
        return fsm.Transit(typeof(SecondBattleTimeChangeState));
    }

    StateChart.EResult OurSpecialCase(TutorialStateMachine fsm, StateChart.IEvent ievt)
    {
        Debug.Log("some special case to do....");
        return StateChart.EResult.Forward;
    }
}
#endregion
