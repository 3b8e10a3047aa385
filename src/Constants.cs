/*
 * Gathers the game's shared settings in one class: version numbers, language and device enums, key
 * strings for preferences and tutorial events, timings, costs, limits and item ids. Most members
 * are const and cannot change at runtime. Several are static fields or arrays that any code can
 * reassign or modify. The one member with behaviour is PLAYER_ID, which asks GameManager for the
 * current player on every read.
 */
using UnityEngine;
using Newtonsoft.Json;
using System;

public class Constants
{
    public const string VERSION = "2.1.0";
    
    public const string TOKEN = "MNETOKEN";

    /// <summary>
    /// These three hold the same numbers as VERSION, split into parts; update them together with
    /// that string.
    /// </summary>
    public const int VERSION_MAIN = 2;
    public const int VERSION_MID = 1;
    public const int VERSION_SUB = 0;

    public const string CHANNEL_IPHONE = "IPHONE_100000";
    public const string CHANNEL_ANDROID_360 = "000023";
    public const string CHANNEL_ANDROID_XIAOMI = "ANDROID_XIAOMI";

    /// <summary>
    /// Each array has one entry per Languages value, at index English = 0 and Chinese = 1, so both
    /// lengths equal MaxNum (2). Adding a language means extending both arrays and the enum.
    /// </summary>
    public static string[] LanguageLocKey = { "english", "chinese" };
    public static string[] SystemLanguageKey = { "English", "Chinese" };
    /// <summary>
    /// Start shares 0 with English, so it is an alias rather than a separate language, and ToString
    /// on 0 may return either name.
    /// </summary>
    public enum Languages : short
    {
		Start = 0,
        English = 0,
        Chinese = 1,
        MaxNum = 2,
    }
    public enum DeviceId : short
    {
        Android = 3,
        iOS = 4,
        WindowsPhone = 5,
    }

    public static int[] CANDIDATE_HERO_ID = { 41,25,9};
    public static int[] INIT_HERO_ID = { 80,95};
     
    public const int TEAM_CAPACITY = 6;
    /// <summary>
    /// Team slots 0..eHALLBACK_MAX-1, one per TEAM_CAPACITY.
    /// </summary>
    public enum EPositionIndex
    {
        eHALLBACK_MAX = TEAM_CAPACITY
    }
    /// <summary>
    /// Collider z given to Utils.EnableButton; a lower z lies in front. Other callers pass -1 and -3.
    /// </summary>
    public enum ESortingOrder
    {
        BUTTON_2 = -2
    }
	public const int INIT_DIAMOND = 60;
    /// <summary>
    /// Six keys, KEY_WARTEAM0 to KEY_WARTEAM5, one for each slot up to TEAM_CAPACITY (6); the array
    /// length must follow that constant.
    /// </summary>
    public static string[] KEY_WARTEAM = {"KEY_WARTEAM0","KEY_WARTEAM1","KEY_WARTEAM2","KEY_WARTEAM3","KEY_WARTEAM4","KEY_WARTEAM5"};

    /// <summary>
    /// Each of these key strings equals its field name.
    /// </summary>
    public const string INIT_MUSICFLAG = "INIT_MUSICFLAG";
    public const string SHOW_SENTENSE = "SHOW_SENTENSE";
    public const string INIT_MUSICVOLUM = "INIT_MUSICVOLUM";
    public const string INIT_SOUNDFLAG = "INIT_SOUNDFLAG";
    public const string INIT_SOUNDVOLUM = "INIT_SOUNDVOLUM";
    public const string INIT_SOUNDWORD = "INIT_SOUNDWORD";
    public const string KEY_PLAYER_ID = "KEY_PLAYER_ID";
    /// <summary>
    /// Id of the player signed in now.
    /// </summary>
    public static int PLAYER_ID
    {
        // Looked up through GameManager on every read rather than stored, so it follows whichever
        // player is current at that moment.
        get { return GameManager.GetInstance().CurrentPlayer.PlayerId; }
    }
    /// <summary>
    /// These keys are static but not const, so any code can reassign them at runtime.
    /// </summary>
    public static string KEY_SPRITE = "KEY_SPRITE";
    public static string KEY_COMMENTS = "KEY_COMMENTS";
    public static string KEY_COMMENTSCOUNT = "KEY_COMMENTSCOUNT";
    public static string KEY_SURVEY = "KEY_SURVEY";
    /// <summary>
    /// 0.8333333f is 5/6 to float precision.
    /// </summary>
    public const float MAINPANEL_XPERCENT = 0.8333333f;
    public const int RECOVER_TIME = 300;
    public const int ANSWER_SKILL_TIME = 5;
    public const int ROUND_TIME = 7000;//客户端当前答题显示时间。
    /// <summary>
    /// The same span as ROUND_TIME in whole seconds: 7000 / 1000 = 7. Change both together.
    /// </summary>
    public const int ROUND_TIME_SECOND = 7;
    /// <summary>
    /// Another millisecond and second pair: 17000 / 1000 = 17.
    /// </summary>
    public const int SENTENSE_TIME = 17000;
    public const int SENTENSE_TIME_SECOND = 17;

    public const int WORD_SCHEDULEINTERVAL_MAX = 90;
    public const int MASTER_PROGESS = 10;
    /// <summary>
    /// TASK_MONTH1 to TASK_MONTH3 below are consecutive ids, 171 to 173.
    /// </summary>
    public const int TASK_LOGIN = 1;
    public const int TASK_WORD = 2;
    public const int TASK_MONTH = 149;
    public const int TASK_FMONTH = 160;
    public const int TASK_MONTH1 = 171;
    public const int TASK_MONTH2 = 172;
    public const int TASK_MONTH3 = 173;

    /// <summary>
    /// The default of 2.5 sits between the minimum of 1.3 and the mastery threshold of 3.1.
    /// </summary>
    public const float EFACTOR_MIN_THRESHOLD = 1.3f;
    public const float EFACTOR_DEFAULT = 2.5f;
    public const float EFACTOR_MASTER_THRESHOLD = 3.1f;
    public const int EFACTOR_UNIT = 10000;
    public const int DAILY_WORD_DEFAULT = 50;
    public const float REVIEW_RATIO = 0.86f;
    public const int MIN_FRIEND_IN_BATTLE = 5;
    /// <summary>
    /// At 60 friends and 10 per row, a full list fills 6 rows.
    /// </summary>
    public const int FRIEND_MAX_NUM = 60;
    public const int FRIEND_PER_ROW_COUNT = 10;
    public const int FRIEND_BATTLE_MAX = 12;
    public const int FRIEND_BAttle_RELOAD_MIN = 6;
    public const int FRIEND_POINT_ACCEPTED = 20;
    public const int FRIEND_POINT_SYSTEM = 5;
    public const int LEVELUP_COUNT = 8;
    public const int LEVELUP_COST= 400;
    public const int DEFAULT_FP = 50;
    public const int GET_FP = 10;
    public const int UNSELECTED = -1;
    /// <summary>
    /// Ten-draw prices compared with ten single draws: diamonds cost 560 instead of 600, and big
    /// diamonds 2880 instead of 3000. FP_DRAW10 is 500, exactly ten times FP_DRAW.
    /// </summary>
    public const int DIAMOND_DRAW = 60;
    public const int BIGDIAMOND_DRAW = 300;
    public const int BIGDIAMOND_DRAWTEN = 2880;
    public const int FP_DRAW = 50;
    public const int FP_DRAW10 = 500;
    public const int DIAMOND_DRAWTEN = 560;
    public const float TIMEOUT = 15.0f;
    /// <summary>
    /// SPEED_FAST is exactly twice SPEED_NORMAL (3.0 against 1.5).
    /// </summary>
    public const float SPEED_NORMAL = 1.5f;
    public const float SPEED_FAST = 3.0f;
    public const string FILE_BOOK = "book.txt";
    public const int GUILD_CREATE_LEVEL = 10;
    public const int GUILD_CREATE_COIN = 100000;
    public const int GUILD_CREATE_DIAMOND = 500;
    public const int GUILD_ELDER_MAX = 2;
    public const int GUILD_LIVENESS_MAX_PERDAY = 200;
    public const int GUILD_CHANGE_NAME_DIAMOND = 20;
    /// <summary>
    /// Three consecutive item ids, 900001 to 900003.
    /// </summary>
    public const int ITEMID_GOLD = 900001;
    public const int ITEMID_DIAMOND = 900002;
    public const int ITEMID_GUILDCOIN = 900003;

    //params for mainmenu texts
    public static int GAMELIST_BUTTON_PLAY = 0;
    /// <summary>
    /// The five button codes run from 0 to 4 without gaps. Being static fields and not const, they
    /// can be reassigned at runtime.
    /// </summary>
    public static int GAMELIST_BUTTON_DELETE = 1;
    public static int GAMELIST_BUTTON_WAITING = 2;
    public static int GAMELIST_BUTTON_RATE = 3;
    public static int GAMELIST_BUTTON_COMPLETE = 4;
	
    /// <summary>
    /// One day in DateTime ticks of 100 ns: 24 × 3600 × 10,000,000 = 864,000,000,000, the same as
    /// TimeSpan.TicksPerDay.
    /// </summary>
    public static long ONE_DAY_TICKS = 864000000000;
    public static int EXPEDITION_SCENE_FIGHTING_PERDAY = 3;
    /// <summary>
    /// Built with the year-month-day DateTime constructor, so it falls at midnight with Kind
    /// Unspecified.
    /// </summary>
    public static DateTime EXPEDITION_CLOSE_TIME = new DateTime(2016,1,15);
    public static int SURVEY_ID = 116;
    public static int WORD_COUNT_RANGE = 1000000;
    public static int MAX_LEARN_PROGRESS_COUNT = 30;
    public static int MAX_LEARN_PROGRESS_SHOW_COUNT = 7;

    //params for splash ,mainmenu texts
    public static float SCREEN_WIDTH = 480;
    /// <summary>
    /// 480 by 800 is a 3:5 portrait shape. The two ratios start at 1.0, and all four are static
    /// fields that can be reassigned.
    /// </summary>
    public static float SCREEN_HEIGHT = 800;
    public static float SCREEN_WIDTH_RATIO = 1.0f;
    public static float SCREEN_HEIGHT_RATIO = 1.0f;
    public static string SPLASH_SCREEN = "Splash";
    public static string MAINMENU_SCREEN = "MainMenu";
    public static string BATTLE_SCREEN = "Battle";
    public static string RESULT_SCREEN = "BattleEnd";
    public static int[] REPEAT_DAYS = new int[]{1,6};
    
    //tutorial related
    public const string TutorialStepKey = "turKey";
    public const string TutorialStepKey_1= "turKey_1";
    public const string TState_Main = "TState_Main";
    public const string TState_Checking="TState_Checking";
    public const string TState_Closed = "TState_Closed";
    /// <summary>
    /// The value is "TState_Outer", not the field name, so any stored or compared state uses that
    /// string.
    /// </summary>
    public const string TState_Running="TState_Outer";

    public const string E_TUT_STORY1 = "E_TUT_STORY1";
    public const string E_TUT_STORY2 = "E_TUT_STORY2";
    public const string E_TUT_STORY3 = "E_TUT_STORY3";
    public const string E_TUT_STORY4 = "E_TUT_STORY4";
    public const string E_TUT_CHOOSE_HERO = "E_TUT_CHOOSE_HERO";
    public const string E_TUT_BATTLE_INTRO = "E_TUT_BATTLE_INTRO";
    public const string E_TUT_QUESTION_INTRO = "E_TUT_QUESTION_INTRO";
    public const string E_TUT_ANSWER_INTRO1 = "E_TUT_ANSWER_INTRO1";
    public const string E_TUT_ANSWER_INTRO2 = "E_TUT_ANSWER_INTRO2";
    public const string E_TUT_TIMER_INTRO1 = "E_TUT_TIMER_INTRO1";
    public const string E_TUT_TIMER_INTRO2 = "E_TUT_TIMER_INTRO2";
    public const string E_TUT_TIMER_INTRO3 = "E_TUT_TIMER_INTRO3";
    public const string E_TUT_COMBO_INTRO1 = "E_TUT_COMBO_INTRO1";
    public const string E_TUT_COMBO_INTRO2 = "E_TUT_COMBO_INTRO2";
    public const string E_TUT_COMBO_INTRO3 = "E_TUT_COMBO_INTRO3";
    public const string E_TUT_FIRST_BATTLE_DONE = "E_TUT_FIRST_BATTLE_DONE";
    public const string E_TUT_SET_PLAN = "E_TUT_SET_PLAN";
    public const string E_TUT_SET_PLAN_DONE = "E_TUT_SET_PLAN_DONE";
    public const string E_ENTER_SCENE = "E_ENTER_SCENE";
    public const string E_ENTER_QUEST = "E_ENTER_QUEST";
    public const string E_DAILY_TASK_DONE = "E_DAILY_TASK_DONE";
    public const string E_DRAW_CARD = "E_DRAW_CARD";
    public const string E_MENU_HOME = "E_MENU_HOME";
    public const string E_MENU_ADVENTURE = "E_MENU_ADVENTURE";
    public const string E_MENU_WORD = "E_MENU_WORD";
    public const string E_MENU_SHOP = "E_MENU_SHOP";
    public const string E_MENU_FRIEND = "E_MENU_FRIEND";
    public const string E_MENU_SYSTEM = "E_MENU_SYSTEM";
    public const string E_MENU_HERO = "E_MENU_HERO";
    public const string E_MENU_LEVELUP = "E_MENU_LEVELUP";
    public const string E_MENU_EVO = "E_MENU_EVO";
    public const string E_MENU_REWARD = "E_MENU_REWARD";
    public const string E_MENU_HERO_SELL = "E_MENU_HERO_SELL";
    public const string E_CLICK_SELL = "E_CLICK_SELL";
    public const string E_CLICK_LEVELUP = "E_CLICK_LEVELUP";
    public const string E_CLICK_EVO = "E_CLICK_EVO";
    public const string E_CLICK_DAILY_REWARD = "E_CLICK_DAILY_REWARD";
    public const string E_CLICK_ENTER_GAME = "E_CLICK_ENTER_GAME";
    public const string E_CLICK_NEW_PLAYER = "E_CLICK_NEW_PLAYER";
    public const string E_MENU_WORD_LIST = "E_MENU_WORD_LIST";
    public const string E_MENU_FRIEND_REQUEST = "E_MENU_FRIEND_REQUEST";
    public const string E_CLICK_FRIEND_ACCEPT = "E_CLICK_FRIEND_ACCEPT";
    public const string E_CLICK_FRIEND_REJECT = "E_CLICK_FRIEND_REJECT";
    public const string E_CLICK_FRIEND_ADD = "E_CLICK_FRIEND_ADD";
    public const string E_QUEST_COMPLETE = "E_QUEST_COMPLETE";
    public const string E_QUEST1_COMPLETE = "E_QUEST1_COMPLETE";
    public const string E_QUEST2_COMPLETE = "E_QUEST2_COMPLETE";
    public const string E_QUEST3_COMPLETE = "E_QUEST3_COMPLETE";
    public const string E_EXCEPTION = "E_EXCEPTION";
    public const string E_SERVER_CALL = "E_SERVER_CALL";
    public const string E_WWW_ERROR = "E_WWW_ERROR";
    public const string E_TUT_NAME_ENTER="E_TUT_NAME_ENTER";
    public const string E_TUT_REG_SUCCESS="E_TUT_REG_SUCCESS";
     
    public const string E_CLICK_WORD_LIBRARY="E_CLICK_WORD_LIBRARY";
    public const string E_CLICK_CET4="E_CLICK_CET4";
    public const string E_CLICK_CET6="E_CLICK_CET6";
    public const string E_CLICK_MASTER="E_CLICK_MASTER";
    public const string E_CLICK_IELTS="E_CLICK_IELTS";
    public const string E_CLICK_BUY_CET4_SUCCESS="E_CLICK_BUT_CET4_SUCCESS";
    public const string E_CLICK_BUY_CET6_SUCCESS="E_CLICK_BUT_CET6_SUCCESS";
    public const string E_CLICK_BUY_MASTER_SUCCESS="E_CLICK_BUY_MASTER_SUCCESS";
    public const string E_CLICK_BUY_IELTS_SUCCESS="E_CLICK_BUY_IELTS_SUCCESS";
    /// <summary>
    /// Unlike the other event strings, this one ends in an underscore and does not repeat its field
    /// name.
    /// </summary>
    public const string E_CLICK_BUY_BOOK_SUCCESS="E_BUY_SUCCESS_BOOK_ID_";

    // this game obsolete,do not use 
    public const float FULL_ATTACK_WAIT = 30.0f;
    /// <summary>
    /// Another pair in thousandths and seconds: 10000 / 1000 = 10.
    /// </summary>
    public const int FULL_ATTACK_ROUND_TIME = 10000;
    public const int FULL_ATTACK_ROUND_TIME_SEC = 10;   
}
