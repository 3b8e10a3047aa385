/*
 * Runs the vocabulary battle screen. It shows a word question with option buttons, times the
 * answer, grades the pick, records word progress through WordScheduler and has BattleControl fight
 * with the graded result. BattleControl calls back through the delegates set in Start: Continue
 * ends a round and asks for the next question, Win loads the next battle, QuickAnswer starts quick
 * mode, and two more end crazy mode and clear combos. The shared state is Step, the answer timer
 * (startTimer, passedTime, timerActive, leftTime) and the combo counters, which Update, OnSelect,
 * OnHelp and StudyNewWord all read and change. A run starts with InitGame, then BattleBegin, then
 * LoadGuildInfo, then Tuto or LoadGuildInfoAfter, then NextBattle, with tutorial steps able to
 * branch off along the way.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

/// <summary>
/// Battle main logic.
/// </summary>
public class BattleLogic: BaseGUI
{
	/// <summary>
	/// Indexes into introductionScreen for ShowIntroduction, which turns on the entry at that index
	/// and hides every other one; within this class only TUT_CRAZY1 and TUT_CRAZY2 are ever passed.
	/// </summary>
	private const int TUT_BATTLE = 0;
	private const int TUT_QUESTION = 1;
	private const int TUT_ANSWER1 = 2;
	private const int TUT_ANSWER2 = 3;
	private const int TUT_TIMER1 = 4;
	private const int TUT_TIMER2 = 5;
	private const int TUT_TIMER3 = 6;
	private const int TUT_COMBO1 = 7;
	private const int TUT_COMBO2 = 8;
	private const int TUT_COMBO3 = 10;
	private const int TUT_COMBO4 = 11;
	private const int TUT_CRAZY1 = 12;
	private const int TUT_CRAZY2 = 13;
	/// <summary>
	/// Indexes into the music array for PlayMusic; MUSIC_WIN and MUSIC_OVER play at full music
	/// volume, MUSIC_BATTLE at the volume divided by 1.5.
	/// </summary>
	private const int MUSIC_BATTLE = 0;
	private const int MUSIC_WIN = 1;
	private const int MUSIC_OVER = 2;
	
    /// <summary>
    /// Assigned at the top of Start, so the instance property returns null until this component's
    /// Start has run.
    /// </summary>
    private static BattleLogic Instance;
    public static BattleLogic instance
    {
    	get { return Instance; }
    }
	/// <summary>
	/// Holds the battle level widget that DisplayQuestion and WordUpdateCallback refresh for the
	/// current word.
	/// </summary>
	public BattleQuestionUI mQuestionUIScript;
	public UILabel testLabel;
	public GameObject goBattleBegin;

	//battle
	public GameObject optionList;//UIGrid
	/// <summary>
	/// Prefab cloned once per option in DisplayQuestion; each clone is named by its option index,
	/// and OnSelect parses that name back to find the chosen answer.
	/// </summary>
	public GameObject optionItem;
	/// <summary>
	/// Explanation panel filled by DisplayExplain, which writes its first four child labels in
	/// order and looks up children named "right" and "wrong".
	/// </summary>
	public GameObject exampleItem;
	public UILabel wordLabel;
	public UILabel defLabel;
	/// <summary>
	/// Handed to Utils.SetUseMouse in Start.
	/// </summary>
	public Camera cameraUI;//on for mouse input
	/// <summary>
	/// Runs the actual fight; Start wires its callbacks to this class before InitGame can start a
	/// battle.
	/// </summary>
	public BattleControl battleController;

	//timer
	public UISprite timer;
	/// <summary>
	/// Per-answer time bar; Update sets its value to the remaining fraction of the allowed time,
	/// from 1 down to 0.
	/// </summary>
	public UILabel timerLabel;
	public UISlider mTimerAnswer;

	//Tutorial
	public UILabel bottom;
	public UILabel personLabel;
	public UILabel personSayLabel;
	/// <summary>
	/// timerBar is switched back on by OnHelp when leaving the Helping state for a new question.
	/// </summary>
	public GameObject helpButton, timerBar;

	//popup menu
	public GameObject pausePopup;
	public GameObject waitingPopup;
	public GameObject clearPopup;
	public GameObject retryPopup, gameOverPopup;
	/// <summary>
	/// Passed to LoadSceneAsync when leaving for the result or main menu screen, and hidden by
	/// GoToBattleEndTutoral and emptyFun.
	/// </summary>
	public LoadingPopup loadingPopup;

	/// <summary>
	/// Indexed by the MUSIC_ constants, so it needs at least three clips.
	/// </summary>
	public AudioClip[] music;

	//battle delegate
	public GameObject combo;
	/// <summary>
	/// Fill is comboCount / 5, so three right answers in a row give 0.6 and five give a full bar.
	/// </summary>
	public UISprite comboBar;
	/// <summary>
	/// Parent of the five bkFullAttackPower children gathered in InitGame; beginFullAttack slides
	/// it off to x = -600 and then puts it back at local (0, 310, 0), hidden.
	/// </summary>
	public GameObject _quickModeCombo;
	public GameObject voiceButton, StudyNewWordButton;
	public UILabel englishLable;
	/// <summary>
	/// Hero cards matched by name in OnSelectHero; child 4 of a card is its selection marker and
	/// child 6 carries the hero name label.
	/// </summary>
	public GameObject[] heroReplace;
	//tutorial scene
	public GameObject tutorialScene;
	public UILabel tutorialLabel;
	public GameObject ChooseHeroPopup;
	public UILabel battleCountLabel;
	public GameObject ChooseHeroButton;
	public GameObject gameModeButton;
	public AudioSource wordSound;

	/// <summary>
	/// wordPanel is hidden in InitGame and at the start of each NextBattle.
	/// </summary>
	public GameObject wordPanel, wordItemList, wordItem;
	public UIToggle musicAct, soundAct;
	public GameObject tutorialAnimation;
	/// <summary>
	/// Screens shown one at a time by ShowIntroduction; null entries are skipped.
	/// </summary>
	public GameObject[] introductionScreen;
	public GameObject quitButton;
	public GameObject _worngIcon, _bullet;

	/// <summary>
	/// Three banners picked by showComboresult: index 0 for more than four hits, index 1 for three
	/// or four, index 2 for one or two.
	/// </summary>
	public GameObject[] _specialModeResultText;

	/// <summary>
	/// Crazy mode visuals; the title flies in from startCrazyMode, while the background and point
	/// row are shown by DisableGameObject and hidden by crazyModeEnd.
	/// </summary>
	public GameObject _crazyModeTitle, _crazyModebBG, _crazyModebPointRes;
	public GameObject _stageGround;

	public GameObject EndStorySelf, EndDialog, heroContainer, Stage;
	public Material stage1;

	/// <summary>
	/// Counts right answers in crazy mode; unlike crazyComboCount it is not touched by
	/// clearAllComboCount and is zeroed only in crazyModeEnd.
	/// </summary>
	public int tempCrazyCount = 0;

	//tuto Battle
	public GameObject  wordItemListTuto;
	public GameObject wordItemTuto;
	public GameObject wordScreen;
	/// <summary>
	/// Replaced in InitGame by a fresh five-slot array of children of _quickModeCombo, whatever was
	/// assigned in the inspector.
	/// </summary>
	public GameObject[] _quickModeEffect;
	/// <summary>
	/// Filled in InitGame; OnSelect lights index crazyComboCount before incrementing it, so the
	/// fifth right answer lights index 4 and then starts the crazy attack.
	/// </summary>
	private GameObject[] _crazyModebPoint;
	public TutorialMask mTutorialMask;
	public BattleHeaderUI mBattleHeaderScript;
	public WordAttackAnimController wordAttackAnimController;
	/// <summary>
	/// RunExpeditionAnimator raises it on each call, and only the first three calls play a run
	/// animation.
	/// </summary>
	private int deathCount = 0;// 挑战失败次数
	public Animator expeditionAnimator;// 远征动画组件
	public GameObject expeditionBackground;// 远征关卡背景设置
	/// <summary>
	/// Set by StudyNewWord and cleared by OnSelect; QuickShowQuestion copies it into
	/// IsLearnQuickAnswer, and ShowExplaination leaves the timer running while it is set.
	/// </summary>
	private bool isLearn = false;

	/// <summary>
	/// Result of the last graded answer, including timeouts from Update.
	/// </summary>
	public SelectResult lastSelection;
	public bool IsLearnFullAttack = false; // 用于在全屏攻击前最后一道题目为确认熟悉单词
	/// <summary>
	/// Set when the study button is used during quick mode; while set, Step is temporarily Question
	/// but Update still applies the ten-second limit, and a timeout or the next pick restores Step
	/// to QuickAnswer.
	/// </summary>
	public bool IsLearnQuickAnswer = false;
	public bool isMove = false;
	/// <summary>
	/// Set by StudyNewWord when a study press in crazy mode hits five combos and the counter is
	/// wrapped back to 1; cleared at the start of each StudyNewWord.
	/// </summary>
	public bool changeMoveStates = false;
	/// <summary>
	/// Counts NextAnim calls: the first starts the end story, the second closes the end dialog and
	/// leaves the stage.
	/// </summary>
	public int curStep = 0;
	public UILabel lblEnd;
	
	/// <summary>
	/// Time already spent on the current question before startTimer was last reset, for example
	/// before a pause; Update subtracts both from the limit.
	/// </summary>
	private TimeSpan passedTime = new TimeSpan (0);
	/// <summary>
	/// True for the first NextBattle after InitGame or OnRestart; passed to
	/// BattleControl.InitBattle and then cleared.
	/// </summary>
	private bool isRestart = true;
	/// <summary>
	/// Index into quest.BattleList; Tuto and LoadGuildInfoAfter decrement it before calling
	/// NextBattle, which increments it, so the battle at the current index is the one loaded (index
	/// 0 on a fresh start).
	/// </summary>
	private int battleIndex;
	private Character hero;
	private Quest quest;
	/// <summary>
	/// Reset whenever a new question, help wait or special mode begins; Update measures elapsed
	/// time from it.
	/// </summary>
	public DateTime startTimer; //用于终止答题
    public bool tempTimeActive = false;
	/// <summary>
	/// While false, Update stops right after CheckTimeout, so no countdown or timeout handling
	/// happens; the setter only logs the change.
	/// </summary>
	public bool timerActive
	{
		get { return tempTimeActive; }
		set 
		{
            if (!value)
            {
                Debug.Log("timeActive False");
            }
            Debug.Log("change time active from " + tempTimeActive + " to " + value);
            tempTimeActive = value; 
        }
    }

	/// <summary>
	/// Current screen state; Update picks the timeout handling from it, and OnSelect picks the
	/// grading path and the follow-up step from it.
	/// </summary>
	private ScreenState Step;
	/// <summary>
	/// When true, NextBattle skips gameManager.InitMonster; it is cleared after each NextBattle.
	/// </summary>
	private bool isRetry = false;
	/// <summary>
	/// Set by OnClear and GameOver before saving; GoToBattleEndTutoral reads it to decide between
	/// charging stamina and showing the result screen, or playing the fail curtain.
	/// </summary>
	private bool questComplete = false;
	/// <summary>
	/// Set by OnFightingEnd; NextQuestion accepts a normal question only while it is true, and
	/// DisplayQuestion clears it half a second after the options appear.
	/// </summary>
	private bool isFightingEnd = false;
	/// <summary>
	/// Whole seconds left for the current answer, recomputed each frame by Update; also read for
	/// the Excellent grade.
	/// </summary>
	private int leftTime = 0;
	/// <summary>
	/// Right answers in a row; the fifth starts crazy mode once the tutorial is past ComboIntro4.
	/// </summary>
	public int comboCount = 0;
	public int learnComboCount = 0;
	/// <summary>
	/// Drives which _quickModeEffect slot lights up (quickComboCount - 1) and is copied to
	/// BattleControl on each right quick answer.
	/// </summary>
	public int quickComboCount = 0; // 快速模式下,答对题目的个数
	public int crazyComboCount = 0;
	/// <summary>
	/// Set to 1 when crazy mode is entered or a crazy answer is right; nothing in this class resets
	/// it.
	/// </summary>
	public int isCrazy = 0;
	private float offsetY = -98f;
	private float offsetX = -15f;
	private float offsetInitY = -75f;
	private int tutorialAnimStep = 0;
	/// <summary>
	/// Index into Constants.CANDIDATE_HERO_ID used by OnConfirmSelectHero; OnSelectHero sets it to
	/// the position of the clicked card in heroReplace.
	/// </summary>
	private int selectedHeroIndex = 1;
	/// <summary>
	/// Chooses whether DisplayQuestion shows the voice button; NextQuestion sets it only when the
	/// word has no progress record.
	/// </summary>
	private bool showVoice = true;
	/// <summary>
	/// DisplayQuestion sets it when it turns the definition into a fill-in sentence; IsRightAnswer
	/// resets it after one check.
	/// </summary>
	public int isSentense=0;// 是否显示单词造句
	/// <summary>
	/// Becomes true the first time DisplayQuestion shows a word-type question; NextQuestion uses it
	/// to show the study button for words with no progress record.
	/// </summary>
	private bool isWord =false;
	public ScreenState ScreenStep { get{ return Step;} }

	//-----------------------------------------------------
	void Start()
	{
		// Registers this object as the shared instance and enables mouse input on the UI camera
		// before the callbacks are wired and the game is initialised.
		Instance = this;
		Utils.SetUseMouse(cameraUI);
		waitingPopup.SetActive(false);
		//------ BattleControl callback register --------
		battleController.Continue = OnFightingEnd;
		battleController.GameOver = GameOver;
		battleController.Win = NextBattle;
		battleController.QuickAnswer = QuickShowQuestion;
		battleController._crazyModEnd = crazyModeEnd;
        battleController._clearCombo = clearAllComboCount;
		//-----------------------------------------------

		if (gameManager.battleSpeed > 1.5f) 
		{
			// A battle speed above 1.5 is the fast setting; the mode button is turned around to
			// mark it.
			gameModeButton.transform.localRotation = new Quaternion(0, 180, 0, 0);
		} 
		else 
		{
			gameModeButton.transform.localRotation = new Quaternion(0, 0, 0, 0);
		}
		// Runs after the callbacks are registered, because the startup chain can reach NextBattle
		// and BattleControl may then invoke them.
		InitGame();
	}

	/// <summary>
	/// Per-frame countdown: it updates leftTime and the time slider from startTimer and passedTime,
	/// and when time runs out it resolves the question according to Step.
	/// </summary>
	void Update()
	{
		CheckTimeout();
		if (!timerActive)
			return;
		// Elapsed time since the current question or mode started; time banked before a pause
		// lives in passedTime.
		TimeSpan passed = DateTime.Now.Subtract(startTimer);
		if (Step == ScreenState.CrazyAnswer || Step == ScreenState.QuickAnswer || IsLearnQuickAnswer || IsLearnFullAttack) 
		{
			// Quick, crazy and their learn variants get ten seconds; for example, with 3.2 s
			// passed and nothing banked, leftTime is 7 and the slider is 0.68. leftTime uses the
			// Seconds component of each span, while the slider uses total milliseconds.
			leftTime = 10 - passed.Seconds -passedTime.Seconds;
			mTimerAnswer.value =(float)((10000 - passed.TotalMilliseconds - passedTime.TotalMilliseconds)/(10000));
		}
		else 
		{
            // Fill-in sentence questions get the SENTENSE_TIME limit, but only while the
            // SHOW_SENTENSE preference is on.
            if (isSentense == 1 && PlayerPrefs.GetInt("SHOW_SENTENSE",0) ==1)
            {
                leftTime = Constants.SENTENSE_TIME_SECOND - passed.Seconds - passedTime.Seconds;
                mTimerAnswer.value = (float)((Constants.SENTENSE_TIME - passed.TotalMilliseconds - passedTime.TotalMilliseconds) / (Constants.SENTENSE_TIME));
            }
            else
            {
                // Ordinary questions use the ROUND_TIME limit, in whole seconds for leftTime and
                // in milliseconds for the slider.
                leftTime = Constants.ROUND_TIME_SECOND - passed.Seconds - passedTime.Seconds;
                mTimerAnswer.value = (float)((Constants.ROUND_TIME - passed.TotalMilliseconds - passedTime.TotalMilliseconds) / (Constants.ROUND_TIME));
            }
		}
		
		if (leftTime <= 0)
		{
			StudyNewWordButton.SetActive(false);
            
            // A study press during a special mode left Step at Question; the matching mode step is
            // restored here so the switch below handles the timeout as that mode would.
            if (IsLearnQuickAnswer == true)
            {
                IsLearnQuickAnswer = false;
                Step = ScreenState.QuickAnswer;
            }
            else if (IsLearnFullAttack == true)
            {
                IsLearnFullAttack = false;
                Step = ScreenState.CrazyAnswer;
            }
            comboBar.fillAmount = 0;
            // When the help wait runs out, Step becomes Question first, because NextQuestion
            // refuses to run while Step is Helping.
            if (Step == ScreenState.Helping)
            {
                Step = ScreenState.Question;
                NextQuestion();
            }
            WordProgress progress = null;

            switch (Step)
            {
                // A quick-mode timeout is recorded as a Timeout answer and ends quick mode with a
                // full attack using the hits gathered so far.
                case ScreenState.QuickAnswer:
                    lastSelection = SelectResult.Timeout;
                    progress = WordScheduler.GetInstance().UpdateWordProgress(lastSelection, Step);

                    if (progress != null)
                    {
                        WordScheduler.GetInstance().AddAnsweredWord(progress);
                    }
                    StartCoroutine(beginFullAttack());
                    timerActive = false;
                    break;
                case ScreenState.Moving:
                case ScreenState.FullAttack:
                    break;
                // A crazy-mode timeout is recorded and starts the crazy attack; CrazyAttackBegin
                // stops the timer itself.
                case ScreenState.CrazyAnswer:
                    lastSelection = SelectResult.Timeout;
                    progress = WordScheduler.GetInstance().UpdateWordProgress(lastSelection, Step);

                    if (progress != null)
                    {
                        WordScheduler.GetInstance().AddAnsweredWord(progress);
                    }                    
                    Debug.Log("crazy mode timeout, CrazyAttackBegin");
                    CrazyAttackBegin();
                    break;
                // A normal timeout shows the explanation, has BattleControl fight with a Timeout
                // result, records the word, and waits in Helping, which the help button or another
                // timeout moves on from; the combo streak is lost.
                default:
                    Debug.Log("dev --- nromal mode time over");
                    timerActive = false;
                    DisplayExplain(SelectResult.Timeout);                    
                    battleController.StartBattle(SelectResult.Timeout);
                    lastSelection = SelectResult.Timeout;
                    progress = WordScheduler.GetInstance().UpdateWordProgress(lastSelection, Step);
                    if (progress != null)
                    {
                        WordScheduler.GetInstance().AddAnsweredWord(progress);
                    }
                    Step = ScreenState.Helping;
                    clearAllComboCount();
                    break;
            }
		}
	}

	void Awake()
	{
		// Flags use 0 for on, so a stored 0 shows the toggle checked.
		musicAct.value = gameManager.MusicFlag == 0;
		soundAct.value = gameManager.SoundFlag == 0;
	}

	/// <summary>
	/// Handler for an option button; goc is the clicked child, and its parent carries the option
	/// index as its name. The answer is graded, word progress is recorded, and the method decides
	/// whether the battle fights, the special mode continues or an attack starts.
	/// </summary>
	void OnSelect(GameObject goc)
	{
		StudyNewWordButton.SetActive (false);
		// Undoes the temporary Question step left by a study press, so the answer is graded in its
		// special mode.
		if (IsLearnQuickAnswer == true)
		{
			Step = ScreenState.QuickAnswer;
		}
		if (IsLearnFullAttack == true)
		{
			Step = ScreenState.CrazyAnswer;
		}
		isLearn = false;
		// Clicks are ignored while the union animation is still playing; by this point the study
		// button is already hidden and isLearn already cleared.
		if (!battleController.IsUnionAnimationOver && battleController.HasUnionParty)
		{
			//没有播完, 不容许点击
			return;
		}
        TutorialSystem.Instance.ProcessEvent(new TutorialClearMask());
		GameObject go =goc.transform.parent.gameObject;
		
		int buttonPosIndex;
		SelectResult result = SelectResult.Right;
		ScreenState orgStep = Step;
		bool isFireCombo = true;

		// The parent's name is the option index given in DisplayQuestion, for example "2" for the
		// third button.
		bool parseFlag = Int32.TryParse(go.name, out buttonPosIndex);
		Utils.ASSERT(parseFlag, "Can't convert GameObject's name to Int32.");

		Word curWord = WordScheduler.GetInstance().GetCurrentWord();
		// In sentence mode the buttons showed OtherWords instead of OtherOptions, so the answer
		// text is read from the list that was actually displayed.
		string curAnswer = curWord.OtherOptions[buttonPosIndex];

        // 单词填充句子
        if (isSentense == 1 && PlayerPrefs.GetInt("SHOW_SENTENSE", 0) == 1)
        {
            curAnswer = curWord.OtherWords[buttonPosIndex];
        }

		wordAttackAnimController.wordAnimFsm.ProcessEvent(new WordAnimLoadEvent(wordLabel));

		// IsRightAnswer also resets isSentense, so the sentence rule applies to this one check
		// only.
		if (IsRightAnswer(curWord, curAnswer))
		{
			Debug.Log("Select right answer");

			result = SelectResult.Right;
			battleController.PlayTrailEffect(go.transform.localPosition);

			comboCount++;

			// A full bar at five right answers in a row matches the threshold below for starting
			// crazy mode.
			comboBar.fillAmount = comboCount / 5.0f;
			// In quick mode each right answer lights the next power slot; the fifth starts the
			// full attack at once. isFireCombo is cleared so quick answers never start crazy mode.
			if (Step == ScreenState.QuickAnswer)
			{
				IsLearnQuickAnswer = false;
				quickComboCount++;
				battleController.isBigAttack = true;
				result = SelectResult.Excellent;
				_quickModeEffect[quickComboCount-1].SetActive(true);
				battleController._quickComboCount = quickComboCount;
				if (quickComboCount >= 5)
				{
					Debug.Log("see the position");
					StartCoroutine(beginFullAttack());
					timerActive = false;
				}
				isFireCombo = false;
			}
			else if (Step == ScreenState.CrazyAnswer)
			{
				// The point at the current count is lit before the count rises, so counts 0 to 4
				// map to points 0 to 4.
				_crazyModebPoint[crazyComboCount].SetActive(true);
				crazyComboCount++;
				tempCrazyCount ++;
				isCrazy = 1;
				IsLearnFullAttack = false;
				result = SelectResult.Excellent;
				if (crazyComboCount >= 5)
				{
					Debug.Log("OnSelect CrazyAttackBegin");
					CrazyAttackBegin();
				}
				isFireCombo = false;
			}
			else
			{
				// An ordinary right answer with at least five seconds left is Excellent; for
				// example, leftTime 6 gives Excellent and 4 gives Right. The timer stops because
				// this question is finished.
				if (leftTime >= 5)
				{
					result = SelectResult.Excellent;
				}
				timerActive = false;
			}

			// For a definition question, which DisplayQuestion shows when the question type is
			// false, the word is spoken after the answer; word questions speak in NextQuestion
			// instead.
			if (!WordScheduler.GetInstance().GetCurrentQuestionType())
			{
				OnVoice();
			}
			// Five right ordinary answers in a row start crazy mode, but only after the tutorial
			// has passed ComboIntro4; the crazy tutorial event fires once, from the tearmSet1_3
			// sub-step.
			if (comboCount >= 5)
			{
				if (isFireCombo && gameManager.CurrentPlayer.TutorialStep > TutorialStep.ComboIntro4)
				{
					isCrazy = 1;
					startCrazyMode();
					if (gameManager.CurrentPlayer.TutorialStep_1 == TutorialStep_1.tearmSet1_3 && gameManager.CurrentPlayer.TutorialStep > TutorialStep.ComboIntro4 && gameManager.CurrentPlayer.TutorialStep < TutorialStep.StoryIntro1)
					{
						gameManager.CurrentPlayer.TutorialStep_1 = TutorialStep_1.crazy_1;
                        TutorialSystem.Instance.ProcessEvent(new TutorialComboStreak());
					}
				}
			}

		}
		else
		{
			Debug.Log("Select wrong answer");
			// Show Explaination
			if (Step == ScreenState.QuickAnswer)
			{
				// A wrong answer in quick mode moves to QuickWrong and shows the explanation;
				// OnHelp then starts the full attack.
				IsLearnQuickAnswer = false;
				Step = ScreenState.QuickWrong;
				DisplayExplain(SelectResult.Wrong);
			}
			else if (Step == ScreenState.CrazyAnswer)
			{
				IsLearnFullAttack = false;
				Step = ScreenState.CrazyWrong;
				DisplayExplain(SelectResult.Wrong);
			}
			else
			{
				// A wrong ordinary answer shows the explanation after a delay and breaks the combo
				// streak.
				StartCoroutine(ShowExplaination());
                clearAllComboCount();
			}
			timerActive = false;
			result = SelectResult.Wrong;
		}
		
		// Tutorial steps override the grade so scripted lessons proceed regardless of the pick,
		// and some of them advance the tutorial here.
		if (gameManager.CurrentPlayer.TutorialStep == TutorialStep.AnswerIntro2)
		{
			result = SelectResult.Right;
		}
		else if (gameManager.CurrentPlayer.TutorialStep == TutorialStep.TimerIntro3)
		{
			OnNextTutorial();
		}
		else if (gameManager.CurrentPlayer.TutorialStep == TutorialStep.ComboIntro3)
		{
			result = SelectResult.Excellent;
			OnNextTutorial();
		}
		lastSelection = result;
		// Progress is recorded under orgStep, the step before this answer changed it, for example
		// CrazyAnswer rather than CrazyWrong.
		WordProgress progress = WordScheduler.GetInstance().UpdateWordProgress(result, orgStep, WordUpdateCallback);
		if (progress != null)
		{
			WordScheduler.GetInstance().AddAnsweredWord(progress);
		}

		// Special modes that are still running go straight to the next question; states that wait
		// for an attack or for the help button do nothing more; everything else fights this round
		// with the grade.
		switch (Step)
		{
			case ScreenState.QuickAnswer:
			case ScreenState.CrazyAnswer:
				NextQuestion();
				break;
			case ScreenState.FullAttack:
			case ScreenState.QuickWrong:
			case ScreenState.CrazyWrong:
			case ScreenState.CrazyAttack:
				break;
			default:
				DisplayExplain(result);
				battleController.StartBattle(result);
				Step = ScreenState.Fighting;
			break;
		}

		// Moves the word label to z -20, the depth DisplayQuestion resets to -10.
		Vector3 vecWordLabel = wordLabel.transform.localPosition;
		wordLabel.transform.localPosition = new Vector3(vecWordLabel.x, vecWordLabel.y, -20f);
		
		//Destory this gameobject duplicate event
		UIButtonMessage uiBM = go.GetComponentInChildren<UIButtonMessage>();
		// Removing the button's message component stops repeated clicks on the same option from
		// being graded again.
		Destroy(uiBM);
	}

	/// <summary>
	/// Passed to UpdateWordProgress so the battle level widget shows the word's updated progress.
	/// </summary>
	void WordUpdateCallback(WordProgress word)
	{
		WordBattleLevelUI battleLevelUI = mQuestionUIScript.wordBattleLevelScript;
		battleLevelUI.SetWord(word, true);
	}

	/// <summary>
	/// Help button handler whose meaning depends on Step: after a wrong special-mode answer it
	/// starts the attack, on a normal question it reveals the answer and fights with AskHelp, and
	/// in Helping it moves on.
	/// </summary>
	void OnHelp()
	{
		Debug.Log("*************************** dev --- onHelp setp is : " + Step);
		// QuickWrong and CrazyWrong end their mode with the hits gathered; both calls change Step,
		// so the Question and Helping branches below do not also run.
		if(Step == ScreenState.QuickWrong)
		{
			Debug.Log("OnHelp() >> StartCoroutine(beginFullAttack()) ");
			StartCoroutine(beginFullAttack());

			timerActive = false;
		}
		else if (Step == ScreenState.CrazyWrong)
		{
			Debug.Log("OnHelp Step == ScreenState.CrazyWrong CrazyAttackBegin");
			CrazyAttackBegin();
		}
		if (Step == ScreenState.Question)
		{
			// Asking for help shows the explanation as a right answer, has BattleControl fight
			// with AskHelp, records AskHelp progress, and starts the help wait by resetting
			// startTimer.
			timerActive = false;
			Step = ScreenState.Helping;
			startTimer = DateTime.Now;
			DisplayExplain(SelectResult.Right);
			battleController.StartBattle(SelectResult.AskHelp);
			WordProgress progress = WordScheduler.GetInstance().UpdateWordProgress(SelectResult.AskHelp, ScreenState.Question);
			if (progress != null)
			{
				WordScheduler.GetInstance().AddAnsweredWord(progress);
			}
		}
		else if (Step == ScreenState.Helping)
		{
			// Finish waiting, go to next level
			if (battleController.AllMonsterDeadThisTurn()) 
			{
				// If this round's fight killed every monster, the next battle is loaded instead of
				// another question.
				NextBattle();
			}
			else 
			{
				timerBar.SetActive(true);
				// Step becomes Question only once the fight has ended; otherwise it stays Helping
				// and NextQuestion returns early.
				if(isFightingEnd)
					Step = ScreenState.Question;
				Debug.Log("NextQuestion in onhelp");
				NextQuestion();
			}
		}
	}

	/// <summary>
	/// Marks the clicked hero card, shows its name, and stores the choice; the card name sets
	/// ChooseHeroIndex 1, 2 or 3 and, before ComboIntro4, the player's gender.
	/// </summary>
	void OnSelectHero(GameObject go)
	{
		for (int i = 0; i < heroReplace.Length; i++ ) 
		{
			if(go.name == heroReplace[i].name)
			{
				go.transform.GetChild(4).gameObject.SetActive(true);
				personLabel.text = string.Format("{0}:", 
				    go.transform.GetChild(6).GetComponent<UILabel>().text);
                personLabel.color = new Color(0.255f, 0.640f, 0.9961f, 1f);
				selectedHeroIndex = i;
			}
			else
			{
				heroReplace[i].transform.GetChild(4).gameObject.SetActive(false);
			}
		}
		if(go.name =="CardItem0")
		{
			gameManager.ChooseHeroIndex = 1;
			personSayLabel.text = string.Format("{0}", LocalizationX.instance.Get("Arthur"));
			if (gameManager.CurrentPlayer.TutorialStep < TutorialStep.ComboIntro4) {
				gameManager.CurrentPlayer.Gender = Gender.Male;

			}
		}
		else if (go.name =="CardItem1") {
			gameManager.ChooseHeroIndex = 2;
			personSayLabel.text = string.Format("{0}", LocalizationX.instance.Get("gandalf"));
			if (gameManager.CurrentPlayer.TutorialStep < TutorialStep.ComboIntro4) {
				gameManager.CurrentPlayer.Gender = Gender.Male;
				
			}
		}
		else
		{
			gameManager.ChooseHeroIndex = 3;
			personSayLabel.text = string.Format("{0}", LocalizationX.instance.Get("Agirl"));
			if (gameManager.CurrentPlayer.TutorialStep < TutorialStep.ComboIntro4) {
				gameManager.CurrentPlayer.Gender = Gender.Female;
				
			}
		}
		gameManager.SaveIndex(gameManager.ChooseHeroIndex);
	}

	/// <summary>
	/// Confirms the tutorial hero: it builds a level 1 TeamCharacter from the candidate list, adds
	/// it to the player's characters and to the battle cards, then lists the first words to learn.
	/// </summary>
	void OnConfirmSelectHero()
	{
        tutorialScene.SetActive(false);
        ChooseHeroPopup.SetActive(false);
		battleController.gameObject.SetActive(true);
		// selectedHeroIndex comes from the card position, separate from the 1-based
		// ChooseHeroIndex saved in OnSelectHero.
		Character selectedHero = gameManager.CharacterContainer.GetCharacter(Constants.CANDIDATE_HERO_ID[selectedHeroIndex], 1);

		TeamCharacter teamCharacter = new TeamCharacter(selectedHero);
		teamCharacter.PlayerId = gameManager.CurrentPlayer.PlayerId;
		teamCharacter.ObtainDate = webTime.Now;
		teamCharacter.TeamPos = 0;
		teamCharacter.Id = 1;

		teamCharacter.Status = TeamStatus.New;
		teamCharacter.TeamOrder = 0;
		teamCharacter.TeamIndex = 0;

		gameManager.CurrentPlayer.MyCharacter.Add(teamCharacter);
        
		gameManager.CardsOnBattle.Add(teamCharacter);

		NGUITools.SetActive(wordScreen, true);
		List<Word> words = WordScheduler.GetInstance().GenerateLearningList ();
		// At most 20 words are listed, fewer if the learning list is shorter.
		int numWordsToDisplay = Math.Min (words.Count, 20);
		float initPosY = -15;
		float offsetY = -47f;
		for (int i = 0; i < numWordsToDisplay; i++)
		{
			GameObject goItem = NGUITools.AddChild(wordItemListTuto, wordItemTuto);
			if(goItem != null)
			{
				Word word = words[i];
				goItem.name = word.Id.ToString();
				WordTableItemUI wordTableItem = goItem.GetComponent<WordTableItemUI>();
				wordTableItem.SetWord(word);

				// Child 1 gets the vocabulary text; child 0 is left as WordTableItemUI set it.
				UILabel[] uiLabels = new UILabel[]{goItem.transform.GetChild(1).GetComponent<UILabel>(), goItem.transform.GetChild(0).GetComponent<UILabel>()};
				Utils.ASSERT(uiLabels != null, "Can't find UILabels in word item prefab.");
				if (uiLabels.Length > 0)
				{
					uiLabels[0].text = word.Vocab;
				}
				// Rows start at y -15 and step down 47 units, so the third word sits at -15 + 2 ×
				// -47 = -109.
				goItem.transform.localPosition = new Vector3(-20, initPosY + i * offsetY, -31);
			}
		}

		NGUITools.SetActive(goBattleBegin, true);
	}


	/// <summary>
	/// Hides the word list and its begin button, then starts the tutorial battle.
	/// </summary>
	public void TutoBattleNext()
	{
		NGUITools.SetActive(goBattleBegin, false);
		NGUITools.SetActive(wordScreen, false);
		StartTutorialBattle();
	}

	void StartTutorialBattle()
	{
		// The first owned character, the one OnConfirmSelectHero added, becomes the leader; the
		// team and war team are cleared, and it is placed in Team[0] and WarTeam[1].
		TeamCharacter character = gameManager.CurrentPlayer.MyCharacter[0];
		if (character.TeamPos == 0)
		{
			gameManager.CurrentPlayer.Leader = character.Id;

			for (int i = 0; i < gameManager.CurrentPlayer.Team.Length; i++)
			{
				gameManager.CurrentPlayer.Team[i] = 0;
				gameManager.WarTeam[i] = 0;
			}

			gameManager.CurrentPlayer.Team[0] = character.Id;
			gameManager.WarTeam[1] = character.Id;
			gameManager.SaveWarTeam(gameManager.WarTeam);
		}
		// With no process entries the tutorial quest is created and started directly; the battle
		// gets one card slot while the player owns fewer than five characters.
		if (gameManager.Process.Count == 0) 
		{
			//under tutorial, add the final battle.
			gameManager.CurrentQuest = gameManager.CreateTutorialQuest();
			battleController.gameObject.SetActive(true);
			if (gameManager.CurrentPlayer.MyCharacter.Count <5) {
				battleController.cardCount =1;
			}
			gameManager.CurrentPlayer.TutorialStep = TutorialStep.BattleIntro;
			UserDataLogger.LogEvent("E_TUT_BATTLE_INTRO");
			BattleBegin ();
            StopGroundScrolling();
		}
	}

	/// <summary>
	/// Pause button handler. During Fighting it does nothing; in Helping it only toggles the popup;
	/// otherwise pausing banks the elapsed time into passedTime, and resuming restarts startTimer.
	/// </summary>
	void OnPause(GameObject btnPause)
	{
		Debug.Log("on puase " + Step);
		PausePopup ppScript = pausePopup.GetComponent<PausePopup>();
		if (Step == ScreenState.Fighting)
		{
			return;
		}
		else if (Step == ScreenState.Helping)
		{
			//pasue home menu automatically
			ppScript.SetVisible(!pausePopup.activeSelf);
		}
		else 
		{
			// Example: pausing 4 s into a question sets passedTime to 4 s; after resuming, Update
			// counts down from the limit minus those 4 s plus the new elapsed time.
			if (pausePopup.activeSelf == false)
			{
				timerActive = false;
				passedTime += DateTime.Now.Subtract(startTimer);
				ppScript.SetVisible(true);
			}
			else
			{
				timerActive = true;
                Debug.Log("timerActive is true in onPause");
				startTimer = DateTime.Now;
				ppScript.SetVisible(false);
			}
		}
	}

	/// <summary>
	/// Marks the quest complete and saves progress, then goes to the result screen, or through the
	/// tutorial end path if the tutorial is not past ComboIntro4.
	/// </summary>
	void OnClear()
	{
		Debug.Log("OnClear");
		questComplete = true;
		SaveWordProgress();

		if (gameManager.CurrentPlayer.TutorialStep > TutorialStep.ComboIntro4)
		{
			StartCoroutine(LoadSceneAsync(Constants.RESULT_SCREEN, loadingPopup));
		}
		else
		{
			GoToBattleEndTutoral();
		}
	}

	void OnCancel()
	{
		retryPopup.SetActive(false);
        // Declining the retry plays the fail curtain, which ends with the game over popup.
        StartCoroutine(YieldFailLeaveStage());
	}
	
	/// <summary>
	/// Restarts the quest from its first battle; InitGame's startup chain decrements battleIndex to
	/// -1 and NextBattle raises it back to 0.
	/// </summary>
	void OnRestart()
	{
		gameManager.ResetReward();
		battleIndex = 0;
		isRestart = true;
		InitGame();
	}

	void OnQuit()
	{
		gameManager.SyncDataInMainMenu = false;
		StartCoroutine(LoadSceneAsync(Constants.MAINMENU_SCREEN, loadingPopup));
	}

	/// <summary>
	/// Plays the clip loaded from Resources at Words/&lt;vocab&gt; for the current word at the word
	/// sound volume; nothing happens when no word is set.
	/// </summary>
	void OnVoice()
	{
        if(!WordScheduler.GetInstance().IsSet())
        {
            return;
        }
		Word word = WordScheduler.GetInstance().GetCurrentWord();
		string vocabStr = string.Format("Words/{0}", word.Vocab);
		if (wordSound != null)
		{
			AudioClip ac = Resources.Load(vocabStr, typeof(AudioClip)) as AudioClip;
			wordSound.clip = ac;
			wordSound.volume = gameManager.SoundWord;
			wordSound.Play();	
		}
	}

    void StudyNewWord()
    {
    	// Study button handler: the current word counts toward the combo as if answered right, is
    	// recorded in progress as Wrong, and is explained; leftTime is raised to at least 1 before
    	// anything else.
    	if (leftTime <= 0)
		{
			leftTime = 1;
		}
		changeMoveStates = false;
		StudyNewWordButton.SetActive(false);

		isLearn = true;
		// Ignored while the union animation plays, although isLearn is already set and the button
		// hidden.
		if (!battleController.IsUnionAnimationOver && battleController.HasUnionParty)
		{
			//没有播完, 不容许点击
			return;
		}
		TutorialSystem.Instance.ProcessEvent(new TutorialClearMask());
		SelectResult result = SelectResult.Right;
		ScreenState orgStep = Step;
		bool isFireCombo = true;

		Word curWord = WordScheduler.GetInstance().GetCurrentWord();
		wordAttackAnimController.wordAnimFsm.ProcessEvent(new WordAnimLoadEvent(wordLabel));

		Debug.Log("Select right answer");
		
		result = SelectResult.Right;
		comboCount++;
		comboBar.fillAmount = comboCount / 5.0f;
		// In quick mode the combo is capped at 4 so a study press cannot start crazy mode, and
		// Step drops to Question with IsLearnQuickAnswer set until the follow-up completes.
		if (Step == ScreenState.QuickAnswer)
		{
			if(comboCount == 5)
			{
				comboCount = 4;
			}
			Step = ScreenState.Question;
			IsLearnQuickAnswer = true;
		}
		// In crazy mode Step drops to Question with IsLearnFullAttack set; if the combo reached 5
		// it wraps to 1 and changeMoveStates records that.
		if (Step == ScreenState.CrazyAnswer)
		{
			Step = ScreenState.Question;

			IsLearnFullAttack = true;
			if(comboCount == 5)
			{
				changeMoveStates = true;
				comboCount = 1;
			}
		}
		// Step is now Question even for the special modes, so this default branch runs; at least
		// five seconds left gives Excellent, and the explanation appears after a delay.
		switch (Step)
		{
			case ScreenState.QuickAnswer:
				break;
			case ScreenState.CrazyAnswer:
				break;
			default:
				if (leftTime >= 5)
				{
					result = SelectResult.Excellent;
				}
				
				StartCoroutine(ShowExplaination());
				break;
		}
		
		if (!WordScheduler.GetInstance().GetCurrentQuestionType())
		{
			OnVoice();
		}
		if (comboCount >= 5)
		{
			if (isFireCombo && gameManager.CurrentPlayer.TutorialStep > TutorialStep.ComboIntro4)
			{
				isCrazy = 1;
				startCrazyMode();
				IsLearnFullAttack = true;
				if (gameManager.CurrentPlayer.TutorialStep_1 == TutorialStep_1.tearmSet1_3 && gameManager.CurrentPlayer.TutorialStep > TutorialStep.ComboIntro4 && gameManager.CurrentPlayer.TutorialStep < TutorialStep.StoryIntro1)
				{
					gameManager.CurrentPlayer.TutorialStep_1 = TutorialStep_1.crazy_1;
					TutorialSystem.Instance.ProcessEvent(new TutorialComboStreak());
				}
			}
		}
		
		lastSelection = result;
		// Progress is always recorded as Wrong for a studied word, under the step it was studied
		// in, while lastSelection keeps the combo grade.
		WordProgress progress = WordScheduler.GetInstance().UpdateWordProgress(SelectResult.Wrong, orgStep,WordUpdateCallback);
		if (progress != null)
		{
			WordScheduler.GetInstance().AddAnsweredWord(progress);
		}
		
		switch (Step)
		{
		case ScreenState.QuickAnswer:
		case ScreenState.CrazyAnswer:
			NextQuestion();
			break;
		case ScreenState.FullAttack:
		case ScreenState.QuickWrong:
		case ScreenState.CrazyWrong:
		case ScreenState.CrazyAttack:
			break;
		// A study press that came from crazy mode starts the crazy attack, one from quick mode
		// starts the full attack, and an ordinary one fights this round with the grade.
		default:
			DisplayExplain(SelectResult.Learn);
			if(IsLearnFullAttack == true)
			{
				IsLearnFullAttack = false;
				CrazyAttackBegin();
				Step = ScreenState.Fighting;
				timerActive = false;
			}
			else if(IsLearnQuickAnswer == true)
			{
				IsLearnQuickAnswer = false;
				StartCoroutine(beginFullAttack());
				isFireCombo = false;
				timerActive = false;
			}
			else
			{
				IsLearnQuickAnswer = false;
				IsLearnFullAttack = false;
				DisplayExplain(SelectResult.Learn);
				battleController.StartBattle(result);
				Step = ScreenState.Fighting;		
				timerActive = false;
			}

			break;
		}
		
		Vector3 vecWordLabel = wordLabel.transform.localPosition;
		wordLabel.transform.localPosition = new Vector3(vecWordLabel.x, vecWordLabel.y, -20f);
    }


	/// <summary>
	/// Disables the first button under the tutorial scene for 1.5 s, then plays tutorial animation
	/// 5 and enables the button again.
	/// </summary>
	private IEnumerator waitAnima()
	{
		tutorialScene.transform.GetComponentInChildren<UIButton>().isEnabled = false;
		yield return new WaitForSeconds(1.5f);
		// 加个小延时看效果。
		StartCoroutine(PlayTutorialAnim(5, false));
		tutorialScene.transform.GetComponentInChildren<UIButton>().isEnabled = true;
	}

	/// <summary>
	/// Writes UI root heights, screen size and camera size into testLabel.
	/// </summary>
	public void OnTest()
	{
		UIRoot uiRoot = NGUITools.FindInParents<UIRoot>(this.gameObject);

		string debugMsg = "  "; 
		debugMsg += "\nmanualHeight: " + uiRoot.manualHeight.ToString();
		debugMsg += "  \nminHeight" + uiRoot.minimumHeight.ToString();
		debugMsg += "  \nscreen width " + Screen.width.ToString();
		debugMsg += "  \nscreen height " + Screen.height.ToString();
		debugMsg += "  \ncamera size " + UICamera.mainCamera.orthographicSize.ToString();

		testLabel.text = debugMsg;
	}

	public void OnNextTutorialDelay()
	{
	}

	/// <summary>
	/// Steps the story tutorial forward: Begin, StoryIntro1, StoryIntro2 and StoryIntro3 each show
	/// text or an animation and move to the next step; StoryIntro3 plays animation 5, which later
	/// sets BattleIntro.
	/// </summary>
	public void OnNextTutorial()
	{
		Debug.Log("Bttle OnNextTutorial");
        TutorialSystem.Instance.ProcessEvent(new ToTutorialNextEvent());
		Player curTutPlayer = gameManager.CurrentPlayer;
		Debug.Log(string.Format("Tutorial Step in OnNextTutorial : {0}", gameManager.CurrentPlayer.TutorialStep));

		GameObject tutorialBag = tutorialScene.transform.GetChild(2).gameObject;
		UIEventTrigger tutorialButton = tutorialScene.GetComponent<UIEventTrigger>();
		GameObject selectedOption = null;
		GameObject wordKey = null;
        BattleHeaderUI battleHeader = gameObject.GetComponentInChildren<BattleHeaderUI>();
		// Steps not listed here, including BattleIntro, only send the ToTutorialNextEvent above.
		switch (gameManager.CurrentPlayer.TutorialStep)
		{
        case TutorialStep.Begin:
            tutorialLabel.text = LocalizationX.instance.Get("story1");
            tutorialScene.SetActive(true);
            tutorialAnimation.SetActive(true);
            mBattleHeaderScript.SetVisible(false);

            StartCoroutine(PlayTutorialAnim(1, true));
            gameManager.CurrentPlayer.TutorialStep = TutorialStep.StoryIntro1;
            UserDataLogger.LogEvent("E_TUT_STORY1");
            quitButton.SetActive(false);
            break;
        case TutorialStep.StoryIntro1:
			tutorialLabel.text = LocalizationX.instance.Get("story2");
			tutorialAnimation.SetActive(false);
			StartCoroutine(PlayTutorialAnim(2, true));
			gameManager.CurrentPlayer.TutorialStep = TutorialStep.StoryIntro2;
			UserDataLogger.LogEvent("E_TUT_STORY2");
			break;
		case TutorialStep.StoryIntro2:
			tutorialLabel.text = LocalizationX.instance.Get("story3");
			tutorialAnimation.SetActive(false);
			StartCoroutine(PlayTutorialAnim(3, false));
			gameManager.CurrentPlayer.TutorialStep = TutorialStep.StoryIntro3;
			UserDataLogger.LogEvent("E_TUT_STORY3");
			break;
		case TutorialStep.StoryIntro3:
			tutorialAnimation.SetActive(false);
			StopGroundScrolling();
			StartCoroutine(PlayTutorialAnim(5, false));
			break;

		case TutorialStep.BattleIntro:

			break;

		}
	}

	public void tutorialWin()
	{
		StartCoroutine(Win());

	}
	public void tutorialBattleEnd()
	{
		StartCoroutine(YieldLeaveStage());
	}

	/// <summary>
	/// Steps the crazy-mode tutorial: crazy_1 and crazy_3 show their screens and pause the timer,
	/// banking elapsed time; crazy_4 hides all screens, saves the player, and restarts the timer
	/// from zero.
	/// </summary>
	public void OnNextTutorial_1()
	{
        TutorialSystem.Instance.ProcessEvent(new ToTutorialNextEvent());
		Debug.Log("TutorialStep_1 in OnNextTutorial_1 : " + gameManager.CurrentPlayer.TutorialStep_1);

		
		switch (gameManager.CurrentPlayer.TutorialStep_1)
		{

		case TutorialStep_1.crazy_1:
			ShowIntroduction(TUT_CRAZY1);
			gameManager.CurrentPlayer.TutorialStep_1 = TutorialStep_1.crazy_3;
			timerActive = false;
			// Banking the elapsed time means the answer time spent before the pause still counts
			// once the timer runs again.
			passedTime += DateTime.Now.Subtract(startTimer);
			break;
		case TutorialStep_1.crazy_2:
			ShowIntroduction(-1);
			break;
		case TutorialStep_1.crazy_3:
			ShowIntroduction(TUT_CRAZY2);
			gameManager.CurrentPlayer.TutorialStep_1 = TutorialStep_1.crazy_4;
			timerActive = false;
			passedTime += DateTime.Now.Subtract (startTimer);
			break;
		case TutorialStep_1.crazy_4:
			ShowIntroduction(-1);
			gameManager.CurrentPlayer.TutorialStep_1 = TutorialStep_1.crazy_5;
			StartCoroutine(gameManager.SavePlayer(gameManager.CurrentPlayer, false, emptyFun));
			timerActive = true;
            Debug.Log("timerActive is true in TutorialStep_1.crazy_4");
			startTimer = DateTime.Now;
			// passedTime is cleared, so after the lesson the question gets its full time again.
			passedTime = new TimeSpan(0);
			break;
		}
	}

	/// <summary>
	/// Toggles battle speed between 1.5 and 3, with any other value going to 1.5; durations across
	/// this class are divided by it, so at 3 ShowExplaination waits 2/3 s.
	/// </summary>
	void OnChangeBattleMode()
	{
		Debug.Log("Click OnChangeBattleMode : " + gameManager.CurrentPlayer.TutorialStep);
		// At the tearmSet_20 tutorial step the timer is restarted and the tutorial advanced before
		// the speed switch.
		if (gameManager.CurrentPlayer.TutorialStep == TutorialStep.tearmSet_20)
		{
			timerActive = true;
			OnNextTutorial();
		}
		if (gameManager.battleSpeed != 1.5f)
		{
			gameManager.battleSpeed = 1.5f;
			gameModeButton.transform.localScale = new Vector3(1, 1, 1);
		}
		else
		{
            gameManager.battleSpeed = 3f;
			gameModeButton.transform.localScale = new Vector3(-1, 1, 1);
		}
    }
	#region Init game
	/// <summary>
	/// Resets the screen for a new run: hides popups, gathers the quick and crazy mode UI slots by
	/// child name, clears answer tracking, then either starts the tutorial or calls BattleBegin,
	/// and finally opens the stage curtain.
	/// </summary>
	void InitGame()
	{
		retryPopup.SetActive(false);
		gameOverPopup.SetActive(false);
		clearPopup.SetActive(false);
		ChooseHeroPopup.SetActive(false);
		tutorialScene.SetActive(false);
		wordPanel.SetActive(false);
        Quest target = gameManager.CurrentQuest;
        // This scene and quest pair swaps in the stage1 material; Win checks the same pair to play
        // the end story.
        if (target != null && target.SceneId == 43 && target.QuestId == 8)
        {
            GameObject goStage = Stage.gameObject;
            SkinnedMeshRenderer smr = Stage.GetComponent<SkinnedMeshRenderer>();
            smr.material = stage1;
        }
		// Five slots, matching the five right answers that end quick mode.
		_quickModeEffect = new GameObject[5];
		_quickModeEffect[0] = _quickModeCombo.transform.FindChild("bkFullAttackPower0").gameObject;
		_quickModeEffect[1] = _quickModeCombo.transform.FindChild("bkFullAttackPower1").gameObject;
		_quickModeEffect[2] = _quickModeCombo.transform.FindChild("bkFullAttackPower2").gameObject;
		_quickModeEffect[3] = _quickModeCombo.transform.FindChild("bkFullAttackPower3").gameObject;
		_quickModeEffect[4] = _quickModeCombo.transform.FindChild("bkFullAttackPower4").gameObject;
		
		// A player with no tutorial step yet gets the tutorial started and battle music, with no
		// battle begun here.
		if (gameManager.CurrentPlayer.TutorialStep == TutorialStep.Null)
        {
            TutorialSystem.Instance.ProcessEvent(new TutorialActivedEvent());
			UnityEngine.Debug.Log("OnNextTutorial in initGame");
			PlayMusic(MUSIC_BATTLE, true);
        }
        else
		{
            if (TutorialSystem.isSpeedTutorial)
            {
                TutorialSystem.Instance.ProcessEvent(new TimerTutorialEvent());
            }
			BattleBegin();
		}

		battleController._bullet = _bullet;
		// crazy
		_crazyModebPoint = new GameObject[5];
		// Five points, matching the five right answers that start the crazy attack.
		_crazyModebPoint[0] = _crazyModebPointRes.transform.FindChild("powerPoint0").gameObject;
		_crazyModebPoint[1] = _crazyModebPointRes.transform.FindChild("powerPoint1").gameObject;
		_crazyModebPoint[2] = _crazyModebPointRes.transform.FindChild("powerPoint2").gameObject;
		_crazyModebPoint[3] = _crazyModebPointRes.transform.FindChild("powerPoint3").gameObject;
		_crazyModebPoint[4] = _crazyModebPointRes.transform.FindChild("powerPoint4").gameObject;
		WordAnalyst.Instance.ResetSingleFightAnswer();
		WordScheduler.GetInstance().ClearAnsweredWords();
		// 普通模式 
		if (BattleSystem.Instance.CurrentSceneType != Category.ExpeditionScene) {
			// The expedition background stays visible only in expedition scenes.
			expeditionBackground.SetActive(false);
		}

	    StartCoroutine(YieldOpenStage());

	}
	
	/// <summary>
	/// Starts music, takes the current quest and loads guild info, which goes on to load the first
	/// battle; at the tearmSet_19 tutorial step the timer is stopped and the tutorial advanced
	/// first.
	/// </summary>
	void BattleBegin()
	{
		//the time to enter Tutorial2
		if (gameManager.CurrentPlayer.TutorialStep == TutorialStep.tearmSet_19)
		{
			timerActive = false;
			Debug.Log ("OnNextTutorial in BattleBegin");
			OnNextTutorial();
		}
		PlayMusic(MUSIC_BATTLE, true);
		// quest must be set here, because Tuto and LoadGuildInfoAfter read quest.Exp and
		// NextBattle reads its battle list.
		quest = gameManager.CurrentQuest;
	    LoadGuildInfo();
	}

	/// <summary>
	/// Advances to the next battle of the quest, or finishes the quest when none are left;
	/// otherwise it updates the round label, sets up the monsters and starts BattleControl.
	/// </summary>
	void NextBattle()
	{
		//load battle ui.
		Debug.Log("NextBattle");
		wordPanel.SetActive(false);
		battleIndex++;
		// Past the last battle the quest is won, unless the tutorial is not past ComboIntro4 or
		// the clear popup is already showing; at ComboIntro2 the tutorial is advanced instead.
		if (battleIndex >= quest.BattleList.Count)
		{
            if (gameManager.CurrentPlayer.TutorialStep > TutorialStep.ComboIntro4
                && !clearPopup.activeSelf)
            {
                StartCoroutine(Win());
            }
            else if(gameManager.CurrentPlayer.TutorialStep == TutorialStep.ComboIntro2)
            {
                Debug.Log("OnNextTutorial in NextBattle");
                OnNextTutorial();
            }
			return;
		}
		
		// The last battle is labelled "Boss Battle"; otherwise index 1 of 4 reads "Battle 2/4".
		if (battleIndex == quest.BattleList.Count - 1)
		{
			battleCountLabel.color = new Color(1f, 0f, 0f, 0f);
			battleCountLabel.text = "Boss Battle";
		}
		else
		{
			battleCountLabel.color = new Color(1f, 0.5f, 0f, 0f);
			battleCountLabel.text = string.Format("Battle {0}/{1}", battleIndex + 1, quest.BattleList.Count);
		}
		
		if (!isRetry)
		{
			gameManager.InitMonster(quest, battleIndex);
		}
		
		// isRestart is passed before being cleared, so only the first battle after a reset is
		// initialised as a restart.
		StartCoroutine(battleController.InitBattle(isRestart));
		isRetry = false;
		isRestart = false;
		// Moving keeps Update's default timeout branch from firing while the stage scrolls,
		// because the timer is not restarted until NextQuestion.
		Step = ScreenState.Moving;
		StartCoroutine(loopStageGround());
		// The union effect plays only if BattleControl reports it has not finished yet.
		if (!battleController.IsUnionAnimationOver)
		{
			StartCoroutine(battleController.PlayUnionEffect());
			if (battleController.HasUnionParty)
			{
				// Waits, frame by frame, until the union animation reports that it has finished.
				StartCoroutine(WaitUnionAnimation());
			}
		}

	}
	
	/// <summary>
	/// Yields every frame until BattleControl reports the union animation is over.
	/// </summary>
	private IEnumerator WaitUnionAnimation()
	{
		//等到union动画播放完成
		while (!battleController.IsUnionAnimationOver)
		{
			yield return null;
		}
	}

	/// <summary>
	/// A player without a guild (id 0) goes straight to Tuto; otherwise guild data is requested and
	/// LoadGuildInfoAfter continues on reply.
	/// </summary>
	void LoadGuildInfo()
	{
		// This local hides the field of the same name and takes the instance from
		// GameManager.GetInstance.
		GameManager gameManager = GameManager.GetInstance();
		Player player = gameManager.CurrentPlayer;
		
		NetSystem.Message netMsg = new NetSystem.Message();
		GuildLoadNetMsg data = new GuildLoadNetMsg();
		data.GuildId = player.GuildId;
		data.PlayerId = player.PlayerId;
		netMsg.SetData<GuildLoadNetMsg>(data);
		if(data.GuildId == 0)
		{
			this.Tuto();
		}
		else
		{
			StartCoroutine(gameManager.GuildLoad(null, LoadGuildInfoAfter, netMsg));
		}
	}

	void Tuto()
	{
		// Prepares the hero and quest experience; battleIndex is stepped back so NextBattle's
		// increment lands on the current index.
		gameManager.InitHero ();
		
		gameManager.Exp = quest.Exp;
		hero = gameManager.GetCurrentHero();
		battleController.ResetHero();
		//load monsters
		battleIndex--;
		NextBattle();
	}
	
	void LoadGuildInfoAfter(NetSystem.Message netmsg)
	{
		// Only a NetOK reply continues into the battle; any other state shows a network error tip,
		// and no battle is loaded.
		if (netmsg.State == NetSystem.Message.EState.NetOK)
		{
			gameManager.InitHero ();
			
			gameManager.Exp = quest.Exp;
			hero = gameManager.GetCurrentHero();
			battleController.ResetHero();
			//load monsters
			battleIndex--;
			NextBattle();
		}
		else
		{
			//error
			GameLoadingPopupManager.Instance.ShowTip(
				LocalizationX.instance.Get("NET_ERROR_TIP"),
				null, null,
				GameLoadingPopup.ButtonStyle.OK);
		}
	}
	#endregion Init game

	/// <summary>
	/// Called by BattleControl when a round's fight ends; marks the fight over so NextQuestion will
	/// accept a new question, and builds the learning list on first use, with the hard-review
	/// policy in hard-review scenes.
	/// </summary>
	void OnFightingEnd()
	{
		StudyNewWordButton.SetActive (false);
		isFightingEnd = true;
		Debug.Log ("NextQuestion in OnFightingEnd");

		if (!WordScheduler.GetInstance().IsSet())
		{
            if (quest.IsHardReviewScene())
            {
                WordScheduler.GetInstance().GenerateLearningList(EWordSelectPolicy.HardReivew);
            }
            else
            {
                WordScheduler.GetInstance().GenerateLearningList();
            }
		}

		NextQuestion();
	}

	/// <summary>
	/// Called by BattleControl to start quick mode: it carries a pending study press over as
	/// IsLearnQuickAnswer, starts a fresh ten-second timer, shows the power slots and clears
	/// combos.
	/// </summary>
	void QuickShowQuestion()
	{
		if (isLearn)
		{
			IsLearnQuickAnswer = true;
		}
		else
		{
			IsLearnQuickAnswer = false;
		}
		Step = ScreenState.QuickAnswer;
		Debug.Log ("QuickShowQuestion() >> QuickMode begin : " + Step);
		startTimer = DateTime.Now;
		passedTime = new TimeSpan (0);
		NextQuestion();
		_quickModeCombo.SetActive(true);
        clearAllComboCount();
	}

	void NextQuestion()
	{
		Debug.Log("NextQuestion begin, Step : " + Step);
		wordAttackAnimController.wordAnimFsm.ProcessEvent(new WordAnimIdleEvent());
		// Ordinary questions are shown only once the fight has ended and not while in Helping;
		// quick and crazy mode always pass.
		if ((Step == ScreenState.Helping || isFightingEnd == false) && Step != ScreenState.QuickAnswer && Step != ScreenState.CrazyAnswer)
		{
			Debug.Log("NextQuestion out, Step : " + Step);
			return;
		}
		// While WordScheduler still waits for an answer to the previous question, no new one is
		// chosen.
		if(WordScheduler.GetInstance().IsWaitingForInput())
		{
			Debug.Log("**** exiting NextQuestion: not finished with previous question yet");
			return;
		}
		
		// Some tutorial steps advance the tutorial here, others keep the timer stopped so their
		// lesson can play; all remaining cases start the timer.
		if (gameManager.CurrentPlayer.TutorialStep == TutorialStep.BattleIntro || gameManager.CurrentPlayer.TutorialStep == TutorialStep.AnswerIntro2)
		{
			Debug.Log("OnNextTutorial in NextQuestion");
			OnNextTutorial();
		}
		else if (gameManager.CurrentPlayer.TutorialStep_1 == TutorialStep_1.crazy_4 || gameManager.CurrentPlayer.TutorialStep == TutorialStep.ComboIntro1 || gameManager.CurrentPlayer.TutorialStep == TutorialStep.ComboIntro3 || gameManager.CurrentPlayer.TutorialStep == TutorialStep.ComboIntro4 || gameManager.CurrentPlayer.TutorialStep_1 == TutorialStep_1.crazy_3)
		{
			timerActive = false;
		}
		else 
		{
			timerActive = true;
		}
		// Only ordinary questions restart the clock; in quick and crazy mode one ten-second timer
		// covers every question.
		if (Step != ScreenState.QuickAnswer && Step != ScreenState.CrazyAnswer)
		{
			Debug.Log ("Step change in nextQuestion. Old: " + Step);
			Step = ScreenState.Question;
			startTimer = DateTime.Now;			
			passedTime = new TimeSpan (0);
		}
		
		WordScheduler.GetInstance().ChooseNextWord();
		Word word = WordScheduler.GetInstance().GetCurrentWord();
		bottom.text = string.Empty;
		// -1 is passed as the second argument to BookShelf.GetWordProgress when looking up the
		// word's record.
		WordProgress targetprogress = BookShelf.Instance.GetWordProgress(word.Id, -1);

		if (targetprogress != null)
		{
			if (targetprogress.RightCount == 0 && targetprogress.WrongCount == 0)
			{
				bottom.text = string.Empty;
			}
			else
			{
				// Right share of all answers so far; 3 right and 1 wrong give 0.75, shown as
				// "75%".
				float scale = (float)targetprogress.RightCount / (float)(targetprogress.RightCount + targetprogress.WrongCount);
				bottom.text = String.Format(LocalizationX.instance.Get("bottom"), 
				                            String.Format("{0:0%}", scale), 
				                            targetprogress.RightCount,
				                            targetprogress.WrongCount);
			}

		}
		else
		{
			// A word with no progress record offers the study button instead of the voice button,
			// once a word-type question has been shown before.
			if (isWord)
			{		
				showVoice = false;			
				StudyNewWordButton.SetActive(true);
			}
			else 
			{
				showVoice = true;
				StudyNewWordButton.SetActive(false);
			}
		}
		StartCoroutine(DisplayQuestion());
		
		if (WordScheduler.GetInstance().GetCurrentQuestionType())
		{
			OnVoice();
		}
	}

	/// <summary>
	/// Replaces the options with the example panel and shows a mark by result: wrong or timeout
	/// shows the wrong mark, Learn hides both, and any other result shows the right mark with a
	/// coin reward.
	/// </summary>
	void DisplayExplain(SelectResult result)
	{
		ClearAnswers ();
		Debug.Log("clear in disPlayExplain");
		Word curWord = WordScheduler.GetInstance().GetCurrentWord();
		
		exampleItem.SetActive(true);
		UILabel[] uiLabels = exampleItem.GetComponentsInChildren<UILabel>();
		Utils.ASSERT(uiLabels != null, "Can't find UILabels in word item prefab.");
		// Labels are filled by position, so the panel's first four UILabels must be in the order
		// example native, example English, definition, pronunciation.
		if (uiLabels.Length > 0)
		{
			uiLabels[1].text = curWord.ExampleEn;
			uiLabels[0].text = curWord.ExampleNative;
			uiLabels[2].text = curWord.Definition;
			uiLabels[3].text = curWord.Pronunciation;
		}

		GameObject rightAnswer = exampleItem.transform.Find("right").gameObject;
		GameObject wrongAnswer = exampleItem.transform.Find("wrong").gameObject;
		// The mark flies in from (250, 460) with an elastic ease lasting 1 / battleSpeed seconds.
		if (result == SelectResult.Wrong || result == SelectResult.Timeout)
		{
			rightAnswer.SetActive(false);
			wrongAnswer.SetActive(true);
			wrongAnswer.transform.localPosition = new Vector3(-254.5f, 57.25f, 40);
			iTween.MoveFrom(wrongAnswer, iTween.Hash("scale", new Vector3(1,1,1),
			                                    "position", new Vector3(250, 460, -10),
			                                    "islocal", true, 
			                                    "time", 1 / gameManager.battleSpeed, 
			                                    "easetype", iTween.EaseType.easeInOutElastic));

		}
		else if (result == SelectResult.Learn)
		{
			wrongAnswer.SetActive(false);
			rightAnswer.SetActive(false);
			rightAnswer.transform.localPosition = new Vector3(500f, 57.25f, 40);
			wrongAnswer.transform.localPosition = new Vector3(500f, 57.25f, 40);
			iTween.MoveFrom(wrongAnswer, iTween.Hash("scale", new Vector3(1,1,1),
			                                         "position", new Vector3(250, 460, -10),
			                                         "islocal", true, 
			                                         "time", 1 / gameManager.battleSpeed, 
			                                         "easetype", iTween.EaseType.easeInOutElastic));
			
		}
		else
		{
			// Integer Random.Range excludes the top, so the reward is 10 to 98 coins; it is shown
			// on the mark and passed to BattleControl.
			int coinCount = UnityEngine.Random.Range(10, 99);
			rightAnswer.SetActive(true);
            rightAnswer.transform.localPosition = new Vector3(-254.5f, 57.25f, 40);
            wrongAnswer.SetActive(false);
			rightAnswer.transform.GetChild(1).GetChild(1).GetComponent<UILabel>().text = string.Format("{0}", coinCount);
			battleController.OnGetCoin(coinCount);
			iTween.MoveFrom(rightAnswer, iTween.Hash("scale", new Vector3(1,1,1),
			                                    "position", new Vector3(250, 460, -10),
			                                    "islocal", true, 
			                                    "time", 1 / gameManager.battleSpeed, 
			                                    "easetype", iTween.EaseType.easeInOutElastic));

		}
	}

	/// <summary>
	/// Builds the question UI for the current word: labels, an optional fill-in sentence, and one
	/// option button per entry in OtherOptions; it clears isFightingEnd half a second after
	/// finishing.
	/// </summary>
	IEnumerator DisplayQuestion()
	{
		// 为了让问题跟上一道已经做跟上一道已经做过的题目隔开，睡眠半帧。
		yield return new WaitForEndOfFrame();

		// Clear old options.
		ClearAnswers ();
		Debug.Log("clear in DisplayQuestion");
		// Get question
		Word word = WordScheduler.GetInstance().GetCurrentQuestion();
		// Looks up the word's record in the active book by id; it can be null for an unseen word.
		WordProgress targetprogress = BookShelf.Instance.ActiveBookProcess.WordRecord.Find(w => w.WordId == word.Id);
		
		// True means the vocabulary word is shown and definitions are the options; false shows the
		// definition and words are the options.
		bool showWord = WordScheduler.GetInstance().GetCurrentQuestionType();
		wordLabel.text = word.Vocab;

		englishLable.text =  word.Vocab;

		defLabel.text = word.Definition;
        Debug.Log("current step is"+ Step);
		defLabel.fontSize = 36;
		defLabel.overflowMethod = UILabel.Overflow.ClampContent;
		defLabel.spacingY = 0;
        // 是否显示单词成成句

        int showSentense = 0;// 默认关闭 配置控制
        // Sentence mode only replaces definition questions on an ordinary question, with the
        // preference on and a progress record present.
        if (!showWord && Step == ScreenState.Question && PlayerPrefs.GetInt("SHOW_SENTENSE", 0) == 1)
        {
            
            if (targetprogress!=null)
            {
                // Only words past battle level 5 get a 50% chance; others keep the 0 chance and
                // never become sentences.
                if (targetprogress.BatteleLevel > 5)
                {
                    showSentense = 50;
                }
                if (UnityEngine.Random.Range(0, 100) < showSentense)
                {

                    string originStr = word.ExampleEn.ToLower().Replace(word.Vocab, "____");
                    defLabel.text = originStr.Substring(0, 1).ToUpper() + originStr.Substring(1);
                    defLabel.fontSize = 24;
                    defLabel.overflowMethod = UILabel.Overflow.ResizeHeight;
                    defLabel.spacingY = 10;
                    isSentense = 1;
                }
            }
        }

		wordLabel.gameObject.SetActive(true);
		defLabel.gameObject.SetActive(true);

		//update battle level label.

		WordBattleLevelUI battleLevelUI = mQuestionUIScript.wordBattleLevelScript;
		battleLevelUI.SetWord(word, false);

		// Word questions hide the definition and may show the voice button; definition questions
		// hide the word and the voice button.
		if (showWord)
		{
			isWord = true;
			defLabel.gameObject.SetActive(false);
			voiceButton.SetActive(showVoice);
		}
		else
		{
			wordLabel.gameObject.SetActive(false);
			voiceButton.SetActive(false);
		}

		Vector3 vecWordLabel = wordLabel.transform.localPosition;
		wordLabel.transform.localPosition = new Vector3(vecWordLabel.x, vecWordLabel.y, -10f);

		// Init grid position
		exampleItem.SetActive(false);
		// posX is computed from SCREEN_WIDTH_RATIO.
		float posX = 300.0f * Constants.SCREEN_WIDTH_RATIO;

		// Each clone is named by its index for OnSelect; its label shows the definition or word at
		// that index, matching what OnSelect later reads.
		for (int i = 0; i < word.OtherOptions.Count; i++)
		{//生成输入框
			GameObject goItem = NGUITools.AddChild(optionList, optionItem);
			if(goItem != null)
			{
				battleController.UpdateAttackShadow(false);//先关闭攻击按钮
				goItem.name = i.ToString();
				UILabel[] uiLabels = goItem.GetComponentsInChildren<UILabel>();
				Utils.ASSERT(uiLabels != null, "Can't find UILabels in word item prefab.");
				if (uiLabels.Length > 0)
				{
					if (showWord)
					{
						uiLabels[0].text = word.OtherOptions[i];
						uiLabels[0].fontSize = 28;
					}
					else
					{
						uiLabels[0].text = word.OtherWords[i];
						uiLabels[0].fontSize = 40;
					}
				}
				
				float posZ = -2;
				// The right option sits closer to the camera at z -20, others at -2; ComboIntro2
				// and ComboIntro4 also set -20.
				if (word.OtherOptions[i] == word.Definition)
				{		
					posZ = -20;
				}
				if (gameManager.CurrentPlayer.TutorialStep == TutorialStep.ComboIntro4 || gameManager.CurrentPlayer.TutorialStep == TutorialStep.ComboIntro2)
				{//hightlight the right answer button in the tutorial steps
					posZ = -20;
				}
				UISprite[] sprites = goItem.GetComponentsInChildren<UISprite>();
				sprites[0].spriteName = "select";
				
				// Routes the button's click message to this object, so OnSelect receives it.
				UIButtonMessage uiBM = goItem.GetComponentInChildren<UIButtonMessage>();
				uiBM.target = this.gameObject;
			}
		}
		//wordbutton
		UIGrid wordgrid = optionList.GetComponent<UIGrid>();
		// The grid lays the new options out again after they are added.
		wordgrid.Reposition();

		waitingPopup.SetActive(false);
		// Half a second after the options are shown, the fight is no longer marked as just ended,
		// so a stray NextQuestion in normal mode is rejected until the next OnFightingEnd.
		yield return new WaitForSeconds(0.5f);
		isFightingEnd = false;                 
	}
	
	static string UpperFirst(string s)
	{
		// Raises the first letter of each word that starts with a lowercase letter and has at
		// least two characters, so "big ox a" becomes "Big Ox a".
		return Regex.Replace(s, @"\b[a-z]\w+", match =>
		                     {
			        				string valueToUp = match.ToString();
									return char.ToUpper(valueToUp[0]) + valueToUp.Substring(1);
			    				}
		                     );
	}
	
	void ClearAnswers()
	{
		// Destroy takes effect at the end of the frame, so children keep their indexes during this
		// loop; deactivating them hides them at once.
		Transform tf = optionList.transform;
		int childCount = tf.childCount;
		Debug.Log("numChildren in clearAnswers : " + childCount);
		for (int i = 0; i < childCount; ++i)
		{
			GameObject childGo = tf.GetChild(i).gameObject;
			childGo.SetActive(false);
			Destroy (childGo);
		}
	}

	//---------------------*****************--------------------
	public bool IsRightAnswer(Word curword, string answer)
	{ 
        // Decides whether answer is correct for curword. In sentence mode the answer minus its
        // last character must appear in the vocabulary word, so "runs" matches "running".
        // Otherwise the definition must match exactly, or the "nothing is right" option wins when
        // the definition is absent from the options.
        Debug.Log("showstentense is " + isSentense + "answer is " + answer);
        if (isSentense == 1 && PlayerPrefs.GetInt("SHOW_SENTENSE", 0) == 1)// 显示句子通过包含来判断是否正确，isring 不会循环错误
        {
            // The flag is cleared before checking, so only one check per sentence question uses
            // the containment rule.
            isSentense = 0;
            
            if (curword.Vocab.ToLower().Contains(answer.ToLower().Remove(answer.Length-1)))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

		if (curword.Definition.Equals(answer))
		{
			return true;
		}
		// Searches the options for the exact definition; the "nothing is right" answer is correct
		// only when it is absent.
		bool flag = false;
		for (int i = 0; i < curword.OtherOptions.Count; i++)
		{
			if (curword.Definition.Equals(curword.OtherOptions[i]))
			{
				flag = true;
				break;
			}
		}
		
		return (answer.Equals(LocalizationX.instance.Get("NOTHING_ANSWER_RIGHT")) && !flag);
	}
	
	/// <summary>
	/// BattleControl callback for a lost battle: records the loss, plays the game over music, saves
	/// word progress without completing the quest, then plays the fail curtain.
	/// </summary>
	void GameOver()
	{
		Debug.Log("GameOver");
		gameManager.IsLastBattleWin = false;
		PlayMusic(MUSIC_OVER, true);
		questComplete = false;
		SaveWordProgress();
		StartCoroutine(YieldFailLeaveStage());
	}

	void EndGame()
	{
	}

	
	/// <summary>
	/// Waits a frame, records the win, clears the options, shows the clear popup and plays win
	/// music; the final story quest plays the end story, and any other quest closes the stage.
	/// </summary>
	IEnumerator Win()
	{
		yield return new WaitForEndOfFrame();		
        gameManager.IsLastBattleWin = true;

		ClearAnswers ();
        clearPopup.SetActive(true);

        BattleQuestionUI battleQuestionScript = this.gameObject.GetComponentInChildren<BattleQuestionUI>();
        if (battleQuestionScript != null)
        {
            battleQuestionScript.SetVisible(false);
        }

		PlayMusic(MUSIC_WIN, true);
        Quest target = gameManager.CurrentQuest;
        if (target != null)
        {
            // Same scene and quest pair InitGame uses for the stage material; here the hero UI is
            // removed and the end story plays.
            if (target.SceneId == 43 && target.QuestId == 8)
            {
                DesotryTaskItemUI();
                StartCoroutine(YieldEnd());
            }
            else
            {
                StartCoroutine(YieldLeaveStage());
            }
        }
        else
        {
            StartCoroutine(YieldLeaveStage());
        }
    }

    private void DesotryTaskItemUI()
    {
        // Children are destroyed from the last index down so earlier indexes stay valid.
        int length = heroContainer.transform.childCount;
        for (int i = length; i > 0;i-- )
        {
            UISystem.Instance.DestroyUIPrefab(heroContainer.transform.GetChild(i - 1).gameObject);
        }
    }

    public void NextAnim()
    {
        Debug.Log("3333333");
        // Each call advances the ending: step 1 shows the final battle text and plays the end
        // story, step 2 closes the dialog and leaves the stage.
        curStep++;
        if (curStep == 1)
        {
            lblEnd.text = string.Format(LocalizationX.instance.Get("LAST_BATTLE"));
            EndStory endStory = this.gameObject.GetComponentInChildren<EndStory>();
            endStory.E1Play();
        }
        if (curStep == 2)
        {

            NGUITools.SetActive(EndDialog, false);
            StartCoroutine(YieldLeaveStage()); 
        }
    }
	
	IEnumerator YieldEnd()
	{
		// Waits 0.4 s in total, shows the end story, then the dialog 0.2 s later.
		yield return new WaitForSeconds (0.2f);
        yield return new WaitForSeconds(0.2f);
        NGUITools.SetActive(EndStorySelf, true);
        yield return new WaitForSeconds(0.2f);
        NGUITools.SetActive(EndDialog, true);
	}
    
	/// <summary>
	/// Opening sequence: a short delay, curtain open, then the header leaves after one second.
	/// </summary>
	IEnumerator YieldOpenStage()
	{
		yield return new WaitForSeconds(0.2f);
		
		CurtainAnimation curtain = this.gameObject.GetComponentInChildren<CurtainAnimation>();
		curtain.Open();
		yield return new WaitForSeconds(1f);
		HeaderControl headerControl = this.gameObject.GetComponentInChildren<HeaderControl>();
		headerControl.LeaveStage();
		yield return new WaitForSeconds(0.8f);
	}
	
	/// <summary>
	/// Closing sequence for a win: header in, curtain closed, victory fall, then victory particles.
	/// </summary>
	IEnumerator YieldLeaveStage()
	{
		
		HeaderControl headerControl = this.gameObject.GetComponentInChildren<HeaderControl>();
		headerControl.EnterStage();
		yield return new WaitForSeconds(0.8f);
		
		CurtainAnimation curtain = this.gameObject.GetComponentInChildren<CurtainAnimation>();
		curtain.Close();
		yield return new WaitForSeconds(0.2f);
		
		curtain.PlayVictoryFall();
		yield return new WaitForSeconds(0.3f);
		
		curtain.PlayVictoryParticle();
		yield return new WaitForSeconds(0.5f);
	}


	/// <summary>
	/// Closing sequence for a loss; ends by showing the game over popup.
	/// </summary>
	IEnumerator YieldFailLeaveStage()
	{
		HeaderControl headerControl = this.gameObject.GetComponentInChildren<HeaderControl>();
		headerControl.EnterStage();
		yield return new WaitForSeconds(0.8f);

		CurtainAnimation curtain = this.gameObject.GetComponentInChildren<CurtainAnimation>();
		curtain.Close();
		yield return new WaitForSeconds(0.6f);

		// 远征和boss战，要显示正确挑战关卡次数 
		if (gameManager.CurrentQuest.SceneId == 1900
			|| gameManager.CurrentQuest.SceneId == 1901
			|| gameManager.CurrentQuest.SceneId == 1600
		){
			// For these scene ids the curtain shows the recorded damage per battle in place of the
			// fail fall.
			curtain.ShowDamage(BattleSystem.Instance.BattleRecord.DamagePerBattle);
		}
		else
		{
			curtain.PlayFailFall();
		}
			
		yield return new WaitForSeconds(0.5f);
        gameOverPopup.SetActive(true);

	}

	/// <summary>
	/// Marks the right option among the displayed buttons, with option i matched to child i of
	/// optionList. It hides the right option when it was not the selected one, raises it to z -18,
	/// starts the explanation and removes its click handler.
	/// </summary>
	void ShowAnswer(int selected)
	{
		Word curword = WordScheduler.GetInstance().GetCurrentWord();
		
		for (int i = 0; i < curword.OtherOptions.Count; i++)
		{//遍历所有选项
			string option = curword.OtherOptions[i];
			GameObject goItem = optionList.transform.GetChild(i).gameObject;
			AnswerItemTemplate config = goItem.GetComponent<AnswerItemTemplate>();
			if (IsRightAnswer(curword, option) && i != selected)
			{
				goItem.SetActive(false);
			}
			if (IsRightAnswer(curword, option))
			{//这个选项的定义是正确答案
				GameObject rightEffect = config.GetMarkObject();
				rightEffect.SetActive(true);
				Vector3 vecItem = goItem.transform.localPosition;
				goItem.transform.localPosition = new Vector3(vecItem.x, vecItem.y, -18);
				StartCoroutine(ShowExplaination());
				UIButtonMessage uiBM = goItem.GetComponentInChildren<UIButtonMessage>();
				Destroy(uiBM);
			}
		}
	}
	
	IEnumerator ShowExplaination()
	{
		// The wait shortens with battle speed, for example 1 s at speed 2.
		yield return new WaitForSeconds(2f / gameManager.battleSpeed);
		if (!isLearn)
		{
            // 取消之前的定时计划
            timerActive = false;
		}
		// Helping starts with a fresh startTimer, so Update allows a full round of time before
		// moving to the next question on its own.
		Step = ScreenState.Helping;
		startTimer = DateTime.Now;
		OnVoice ();
	}
	
	//UIButtonScale中采用了和这个方法类同的逻辑
	IEnumerator AddScaleAnimation(GameObject go, bool scaleUp, float scaleValue, float waitTime)
	{
		// Scaling up tweens from the current scale to scaleValue times it; scaling down jumps to
		// the scaled size and tweens back to the original, both over 0.4 / battleSpeed s. A null
		// object after the wait ends it.
		yield return new WaitForSeconds(waitTime);
		if (go == null)
		{
			yield break;
		}

		Vector3 scale = go.transform.localScale;
		TweenScale scaleAnim = null;
		if (scaleUp)
		{
			scaleAnim = TweenScale.Begin(go, 0.4f / gameManager.battleSpeed, new Vector3(scale.x * scaleValue, scale.y * scaleValue, scale.z));
		}
		else
		{
			go.transform.localScale = new Vector3(scale.x * scaleValue, scale.y * scaleValue, scale.z);
			scaleAnim = TweenScale.Begin(go, 0.4f / gameManager.battleSpeed, scale);
		}
		scaleAnim.method = UITweener.Method.BounceIn;
	}

	void EnableButton(GameObject go, bool enabled)
	{
		// Expects a UIButton on the object.
		UIButton uiBtn = go.GetComponent<UIButton>();
		uiBtn.isEnabled = enabled;
	}

	public void PlayMusic(int index, bool flag)
	{
		// Uses this object's AudioSource and always loops, win and game over music included.
		AudioSource sound = GetComponent<AudioSource>();
        // battle music is louder, so we have to lower down the battle music volume.
        if (index == MUSIC_WIN || index == MUSIC_OVER)
        {
            sound.volume = gameManager.MusicVolum;
        }
        else
        {
            sound.volume = gameManager.MusicVolum / 1.5f;
        }
		AudioClip clip = music [index];
		sound.loop = true;
		sound.clip = clip;
		// A MusicFlag of 0 means music is on; any other value stops playback after the clip is
		// still assigned.
		if (gameManager.MusicFlag == 0)
			sound.Play ();
		else
			sound.Stop ();
	}
	
	void GoToBattleEndTutoral()
	{
		// Ends a tutorial run: the saved temporary book progress goes back into the first book
		// record, then a completed quest charges stamina and shows results, while an incomplete
		// one plays the fail curtain.
		loadingPopup.Hide();
		Player curTutPlayer = gameManager.CurrentPlayer;
		if (gameManager.TempBookProgress != null)
		{
			gameManager.CurrentPlayer.BookRecord[0] = gameManager.TempBookProgress;
		}
		
		if (questComplete)
		{
			curTutPlayer.CurrentStamina -= gameManager.CurrentQuest.Stamina;
			StartCoroutine(LoadSceneAsync(Constants.RESULT_SCREEN, loadingPopup));
		}
		else
		{
            StartCoroutine(YieldFailLeaveStage());
		}
	}
	
	void GotoWarEnd()
	{
		// Hides game over and goes to the result screen without syncing data in the main menu.
		gameOverPopup.SetActive(false);
		gameManager.SyncDataInMainMenu = false;
		StartCoroutine(LoadSceneAsync(Constants.RESULT_SCREEN, loadingPopup));
	}
	
	void SaveWordProgress()
	{
		// Computes progress from the answered words before BookShelf writes the local book
		// progress.
		WordScheduler.GetInstance().CalculateProgress();
		BookShelf.Instance.SaveLocalBookProgress();
	}

	IEnumerator PlayComboParticle()
	{
		//箭雨出来
		combo.transform.GetChild(0).gameObject.SetActive(true);
		// The first child of combo is shown for half a second.
		yield return new WaitForSeconds(0.5f);
		combo.transform.GetChild(0).gameObject.SetActive(false);
	}
	
	IEnumerator RewardWait(GameObject go)
	{
		// Turns on three particle emitters under child 1 for 0.7 / battleSpeed s, then off again.
		go.transform.GetChild(1).gameObject.GetComponent<ParticleEmitter>().enabled = true;
		go.transform.GetChild(1).GetChild(0).gameObject.GetComponent<ParticleEmitter>().enabled = true;
		go.transform.GetChild(1).GetChild(1).gameObject.GetComponent<ParticleEmitter>().enabled = true;
		yield return new WaitForSeconds(0.7f / gameManager.battleSpeed);
		go.transform.GetChild(1).gameObject.GetComponent<ParticleEmitter>().enabled = false;
		go.transform.GetChild(1).GetChild(0).gameObject.GetComponent<ParticleEmitter>().enabled = false;
		go.transform.GetChild(1).GetChild(1).gameObject.GetComponent<ParticleEmitter>().enabled = false;
	}
	
	private IEnumerator PlayTutorialAnim(int index, bool isLoop)
	{
		// Drives the tutorial Animator through its TutorialStep integer. Step 5 waits 1 s, then
		// opens hero choice and sets BattleIntro; steps 1 to 3 wait 1, 2 or 1 s, reset the
		// animation unless it loops, and all but step 1 show tutorialAnimation again after 0.5 s.
		Debug.Log("PlayTutorialAnim" + index + ": 1-->" + Time.time);
		Animator animator = tutorialScene.GetComponentInChildren<Animator>();
		UIEventTrigger tutorialTrigger = tutorialScene.GetComponent<UIEventTrigger>();
		if (animator == null)
		{
			// Without an Animator the coroutine just yields once and ends.
			yield return null;
		}
		else
		{
			animator.SetInteger("TutorialStep", index);
			if (index == 5)
			{
				float animTime = 1.0f;
				yield return new WaitForSeconds(animTime);
				Debug.Log("PlayTutorialAnim" + index + ": 4-->" + Time.time);
				animator.SetInteger("TutorialStep", 0);
				Debug.Log("PlayTutorialAnim" + index + ": 5-->" + Time.time);
				ChooseHeroPopup.SetActive(true);
				personSayLabel.text = string.Format("{0}", LocalizationX.instance.Get("gandalf"));
	            Utils.EnableButton(ChooseHeroButton, -3);
				gameManager.CurrentPlayer.TutorialStep = TutorialStep.BattleIntro;
				UserDataLogger.LogEvent("E_TUT_CHOOSE_HERO");

				tutorialScene.transform.GetChild(3).gameObject.SetActive(false);
				tutorialAnimation.SetActive(false);
			}
			else
			{
				float animTime = 0.0f;
				if (index == 1)
				{
					animTime = 1.0f;
				}
				if (index == 2)
				{
					animTime = 2.0f;
				}
				if (index == 3)
				{
					animTime = 1.0f;
				}
				
				yield return new WaitForSeconds(animTime);
				
				if (!isLoop)
				{
					Debug.Log("animation once ended");
					animator.SetInteger("TutorialStep", 0);

				}
	            if (index != 1)
	            {
	                yield return new WaitForSeconds(0.5f);
	                tutorialAnimation.SetActive(true);
	                Debug.Log("PlayTutorialAnim" + index + ": 3-->" + Time.time);
	            }
			}
		}
	}
	
	private void ShowIntroduction(int index)
	{
		// Shows only the entry at index, so -1 hides every screen.
		for (int i = 0; i < introductionScreen.Length; i++)
		{
			if (introductionScreen[i] != null)
			{
				if (i == index)
				{
					introductionScreen[i].SetActive(true);
				}
				else
				{
					introductionScreen[i].SetActive(false);
				}
			}
		}
	}
	private IEnumerator beginFullAttack()
	{
		// Ends quick mode: clears options, starts BattleControl's full attack, shows the result
		// banner for the quick hits, then clears combos; the banner must run before the counters
		// are zeroed.
		Debug.Log("beginFullAttack() >> move fullattack object");
		ClearAnswers ();
		battleController.startFullAttack();
		Step = ScreenState.FullAttack;
		showComboresult(quickComboCount);
        clearAllComboCount();
		iTween.MoveTo(_quickModeCombo, iTween.Hash("x", -600,
		                                           "time", 1.2f / gameManager.battleSpeed,
		                                           "islocal", true,
		                                           "easetype", iTween.EaseType.linear));
		// After 2.5 / battleSpeed s the power bar is hidden, reset to its start position, and all
		// five slots turned off for the next quick mode.
		yield return new WaitForSeconds(2.5f/gameManager.battleSpeed);
		_quickModeCombo.SetActive(false);
		Debug.Log("beginFullAttack() >> reset _quickModeCombo");
		_quickModeCombo.transform.localPosition = new Vector3(0f, 310f, 0f);
		
		for (int i = 0; i < _quickModeEffect.Length; ++i)
		{
			_quickModeEffect[i].SetActive(false);
		}
	}
	
	private void startCrazyMode()
	{
		// Enters crazy mode with a fresh ten-second timer and cleared combos; the title flies in
		// and DisableGameObject later swaps in the crazy background. At TimerIntro3 the timer
		// stays off.
		Debug.Log ("start crazy mode");

        clearAllComboCount();
		Step = ScreenState.CrazyAnswer;
		startTimer = DateTime.Now;
		passedTime = new TimeSpan (0);
		
		//show crazy mode title
		_crazyModeTitle.SetActive(true);
		mBattleHeaderScript.SetVisible(false);
		iTween.MoveFrom(_crazyModeTitle, iTween.Hash("scale", new Vector3(10, 10, 1),
		                                         "position", new Vector3(171, 436, -30),
		                                         "islocal", true, 
		                                         "time", 0.6f / gameManager.battleSpeed, 
		                                         "easetype", iTween.EaseType.easeOutBounce));
		StartCoroutine(DisableGameObject(_crazyModeTitle, 2f / gameManager.battleSpeed));
		if (gameManager.CurrentPlayer.TutorialStep == TutorialStep.TimerIntro3) {
			timerActive = false;//start timer in BattleQuestion 
		}
	}
	
	private IEnumerator crazyModeShowBG()
	{
		// Shows the crazy background and point row after 1 / battleSpeed s.
		yield return new WaitForSeconds(1f/gameManager.battleSpeed);
		_crazyModebBG.SetActive(true);
		_crazyModebPointRes.SetActive(true);
	}
	
	private void CrazyAttackBegin()
	{
		// Hands BattleControl the crazy hit count and shows its banner before clearing the
		// counters, which would otherwise report zero; the timer stops until the next question.
		ClearAnswers ();
		Debug.Log("BattleLogic.CrazyAttackBegin()");
		battleController.CrazyAttackbegin(crazyComboCount);
		Step = ScreenState.CrazyAttack;
		
		showComboresult(crazyComboCount);
		clearAllComboCount();
		timerActive = false;// stop timer
	}
	
	private void crazyModeEnd()
	{
		// BattleControl callback when the crazy attack finishes: hides crazy visuals and points,
		// shows the header again, and resets every combo counter including tempCrazyCount.
		_crazyModebBG.SetActive(false);
		_crazyModebPointRes.SetActive(false);
		
		for(int i = 0; i < _crazyModebPoint.Length; ++i)
		{
			_crazyModebPoint[i].SetActive(false);
		}
		Debug.Log("BattleLogic.crazyModeEnd()");
		mBattleHeaderScript.SetVisible(true);
		
		tempCrazyCount = 0;
		clearAllComboCount();
	}
	
	private IEnumerator DisGameObject(GameObject go, float lifetime)
	{
		// Hides the object after lifetime seconds.
		yield return new WaitForSeconds(lifetime);
		go.SetActive(false);
	}
	
	private IEnumerator DisableGameObject(GameObject go, float lifetime)
	{
		//先关闭标题，然后将带各个monster的攻击按键关闭；更换背景文字
		yield return new WaitForSeconds(lifetime);
		go.SetActive(false);
		_crazyModebBG.SetActive(true);
		_crazyModebPointRes.SetActive(true);
		battleController.setZofAllCharacter(true);
		
	}
	
	private IEnumerator loopStageGround()
	{
		// Scrolls the ground for 3 / battleSpeed s, plays the round animation with a 1-based
		// battle number, then stops scrolling.
		Animator tmpAnm = _stageGround.GetComponent<Animator>();
		tmpAnm.speed = 1f;
		yield return new WaitForSeconds(3f / gameManager.battleSpeed);
		BattleRoundAnimation roundAnimation = this.gameObject.GetComponentInChildren<BattleRoundAnimation>();
		roundAnimation.Play(battleIndex + 1, quest.BattleList.Count);
		tmpAnm.speed = 0.0f;
	}
    // 停止向下滚动
	public void StopGroundScrolling()
	{
	    Animator tmpAnm = _stageGround.GetComponent<Animator>();
		tmpAnm.speed = 0.0f;
	}

	private void emptyFun()
	{
		// Completion callback for SavePlayer; with no process entries it hides the loading popup
		// and logs the error count when it is non-zero.
		if (gameManager.Process.Count == 0)
		{
			//error process
			loadingPopup.Hide();
			if (gameManager.errorCount == 0)
			{
				return;
			}
			Debug.Log ("errorCount"+gameManager.errorCount);
		}
	}
	
	private void clearAllComboCount()
	{
		// Resets the normal, crazy and quick counters and empties the combo bar; tempCrazyCount
		// and learnComboCount are left as they are.
		comboCount = 0;
		crazyComboCount = 0;
		quickComboCount = 0;
		comboBar.fillAmount = 0;
	}
	
	private void showComboresult(int comboCount)
	{
		GameObject goTobeChange = null;
		// Example: 5 hits pick banner 0, 3 pick banner 1, 1 picks banner 2, and 0 shows no banner;
		// a shown banner bounces in and hides after 2 / battleSpeed s.
		if (comboCount > 4)
		{
			goTobeChange =  _specialModeResultText[0];
		}
		else if (comboCount > 2)
		{
			goTobeChange =  _specialModeResultText[1];
		}
		else if(comboCount > 0)
		{
			goTobeChange =  _specialModeResultText[2];
		}
		if (goTobeChange != null)
		{
			goTobeChange.SetActive(true);
			//move and disappear
			iTween.MoveFrom(goTobeChange, iTween.Hash("scale" , new Vector3(1, 1, 1), 
			                              "position", new Vector3(250, 460, -6), 
			                              "islocal", true, 
			                              "time", 0.8f / gameManager.battleSpeed, 
			                              "easetype", iTween.EaseType.easeOutBounce));
			StartCoroutine(DisGameObject(goTobeChange, 2f / gameManager.battleSpeed));
		}
	}

	public void RunExpeditionAnimator()
	{
		// Each failure plays "Run1", "Run2" or "Run3" on the expedition background; from the
		// fourth call on nothing plays.
		deathCount++;
		if (deathCount <= 3)
		{
			
			Animator expediter_go = expeditionBackground.GetComponent<Animator>();
			if (expediter_go == null)
			{
				return;
			}
			expediter_go.Play("Run" + deathCount);
		}
	}

    private void CreateTestingData()
    {
        // Builds a level 1 hero with 500 HP and 60 attack, and takes quest 0 of scene 0 from the
        // scene container.
        List<Word> words = WordScheduler.GetInstance().GetWordList(0, 20);

        hero = new Character()
        {
            Level = 1,
            HP = 500,
            CurrentHP = 500,
            StartAttack = 60
        };

        quest = GameManager.GetInstance().SceneContainer.GetQuest(0, 0);
    }

    public void OnMusicToggleClicked()
    {
        // A checked toggle stores 0, meaning on; the battle music is reapplied so it starts or
        // stops, then the flag is saved.
        gameManager.MusicFlag = musicAct.value ? 0 : 1;
        PlayMusic(MUSIC_BATTLE, true);
		gameManager.SaveMusicFlag(gameManager.MusicFlag);
    }

	public void OnBattleSoundToggleClicked()
	{
		Debug.Log ("OnBattleSoundToggleClicked");	
		// Same convention as music: checked means 0; BattleControl applies the change before the
		// flag is saved.
		gameManager.SoundFlag = soundAct.value ? 0 : 1;
		battleController.SetBattleSound ();

		gameManager.SaveSoundFlag(gameManager.SoundFlag);
	}
}
