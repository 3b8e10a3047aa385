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
        // The first eight of the Guid's 32 hex digits make this player's name and e-mail differ
        // from any other seeded player's.
        string name = "Tester" + Guid.NewGuid().ToString("N").Substring(0, 8);
        Player player = new Player { Name = name, Email = name + "@example.com", Password = Utils.GetMd5Hash("secret"), Level = 3, Coin = 1234, Diamond = 77, Gender = Gender.Female };
        gm.CurrentPlayer = player;
        Message msg = new Message();
        msg.SetData(new BattleResultNetMsg { IsWin = true, PlayerStuff = player, LevelInfo = new PlayerLevel(), RewardCardList = new List<TeamCharacter>() });
        Message back = null;

        Assert.True(TestServer.Run(gm.PostMessage_SendBattleResultMsg(msg, m => back = m)));
        Assert.Equal(Message.EState.NetOK, back.State);
        int id = back.GetData<BattleResultNetMsg>().PlayerId;
        // A new player comes back with an id from 1001 on, also written into the returned
        // PlayerStuff.
        Assert.True(id >= 1001);
        Assert.Equal(id, back.GetData<BattleResultNetMsg>().PlayerStuff.PlayerId);

        // Cleared first so the checks below read only what LoadPlayer1 stored.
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

        // Set non-null first, so the null check below proves LoadPlayer cleared it for an unknown
        // id, and errorCount shows the missing record was not counted as an error.
        gm.TempPlayer = new Player();
        Assert.True(TestServer.Run(gm.LoadPlayer(999999, null)));
        Assert.Equal(0, gm.errorCount);
        Assert.Null(gm.TempPlayer);
    }

    [Fact]
    public void BattleResultKeepsTheStaminaPointsTheClientsTimerCountedAFractionShort()
    {
        DateTime clock = DateTime.Now.AddMinutes(-30);
        Player p = TestGame.SeedPlayer(x => { x.CurrentStamina = 10; x.LastRecoverTime = clock; });
        GameManager gm = GameManager.GetInstance();
        gm.CurrentPlayer = p;
        Message msg = new Message();
        // The client's clock after its timer added four points: 0.2 ms short of 4 * 300 s from the stored one.
        msg.SetData(new BattleResultNetMsg { PlayerId = p.PlayerId, StamainaConsume = 2, TimeStamp = clock.AddSeconds(1200 - 0.0002), LevelInfo = new PlayerLevel() });
        Assert.True(TestServer.Run(gm.PostMessage_SendBattleResultMsg(msg)));
        // Stored 10, plus the four points the client's timer counted, minus the 2 consumed, gives
        // 12: the 0.2 ms shortfall costs no point.
        Assert.Equal(12, TestServer.Store.FindPlayer(p.PlayerId).CurrentStamina);
    }
}
