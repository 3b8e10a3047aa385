// Stand-in for the Battle scene: BattleLogic with its BattleControl, header, question panel, curtain, end story and tutorial, and the prefab parts the code indexes.
using UnityEngine;

public static partial class Scenes
{
    static partial void RegisterBattle()
    {
        PlayerLoop.SetArrayLength(typeof(BattleLogic), "music", 3);
        PlayerLoop.SetArrayLength(typeof(BattleLogic), "introductionScreen", 14);
        PlayerLoop.SetArrayLength(typeof(BattleLogic), "_specialModeResultText", 3);
        PlayerLoop.SetArrayLength(typeof(BattleControl), "soundEffects", 8);
        PlayerLoop.SetArrayLength(typeof(BattleControl), "shaders", 2);
        PlayerLoop.SetArrayLength(typeof(BattleControl), "bigPoint", 5);
        PlayerLoop.SetArrayLength(typeof(BattleControl), "crazyPonint", 5);
        PlayerLoop.SetArrayLength(typeof(CardControl), "characterModels", 4);
        PlayerLoop.RegisterScene(Constants.BATTLE_SCREEN, () =>
        {
            UIRoot();
            const string L = "UI Root/Camera/BattleLogic", C = L + "/BattleControl";
            BattleLogic logic = PlayerLoop.CreateSceneObject(L, typeof(BattleLogic)).GetComponent<BattleLogic>();
            BattleControl control = PlayerLoop.CreateSceneObject(C, typeof(BattleControl), typeof(Animation)).GetComponent<BattleControl>();
            control.cardCount = 1;   // inspector value: the tutorial's one sure card drop from monster 95
            PlayerLoop.CreateSceneObject(L + "/CurtainAnimation", typeof(CurtainAnimation));
            PlayerLoop.CreateSceneObject(L + "/HeaderControl", typeof(HeaderControl));
            // The question panel; the tutorial finds the answer grid and the timer by these paths.
            PlayerLoop.CreateSceneObject(L + "/QuestionArea", typeof(BattleQuestionUI));
            logic.optionList = PlayerLoop.CreateSceneObject(L + "/QuestionArea/AnswersPanel/DragPanel/AnswerGrid");
            PlayerLoop.CreateSceneObject(L + "/QuestionArea/TimerAnswerArea");
            PlayerLoop.CreateSceneObject(L + "/EndStory", typeof(EndStory));
            PlayerLoop.CreateSceneObject(L + "/BattleRoundAnimation", typeof(BattleRoundAnimation));
            PlayerLoop.CreateSceneObject("UI Root/Camera/TutorialSystemUI", typeof(TutorialSystemUI));
            // The pause popup starts hidden (the other popups are hidden by the code).
            logic.pausePopup = PlayerLoop.CreateSceneObject(L + "/pausePopup", typeof(PausePopup));
            logic.pausePopup.SetActive(false);
            // Its music and sound toggles run BattleLogic's handlers.
            logic.musicAct = PlayerLoop.CreateSceneObject(L + "/pausePopup/musicAct", typeof(UIToggle)).GetComponent<UIToggle>();
            logic.soundAct = PlayerLoop.CreateSceneObject(L + "/pausePopup/soundAct", typeof(UIToggle)).GetComponent<UIToggle>();
            logic.musicAct.onChange.Add(new EventDelegate(logic.OnMusicToggleClicked));
            logic.soundAct.onChange.Add(new EventDelegate(logic.OnBattleSoundToggleClicked));

            // Parts whose children the code indexes get roots of their own: a widget placed under the UI Root would be
            // taken by every field of its type there (the filler reuses components the builder placed).
            // The hero cards of the tutorial pick, in its popup (hidden with it): child 4 is the selection mark, child 6 the name label (the candidate's name).
            logic.ChooseHeroPopup = PlayerLoop.CreateSceneObject(L + "/ChooseHeroPopup");
            logic.heroReplace = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                logic.heroReplace[i] = BattlePart(L + "/ChooseHeroPopup/CardItem" + i, 6);
                PlayerLoop.CreateSceneObject(L + "/ChooseHeroPopup/CardItem" + i + "/child6", typeof(UILabel)).GetComponent<UILabel>().text = GameManager.GetInstance().CharacterContainer.GetCharacter(Constants.CANDIDATE_HERO_ID[i], 1).Name;
            }
            logic.tutorialScene = BattlePart(L + "/tutorialScene", 4);
            // The tutorial's word list sits on its word screen; a row: child 1 the word label, child 0 the other.
            logic.wordScreen = PlayerLoop.CreateSceneObject(L + "/wordScreen");
            logic.wordScreen.SetActive(false);
            logic.wordItemListTuto = PlayerLoop.CreateSceneObject(L + "/wordScreen/wordItemListTuto");
            // Its go-on button (shown when the list is filled) starts the tutorial battle.
            logic.goBattleBegin = Button(L + "/wordScreen/goBattleBegin", logic.gameObject, "TutoBattleNext");
            logic.wordItemTuto = PlayerLoop.CreateSceneObject("wordItemTuto");
            for (int i = 0; i < 2; i++) PlayerLoop.CreateSceneObject("wordItemTuto/child" + i, typeof(UILabel));
            // An answer button: the option (named by its index) holds the button that sends OnSelect, a sprite and a label.
            logic.optionItem = PlayerLoop.CreateSceneObject("optionItem");
            PlayerLoop.CreateSceneObject("optionItem/Button", typeof(UIButtonMessage), typeof(UISprite), typeof(BoxCollider)).GetComponent<UIButtonMessage>().functionName = "OnSelect";
            PlayerLoop.CreateSceneObject("optionItem/Label", typeof(UILabel));
            // The explanation: four labels (native example, English example, definition, pronunciation), "right" with the coin label at 1/1, "wrong".
            logic.exampleItem = PlayerLoop.CreateSceneObject("exampleItem");
            for (int i = 0; i < 4; i++) PlayerLoop.CreateSceneObject("exampleItem/" + i, typeof(UILabel));
            BattlePart("exampleItem/right", 1);
            BattlePart("exampleItem/right/child1", 1);
            PlayerLoop.CreateSceneObject("exampleItem/right/child1/child1", typeof(UILabel));
            PlayerLoop.CreateSceneObject("exampleItem/wrong");

            // The buttons of BattleLogic's private handlers; a hero card of the tutorial pick sends OnSelectHero with itself.
            Buttons(logic, "OnHelp", "OnRestart", "OnChangeBattleMode", "OnPause");
            // The quit button is the field the tutorial hides in its story and shows after its first win.
            logic.quitButton = Button(L + "/OnQuit", logic.gameObject, "OnQuit");
            // The voice and study buttons are the fields the code shows and hides per question (hidden until the first).
            logic.voiceButton = Button(L + "/OnVoice", logic.gameObject, "OnVoice");
            logic.StudyNewWordButton = Button(L + "/StudyNewWord", logic.gameObject, "StudyNewWord");
            logic.voiceButton.SetActive(false);
            logic.StudyNewWordButton.SetActive(false);
            // The won battle's button in the clear popup, the lost one's in the game-over popup, the cancel in the retry popup,
            // the pick's confirm in its popup (InitGame hides them; Win, the loss and the story's end show them).
            logic.clearPopup = Button(L + "/clearPopup/OnClear", logic.gameObject, "OnClear").transform.parent.gameObject;
            logic.gameOverPopup = Button(L + "/gameOverPopup/GotoWarEnd", logic.gameObject, "GotoWarEnd").transform.parent.gameObject;
            logic.retryPopup = Button(L + "/retryPopup/OnCancel", logic.gameObject, "OnCancel").transform.parent.gameObject;
            Button(L + "/ChooseHeroPopup/OnConfirmSelectHero", logic.gameObject, "OnConfirmSelectHero");
            // These two start hidden, as InitGame leaves them, so no tap reaches them before BattleLogic starts.
            logic.retryPopup.SetActive(false);
            logic.ChooseHeroPopup.SetActive(false);
            foreach (GameObject card in logic.heroReplace) card.AddComponent<UIEventTrigger>().onClick.Add(new EventDelegate(() => logic.SendMessage("OnSelectHero", card)));

            control.heroContainer = PlayerLoop.CreateSceneObject(C + "/HeroContainer");
            control.monsterContainer = PlayerLoop.CreateSceneObject(C + "/MonsterContainer");
            control.dropItem = PlayerLoop.CreateSceneObject("dropItem/child0/child0/child0", typeof(MeshRenderer)).transform.parent.parent.parent.gameObject;
            control.cardModel = BattleCard("cardModel");
            // The union banner.
            control.cardUnionAnimation = UnionBanner(C + "/cardUnionAnimation");
            // The round banner's clip calls ResetMonster when it ends, which asks the first question.
            AnimationClip showRound = new AnimationClip { name = "ShowRound" };
            showRound.AddEvent(new AnimationEvent { functionName = "ResetMonster", time = 1f });
            control.GetComponent<Animation>().AddClip(showRound, "ShowRound");
        });
    }

    // A card of the battle: CardControl with its HP bar (two sprites, the second the fill), talk bubble (label at 1), its own labels and the four model kinds (two children each).
    static GameObject BattleCard(string path)
    {
        CardControl card = PlayerLoop.CreateSceneObject(path, typeof(CardControl)).GetComponent<CardControl>();
        card.HpContainer = PlayerLoop.CreateSceneObject(path + "/HpContainer");
        PlayerLoop.CreateSceneObject(path + "/HpContainer/child0", typeof(UISprite));
        PlayerLoop.CreateSceneObject(path + "/HpContainer/child1", typeof(UISprite));
        card.talk = BattlePart(path + "/talk", 1);
        PlayerLoop.CreateSceneObject(path + "/talk/child1", typeof(UILabel));
        card.damageLabel = PlayerLoop.CreateSceneObject(path + "/damageLabel", typeof(UILabel)).GetComponent<UILabel>();
        card.wordLevelDamageLabel = PlayerLoop.CreateSceneObject(path + "/wordLevelDamageLabel", typeof(UILabel)).GetComponent<UILabel>();
        card.unionHpLabel = PlayerLoop.CreateSceneObject(path + "/unionHpLabel", typeof(UILabel)).GetComponent<UILabel>();
        card.unionAtkLabel = PlayerLoop.CreateSceneObject(path + "/unionAtkLabel", typeof(UILabel)).GetComponent<UILabel>();
        card.characterModels = new GameObject[4];
        for (int i = 0; i < 4; i++) card.characterModels[i] = BattlePart(path + "/model" + i, 2);
        return card.gameObject;
    }

    // A placeholder object with n children named by their index ("child0"…; a bare digit names the answer options, which the guide finds by name).
    static GameObject BattlePart(string path, int n)
    {
        GameObject g = PlayerLoop.CreateSceneObject(path);
        for (int i = 0; i < n; i++) PlayerLoop.CreateSceneObject(path + "/child" + i);
        return g;
    }
}
