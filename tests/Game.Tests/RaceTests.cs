// Tests of the races (大赛) from the daily activities' race entry, each stage reached on the game's
// clock in the week the server first looks at the races (the week of Monday 2026-12-21): the hub and
// the sect race, the race result pages, the breakout and the eight-player
// race of the week after, the titles of the races' winners and the refusals the races guard.
using System;
using Xunit;

public class RaceTests
{
    /// <summary>A time of the races' weeks: the day from Monday 2026-12-21 (7 is the next Monday), then ms after the day's first battle (RaceBattleStart).</summary>
    private static long At(int day, long fromBattle)
    {
        // Day offsets are added to local midnight: a DateTime built this way has unspecified kind,
        // so DateTimeOffset gives it the local offset. At(0, -60000) is one minute before day 0's
        // first battle, and At(8, -60000) is the same moment on day 1 of the second week.
        return new DateTimeOffset(new DateTime(2026, 12, 21).AddDays(day)).ToUnixTimeMilliseconds() + GameServerStandIn.RaceBattleStart + fromBattle;
    }

    /// <summary>
    /// The player in the lobby at the game time, the server's clock following the game's from then:
    /// on the first login a new role (with setup), else tester01 again.
    /// </summary>
    private static GameSession Login(GameServerStandIn server, long at, Action<GameServerStandIn.Role> setup = null)
    {
        // The clock is set to the given time before any session exists. Once the session is in,
        // the clock follows that session's engine seconds, so its waits move server time. Setup is
        // used only when tester01 does not exist yet and is ignored on later logins.
        server.FollowClock(() => 0, at);
        if (!server.Accounts.ContainsKey("tester01"))
        {
            return Flow.NewGame(server, setup);
        }
        GameSession game = new GameSession(server.Port);
        Flow.AccountLogin(game, "tester01", "secret99");
        game.Run("click BtnEnter");
        server.FollowClock(game.EngineSeconds);
        return game;
    }

    /// <summary>A role of level 10 in 百草门 takes the sect race's first spot a minute before the sect race closes, then leaves.</summary>
    private static void TakeFirstSpot(GameServerStandIn server)
    {
        // This must be a server's first login, since only then is the setup applied. It leaves a
        // level 10 BaiCao role holding the sect race's first spot with three wins, which the
        // breakout and eight-player tests build on.
        using (GameSession game = Login(server, At(0, -60000), r => { r.Player.Level = 10; r.Player.MySect = Sect.SectType.BaiCao; }))
        {
            Race(game);
            Assert.Contains("TextScore0: 3胜", Challenge(game, 1));
        }
    }

    /// <summary>Opens the races from the daily activities (from the lobby through the activities, or from the page their exit leads back to); returns the screen.</summary>
    private static string Race(GameSession game)
    {
        // The race's exit returns to the daily activities, so BtnActivity is clicked only when
        // that window is not already on screen.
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
        // Polls in half-second waits, at most 20 times (ten seconds), until the return button
        // appears. The assert after the loop fails if the three rounds did not end in time.
        for (int i = 0; i < 20 && !screen.Contains("TextBtnEnter: 返  回"); i++)
        {
            screen = game.Run("wait 0.5");
        }
        Assert.Contains("TextBtnEnter: 返  回", screen);
        return screen;
    }

    /// <summary>Replays the first battle of the history shown to its end and leaves it; returns the battle's end screen.</summary>
    private static string Replay(GameSession game)
    {
        // Waits at most 80 half-seconds for the end text, then leaves the battle and checks that
        // the battle window is gone. The screen returned is the one from before that exit.
        string screen = game.Run("click BtnPlay@1");
        Assert.Contains("Window_Battle", screen);
        for (int i = 0; i < 80 && !screen.Contains("TextEnd: "); i++)
        {
            screen = game.Run("wait 0.5");
        }
        Assert.DoesNotContain("Window_Battle", game.Run("click EndTBtn"));
        return screen;
    }

    [Fact]
    public void TheSectRaceChallengesASpotAndGivesItsDailyRewardAndRanking()
    {
        // Three hours before the first battle, the first race tab is disabled, the breakout tab
        // does not exist yet, and three free challenges are available.
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = Login(server, At(0, -3 * 3600000L)))
        {
            string screen = Race(game);
            Assert.Contains("BtnRace0 [button, disabled]", screen);
            Assert.DoesNotContain("BtnRace1", screen);
            Assert.Contains("TextTitle: 第1届精英选拔赛", screen);
            Assert.Contains("TextSect: 第五擂台", screen);
            Assert.Contains("TextChallenge: 3", screen);

            // Place 3 beats the role two rounds to one, yet the challenge count drops to 2 and one
            // point is kept. The trailing newline in "TextPoint: 1\n" keeps a longer number such
            // as 10 from matching.
            screen = Challenge(game, 3);
            Assert.Contains("TextScore0: 1胜", screen);
            Assert.Contains("TextScore1: 2胜", screen);
            screen = game.Run("click BtnEnter");
            Assert.DoesNotContain("BattleAni", screen);
            Assert.Contains("TextChallenge: 2", screen);
            Assert.Contains("TextPoint: 1\n", screen);

            // Place 5 falls three rounds to none, and the role then stands fifth with 3 points.
            screen = Challenge(game, 5);
            Assert.Contains("TextName1: 守山弟子", screen);
            Assert.Contains("TextScore0: 3胜", screen);
            screen = game.Run("click BtnEnter");
            Assert.Contains("TextRank: 第5位", screen);
            Assert.Contains("TextName: 云中鹤\n          TextSect: 第五擂台\n          TextPoint: 3", screen);
            Assert.Contains("BtnState [button, disabled]", screen);

            // The daily reward of 20 jade lifts 100 to 120 and can be taken only once.
            screen = game.Run("click BtnDailyReward");
            Assert.Contains("获得 仙玉×20", screen);
            Assert.Contains("TextDiamond: 120", screen);
            Assert.Contains("BtnDailyReward [button, disabled]", screen);

            screen = game.Run("click BtnRanking");
            Assert.Contains("Part_ItemRacePointRank(Clone)\n          TextName: 守山弟子\n          TextPoint: 10", screen);
            Assert.DoesNotContain("Panel_PointRank", game.Run("click BtnPointRankMask"));

            // Exiting the races returns to the daily activities window, not to the lobby.
            screen = game.Run("click WindowBig_Race/BtnExit");
            Assert.DoesNotContain("WindowBig_Race", screen);
            Assert.Contains("Window_DailyActivity", screen);
            Assert.Empty(game.Errors);
        }
    }

    // The sect race closes while the player waits; on Saturday the breakout is over
    [Fact]
    public void AfterTheSectRaceTheResultsShowTheChosenDisciplesAndTheBlessingThenTheBreakoutsWinners()
    {
        // The role wins place 1 a minute before the sect race closes, then waits 60 seconds past
        // the close. The daily reward is then refused, and the reopened races show the chosen list
        // with the role as 首席弟子 on 2 points. The blessing pays 20 jade once and is still disabled
        // in a new login on day 5.
        using (GameServerStandIn server = Flow.Server())
        {
            using (GameSession game = Login(server, At(0, -60000), r => { r.Player.Level = 10; r.Player.MySect = Sect.SectType.BaiCao; }))
            {
                Race(game);
                Challenge(game, 1);
                game.Run("click BtnEnter");
                game.Run("wait 60");
                Assert.Equal("精英选拔已结束", Flow.Message(game.Run("click BtnDailyReward")));
                game.Run("click BtnOk");
                game.Run("click WindowBig_Race/BtnExit");
                string screen = Race(game);
                Assert.Contains("TextTitle: 第1届精英突围入选名单", screen);
                Assert.Contains("TextName: 云中鹤\n          TextSect: 百草门\n          TextPoint: 2\n          TextTitle: 首席弟子", screen);
                Assert.DoesNotContain("BtnRace1", screen);
                screen = game.Run("click BtnBless");
                Assert.Contains("获得 仙玉×20", screen);
                Assert.Contains("BtnBless [button, disabled]", screen);
            }
            // By day 5 the breakout tab exists and shows the eight-player list, with the role in
            // group one on 5 points. Its award pays 20 and then reads as taken.
            using (GameSession game = Login(server, At(5, 0)))
            {
                string screen = Race(game);
                Assert.Contains("BtnBless [button, disabled]", screen);
                screen = game.Run("click BtnRace1");
                Assert.Contains("TextTitle: 第1届精英争霸入选名单", screen);
                Assert.Contains("TextName: 云中鹤\n          TextSect: 百草门\n          TextPoint: 5\n          TextTitle: 第一组", screen);
                Assert.Contains("TextSect: 百草门：\n              TextNum: 上榜1人", screen);
                screen = game.Run("click BtnGetAward");
                Assert.Contains("获得 仙玉×20", screen);
                Assert.Contains("TextBtnGetAward: 已领取", screen);
                Assert.Empty(game.Errors);
            }
        }
    }

    // The player guesses, and after its group's rounds on Tuesday logs in again
    [Fact]
    public void TheBreakoutRaceFightsEachDaysGroupsAndPaysARightGroupGuess()
    {
        using (GameServerStandIn server = Flow.Server())
        {
            TakeFirstSpot(server);
            // A minute before day 1's first battle, the role is in group one with round 1 of 5
            // ahead, and the day 1 tab says it opens on Wednesday.
            using (GameSession game = Login(server, At(1, -60000)))
            {
                Race(game);
                string screen = game.Run("click BtnRace1");
                Assert.Contains("TextTitle: 第1届精英突围赛", screen);
                Assert.Contains("BtnDay0 [button, disabled]", screen);
                Assert.Contains("TextGroup: 第1组", screen);
                Assert.Contains("TextCurTurn: 下一轮次(1/5)", screen);
                Assert.Contains("TextName0: 云中鹤", screen);
                Assert.Contains("BtnInquire [button, disabled]", screen);
                Assert.Contains("TextCurTurn: 星期三开启", game.Run("click BtnDay1"));
                game.Run("click BtnDay0");

                screen = game.Run("click PanelGetReward/BtnGetAward@1");
                Assert.Contains("Window_RaceGuess", screen);
                // Guessing the first player costs 10 jade, so 100 becomes 90, and the guess shows
                // as not started.
                game.Run("click BtnBg@1");
                Assert.Contains("是否花费10仙玉预测该玩家为本组头名", Flow.Message(game.Run("click BtnGuess")));
                screen = game.Run("click BtnOk");
                Assert.Contains("TextDiamond: 90", screen);
                Assert.Contains("TextName: 云中鹤\n              TextState: 未开始", screen);
            }
            // The second login comes three minutes past 4×RaceRoundMs after the first battle. By
            // then the role shows five wins and no next round, and the right guess pays 30, so 90
            // becomes 120.
            using (GameSession game = Login(server, At(1, 4 * GameServerStandIn.RaceRoundMs + 180000)))
            {
                Race(game);
                string screen = game.Run("click BtnRace1");
                Assert.Contains("TextWinNum0: 5胜", screen);
                Assert.DoesNotContain("TextCurTurn", screen);
                screen = game.Run("click PanelGetReward/BtnGetAward@1");
                Assert.Contains("获得 仙玉×30", screen);
                Assert.Contains("TextDiamond: 120", screen);

                // The history opens on round 5, where the role won its first match, and replaying
                // that match ends in victory.
                screen = game.Run("click PanelBreakoutInfo0/BtnInquire");
                Assert.Contains("TextPageNum: 第5轮", screen);
                Assert.Contains("TextRound: 第1场\n          TextNameL: 云中鹤\n          TextResultL: 胜\n          TextNameR: 守山弟子\n          TextResultR: 负", screen);
                Assert.Contains("TextEnd: 胜 利", Replay(game));
                Assert.Empty(game.Errors);
            }
        }
    }

    // In the next week the breakout's winners meet
    [Fact]
    public void TheEightPlayerRaceShowsItsBracketFightsItsMatchesAndPaysARightGuess()
    {
        using (GameServerStandIn server = Flow.Server())
        {
            TakeFirstSpot(server);
            // Day 8 is day 1 of the second week, a minute before its first battle, when the
            // bracket starts at the last eight.
            using (GameSession game = Login(server, At(8, -60000)))
            {
                Race(game);
                string screen = game.Run("click BtnRace2");
                Assert.Contains("TextTitle: 第1届精英争霸赛", screen);
                Assert.Contains("TextRound: 八进四", screen);
                Assert.Contains("TextSect0: 百草门\n          TextName0: 云中鹤", screen);
                Assert.Contains("TextName: 未预测", screen);

                screen = game.Run("click BtnSetSkill");
                Assert.Contains("NoPrepare0: 未配置", screen);
                // Confirming is refused until every skill is chosen. Six BtnBg clicks fill the
                // slots, and the last choice, 调息, is checked only from RootSelectItem onward.
                // After confirming, the first entry is configured while the second still reads
                // 未配置.
                game.Run("click BtnPrepareStart");
                Assert.Contains("需要将技能选择完", game.Run("click TBtnOk"));
                for (int i = 1; i <= 6; i++)
                {
                    screen = game.Run("click BtnBg@" + i);
                }
                Assert.Contains("TextName: 调息\n", screen.Substring(screen.IndexOf("RootSelectItem")));
                screen = game.Run("click TBtnOk");
                Assert.DoesNotContain("NoPrepare0", screen);
                Assert.Contains("NoPrepare1: 未配置", screen);
                game.Run("click TBtnExit");

                // A guess with no target is refused. After the first player is chosen, the guess
                // costs 10 and jade drops to 90.
                screen = game.Run("click PanelGuessEight/BtnGetAward@1");
                Assert.Contains("Window_RaceGuess", screen);
                Assert.Contains("你还未选择预测的目标", Flow.Message(game.Run("click BtnGuess")));
                game.Run("click BtnOk");
                game.Run("click BtnBg@1");
                Assert.Contains("是否花费10仙玉", Flow.Message(game.Run("click BtnGuess")));
                screen = game.Run("click BtnOk");
                Assert.Contains("TextDiamond: 90", screen);
                Assert.Contains("TextState: 未开始", screen);

                // The wait is given in seconds, so RaceRoundMs is divided by 1000, giving two
                // rounds plus three minutes. The role then has three wins, and the guess pays 30.
                screen = game.Run("wait " + (2 * GameServerStandIn.RaceRoundMs / 1000 + 180));
                Assert.Contains("TextPoint0: 3胜", screen);
                screen = game.Run("click PanelGuessEight/BtnGetAward@1");
                Assert.Contains("获得 仙玉×30", screen);
                Assert.Contains("TextState: 已领取", screen);

                screen = game.Run("click Window_RaceEight/BtnInquire@1");
                Assert.Contains("TextPageNum: 第1天", screen);
                Assert.Contains("TextNameL: 云中鹤", screen);
                // Only that the replay reaches its end is checked, not who wins. BtnMask then
                // closes the playback panel.
                Assert.Contains("TextEnd: ", Replay(game));
                game.Run("click Panel_BattlePlayBack/BtnMask");

                screen = game.Run("click PanelGuessEight/BtnInquire");
                // The champion view is still empty at this point.
                Assert.Contains("TextNull: 暂无至尊", screen);
                Assert.Empty(game.Errors);
            }
        }
    }

    // Free challenges first, then paid ones at a rising price
    [Fact]
    public void SectRaceChallengesBeyondTheFreeOnesCostJade()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = Login(server, At(0, -3 * 3600000L)))
        {
            // Each of the three free challenges at place 1 is lost three rounds to none, and the
            // fourth asks for 10 jade.
            Race(game);
            for (int i = 0; i < 3; i++)
            {
                Assert.Contains("TextScore0: 0胜", Challenge(game, 1));
                game.Run("click BtnEnter");
            }
            string screen = game.Run("click BtnState@1");
            Assert.Contains("剩余挑战次数不足，是否花费10仙玉挑战？", Flow.Message(screen));
            // Cancelling starts no battle and leaves the status offering a paid challenge.
            // Accepting pays 10, so jade reads 90, and the next challenge asks for 15.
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

    // The races' winners take their titles in the login they win them
    [Fact]
    public void TheSectRacesFirstMayPublishTheSectNoticeAndTheEightPlayerRacesWinnerBecomesTheChampion()
    {
        using (GameServerStandIn server = Flow.Server())
        {
            // Winning the sect race's first spot enables the sect notice's change button: its line
            // ends right after [button], with no disabled mark.
            using (GameSession game = Login(server, At(0, -60000), r => { r.Player.Level = 10; r.Player.MySect = Sect.SectType.BaiCao; }))
            {
                Race(game);
                Assert.Contains("TextScore0: 3胜", Challenge(game, 1));
                game.Run("click BtnEnter");
                game.Run("click WindowBig_Race/BtnExit");
                game.Run("click WindowBig_Activity/BtnExit");
                game.Run("click BtnSectHub");
                Assert.Contains("BtnChange [button]\n", game.Run("click BtnSectNotice"));
            }
            // Day 11 is day 4 of the second week. After two rounds and three minutes the role is
            // the first champion and the skill setup is gone. The champion view and the cave's
            // compensation page both show the role, with an enabled change button.
            using (GameSession game = Login(server, At(11, -60000)))
            {
                game.Run("wait " + (2 * GameServerStandIn.RaceRoundMs / 1000 + 180));
                Race(game);
                string screen = game.Run("click BtnRace2");
                Assert.Contains("TextTitle: 第1届至尊强者", screen);
                Assert.Contains("TextName: 云中鹤\n", screen);
                Assert.DoesNotContain("BtnSetSkill", screen);
                screen = game.Run("click PanelGuessEight/BtnInquire");
                Assert.Contains("TextName: 云中鹤\n", screen);
                Assert.Contains("TextSession: 第1届至尊", screen);
                game.Run("click Window_RaceChampion/BtnMask");
                game.Run("click WindowBig_Race/BtnExit");
                game.Run("click WindowBig_Activity/BtnExit");

                game.Run("click BtnCave");
                screen = game.Run("click BtnCompensate");
                Assert.Contains("TextName: 云中鹤", screen);
                Assert.Matches("BtnChange \\[button\\]\n +Text: 更 改", screen);
                Assert.Empty(game.Errors);
            }
        }
    }
}
