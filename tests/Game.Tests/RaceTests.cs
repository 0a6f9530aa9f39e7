// Tests of the races (大赛) from the daily activities' race entry: the hub and the sect race (p3 J3, p5 J20,
// p5 J21), then the race result page, the later stages' tabs, the titles of the races' winners and
// the refusals the races guard.
using Xunit;

public class RaceTests
{
    /// <summary>Opens the races from the daily activities (from the lobby through the activities, or from the page their exit leads back to); returns the screen.</summary>
    private static string Race(GameSession game)
    {
        if (!game.Screen.Contains("Window_DailyActivity"))
        {
            game.Run("click BtnActivity");
        }
        return game.Run("click BtnRace");
    }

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
            string screen = Race(game);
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
            string screen = Race(game);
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

    // p5 J25, p2 J18, p5 J27, p5 J26, p2 J19, p5 J29, p5 J28
    [Fact]
    public void TheEightPlayerRaceShowsItsBracketTakesAGuessAndPresetsSkills()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = new GameSession(server.Port))
        {
            Flow.NewPlayer(game, "tester01", "云中鹤");
            Race(game);
            Challenge(game, 5);
            game.Run("click BtnEnter");
            server.RaceStageNow = RaceStage.EightRace;
            game.Run("wait 31");
            game.Run("click WindowBig_Race/BtnExit");
            Race(game);
            game.Run("click WindowBig_Race/BtnExit");
            string screen = Race(game);
            Assert.Contains("Window_RaceResult", screen);

            screen = game.Run("click BtnRace2");
            Assert.Contains("TextTitle: 第1届精英争霸赛", screen);
            Assert.Contains("TextRound: 八进四", screen);
            Assert.Contains("TextName0: 云中鹤", screen);
            Assert.Contains("TextName: 未预测", screen);

            screen = game.Run("click PanelGuessEight/BtnGetAward@1");
            Assert.Contains("Window_RaceGuess", screen);
            screen = game.Run("click BtnGuess");
            Assert.Contains("你还未选择预测的目标", Flow.Message(screen));
            game.Run("click BtnOk");
            game.Run("click BtnBg@1");
            screen = game.Run("click BtnGuess");
            Assert.Contains("是否花费10仙玉", Flow.Message(screen));
            screen = game.Run("click BtnOk");
            Assert.DoesNotContain("Window_RaceGuess", screen);
            Assert.Contains("TextDiamond: 90", screen);
            Assert.Contains("TextState: 未开始", screen);

            screen = game.Run("click Window_RaceEight/BtnInquire@1");
            Assert.Contains("TextPageNum: 第1天", screen);
            Assert.Contains("TextNull: 暂无战报", screen);
            game.Run("click Panel_BattlePlayBack/BtnMask");

            screen = game.Run("click PanelGuessEight/BtnInquire");
            Assert.Contains("Window_RaceChampion", screen);
            Assert.Contains("TextNull: 暂无至尊", screen);
            Assert.DoesNotContain("Window_RaceChampion", game.Run("click Window_RaceChampion/BtnMask"));

            screen = game.Run("click BtnSetSkill");
            Assert.Contains("Window_PrepareSpell", screen);
            Assert.Contains("NoPrepare0: 未配置", screen);
            screen = game.Run("click BtnPrepareStart");
            Assert.Contains("TitleText: 预设首回合技能", screen);
            Assert.Contains("需要将技能选择完", game.Run("click TBtnOk"));
            for (int i = 1; i <= 6; i++)
            {
                screen = game.Run("click BtnBg@" + i);
            }
            Assert.Contains("TextName: 调息\n", screen.Substring(screen.IndexOf("RootSelectItem")));
            screen = game.Run("click TBtnOk");
            Assert.Contains("TitleText: 技能预设", screen);
            Assert.DoesNotContain("NoPrepare0", screen);
            Assert.Contains("NoPrepare1: 未配置", screen);
            Assert.Empty(game.Errors);
        }
    }

    // p5 J23, p2 J20, p5 J27
    [Fact]
    public void TheBreakoutRaceShowsEachDaysGroupsAndTakesAGroupGuess()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = new GameSession(server.Port))
        {
            server.RaceStageNow = RaceStage.RaceBreakout;
            Flow.NewPlayer(game, "tester01", "云中鹤");
            Race(game);
            string screen = game.Run("click BtnRace1");
            Assert.Contains("TextTitle: 第1届精英突围赛", screen);
            Assert.Contains("BtnDay0 [button, disabled]", screen);
            Assert.Contains("TextGroup: 第1组", screen);
            Assert.Contains("TextGroup: 第2组", screen);
            Assert.Contains("TextCurTurn: 下一轮次(1/5)", screen);

            screen = game.Run("click BtnDay1");
            Assert.Contains("TextGroup: 第3组", screen);
            Assert.Contains("TextCurTurn: 星期三开启", screen);

            screen = game.Run("click PanelGetReward/BtnGetAward@1");
            Assert.Contains("Window_RaceGuess", screen);
            game.Run("click BtnBg@2");
            screen = game.Run("click BtnGuess");
            Assert.Contains("是否花费10仙玉预测该玩家为本组头名", Flow.Message(screen));
            screen = game.Run("click BtnOk");
            Assert.DoesNotContain("Window_RaceGuess", screen);
            Assert.Contains("TextDiamond: 90", screen);
            Assert.Contains("TextState: 未开始", screen);
            Assert.Empty(game.Errors);
        }
    }

    // p5 J20: free challenges first, then paid ones at a rising price
    [Fact]
    public void SectRaceChallengesBeyondTheFreeOnesCostJade()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = new GameSession(server.Port))
        {
            Flow.NewPlayer(game, "tester01", "云中鹤");
            Race(game);
            for (int i = 0; i < 3; i++)
            {
                Assert.Contains("TextScore0: 0胜", Challenge(game, 1));
                game.Run("click BtnEnter");
            }
            string screen = game.Run("click BtnState@1");
            Assert.Contains("剩余挑战次数不足，是否花费10仙玉挑战？", Flow.Message(screen));
            Assert.DoesNotContain("BattleAni", game.Run("click BtnCancel"));
            Assert.Contains("TextChallenge: 可花费仙玉挑战", game.Screen);
            game.Run("click BtnState@1");
            game.Run("click BtnOk");
            game.Run("wait 5");
            screen = game.Run("click BtnEnter");
            Assert.Contains("TextDiamond: 90", screen);
            Assert.Contains("是否花费15仙玉挑战？", Flow.Message(game.Run("click BtnState@1")));
            Assert.Empty(game.Errors);
        }
    }

    // p5 J20, p6 J19, p5 J25, p4 J18: the races' winners take their titles
    [Fact]
    public void TheSectRacesFirstMayPublishTheSectNoticeAndTheEightPlayerRacesWinnerBecomesTheChampion()
    {
        using (GameServerStandIn server = Flow.Server())
        {
            using (GameSession game = Flow.NewGame(server, r => { r.Player.Level = 10; r.Player.MySect = Sect.SectType.BaiCao; }))
            {
                Race(game);
                Assert.Contains("TextScore0: 3胜", Challenge(game, 1));
            }
            server.RaceStageNow = RaceStage.EightRaceEnd;
            using (GameSession game = new GameSession(server.Port))
            {
                Flow.AccountLogin(game, "tester01", "secret99");
                game.Run("click BtnEnter");
                game.Run("click BtnSectHub");
                string screen = game.Run("click BtnSectNotice");
                Assert.Contains("BtnChange [button]\n", screen);
                game.Run("click BtnMask");
                game.Run("click WindowBig_Sect/BtnExit");

                game.Run("click BtnCave");
                screen = game.Run("click BtnCompensate");
                Assert.Contains("TextName: 云中鹤", screen);
                Assert.Matches("BtnChange \\[button\\]\n +Text: 更 改", screen);
                Assert.Empty(game.Errors);
            }
        }
    }
}
