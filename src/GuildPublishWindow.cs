/*
 * Lets the player edit and publish the guild notice. OnPublishButtonClicked checks the input
 * length, and PostNotice sends the notice to the server through a coroutine. PostNoticeAfter then
 * either returns to the main guild window with the notice from the reply, or hands the failure to
 * GuildWindow with PostNotice as the retry action.
 */
using UnityEngine;

public class GuildPublishWindow : GuildbaseUI
{
    public UIInput inputComponent;
    public void OnPublishButtonClicked()
    {
        Debug.Log("GuildManageWindow.OnPublishButtonClicked");
        //检查
        if (inputComponent.value.Length < 1)       
        {
            GameLoadingPopupManager.Instance.ShowTip("请输入字符", null, null, GameLoadingPopup.ButtonStyle.OK);
            return;
        }

        if (inputComponent.value.Length > 50)
        {
            GameLoadingPopupManager.Instance.ShowTip("不能多于50字", null, null, GameLoadingPopup.ButtonStyle.OK);
            return;
        }

        PostNotice();
    }

    public void InitWindow()
    {
        // Expects the guild to have been stored through SetMyGuild already, since GetMyGuild
        // returns null until then.
        GuildModel guild = GuildSystem.Instance.GetMyGuild();
        inputComponent.label.text = guild.Notice;
    }

    void PostNotice()
    { 
        GameLoadingPopupManager.Instance.ShowLoadingPopup();

        NetSystem.Message netmsg = new NetSystem.Message();
        GuildNoticeNetMsg msg = new GuildNoticeNetMsg();
        Player me = GameManager.GetInstance().CurrentPlayer;
        msg.PlayerId = me.PlayerId;
        msg.GuildId = me.GuildId;
        msg.Notice = inputComponent.value;

        netmsg.SetData<GuildNoticeNetMsg>(msg);
        // The loading popup shown above stays up until the callback hides it on success.
        StartCoroutine(GameManager.GetInstance().SendPostGuildNoticeMsg(PostNoticeAfter, netmsg));
    }

    void PostNoticeAfter(NetSystem.Message netmsg)
    {
        if (netmsg.State == NetSystem.Message.EState.NetOK)
        {

            GameLoadingPopupManager.Instance.HideLoadingPopup();
            GuildNoticeNetMsg repmsg = netmsg.GetData<GuildNoticeNetMsg>();
            GuildWindow.Instance.ShowWindowByType(EGuildWindow.Main);
            // Uses the notice from the server reply, not the local input, so the main window shows
            // what came back.
            GuildWindow.Instance.GetWindow<GuildMainWindow>().SetNotice(repmsg.Notice);
        }
        else
        {
            GuildWindow.Instance.HandleNetMsgError(netmsg, PostNotice);
        }
    }
}
