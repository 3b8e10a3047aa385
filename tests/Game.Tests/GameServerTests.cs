using System;
using System.Collections.Generic;
using NetSystem;
using Xunit;

// The game server stand-in as the game reaches it through GameManager's own network calls.
public class GameServerTests
{
    public GameServerTests() { TestServer.ResetUnity(); }

    [Fact]
    public void NewPlayerFromBattleResultGetsAnIdAndLoadsBack()
    {
        GameManager gm = GameManager.GetInstance();
        string name = "Tester" + Guid.NewGuid().ToString("N").Substring(0, 8);
        Player player = new Player { Name = name, Email = name + "@example.com", Password = Utils.GetMd5Hash("secret"), Level = 3, Coin = 1234, Diamond = 77, Gender = Gender.Female };
        gm.CurrentPlayer = player;
        Message msg = new Message();
        msg.SetData(new BattleResultNetMsg { IsWin = true, PlayerStuff = player, LevelInfo = new PlayerLevel(), RewardCardList = new List<TeamCharacter>() });
        Message back = null;

        Assert.True(TestServer.Run(gm.PostMessage_SendBattleResultMsg(msg, m => back = m)));
        Assert.Equal(Message.EState.NetOK, back.State);
        int id = back.GetData<BattleResultNetMsg>().PlayerId;
        Assert.True(id >= 1001);
        Assert.Equal(id, back.GetData<BattleResultNetMsg>().PlayerStuff.PlayerId);

        gm.TempPlayer = null;
        Assert.True(TestServer.Run(gm.LoadPlayer1(id, null)));
        Player loaded = gm.TempPlayer;
        Assert.Equal(id, loaded.PlayerId);
        Assert.Equal(name, loaded.Name);
        Assert.Equal(player.Email, loaded.Email);
        Assert.Equal(player.Password, loaded.Password);
        Assert.Equal(Gender.Female, loaded.Gender);
        Assert.Equal(3, loaded.Level);
        Assert.Equal(1234, loaded.Coin);
        Assert.Equal(77, loaded.Diamond);
        Assert.Equal(name, TestServer.Store.FindPlayer(id).Name);
    }

    [Fact]
    public void MissingRecordsComeBackAsTheCodeTheClientMaps()
    {
        GameManager gm = GameManager.GetInstance();
        Message back = null;
        Assert.True(TestServer.Run(gm.LoadPlayerByEmailPwd2("nobody@example.com", "nothing", m => back = m)));
        Assert.Equal(Message.EState.NetError, back.State);
        Assert.Equal(MNEErrorCode.NoPlayerFound, back.errorCode);

        gm.TempPlayer = new Player();
        Assert.True(TestServer.Run(gm.LoadPlayer(999999, null)));
        Assert.Equal(0, gm.errorCount);
        Assert.Null(gm.TempPlayer);
    }
}
