/*
 * Shows the daily sign-in calendar. SetDaySigns builds the month around a date, marks each day of
 * the player's current daily streak whose task is complete with a sprite picked by the time card
 * held, and then plays the popup animation. That animation runs only once today's daily reward has
 * been received: a coroutine waits for the popup's scale tween, then bounces today's day template.
 * Sharing opens ShareUI under the UICamera and, like closing, destroys this popup.
 */
using UnityEngine;
using System.Collections;
using System;

public class SignUpDayUI : MonoBehaviour
{
    public UIButton shareButton;
    public CalendarUI calendarUI;
    public UILabel completeDaysLabel;
    public TweenScale popupTweenScale;
    public TweenPosition popupTweenPosition;
    Player player;
    /// <summary>
    /// Captured once when the component is created; YieldPopupAniamtion looks up the day template
    /// by this value, not by ServerTime.
    /// </summary>
    DateTime datete = DateTime.Now;

    void Awake()
    {
        popupTweenScale.method = UITweener.Method.EaseOut;
        popupTweenPosition.method = UITweener.Method.EaseOut;
    }

    // Use this for initialization
    void Start()
    {

    }
    void OnEnable()
    {
        LearnProgressData pro = BookShelf.Instance.GetTodayLearnProgress();
        // Rechecked on every enable, so the share button shows only while BookShelf has a progress
        // record for today.
        shareButton.gameObject.SetActive(pro != null);
    }
    // Update is called once per frame
    void Update()
    {

    }
    public void SetVisible(bool visible_)
    {
        this.gameObject.SetActive(visible_);
    }
    //设置已签到的日期
    public void SetDaySigns(DateTime curDate)
    {
        calendarUI.CreateDays(curDate);

        GameManager gm = GameManager.GetInstance();
        Player player = gm.CurrentPlayer;
        DateTime time = player.LatestDailyTaskDate;     //当前时间
        int days = player.GetDaysInDailySerial();
        // Walks back one day per step from the latest daily task date. With that date on the 10th
        // and a serial of 3 days, the 10th, 9th and 8th are checked, and i is also the index
        // passed to IsDailyTaskComplete.
        for (int i = 0; i < days; i++)
        {
            //从上次更新任务日期开始往前，有连续任务数此内的日期都标记
            DateTime d = time.Date.AddDays(-i);
            if (player.IsDailyTaskComplete(i))
            {
                string key = "mark";
                // Cards are tested in order 1, 2, 3 and the first one held decides the sprite:
                // card 1 gives mark2, card 2 mark3, card 3 mark4, and no card mark1.
                if (player.HasTimeCard1())
                {
                    key += "2";     //暂时启用的相对模板图片名称
                }
                else if (player.HasTimeCard2())
                {
                    key += "3";
                }
                else if (player.HasTimeCard3())
                {
                    key += "4";
                }
                else
                {
                    key += "1";
                }
                calendarUI.SetDaySign(time.Date.AddDays(-i), "Atlases/mainwindow", key);
            }
        }
        PopupAniamtion();        //充爆气球动画
    }

    //设置连续签到天数
    public void SetCompletedDaysLabel()
    {
        completeDaysLabel.text = string.Format(
                         LocalizationX.instance.Get("DAILY_TASK_COMPLETED_DAYS"),
                         GameManager.GetInstance().CurrentPlayer.GetCompleteDaysInDailySerial(ServerTime.GetNewTime().Now));
    }

    //关闭界面
    public void OnCloseButtonClicked()
    {
        UISystem.Instance.DestroyUIPrefab(this.gameObject);
    }

    //充爆动画
    public void PopupAniamtion()
    {
        Player player = GameManager.GetInstance().CurrentPlayer;
        if (player.HaveReceivedDailyTaskReward(ServerTime.GetNewTime().Now))//如果已经领取，播放打卡动画
        {
            StartCoroutine(YieldPopupAniamtion());
        }
    }

    /// <summary>
    /// 充爆气球的动画播放结束后播放背景旋转光圈，和突出模板的动画
    /// </summary>
    /// <returns></returns>
    IEnumerator YieldPopupAniamtion()
    {
        // Waits one frame and then the popup scale tween's duration, so today's bounce starts
        // after the popup's own tween.
        yield return null;

        //华为6p上，动画播放的有问题，让其播放玩这个动画先
        yield return new WaitForSeconds(popupTweenScale.duration);
        SignUpDayTemplate signupDayScript = calendarUI.FindDayTemplate(datete);//找到当天对应的模板按钮
        if (signupDayScript == null)
        {
            yield break;
        }

        TweenScale balloonBeginClose = signupDayScript.gameObject.GetComponent<TweenScale>();
        // Rewound and switched to BounceIn each time, so the bounce replays from its start even
        // when this tween has played before.
        balloonBeginClose.ResetToBeginning();                                   //把动画摆回开始位置
        balloonBeginClose.method = UITweener.Method.BounceIn;                   //设置成弹簧效果

        balloonBeginClose.PlayForward();  
                                   //正向
        yield return null;
    }
    public void OnShareButtonClicked()
    {
        UICamera camera = GameObject.FindObjectOfType(typeof(UICamera)) as UICamera;

        GameObject shareui = UISystem.Instance.LoadUIPrefab("ShareUI", camera.gameObject, "UIPrefabs/ShareUI");
        ShareUI shareScript = shareui.GetComponent<ShareUI>();
        shareScript.SetLearnShow();
        UISystem.Instance.DestroyUIPrefab(this.gameObject);
    }
}
