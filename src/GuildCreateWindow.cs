/*
 * Checks a guild name typed into an NGUI input, checks the current player's level and currencies,
 * then sends a guild-create message and applies the result locally. OnCreateGuildButtonClicked
 * runs the name checks and calls CreateGuild only if they pass. CreateGuild checks level and
 * currencies, shows a loading popup and starts the GameManager coroutine with CreateGuildAfter as
 * its callback. On success the callback deducts the same amounts the checks required, stores the
 * new guild id on the player, refreshes the header and opens the guild window. On failure it hands
 * the error to GuildWindow with a retry that runs CreateGuild again.
 */
using UnityEngine;

public class GuildCreateWindow : GuildbaseUI
{
    public UIInput inputComponent;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Only logs the submitted text; submitting the input does not create a guild.
    /// </summary>
    public void OnInputSubmit()
    {
        Debug.Log("GuildCreateWindow.OnInputSubmit");
        Debug.Log(inputComponent.value);
    }

    /// <summary>
    /// The checks run in order: empty, longer than 8, then Utils.IsLegalName. The first failure
    /// shows its tip and returns. Length counts UTF-16 chars, so a name of 8 Chinese characters
    /// passes and one of 9 does not.
    /// </summary>
    public void OnCreateGuildButtonClicked()
    {
        if (inputComponent.value.Length == 0)
        {
            GameLoadingPopupManager.Instance.ShowTip("请输入名字", null, null, GameLoadingPopup.ButtonStyle.OK);
            return;
        }
        else if (inputComponent.value.Length > 8)
        {
            GameLoadingPopupManager.Instance.ShowTip("只允许输入8个字符", null, null, GameLoadingPopup.ButtonStyle.OK);
            return;
        }
        else if (!Utils.IsLegalName(inputComponent.value))
        {
            GameLoadingPopupManager.Instance.ShowTip("包含非法字符。只允许输入中英文", null, null, GameLoadingPopup.ButtonStyle.OK);
            return;
        }
        CreateGuild();
    }

    /// <summary>
    /// Public so the retry lambda can re-enter it, which means the level, diamond and coin checks
    /// run again on every retry. The thresholds are level 10, 500 diamonds and 100000 coins.
    /// </summary>
    public void CreateGuild()
    {
        Player player = GameManager.GetInstance().CurrentPlayer;
        if(player.Level < 10)
        {
            GameLoadingPopupManager.Instance.ShowTip(LocalizationX.instance.Get("LEVEL_NOT_ENOUGH"), null, null, GameLoadingPopup.ButtonStyle.OK);
            return;
        }
        if(player.Diamond < 500)
        {
            GameLoadingPopupManager.Instance.ShowTip(LocalizationX.instance.Get("DIAMOND_NOT_ENOUGH"), null, null, GameLoadingPopup.ButtonStyle.OK);
            return;
        }
        if (player.Coin < 100000)
        {
            GameLoadingPopupManager.Instance.ShowTip(LocalizationX.instance.Get("GOLD_NOT_ENOUGH"), null, null, GameLoadingPopup.ButtonStyle.OK);
            return;
        }

        // The loading popup is hidden only in the success branch of CreateGuildAfter.
        GameLoadingPopupManager.Instance.ShowLoadingPopup();
        NetSystem.Message netMsg = new NetSystem.Message();
        GuildCreateNetMsg createNetMsg = new GuildCreateNetMsg();
        createNetMsg.GuildData.Name = inputComponent.value;
        createNetMsg.GuildData.MasterId = player.PlayerId;
        netMsg.SetData<GuildCreateNetMsg>(createNetMsg);
        this.StartCoroutine(GameManager.GetInstance().SendGuildCreateMsg(CreateGuildAfter, netMsg));
    }

    private void CreateGuildAfter(NetSystem.Message netmsg)
    {
        if(netmsg.State == NetSystem.Message.EState.NetOK)
        {
            GameLoadingPopupManager.Instance.HideLoadingPopup();
            GuildCreateNetMsg createNetMsg = netmsg.GetData<GuildCreateNetMsg>();

            Player player = GameManager.GetInstance().CurrentPlayer;
            // Local balances drop by the same constants checked in CreateGuild, not by amounts
            // taken from the reply.
            player.Coin -= 100000;
            player.Diamond -= 500;
            player.GuildId = createNetMsg.GuildData.Id;
            MainMenu.instance.header.DisplayPlayer();

            GuildWindow.Instance.ShowWindow();
        }
        else
        {
            // The retry lambda calls CreateGuild, which rebuilds the message from the current
            // input text.
            GuildWindow.Instance.HandleNetMsgError(netmsg, () =>
            {
                CreateGuild();
            });
        }    
    }
}
