// Tests of the festival, from the lobby's festival entry: the daily sign-in, the
// allies' world boss, its fights and stage rewards, and the mining map with the
// festival exchange.
using System;
using Xunit;
using static Flow;

public class FestivalTests
{
    /// <summary>An ally already raised: 青竹 (Child 1) with every attribute at 60.</summary>
    private static void RaisedAlly(GameServerStandIn.Role role)
    {
        ChildData data = new ChildData(1, Child.DevelopState.Develop) { BirthIdx = 101, DispositionIdx = 201, FateIdx = 301, NatureIdx = 1 };
        foreach (PromType prom in GameServerStandIn.ChildProms)
        {
            data.PromDic[prom] = 60;
        }
        // This changes the role on the server. NewGame calls this between the first session and
        // the second login, so the game only sees the ally after it logs in again.
        role.Player.Child.SetChild(data);
    }

    [Fact]
    public void APlayerSignsInOnceADayAtTheFestival()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server))
        {
            // The festival entry opens on the daily sign-in page for the first day, with the
            // button still offering to sign in.
            string screen = game.Run("click BtnFestivity");
            Assert.Contains("TextTitle: 周年庆典", screen);
            Assert.Contains("每日签到", screen);
            Assert.Contains("TextDay: 第一天", screen);
            Assert.Contains("Text: 签到", screen);

            // Signing in shows a success message, and the same button's text turns to signed-in.
            screen = game.Run("click BtnGetReward");
            Assert.Contains("签到成功", screen);
            Assert.Contains("Text: 已签到", screen);
        }
    }

    [Fact]
    public void AnAllyFightsTheWorldBossAndThePlayerTakesTheFallenStagesReward()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server, RaisedAlly))
        {
            game.Run("click BtnFestivity");
            // Before any fight the world boss ranking has no entries and there is no stage reward
            // to take.
            string screen = game.Run("click BtnFestivity2");
            Assert.Contains("TextName0: 暂无人入榜", screen);
            Assert.Contains("TextGotReward0: 当前无可领取奖励", screen);

            screen = game.Run("click Window_ChildWorldBoss/BtnBattle");
            Assert.Contains("TextName: 青竹", screen);
            game.Run("click Window_FestivityPartner/BtnBattle");
            // The battle result is pushed by the server later, so WaitFor lets game time pass
            // until EndTBtn shows. The regex requires the ally's name directly under the player's
            // own battle role.
            Assert.Matches("MyPart_BattleRole\n +Body.*\n +TextName: 青竹\n", game.WaitFor("EndTBtn"));
            screen = game.Run("click EndTBtn");
            Assert.Contains("TextState: 今日已出战", screen);

            // Back on the boss page, the player's role name now leads the ranking and a reward can
            // be taken. Taking it below brings back the nothing-to-take text.
            screen = game.Run("click BtnBack");
            Assert.Contains("TextName0: 云中鹤", screen);
            Assert.DoesNotContain("TextGotReward0: 当前无可领取奖励", screen);
            screen = game.Run("click Window_ChildWorldBoss/BtnGetReward");
            Assert.Contains("TextGotReward0: 当前无可领取奖励", screen);
        }
    }

    [Fact]
    public void APlayerMinesTheFestivalMapAndExchangesWithinTheLimit()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server, r => r.Player.Gold = 1000))
        {
            game.Run("click BtnFestivity");
            string screen = game.Run("click BtnFestivity1");
            // Before anything happens: no map entries used out of 2, and 3 of 3 exchanges left.
            Assert.Contains("TextEnterNum: 0/2", screen);
            Assert.Contains("TextLimitNum: 限购：3/3", screen);

            // One exchange, paid from the 1000 gold set above, lowers the limit to 2 of 3.
            screen = game.Run("click BtnExchange");
            Assert.Contains("TextLimitNum: 限购：2/3", screen);

            game.Run("click BtnEnterMap");
            // Two seconds let the map load. Entering used one of the two daily entries and no
            // actions yet.
            screen = game.Run("wait 2");
            Assert.Contains("MapNameText: 灵矿洞", screen);
            Assert.Contains("DayNumText: 今日探索次数:1/2", screen);
            Assert.Contains("TextActionNum: 行动次数:0/3", screen);
        }
    }
}
