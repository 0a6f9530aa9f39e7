// Tests of the sacred lands, from the sect map's elder (Window_NpcInteract): the contest's map,
// raided node by node and left with its result, and the sect's own sacred lands,
// listed and walked by dice to their end, and their entries,
// which come back with the game's day and week.
// The game's clock starts on a Saturday evening, inside the weekly contest, unless a test says otherwise.
using System;
using Xunit;

public class ResMapTests
{

    /// <summary>A member of QingQiu at the level (10 unless given), at the game time (a Saturday 19:30 unless given), before the elder of its sect's hall.</summary>
    private static GameSession NewGame(GameServerStandIn server, int level = 10, long startMs = 1797708600000L)
    {
        // The clock is set to startMs before the first session, which only creates the role and is
        // then disposed. Sect and level are set on the server between the two logins. The second
        // session makes the server's clock follow its engine seconds and ends at the elder's
        // interaction window.
        server.FollowClock(() => 0, startMs);
        GameSession game = new GameSession(server.Port);
        Flow.NewPlayer(game, "tester01", "云中鹤");
        game.Dispose();
        GamePlayer p = Role(server);
        p.MySect = Sect.SectType.QingQiu;
        p.Level = level;
        game = new GameSession(server.Port);
        Flow.AccountLogin(game, "tester01", "secret99");
        game.Run("click BtnEnter");
        server.FollowClock(game.EngineSeconds);
        game.Run("click BtnSectHub");
        game.Run("click NpcBtn");
        return game;
    }

    /// <summary>Leaves the map walked, back to the sect map.</summary>
    private static void Leave(GameSession game)
    {
        // Leaving asks for a confirmation, and the end text must arrive before its button can be
        // clicked.
        game.Run("click ExitBtn");
        game.Run("click MessageBox/BtnOk");
        game.WaitFor("TextEndDesc");
        game.Run("click BtnEndOk");
    }

    private static GamePlayer Role(GameServerStandIn server)
    {
        return server.Accounts["tester01"].Roles[0].Player;
    }

    [Fact]
    public void TheElderLeadsIntoTheContestOnlyFromItsLevelAndInItsHours()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server, 9))
        {
            // Level 9 is refused with 炼气十层开放 and no contest map opens. A new server at a Monday
            // noon refuses level 10 because the event is not open.
            string screen = game.Run("click BtnInteract@3");
            Assert.Equal("炼气十层开放", Flow.Message(screen));
            Assert.DoesNotContain("Window_PVPResourceMap", screen);
        }
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server, 10, 1797249600000L)) // a Monday noon
        {
            string screen = game.Run("click BtnInteract@3");
            Assert.Equal("活动尚未开启", Flow.Message(screen));
            Assert.DoesNotContain("Window_PVPResourceMap", screen);
        }
    }

    [Fact]
    public void AMemberRaidsTheContestMapAndLeavesWithThePointsTaken()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server))
        {
            game.Run("click BtnInteract@3");
            // The map needs a two-second wait to show. The contest allows two entries, and the
            // first node is a guard at 炼气五层 that can be raided.
            string screen = game.Run("wait 2");
            Assert.Contains("MapNameText: 灵脉争夺", screen);
            Assert.Contains("DayNumText: 可进入次数:2", screen);
            Assert.Contains("NameText: 守山弟子 / 炼气五层", screen);
            Assert.Contains("Text: 偷 袭", screen);

            // Winning the raid gives 100 points, and leaving turns them into 10.00% resource
            // growth for the sect.
            game.Run("click TBtnAtk");
            screen = game.WaitFor("EndTBtn");
            Assert.Contains("TextEnd: 胜 利", screen);
            screen = game.Run("click EndTBtn");
            Assert.DoesNotContain("Window_Battle", screen);
            Assert.Contains("你战胜了对手", screen);
            Assert.Contains("PointText: 本次抢夺分:100", screen);

            // The loadout opens over the map and hides it, and its exit brings the map back.
            screen = game.Run("click AssemBtn");
            Assert.Contains("Window_AssemInfo", screen);
            Assert.DoesNotContain("MapNameText", screen);
            screen = game.Run("click WindowBig_RoleInfo/BtnExit");
            Assert.Contains("MapNameText: 灵脉争夺", screen);

            game.Run("click ExitBtn");
            screen = game.Run("click MessageBox/BtnOk");
            Assert.Contains("TextEndDesc: 你离开了圣地，所夺之分已记入本门。", screen);
            Assert.Contains("TextEndPoint: 本次抢夺分：100 / 本门资源增长：10.00%", screen);
            screen = game.Run("click MapEndRoot/BtnEndOk");
            Assert.Contains("Window_SectMap", screen);
            Assert.DoesNotContain("Window_PVPResourceMap", screen);
        }
    }

    [Fact]
    public void AMemberWalksItsSectsSacredLandByDiceToItsEnd()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server))
        {
            // BtnInteract@2 lists the sect's own sacred lands, with two entries a day.
            string screen = game.Run("click BtnInteract@2");
            Assert.Contains("TextEnterNum: 今日可进入次数：2", screen);
            Assert.Contains("TextSiteName: 青丘灵泉", screen);
            Assert.Contains("TextOpenDemand: 开放境界：元婴一层", screen);

            game.Run("click BtnEnter@1");
            screen = game.Run("wait 2");
            // Entering uses one of the day's two entries. Moves are counted out of 3, and each
            // move needs a wait for its roll to resolve.
            Assert.Contains("DayNumText: 今日探索次数:1/2", screen);
            Assert.Contains("TextActionNum: 行动次数:0/3", screen);
            Assert.Contains("NameText: 泉眼", screen);

            screen = game.Run("click TBtnMove");
            Assert.Contains("TextState: 本次状态:无", screen);
            screen = game.Run("wait 5");
            Assert.Contains("探索收获", screen);
            Assert.Contains("TextActionNum: 行动次数:1/3", screen);
            // Up to four more moves are made until the end title appears. A move that asks for a
            // cost (花费) is confirmed so the walk goes on.
            for (int i = 0; i < 4 && !screen.Contains("TextEndTitle"); i++)
            {
                screen = game.Run("click TBtnMove");
                if (screen.Contains("花费"))
                {
                    game.Run("click MessageBox/BtnOk");
                }
                screen = game.Run("wait 6");
            }
            Assert.Contains("TextEndTitle: 探索完成", screen);
            Assert.Contains("TextEndDesc: 你走遍了青丘灵泉，满载而归。", screen);
            screen = game.Run("click MapEndRoot/BtnEndOk");
            Assert.Contains("Window_SectMap", screen);
        }
    }

    // A defeated raider revives free once, then for jade.
    [Fact]
    public void ADefeatedRaiderRevivesFreeOnceThenForJade()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server))
        {
            game.Run("click BtnInteract@3");
            game.Run("wait 2");
            // The role's level drops to 1 inside the map, after which each raid ends in a revive
            // prompt. On the first pass TBtnAtk starts the fight, and on the second the OK of the
            // free revive prompt starts it. The first defeat offers a free revive, and the second
            // asks for 20 jade.
            Role(server).Level = 1;
            for (int i = 0; i < 2; i++)
            {
                game.Run(i == 0 ? "click TBtnAtk" : "click MessageBox/BtnOk");
                game.WaitFor("EndTBtn");
                game.Run("click EndTBtn");
                string screen = game.Run("click TBtnAtk");
                Assert.Equal(i == 0 ? "本次可免费复活，是否复活再战？" : "复活需要20仙玉，是否复活再战？", Flow.Message(screen));
            }
        }
    }

    // The entries of the sect's sacred lands come back with the game's day, the contest's with its week.
    [Fact]
    public void TheSacredLandsEntriesComeBackEachDayAndTheContestsEachWeek()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server))
        {
            game.Run("click BtnInteract@2");
            game.Run("click BtnEnter@1");
            // Each entry is left before the next, so every count shown comes from a fresh entry.
            Assert.Contains("DayNumText: 今日探索次数:1/2", game.Run("wait 2"));
            Leave(game);
            game.Run("click NpcBtn");
            game.Run("click BtnInteract@3");
            Assert.Contains("DayNumText: 可进入次数:2", game.Run("wait 2"));
            Leave(game);

            // The server clock jumps a day ahead without a new login. Entering the sect's land
            // then shows 1/2 again, so the day's count has started over.
            server.FollowClock(game.EngineSeconds, 1797708600000L + 24 * 3600 * 1000); // the Sunday after
            game.Run("click NpcBtn");
            game.Run("click BtnInteract@2");
            game.Run("click BtnEnter@1");
            Assert.Contains("DayNumText: 今日探索次数:1/2", game.Run("wait 2"));
            Leave(game);

            // A week after the start, the contest again shows two entries.
            server.FollowClock(game.EngineSeconds, 1797708600000L + GameServerStandIn.WeekMs); // the Saturday after
            game.Run("click NpcBtn");
            game.Run("click BtnInteract@3");
            Assert.Contains("DayNumText: 可进入次数:2", game.Run("wait 2"));
        }
    }
}
