/*
 * Fills a shareable summary panel with one of three layouts: learning statistics, guild standing,
 * or a newly obtained card. A caller picks one of the Set methods to lay out the panel before the
 * player presses share. OnShareClicked then runs a coroutine chain that saves a screenshot, passes
 * its path to the share SDK, waits until serverResponse becomes true, deletes the image and
 * destroys this panel's GameObject.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using System;
using System.IO;

public class ShareUI : MonoBehaviour
{
    public UITexture backSprite;

    public UILabel LeftTopLabel;
    public UILabel LeftTopTipLabel;
    public UILabel RightTopLabel;
    public UILabel RightTopTipLabel;
    public UILabel LeftBottomLabel;
    public UILabel LeftBottomTipLabel;
    public UILabel RightBottomLabel;
    public UILabel RightBottomTipLabel;
    public UILabel bookLabel;

    public UILabel topTitleLabel;
    public UILabel message1Label;
    public UILabel message2Label;
    public UILabel message3Label;

    public UILabel middleLabel;
    public UILabel middleDescLabel;

    public GameObject middleArea;

    public CardModelTemplate cardModel;

    /// <summary>
    /// Polled every frame by YieldOnSahreClicked after sharing, and only true lets the panel close.
    /// Nothing in this class sets it, so it is public for other code to set.
    /// </summary>
    public bool serverResponse;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Blanks the value labels, the top title and the book label so a failed lookup shows an empty
    /// panel. Tip labels and the three message lines keep their text.
    /// </summary>
    void Reset()
    {
        LeftTopLabel.text = string.Empty;
        RightTopLabel.text = string.Empty;
        LeftBottomLabel.text = string.Empty;
        RightBottomLabel.text = string.Empty;
        topTitleLabel.text = string.Empty;
        middleLabel.text = string.Empty;
        bookLabel.text = string.Empty;
    }

    public void SetLearnShow()
    {
        DateTime now = ServerTime.GetNewTime().Now;
        backSprite.mainTexture = Resources.Load("bk_sharecommon", typeof(Texture)) as Texture;
        LeftTopTipLabel.text = "今日单词";
        RightTopTipLabel.text = "今日准确率";
        LeftBottomTipLabel.text = "已学单词";
        RightBottomTipLabel.text = "词库掌握度";

        // Reset clears this label again if the lookup below returns null.
        bookLabel.text = string.Format("{0}学习中", BookShelf.Instance.GetBookInfo(BookShelf.Instance.LoadActiveBookId()).Name);

        middleArea.SetActive(true);
        topTitleLabel.text = "我本月已经完成学习目标的天数为：";

        LearnProgressData learnData = BookShelf.Instance.GetTodayLearnProgress();
        if (learnData == null) { Reset(); return; }
        LeftTopLabel.text = learnData.KnownNumber.ToString();
        // GetAccurancy is scaled by 100 and rounded, so 0.875 is shown as 88%.
        RightTopLabel.text = string.Format("{0}%", Mathf.RoundToInt(learnData.GetAccurancy()*100f));
        LeftBottomLabel.text = BookShelf.Instance.ActiveBookProcess.WordRecord.Count.ToString();
        RightBottomLabel.text = string.Format("{0}%", Mathf.RoundToInt(learnData.GetBookLearnPercent()*100f));

        middleLabel.text = GameManager.GetInstance().CurrentPlayer.GetCompleteDaysInDailySerial(now).ToString();
        int dayThisMonth = now.Date.Day;
        // Divides completed days by today's day of the month to get a monthly rate. For example, 6
        // completed days on the 20th gives 6 / 20 = 0.3, which is shown as 30%. The day is read
        // from a fresh server time rather than reusing now.
        float complatedRate = (float)GameManager.GetInstance().CurrentPlayer.GetCompleteDaysInDailySerial(ServerTime.GetNewTime().Now) / (float)dayThisMonth;
        middleDescLabel.text = string.Format("{0}%的完成率哦！", Mathf.RoundToInt(complatedRate*100));

        message1Label.text = "背单词坚持才是王道";
        message2Label.text = "快来单词英雄";
        message3Label.text = "跟我一起背单词打怪兽吧";

    }

    public void SetGuildShow()
    {
        backSprite.mainTexture = Resources.Load("bk_shareguild", typeof(Texture)) as Texture;
        LeftTopTipLabel.text = "公会等级";
        RightTopTipLabel.text = "公会上周排行";
        LeftBottomTipLabel.text = "我的排行";
        RightBottomTipLabel.text = "我的贡献";

        bookLabel.text = string.Format("{0}学习中", BookShelf.Instance.GetBookInfo(BookShelf.Instance.LoadActiveBookId()).Name);

        middleArea.SetActive(true);

        var guild = GuildSystem.Instance.GetMyGuild();
        var member = GuildSystem.Instance.GetMember(GameManager.GetInstance().CurrentPlayer.PlayerId);
        // Only the guild is checked for null. The member is read before this check and is used
        // below without one.
        if (guild == null) { Reset(); return; }

        topTitleLabel.text = "我的公会当前排名为：";
        LeftTopLabel.text = guild.Level.ToString();
        // A RankOld of exactly 10000 is shown as "--" instead of a number.
        RightTopLabel.text = guild.RankOld == 10000 ? "--" : guild.RankOld.ToString();
        LeftBottomLabel.text = member.Rank.ToString();
        RightBottomLabel.text = member.Liveness.ToString();


        middleLabel.text = guild.Rank.ToString();
        middleDescLabel.text = string.Format("一共{0}个公会哦", guild.GuildTotalCount);
        message1Label.text = string.Format("{0}公会，ID:{1}", guild.Name, guild.PesudoGuildId());
        message2Label.text = "快来加入我的公会";
        message3Label.text = "一起背单词打怪兽吧";
    }

    public void SetCardShow(TeamCharacter card)
    {
        // The card layout uses the card model instead of the middle stats area. The corner labels
        // keep whatever text they had before.
        middleArea.SetActive(false);

        cardModel.SetCard(card, false, false);
        cardModel.EnableBottomArea(false);
        // A sorting order of 10 sets where the card model draws relative to other renderers.
        cardModel.SetModelSordingOrder(10);
        cardModel.EnableModelShadow(false);

        topTitleLabel.text = "我获得了新的战力";
        middleDescLabel.text = card.Name;
        message1Label.text = "战斗一定会变得轻松了呢";
        message2Label.text = "快来单词英雄";
        message3Label.text = "跟我一起背单词打怪兽吧";
    }

    public void OnShareClicked()
    {
        // Sharing stays disabled until the tutorial has moved past the FireRewardCard step.
        if (GameManager.GetInstance().CurrentPlayer.TutorialStep <= TutorialStep.FireRewardCard) return;
        Debug.Log("OnShareClicked");

        StartCoroutine(YieldOnSahreClicked());

    }

    IEnumerator YieldOnSahreClicked()
    {
        GameManager gameManager = GameManager.GetInstance();

        // Waits for the screenshot to be taken and handed to the SDK, then waits one more frame
        // before polling.
        yield return StartCoroutine(YieldShareWeChat());

        yield return null;

        // Polls once per frame with no timeout, so the panel stays open until serverResponse is
        // set.
        while (!serverResponse)
        {
            yield return null;
        }

        // The screenshot is removed only after the response arrives, so the SDK can still read it
        // while sharing.
        File.Delete(gameManager.GetFilePath("VALNOLORShare.png"));
        UISystem.Instance.DestroyUIPrefab(this.gameObject);
    }

    IEnumerator YieldShareWeChat()
    {
        Debug.Log("YieldShareWeChat");
        GameManager gameManager = GameManager.GetInstance();
        string imageFullPath = gameManager.GetFilePath("VALNOLORShare.png");
        // CaptureScreenshot writes the file at the end of the frame rather than right away. The
        // loop below polls for imageFullPath, which is built from the same file name by
        // GetFilePath.
        Application.CaptureScreenshot("VALNOLORShare.png");

        while (!File.Exists(imageFullPath))
        {
            yield return null;
        }

        Debug.Log("YieldShareWeChat capture screen over");
        Dictionary<string, string> content = new Dictionary<string, string>();
        content["title"] = "单词英雄";
        content["titleUrl"] = "单词英雄";
        content["imagePath"] = imageFullPath;
        content["site"] = "http://www.wordhero.example/";
        content["siteUrl"] = "http://www.wordhero.example/";

        // The share call is made without waiting for its result. Completion is signalled only
        // through serverResponse.
        anysdk.AnySDKShare shareSdk = anysdk.AnySDKShare.getInstance();
        shareSdk.share(content);
    }
}
