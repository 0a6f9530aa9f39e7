// Tests of the battle system: watching a battle, saving its report, the three-round
// duel animation (from a godhood seat held by a player), the career counts and replaying
// or deleting a saved battle, then the rules they rest on. A test that needs only a battle of
// the player's starts it from the arena, as a player would; the others need an enemy, a scene or
// the end callback's result that the windows built so far do not give, and start one as those
// windows would, through BattleMgr.Instance in the session's game (StartBattle).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using Xunit;

public class BattleTests
{
    private const int Wolf = 20003;     // 野狼: the new role beats it in 7 rounds
    private const int Bandit = 20002;   // 山贼头目: beats the new role in 6 rounds
    private const int Disciple = 20001; // 守山弟子: beats the new role in 7 rounds

    /// <summary>Starts a battle of the player's own against the enemy hero; the results of its end callback are added to the list.</summary>
    private static void StartBattle(GameSession game, int enemyId, string sceneType, List<int> results)
    {
        // EnterPVE receives, in order: the battle type My_Auto_Battle, the enemy hero id, the
        // scene parsed from sceneType, 0, and the callback. Enum.Parse throws for a scene name
        // that PVESceneType lacks.
        object mgr = game.Static("BattleMgr.Instance");
        Assembly asm = mgr.GetType().Assembly;
        // The callback receives the battle's result: the tests see 1 after a win and 0 after a
        // loss, and only once EndTBtn closes the window.
        Action<int> onEnd = r => results.Add(r);
        mgr.GetType().GetMethod("EnterPVE").Invoke(mgr, new object[]
        {
            Enum.Parse(asm.GetType("BattleType"), "My_Auto_Battle"), enemyId,
            Enum.Parse(asm.GetType("PVESceneType"), sceneType), 0, onEnd,
        });
    }

    /// <summary>Lets game time pass, half a second a step, until the screen matches the pattern, or fails.</summary>
    private static string WaitUntil(GameSession game, string pattern)
    {
        string screen = game.Screen;
        // Up to 80 steps of 0.5 s, which is 40 s of game time, before giving up.
        for (int i = 0; i < 80 && !Regex.IsMatch(screen, pattern); i++)
        {
            screen = game.Run("wait 0.5");
        }
        // Assert.Matches on the last screen makes a timeout fail with that screen in the message.
        Assert.Matches(pattern, screen);
        return screen;
    }

    /// <summary>The battle window's end screen, after the battle plays out.</summary>
    private static string WaitEnd(GameSession game)
    {
        return WaitUntil(game, "TextEnd: ");
    }

    private static string Log(string screen)
    {
        // Dot does not match a newline, so only the rest of the first TextDesc line is taken. A
        // screen with no log gives an empty string, which makes the asserts that follow fail
        // instead of throwing.
        Match m = Regex.Match(screen, "TextDesc: (.*)");
        return m.Success ? m.Groups[1].Value : string.Empty;
    }

    private static bool BattleShows(string screen)
    {
        // The name has to end the line, so longer names such as Window_BattleRecord or
        // Window_BattleAnimation do not count as the battle window.
        return screen.Contains("    Window_Battle\n");
    }

    [Fact]
    public void WatchABattleItsLogPlaysRoundByRoundAndClosingRunsTheEndCallback()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = new GameSession(server.Port))
        {
            Flow.NewPlayer(game, "tester01", "云中鹤");
            List<int> results = new List<int>();
            StartBattle(game, Wolf, "Travel", results);
            string screen = game.Run("show");
            Assert.True(BattleShows(screen));
            Assert.Contains("TextName: 野狼", screen);
            Assert.Contains("TextHp: 生命 550/550", screen);
            Assert.Contains("TextHp: 生命 300/300", screen);
            // A live battle has no speed-up button, while the replay of a saved battle shows one.
            Assert.DoesNotContain("UpSpeedBtn", screen);
            screen = WaitUntil(game, "第2回合");
            Assert.Contains("战斗开始 / 第1回合 / 你", Log(screen));
            Assert.Contains("野狼", Log(screen));
            Assert.Contains("95点伤害", Log(screen));
            screen = WaitEnd(game);
            Assert.Contains("TextEnd: 胜 利", screen);
            // The empty spell bar: normal attacks in its first three slots, then idle.
            Assert.Contains("第4回合 / 你运功调息，暂不出手。", Log(screen));
            // The $ anchors round 7 at the end of the log. The battle ends in that round with a
            // 15-damage hit, leaving the player 202 of 550 life.
            Assert.Matches("第7回合 / 你[^/]*15点伤害。$", Log(screen));
            Assert.Contains("TextHp: 生命 202/550", screen);
            Assert.Contains("TextHp: 生命 0/300", screen);
            // The callback has not run at the end screen. It runs only on closing, with 1 for the
            // win.
            Assert.Empty(results);
            screen = game.Run("click EndTBtn");
            Assert.False(BattleShows(screen));
            Assert.Equal(new[] { 1 }, results.ToArray());
            Assert.Empty(game.Errors);
        }
    }

    [Fact]
    public void SkipCountsDownThenEndsTheBattleAtOnce()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = new GameSession(server.Port))
        {
            Flow.NewPlayer(game, "tester01", "云中鹤");
            List<int> results = new List<int>();
            StartBattle(game, Disciple, "Travel", results);
            // At first the skip button is disabled and shows a seconds count, and clicking it then
            // is refused.
            string screen = WaitUntil(game, "SkipTBtn \\[button, disabled\\]\n +Text: \\d+秒");
            Assert.StartsWith("SkipTBtn is disabled", game.Run("click SkipTBtn"));
            Assert.DoesNotContain("TextEnd", screen);
            screen = WaitUntil(game, "SkipTBtn \\[button\\]\n +Text: 跳过");
            // Round 7 is not yet in the log, so the skip below happens before the battle would end
            // on its own.
            Assert.DoesNotContain("第7回合", Log(screen));
            screen = game.Run("click SkipTBtn");
            Assert.Contains("TextEnd: 失 败", screen);
            Assert.DoesNotContain("SkipTBtn", screen);
            string log = Log(screen);
            // Five more seconds leave the log unchanged, so nothing keeps playing after a skip.
            screen = game.Run("wait 5");
            Assert.Equal(log, Log(screen));
            game.Run("click EndTBtn");
            Assert.Equal(new[] { 0 }, results.ToArray());
            Assert.Empty(game.Errors);
        }
    }

    [Fact]
    public void SaveTheReportOfABattleAtItsEnd()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = new GameSession(server.Port))
        {
            Flow.NewPlayer(game, "tester01", "云中鹤");
            game.Run("click BtnActivity");
            game.Run("click BtnArena");
            game.Run("click BtnChallenge");
            string screen = WaitEnd(game);
            // The end screen of an arena battle offers saving, and once saved the button is
            // disabled with its text changed.
            Assert.Matches("SaveTBtn \\[button\\]\n +Text: 保存战报", screen);
            screen = game.Run("click SaveTBtn");
            Assert.Matches("SaveTBtn \\[button, disabled\\]\n +Text: 已保存", screen);
            Assert.Contains("TextTips: 战报保存成功", screen);
            game.Run("click EndTBtn");
            screen = game.Run("click BtnBattleRecord");
            // One saved report out of a cap of 50.
            Assert.Contains("TextRecordCount: 1/50", screen);
            Assert.Contains("TextBattleTitle: 云中鹤决战散修柳青", screen);
            Assert.Contains("TextBattleResult: 胜", screen);
            Assert.Matches("TextTime: \\d+月\\d+号", screen);
            Assert.Empty(game.Errors);
        }
    }

    [Fact]
    public void AReportBeyondTheCapIsRefusedAndTheRecordListShowsTheCap()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = new GameSession(server.Port))
        {
            Flow.NewPlayer(game, "tester01", "云中鹤");
            // max_battle_save_count is 50: 49 reports saved before, the battle window saves a 50th.
            Assembly asm = game.Static("BattleMgr.Instance").GetType().Assembly;
            for (int i = 0; i < 49; i++)
            {
                // The reports get ids 1000 to 1048 and empty report bytes. Only their number
                // matters for the cap.
                object item = Activator.CreateInstance(asm.GetType("BattleSaveItem"), 1000 + i, "云中鹤", "野狼", 0,
                    Enum.Parse(asm.GetType("PVESceneType"), "Travel"), Enum.Parse(asm.GetType("BattleType"), "My_Auto_Battle"), 0);
                asm.GetType("BattleSave").GetMethod("SaveBattleSave").Invoke(null, new object[] { item, new byte[0] });
            }
            StartBattle(game, Wolf, "Travel", new List<int>());
            WaitEnd(game);
            Assert.Contains("已保存", game.Run("click SaveTBtn"));
            game.Run("click EndTBtn");
            StartBattle(game, Wolf, "Travel", new List<int>());
            WaitEnd(game);
            // A 51st save is refused with a message, and nothing is added.
            string screen = game.Run("click SaveTBtn");
            Assert.Equal("最多只能保存50份战报，请先删除旧战报", Flow.Message(screen));
            game.Run("click MessageBox/BtnOk");
            // After the refusal the button is still enabled with its save text, so saving can be
            // tried again.
            Assert.Matches("SaveTBtn \\[button\\]\n +Text: 保存战报", game.Run("show"));
            game.Run("click EndTBtn");
            Assert.Contains("TextRecordCount: 50/50", game.Run("click BtnBattleRecord"));
        }
    }

    /// <summary>
    /// A role of the level, in the godhood window with its preset spells set, having won 土地
    /// (the normal god whose godhood opens the special seats of 山神); returns its game.
    /// </summary>
    private static GameSession GodhoodRole(GameServerStandIn server, string account, string name, int level)
    {
        // The first session only creates the player and is disposed, so the level set below is
        // loaded on the next login.
        using (GameSession game = new GameSession(server.Port))
        {
            Flow.NewPlayer(game, account, name);
        }
        server.Accounts[account].Roles[0].Player.Level = level;
        // This session stays open and is returned, so the caller owns it and must dispose it.
        GameSession next = new GameSession(server.Port);
        server.FollowClock(next.EngineSeconds);
        Flow.AccountLogin(next, account, "secret99");
        next.Run("click BtnEnter");
        next.Run("click BtnCave");
        next.Run("click BtnGodhood");
        CaveTests.PrepareGodhood(next);
        CaveTests.ChallengeGod(next, 1);
        return next;
    }

    /// <summary>云中鹤 (tester01) holds the first seat of 山神; 林间月 (tester02, level 7) challenges it: the battle plays, then the duel. Returns the duel's end.</summary>
    private static string Duel(GameServerStandIn server, int holderLevel, string holderRealm, out GameSession challenger)
    {
        // The holder's session is disposed once it has the seat, so only the challenger's session
        // stays open. The caller disposes that one through the out parameter.
        using (GameSession holder = GodhoodRole(server, "tester01", "云中鹤", holderLevel))
        {
            holder.Run("click BtnChallenge@1");
            CaveTests.ChallengeSeat(holder, 1);
        }
        challenger = GodhoodRole(server, "tester02", "林间月", 7);
        string screen = challenger.Run("click BtnChallenge@1");
        // The holder's realm text depends on holderLevel, so the caller passes the text that level
        // should show.
        Assert.Matches("TextName: 云中鹤\n +TextLevel: " + holderRealm, screen);
        screen = CaveTests.ChallengeSeat(challenger, 1);
        // While the duel is being fought the enter button is disabled. The wait below ends when it
        // reads return.
        Assert.Matches("BtnEnter \\[button, disabled\\]\n +Text: 进行中", screen);
        return WaitUntil(challenger, "BtnEnter \\[button\\]\n +Text: 返  回");
    }

    [Fact]
    public void AGodhoodSeatHeldByAPlayerIsWonInAThreeRoundDuel()
    {
        using (GameServerStandIn server = Flow.Server())
        {
            GameSession game;
            // The holder has the same level 7 as the challenger, the case of equals that the
            // asserts below rely on.
            string screen = Duel(server, 7, "炼气七层", out game);
            using (game)
            {
                Assert.Contains("TextNameL: 林间月", screen);
                Assert.Contains("TextNameR: 云中鹤", screen);
                // The first to strike wins a round between equals: the challenger the first and third, the holder the second.
                Assert.Contains("TextScoreL: 2胜", screen);
                Assert.Contains("TextScoreR: 1胜", screen);
                Assert.Contains("TextResult: 胜", screen);
                // BtnEnter closes the animation window and shows the seat won.
                screen = game.Run("click BtnEnter");
                Assert.DoesNotContain("Window_BattleAnimation", screen);
                Assert.Contains("挑战成功，获得神位：山神", screen);
                Assert.Contains("TextMyGodhood: 当前神位：山神", screen);
                Assert.Empty(game.Errors);
            }
        }
    }

    [Fact]
    public void CareerStatisticsCountTheBattlesTheWinsAndWhereTheRoleFell()
    {
        using (GameServerStandIn server = Flow.Server())
        {
            using (GameSession game = new GameSession(server.Port))
            {
                Flow.NewPlayer(game, "tester01", "云中鹤");
                string screen = game.Run("click BtnBattleRecord");
                Assert.Contains("TextBattleCount: 战斗总场次：0场", screen);
                Assert.Contains("TextWinRate: 战斗总胜率：0%", screen);
                Assert.Contains("TextNull: 暂无保存的战报", screen);
                game.Run("click Window_BattleRecord");
                // A win against the wolf in Travel, then two losses to the bandit, one in Travel
                // and one in DungeonMap. That makes 3 battles, 1 win (33%), one Travel death and
                // one dungeon death.
                foreach (object[] battle in new[] { new object[] { Wolf, "Travel" }, new object[] { Bandit, "Travel" }, new object[] { Bandit, "DungeonMap" } })
                {
                    StartBattle(game, (int)battle[0], (string)battle[1], new List<int>());
                    WaitEnd(game);
                    game.Run("click EndTBtn");
                }
                screen = game.Run("click BtnBattleRecord");
                Assert.Contains("TextBattleCount: 战斗总场次：3场", screen);
                Assert.Contains("TextWinRate: 战斗总胜率：33%", screen);
                Assert.Contains("TextHangDead: 游历死亡数：1次", screen);
                Assert.Contains("TextPlotDead: 秘境死亡数：1次", screen);
                Assert.Contains("TextRetreatCount: 闭关总次数：0次", screen);
                Assert.Contains("TextChampion: 精英赛冠军：0次", screen);
                Assert.Empty(game.Errors);
            }
            using (GameSession game = new GameSession(server.Port))
            {
                // A new session shows the same counts after logging in again, so they are kept on
                // the server, not only in the game that played the battles.
                Flow.AccountLogin(game, "tester01", "secret99");
                game.Run("click BtnEnter");
                string screen = game.Run("click BtnBattleRecord");
                Assert.Contains("TextBattleCount: 战斗总场次：3场", screen);
                Assert.Contains("TextHangDead: 游历死亡数：1次", screen);
            }
        }
    }

    [Fact]
    public void ReplayASavedBattleFasterThenDeleteIt()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = new GameSession(server.Port))
        {
            Flow.NewPlayer(game, "tester01", "云中鹤");
            List<int> results = new List<int>();
            StartBattle(game, Bandit, "Travel", results);
            // The first run's log is kept to compare with the replay's.
            string first = Log(WaitEnd(game));
            game.Run("click SaveTBtn");
            game.Run("click EndTBtn");
            game.Run("click BtnBattleRecord");
            string screen = game.Run("click BtnDetial");
            Assert.Contains("TextName0: 云中鹤", screen);
            Assert.Contains("TextName1: 山贼头目", screen);
            screen = game.Run("click BtnPlay");
            Assert.True(BattleShows(screen));
            Assert.Contains("TextHp: 生命 700/700", screen);
            Assert.Matches("UpSpeedBtn \\[button\\]\n +Text: 加速", screen);
            // Speeding up sets BattleMgr.PLAY_TIME_SCALE to 3. It is back to 1 once the replay has
            // ended.
            Assert.Matches("UpSpeedBtn \\[button\\]\n +Text: 加速中", game.Run("click UpSpeedBtn"));
            Assert.Equal(3f, (float)game.Static("BattleMgr.PLAY_TIME_SCALE"));
            screen = WaitEnd(game);
            Assert.Contains("TextEnd: 失 败", screen);
            // Both logs keep only the characters 第, 回, 合 and digits. The round numbers and every
            // number in the lines, such as damage, must match in order, while the rest of the
            // wording may differ.
            Assert.Equal(Regex.Replace(first, "[^第\\d回合]", ""), Regex.Replace(Log(screen), "[^第\\d回合]", ""));
            // A replay of a saved report shows it as already saved.
            Assert.Matches("SaveTBtn \\[button, disabled\\]\n +Text: 已保存", screen);
            Assert.Equal(1f, (float)game.Static("BattleMgr.PLAY_TIME_SCALE"));
            screen = game.Run("click EndTBtn");
            Assert.False(BattleShows(screen));
            Assert.Contains("Window_BattleRecord", screen);
            // The replay does not call the first battle's callback again, so the single 0 comes
            // from the original loss.
            Assert.Equal(new[] { 0 }, results.ToArray());

            game.Run("click BtnDetial");
            Assert.Equal("是否删除该对战记录?", Flow.Message(game.Run("click BtnDelete")));
            screen = game.Run("click MessageBox/BtnOk");
            // Deleting the only report brings the count back to 0 of 50 and shows the empty text.
            Assert.Contains("TextRecordCount: 0/50", screen);
            Assert.Contains("TextNull: 暂无保存的战报", screen);
            Assert.DoesNotContain("TextBattleTitle", screen);
            Assert.Empty(game.Errors);
        }
    }

    private static int CurBattleIdx(GameSession game)
    {
        object mgr = game.Static("BattleMgr.Instance");
        // CurRecord is read just after show, while the battle just started is the current one.
        object record = mgr.GetType().GetProperty("CurRecord").GetValue(mgr);
        return (int)record.GetType().GetField("BattleIdx").GetValue(record);
    }

    private static string Replay(GameSession game, int battleIdx)
    {
        object mgr = game.Static("BattleMgr.Instance");
        // ReplayBattle is given only the index, and the screen after it is returned.
        mgr.GetType().GetMethod("ReplayBattle").Invoke(mgr, new object[] { battleIdx });
        return game.Run("show");
    }

    [Fact]
    public void ABattleReportIsGoneOnceItsWindowClosesUnsavedOrItsSaveIsDeleted()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = new GameSession(server.Port))
        {
            Flow.NewPlayer(game, "tester01", "云中鹤");
            StartBattle(game, Wolf, "Travel", new List<int>());
            game.Run("show");
            int unsaved = CurBattleIdx(game);
            WaitEnd(game);
            game.Run("click EndTBtn");
            // The unsaved report can no longer be replayed once its window has closed.
            Assert.Equal("获取战报失败", Flow.Message(Replay(game, unsaved)));
            game.Run("click MessageBox/BtnOk");

            StartBattle(game, Wolf, "Travel", new List<int>());
            game.Run("show");
            int saved = CurBattleIdx(game);
            // Each battle gets a new index, so the two reports cannot be confused.
            Assert.NotEqual(unsaved, saved);
            WaitEnd(game);
            game.Run("click SaveTBtn");
            game.Run("click EndTBtn");
            Assert.True(BattleShows(Replay(game, saved)));
            WaitEnd(game);
            Assert.False(BattleShows(game.Run("click EndTBtn")));
            game.Run("click BtnBattleRecord");
            game.Run("click BtnDetial");
            game.Run("click BtnDelete");
            game.Run("click MessageBox/BtnOk");
            // After deletion the saved index is refused the same way as the unsaved one, and no
            // battle window opens.
            string screen = Replay(game, saved);
            Assert.Equal("获取战报失败", Flow.Message(screen));
            Assert.False(BattleShows(screen));
        }
    }

    [Fact]
    public void AnEnemyWithNoHeroRowIsRefusedAndNoBattleShows()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = new GameSession(server.Port))
        {
            Flow.NewPlayer(game, "tester01", "云中鹤");
            List<int> results = new List<int>();
            // 99999 has no hero row, so no loading screen, battle or callback follows, only the
            // message.
            StartBattle(game, 99999, "Travel", results);
            string screen = game.Run("show");
            Assert.Equal("对手不存在", Flow.Message(screen));
            Assert.False(BattleShows(screen));
            Assert.DoesNotContain("Loading", screen);
            Assert.Empty(results);
        }
    }

    private static BattleRecordStr Match(int index, string defier, int defierRemain)
    {
        // Every match shares BattleIdx 42 and IsMultiMatch, and CurMatchIndex orders them. The
        // counter's right side is DefierRemain + 1 while a match plays: remain 1 shows "1 : 2",
        // remain 0 shows "1 : 1", and the end shows "1 : 0".
        BattleRecordStr record = new BattleRecordStr { BattleIdx = 42, MyBattleType = BattleType.My_Auto_Battle, SceneType = PVESceneType.RaceEight, IsMultiMatch = true, CurMatchIndex = index, Winner = 0 };
        record.ChallengerIdx = 10001;
        record.ChallengerName = "云中鹤";
        record.ChallengerHeroType = PVEHeroType.Player;
        record.ChallengerMaxHp = record.ChallengerHp = 550;
        record.DefierIdx = Wolf;
        record.DefierName = defier;
        record.DefierHeroType = PVEHeroType.Monster;
        record.DefierMaxHp = record.DefierHp = 90;
        record.DefierRemain = defierRemain;
        // A single round in which the player's side (ActionRoleId 0) casts spell 1010 and leaves
        // the defier at 0 of its 90 life. The log asserts this as 90 damage.
        record.RoundList.Add(new NetBattleRound { MyRoundOverHp = 550, EnemyRoundOverHp = 0, ActionList = new List<NetRoleAction> { new NetRoleAction { ActionRoleId = 0, SkillId = 1010 } } });
        return record;
    }

    [Fact]
    public void AReportOfTwoMatchesPlaysThemOneAfterTheOther()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = new GameSession(server.Port))
        {
            Flow.NewPlayer(game, "tester01", "云中鹤");
            MemoryStream report = new MemoryStream();
            // Both matches go into one report stream. Its bytes are saved below under id 42,
            // matching BattleIdx, so Replay(42) finds them.
            BattleRecordStr.WriteReport(new BinaryWriter(report), new List<BattleRecordStr> { Match(0, "野狼", 1), Match(1, "山贼头目", 0) });
            Assembly asm = game.Static("BattleMgr.Instance").GetType().Assembly;
            object item = Activator.CreateInstance(asm.GetType("BattleSaveItem"), 42, "云中鹤", "野狼", 0,
                Enum.Parse(asm.GetType("PVESceneType"), "RaceEight"), Enum.Parse(asm.GetType("BattleType"), "My_Auto_Battle"), 0);
            asm.GetType("BattleSave").GetMethod("SaveBattleSave").Invoke(null, new object[] { item, report.ToArray() });
            string screen = Replay(game, 42);
            Assert.Contains("TextMatchStart: 第一场", screen);
            Assert.Contains("TextMatchRemain: 1 : 2", screen);
            // At the start the log holds only the first match's opening line.
            Assert.Equal("第1场战斗开始", Log(screen));
            screen = WaitUntil(game, "TextMatchStart: 第二场");
            Assert.Contains("TextName: 山贼头目", screen);
            Assert.Contains("TextMatchRemain: 1 : 1", screen);
            // The first match's lines stay in the log when the second match begins.
            Assert.Contains("第1场战斗开始 / 第1回合 / 你", Log(screen));
            Assert.Contains("野狼", Log(screen));
            Assert.Contains("第2场战斗开始", Log(screen));
            screen = WaitEnd(game);
            Assert.Contains("TextEnd: 胜 利", screen);
            Assert.Contains("TextMatchRemain: 1 : 0", screen);
            Assert.Matches("第2场战斗开始 / 第1回合 / 你[^/]*山贼头目[^/]*90点伤害", Log(screen));
            Assert.False(BattleShows(game.Run("click EndTBtn")));
            Assert.Empty(game.Errors);
        }
    }

    [Fact]
    public void ResettingLifeAndManaTakesTheBattleManaWhenOnlyItIsSet()
    {
        // No session is needed: HeroDataMgr is built directly on a new Hero.
        HeroDataMgr data = new HeroDataMgr(new Hero());
        data.BattleMp = 80;
        // With only BattleMp given, ResetHpMp yields CurMp 80 and leaves CurHp at 0.
        data.ResetHpMp();
        Assert.Equal(80, data.CurMp);
        Assert.Equal(0, data.CurHp);
    }
}
