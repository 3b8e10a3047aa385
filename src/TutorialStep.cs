public enum TutorialStep : short
{
    /// <summary>
    /// 无效的时刻
    /// </summary>
    none = -1,

    /// <summary>
    /// 开始走动
    /// </summary>
    Begin = 0,

    /// <summary>
    /// 第一段
    /// </summary>
    StoryIntro1,

    /// <summary>
    /// 第二段
    /// </summary>
    StoryIntro2,

    /// <summary>
    /// 第三段
    /// </summary>
    StoryIntro3,

    /// <summary>
    /// 第四段
    /// </summary>
    StoryIntro4,

    /// <summary>
    /// 第五段
    /// </summary>
    StoryIntro5,

	BattleIntro,

	QuestionIntro,

	AnswerIntro1,

	AnswerIntro2,

	TimerIntro1,

	/// <summary>
	/// 11 is skipped, so TimerIntro3 is 12 and ComboIntro1 through ComboIntro4 become 13 to 16.
	/// </summary>
	TimerIntro3 = 12,

	ComboIntro1,

	ComboIntro2,

	ComboIntro3,

	ComboIntro4,

	/// <summary>
	/// BattleReward is 17 and FirstBattleDone is 18; the aliases below reuse both.
	/// </summary>
	BattleReward,

	FirstBattleDone,

    /// <summary>
    /// Jumps to 21, leaving 19 and 20 for FireRewardCard and onAdventureButton below; tearmSet_1 to
    /// tearmSet_15 then take 22 to 36.
    /// </summary>
    SetWordCount = 21, // 新手引导跳转

	/// <summary>
	/// 点击第一个科目
	/// </summary>
	tearmSet_1,

    /// <summary>
    /// 点击第一本书
    /// </summary>
    tearmSet_2,

    /// <summary>
    /// 点击第一关
    /// </summary>
    tearmSet_3,

    /// <summary>
    /// 点击全学习
    /// </summary>
    tearmSet_4,

    /// <summary>
    /// 设置单词数
    /// </summary>
    tearmSet_5,

    /// <summary>
    /// 点击开始学习
    /// </summary>
    tearmSet_6,

    /// <summary>
    /// 点击简单词 
    /// </summary>
    tearmSet_7,

    /// <summary>
    /// 开始学习
    /// </summary>
    tearmSet_8,

    /// <summary>
    /// 移动界面到右侧
    /// </summary>
    tearmSet_9,

    /// <summary>
    /// 移动界面到左侧
    /// </summary>
    tearmSet_10,

    /// <summary>
    /// 移动界面到右侧
    /// </summary>
    tearmSet_11,

    /// <summary>
    /// 移动界面到左侧
    /// </summary>
    tearmSet_12,

    /// <summary>
    /// 移动界面到右侧
    /// </summary>
    tearmSet_13,

    /// <summary>
    /// 移动界面到左侧
    /// </summary>
    tearmSet_14,

    /// <summary>
    /// 移动界面到右侧
    /// </summary>
    tearmSet_15,

    /// <summary>
    /// Declared here but valued 70, after tearmSet_43 (68) and tearmSet_25_1 (69); tearmSet_16
    /// below resumes the run at 37, so declaration order does not match value order. tearmSet_26
    /// continues at 51, right after tearmSet_25 (50).
    /// </summary>
    tearmSet_44 = 70,

    /// <summary>
    /// 移动界面到左侧
    /// </summary>
    tearmSet_16 = 37,

    /// <summary>
    /// 移动界面到右侧
    /// </summary>
    tearmSet_17,

    /// <summary>
    /// 移动界面到左侧
    /// </summary>
    tearmSet_18,

    /// <summary>
    /// 移动界面到右侧
    /// </summary>
    tearmSet_19,

    /// <summary>
    /// 科目完成
    /// </summary>
    tearmSet_20 = 45,

    /// <summary>
    /// 重新选择难词
    /// </summary>
    tearmSet_21,

    /// <summary>
    /// 重新选择简单词 
    /// </summary>
    tearmSet_22,

    /// <summary>
    /// 切换学习模式
    /// </summary>
    tearmSet_23,

    /// <summary>
    /// 继续下一个科目
    /// </summary>
    tearmSet_24,

    /// <summary>
    /// 结束/3.2 结束新手引导
    /// </summary>
    tearmSet_25,

    /// <summary>
    /// 选中下一个科目
    /// </summary>
    tearmSet_25_1 = 69,

    /// <summary>
    /// 7.0 点击第二本书
    /// </summary>
    tearmSet_26 = 51,

    /// <summary>
    /// 7.0 点击设置单词数
    /// </summary>
    tearmSet_27,

    /// <summary>
    /// 7.0 点击开始学习
    /// </summary>
    tearmSet_28,

    /// <summary>
    /// 7.0 点击简单词 
    /// </summary>
    tearmSet_29,

    /// <summary>
    /// 7.0 开始学习
    /// </summary>
    tearmSet_30,

    /// <summary>
    /// 7.0 移动界面到右侧
    /// </summary>
    tearmSet_31,

    /// <summary>
    /// 7.0 移动界面到左侧
    /// </summary>
    tearmSet_32,

    /// <summary>
    /// 7.0 移动界面到右侧
    /// </summary>
    tearmSet_33,

    /// <summary>
    /// 7.0 移动界面到左侧
    /// </summary>
    tearmSet_34,

    /// <summary>
    /// 7.0 移动界面到右侧
    /// </summary>
    tearmSet_35,

    /// <summary>
    /// 7.0 移动界面到左侧
    /// </summary>
    tearmSet_36,

    /// <summary>
    /// 7.0 移动界面到右侧
    /// </summary>
    tearmSet_37,

    /// <summary>
    /// 7.0 移动界面到左侧
    /// </summary>
    tearmSet_38,

    /// <summary>
    /// 7.0 移动界面到右侧
    /// </summary>
    tearmSet_39,

    /// <summary>
    /// 7.0 科目完成
    /// </summary>
    tearmSet_40,

    /// <summary>
    /// 7.0 重新选择难词 
    /// </summary>
    tearmSet_41,

    /// <summary>
    /// 7.0 重新选择简单词 
    /// </summary>
    tearmSet_42,

    /// <summary>
    /// 7.0 切换学习模式
    /// </summary>
    tearmSet_43,

    // Names used by callers; the numbers keep their < and <= checks in step with the sequence above.
    Null = Begin,
    /// <summary>
    /// These two aliases share 17 with BattleReward, so comparisons cannot tell them apart.
    /// </summary>
    MagicBoxReward = BattleReward,
    alphabetSet_17_Finish = BattleReward,
    chooseDifficultWindow_18 = FirstBattleDone,
    /// <summary>
    /// 19 and 20 fill the gap between FirstBattleDone (18) and SetWordCount (21).
    /// </summary>
    FireRewardCard = 19,
    onAdventureButton = 20,
    /// <summary>
    /// 41 sits between tearmSet_19 (40) and tearmSet_20 (45); 42 to 44 have no name.
    /// </summary>
    Replace_Skill = 41,
    /// <summary>
    /// 71 is one past tearmSet_44, the highest named step.
    /// </summary>
    doTolerateClickThough = 71,
}
