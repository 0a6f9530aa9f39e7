// Tests of the races (大赛) from the lobby's race entry: the hub and the sect race (p3 J3, p5 J20,
// p5 J21), then the race result page, the later stages' tabs and the refusals the races guard.
using Xunit;

public class RaceTests
{
    /// <summary>Challenges the spot shown at place n (1-based) and waits for the three rounds to end.</summary>
    private static string Challenge(GameSession game, int place)
    {
        string screen = game.Run("click BtnState@" + place);
        for (int i = 0; i < 20 && !screen.Contains("TextBtnEnter: 返  回"); i++)
        {
            screen = game.Run("wait 0.5");
        }
        Assert.Contains("TextBtnEnter: 返  回", screen);
        return screen;
    }

    // p3 J3, p5 J20, p5 J21
    [Fact]
    public void TheSectRaceChallengesASpotAndGivesItsDailyRewardAndRanking()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = new GameSession(server.Port))
        {
            Flow.NewPlayer(game, "tester01", "云中鹤");
            string screen = game.Run("click BtnRace");
            Assert.Contains("BtnRace0 [button, disabled]", screen);
            Assert.DoesNotContain("BtnRace1", screen);
            Assert.Contains("TextTitle: 第1届精英选拔赛", screen);
            Assert.Contains("TextSect: 第五擂台", screen);
            Assert.Contains("TextChallenge: 3", screen);

            screen = Challenge(game, 3);
            Assert.Contains("TextScore0: 1胜", screen);
            Assert.Contains("TextScore1: 2胜", screen);
            screen = game.Run("click BtnEnter");
            Assert.DoesNotContain("BattleAni", screen);
            Assert.Contains("TextChallenge: 2", screen);
            Assert.Contains("TextPoint: 1\n", screen);

            screen = Challenge(game, 5);
            Assert.Contains("TextName1: 守山弟子", screen);
            Assert.Contains("TextScore0: 3胜", screen);
            screen = game.Run("click BtnEnter");
            Assert.Contains("TextRank: 第5位", screen);
            Assert.Contains("TextName: 云中鹤\n          TextSect: 第五擂台\n          TextPoint: 3", screen);
            Assert.Contains("BtnState [button, disabled]", screen);

            screen = game.Run("click BtnDailyReward");
            Assert.Contains("获得 仙玉×20", screen);
            Assert.Contains("TextDiamond: 120", screen);
            Assert.Contains("BtnDailyReward [button, disabled]", screen);

            screen = game.Run("click BtnRanking");
            Assert.Contains("Part_ItemRacePointRank(Clone)\n          TextName: 守山弟子\n          TextPoint: 10", screen);
            Assert.DoesNotContain("Panel_PointRank", game.Run("click BtnPointRankMask"));

            screen = game.Run("click WindowBig_Race/BtnExit");
            Assert.DoesNotContain("WindowBig_Race", screen);
            Assert.Contains("Window_DailyActivity", screen);
            Assert.Empty(game.Errors);
        }
    }

    // p5 J22, p2 J21
    [Fact]
    public void AfterTheSectRaceTheResultsShowTheChosenDisciplesAndTheBlessing()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = new GameSession(server.Port))
        {
            server.RaceStageNow = RaceStage.RaceBreakoutEnd;
            Flow.NewPlayer(game, "tester01", "云中鹤");
            string screen = game.Run("click BtnRace");
            Assert.Contains("TextTitle: 第1届精英突围入选名单", screen);
            Assert.Contains("TextTitle: 首席弟子", screen);
            Assert.Contains("BtnBless [button, disabled]", screen);

            screen = game.Run("click BtnRace1");
            Assert.Contains("TextTitle: 第1届精英争霸入选名单", screen);
            Assert.Contains("TextTitle: 第五组", screen);
            Assert.Contains("TextNum: 无人上榜", screen);
            screen = game.Run("click BtnGetAward");
            Assert.Contains("获得 仙玉×20", screen);
            Assert.Contains("TextBtnGetAward: 已领取", screen);
            Assert.Empty(game.Errors);
        }
    }
}
