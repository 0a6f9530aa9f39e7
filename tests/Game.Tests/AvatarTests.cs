// Tests of the avatar training and the avatar race, from the daily activities' avatar entry, then the rules they rest on. The game's clock starts at
// a time of the week of 14 December 2026 (a Monday) that puts the race in the stage the test needs.
using System;
using System.Collections.Generic;
using Xunit;

/// <summary>
/// Each test edits the avatar state object that the server returns. The avatar windows show those
/// edits the next time they are opened, so a test sets up a stage of a run directly instead of
/// playing up to it.
/// </summary>
public class AvatarTests
{
    /// <summary>The game time of the day (0 Monday) and hour of the week of 14 December 2026, or of a later week's day (7 the next Monday).</summary>
    private static long At(int day, int hour, int minute = 0)
    {
        // The DateTime has an unspecified kind, so DateTimeOffset applies the machine's local
        // offset. At(4, 12) is therefore 18 December 2026 at 12:00 local time in Unix
        // milliseconds, and At(12, 18, 59) is Saturday 26 December at 18:59.
        return new DateTimeOffset(new DateTime(2026, 12, 14, hour, minute, 0).AddDays(day)).ToUnixTimeMilliseconds();
    }

    /// <summary>A new player in the lobby, the game's clock started at the time; returns the player's avatar state on the server.</summary>
    private static GameServerStandIn.AvatarRoleState NewPlayer(GameServerStandIn server, GameSession game, long startMs)
    {
        // The player is created while the clock source always returns 0 and the clock starts at
        // startMs. Only after creation is the clock tied to the session's engine seconds.
        server.FollowClock(() => 0, startMs);
        Flow.NewPlayer(game, "tester01", "云中鹤");
        server.FollowClock(game.EngineSeconds);
        // The state returned is the server's own object, so a test's later writes to it are what
        // the windows read.
        return server.GetAvatar(server.Accounts["tester01"].Roles[0]);
    }

    /// <summary>
    /// A new player whose role of the level has an avatar (a run finished, the points won) by Friday
    /// noon, in the lobby at the later time: the knockout drawn and fought up to it.
    /// </summary>
    private static GameSession NewRacer(GameServerStandIn server, long startMs, int level, int points)
    {
        // Flow.NewGame creates the account while the clock reads Friday noon. The callback's last
        // step moves the clock to startMs, so the avatar, points and level are written at noon and
        // the lobby then opens at the later time.
        server.FollowClock(() => 0, At(4, 12));
        return Flow.NewGame(server, role =>
        {
            GameServerStandIn.AvatarRoleState state = server.GetAvatar(role);
            state.Avatar = Avatar();
            // Trained is set together with the avatar, matching "a run finished" in the summary
            // above.
            state.Trained = true;
            state.Points = points;
            role.Player.Level = level;
            server.FollowClock(() => 0, startMs);
        });
    }

    /// <summary>A finished avatar: three attack spells, two defence spells, a mind spell and three companions.</summary>
    private static AvatarData Avatar(params int[] spells)
    {
        AvatarData avatar = new AvatarData();
        // Called with no arguments, the method uses the default six spells. A test that passes its
        // own six gets the same avatar with its spells in another order.
        avatar.SpellList.AddRange(spells.Length > 0 ? spells : new[] { 1010, 1040, 1050, 1020, 1060, 1030 });
        avatar.PetList.AddRange(new[] { 3001, 3002, 3003 });
        avatar.PromDic[PromType.Str] = 5;
        return avatar;
    }

    private static string OpenAvatar(GameSession game)
    {
        game.Run("click BtnActivity");
        // The screen returned is the one shown after the avatar entry is clicked, so callers can
        // assert on the window it opened.
        return game.Run("click BtnAvatar");
    }

    /// <summary>Plays the battle just started to its end and leaves it; returns the screen after.</summary>
    private static string Fight(GameSession game)
    {
        string screen = game.Screen;
        // Polls half a second of game time per step for up to 80 steps (40 s). The win assertion
        // that follows fails both on a loss and on a battle still running after 40 s.
        for (int i = 0; i < 80 && !screen.Contains("TextEnd: "); i++)
        {
            screen = game.Run("wait 0.5");
        }
        Assert.Contains("TextEnd: 胜 利", screen);
        // Clicking EndTBtn closes the battle. In the training tests the screen it returns is the
        // reward choice of the step.
        return game.Run("click EndTBtn");
    }

    [Fact]
    public void ATrainingRunStartsFromTheIntroductionAndCountsAgainstTheDay()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = new GameSession(server.Port))
        {
            // At(0, 10) is Monday 14 December at 10:00.
            NewPlayer(server, game, At(0, 10));
            string screen = OpenAvatar(game);
            // A fresh role starts with 2 runs left for the day.
            Assert.Contains("TextRemainNum: 剩余次数：2", screen);
            Assert.Contains("TextBtnBegin: 开始培养", screen);
            screen = game.Run("click BtnBegin");
            // BtnBegin replaces the introduction with the first step's challenge.
            Assert.DoesNotContain("Panel_Introduce", screen);
            Assert.Contains("TextProgress: 第一重", screen);
            Assert.Contains("TextDes1: 野狼", screen);
            screen = game.Run("click BtnDetailedInfo");
            // With no finished avatar the details button only shows a message.
            Assert.Equal("尚无已培养完成的化身", Flow.Message(screen));
            Assert.Empty(game.Errors);
        }
    }

    [Fact]
    public void AWonStepOffersTheStepsRewardsAndThePickedPairGoesToTheNewAvatar()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = new GameSession(server.Port))
        {
            GameServerStandIn.AvatarRoleState state = NewPlayer(server, game, At(0, 10));
            OpenAvatar(game);
            game.Run("click BtnBegin");
            game.Run("click BtnChallenge");
            string screen = Fight(game);
            Assert.Contains("TextTile: 可选功法", screen);
            Assert.Contains("NameText: 惊雷指", screen);
            // The spell picked with BtnAffirm@3 is the one that ends up in the developing avatar,
            // checked below as 1050.
            screen = game.Run("click BtnAffirm@3");
            Assert.Contains("TextTile: 可选属性", screen);
            Assert.Contains("NameText: 力量:5", screen);
            screen = game.Run("click BtnAffirm@1");
            Assert.DoesNotContain("Panel_ChoiceReward", screen);
            Assert.Contains("TextProgress: 第二重", screen);
            // The run's picks collect in Develop.DevelopAvatarData, and Avatar is not touched
            // until the run ends.
            Assert.Equal(new List<int> { 1050 }, state.Develop.DevelopAvatarData.SpellList);
            Assert.Equal(5, state.Develop.DevelopAvatarData.PromDic[PromType.Str]);

            // The next step offers only the spells the new avatar lacks.
            game.Run("click BtnChallenge");
            screen = Fight(game);
            Assert.DoesNotContain("NameText: 惊雷指", screen);
            Assert.Contains("NameText: 烈焰掌", screen);
            Assert.Empty(game.Errors);
        }
    }

    [Fact]
    public void AbandoningARunAsksFirstAndReturnsToTheIntroduction()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = new GameSession(server.Port))
        {
            GameServerStandIn.AvatarRoleState state = NewPlayer(server, game, At(0, 10));
            OpenAvatar(game);
            game.Run("click BtnBegin");
            string screen = game.Run("click BtnReset");
            Assert.Equal("是否放弃本次培养？", Flow.Message(screen));
            // Cancel leaves the run where it was, still at step 1.
            screen = game.Run("click MessageBox/BtnCancel");
            Assert.Contains("TextProgress: 第一重", screen);
            Assert.Equal(1, state.Develop.CurStep);

            game.Run("click BtnReset");
            screen = game.Run("click MessageBox/BtnOk");
            Assert.DoesNotContain("Panel_Challenge", screen);
            // Confirming drops the remaining count from 2 to 1, so a run that is given up still
            // uses one of the day's runs, and CurStep goes back to 0.
            Assert.Contains("TextRemainNum: 剩余次数：1", screen);
            Assert.Equal(0, state.Develop.CurStep);
            Assert.Empty(game.Errors);
        }
    }

    [Fact]
    public void AtTheEndOfARunTheNewAvatarReplacesTheOldOneOrNot()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = new GameSession(server.Port))
        {
            GameServerStandIn.AvatarRoleState state = NewPlayer(server, game, At(0, 10));
            // The old avatar has the same six spells as Avatar() in a different order. The two
            // avatars therefore differ only in order and in the Mana 5 added to the new one below.
            state.Avatar = Avatar(1040, 1010, 1050, 1060, 1020, 1030);
            // CurStep 10 together with a developing avatar makes the window open straight on the
            // replace choice, as the next asserts show.
            state.Develop.CurStep = 10;
            state.Develop.DevelopAvatarData = Avatar();
            state.Develop.DevelopAvatarData.PromDic[PromType.Mana] = 5;
            string screen = OpenAvatar(game);
            Assert.Contains("Panel_Replace", screen);
            Assert.Contains("NameText: 惊雷指", screen);
            Assert.Contains("NameText: 无名剑魂", screen);

            // Replacing copies the new avatar, Mana 5 included, into Avatar, resets CurStep to 0
            // and turns the begin button into the train-again text.
            screen = game.Run("click BtnReplace");
            Assert.DoesNotContain("Panel_Replace", screen);
            Assert.Contains("TextBtnBegin: 再次培养", screen);
            Assert.Equal(5, state.Avatar.PromDic[PromType.Mana]);
            Assert.Equal(0, state.Develop.CurStep);
            Assert.Empty(game.Errors);
        }
    }

    [Fact]
    public void AFirstAvatarIsTakenAtTheLastPick()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = new GameSession(server.Port))
        {
            GameServerStandIn.AvatarRoleState state = NewPlayer(server, game, At(0, 10));
            // Step 9 with a developing avatar that keeps only two companions after RemoveAt(2), so
            // the last pick can supply the third.
            state.Develop.CurStep = 9;
            state.Develop.DevelopAvatarData = Avatar();
            state.Develop.DevelopAvatarData.PetList.RemoveAt(2);
            OpenAvatar(game);
            game.Run("click BtnChallenge");
            string screen = Fight(game);
            Assert.Contains("TextTile: 可选伙伴", screen);
            // Two picks in a row: the first is made on the companion panel and the second ends the
            // run with the finish message.
            game.Run("click BtnAffirm@1");
            screen = game.Run("click BtnAffirm@1");
            Assert.Equal("完成培养", Flow.Message(screen));
            // With no avatar before, the developing one is taken directly without a replace panel:
            // its two companions plus the picked one make 3.
            Assert.Equal(3, state.Avatar.PetList.Count);

            screen = game.Run("click MessageBox/BtnOk");
            Assert.Contains("TextBtnBegin: 再次培养", screen);
            Assert.Equal(0, state.Develop.CurStep);
            Assert.Empty(game.Errors);
        }
    }

    [Fact]
    public void TheAvatarsDetailsShowItsSpellsCompanionsAndAttributes()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = new GameSession(server.Port))
        {
            GameServerStandIn.AvatarRoleState state = NewPlayer(server, game, At(0, 10));
            state.Avatar = Avatar();
            OpenAvatar(game);
            string screen = game.Run("click BtnDetailedInfo");
            Assert.Contains("TextBtnTab: 化身培养", screen);
            Assert.Contains("NameText: 金刚罩", screen);
            Assert.Contains("NameText: 木甲傀儡", screen);
            // BgBtn@4 opens one entry's description, and BtnMask closes it before the attribute
            // detail is opened.
            screen = game.Run("click BgBtn@4");
            Assert.Contains("TextDesc: 凝冰护体", screen);
            game.Run("click BtnMask");
            screen = game.Run("click BtnShowDetial");
            Assert.Contains("TextStr: 力量: 15", screen);
            Assert.Contains("TextMana: 法力: 10", screen);
            Assert.Contains("HitText: 命中: 95.0%", screen);
            screen = game.Run("click BtnReturn");
            // BtnReturn goes back to the stage-one avatar window, not to the lobby.
            Assert.Contains("Window_AvatarStageOne", screen);
            Assert.Empty(game.Errors);
        }
    }

    [Fact]
    public void TheChampionWallListsTheWinnersOfTheSeasonsFought()
    {
        using (GameServerStandIn server = Flow.Server())
        {
            // Friday noon of the first week with no avatar yet, so the wall is empty and there is
            // no current champion.
            server.FollowClock(() => 0, At(4, 12));
            GameSession game = Flow.NewGame(server);
            OpenAvatar(game);
            string screen = game.Run("click BtnEnterChampionWall");
            Assert.Contains("TextNull: 暂无冠军", screen);
            screen = game.Run("click BtnCurrentChampion");
            Assert.Equal("暂无人入榜", Flow.Message(screen));
            // This session is disposed before the role is changed, so the next login loads the new
            // state.
            game.Dispose();

            // The role's avatar is strong enough to win: it won last week's race and is in this week's final.
            GameServerStandIn.Role role = server.Accounts["tester01"].Roles[0];
            // The avatar and level are written at Friday 18 December 13:00. The clock then jumps
            // to Saturday 26 December 18:59, so one full race lies behind and the next week's
            // final is less than a minute away.
            server.FollowClock(() => 0, At(4, 13));
            server.GetAvatar(role).Avatar = Avatar();
            role.Player.Level = 30;
            server.FollowClock(() => 0, At(12, 18, 59));
            game = new GameSession(server.Port);
            Flow.AccountLogin(game, "tester01", "secret99");
            game.Run("click BtnEnter");
            // Engine seconds now advance the clock from 18:59, so the 90 s wait below reaches
            // 19:00:30.
            server.FollowClock(game.EngineSeconds);
            OpenAvatar(game);
            screen = game.Run("click BtnEnterChampionWall");
            Assert.Contains("TextSession: 第1届冠军", screen);
            Assert.Contains("TextName: 云中鹤", screen);
            screen = game.Run("click BtnCurrentChampion");
            Assert.Contains("TextBtnCurrentChampion: 上届冠军", screen);
            Assert.Contains("NameText: 金刚罩", screen);
            // Panel_CurrentChampoion is the name the game gives the panel, and the path picks
            // BgBtn@7 inside it.
            screen = game.Run("click Panel_CurrentChampoion/BgBtn@7");
            Assert.Contains("TextDesc: 掌心聚火", screen);

            // The final is fought: the season's champion joins the wall.
            game.Run("click BtnReturn");
            // The leading spaces in the expected name text are part of the asserted string.
            screen = game.Run("wait 90");
            Assert.Contains("TextChampionName:    云中鹤", screen);
            screen = game.Run("click BtnEnterChampionWall");
            Assert.Contains("TextSession: 第2届冠军", screen);
            screen = game.Run("click BtnCurrentChampion");
            Assert.Contains("TextBtnCurrentChampion: 本届冠军", screen);
            Assert.Empty(game.Errors);
            game.Dispose();
        }
    }

    [Fact]
    public void APointsRaceWinEarnsPointsAndMeetsTheNextOpponent()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = new GameSession(server.Port))
        {
            // At(3, 10) is Thursday 17 December at 10:00, with the role's avatar set on the server
            // before the window opens.
            GameServerStandIn.AvatarRoleState state = NewPlayer(server, game, At(3, 10));
            state.Avatar = Avatar();
            string screen = OpenAvatar(game);
            Assert.Contains("TextBtnTab0: 化身排位", screen);
            Assert.Contains("TextName: 名称：散修柳青", screen);
            Assert.Contains("TextEnemyPoint: 积分：30", screen);
            Assert.Contains("TextPoints: 积分：0", screen);
            Assert.Contains("TextPointRank: 排行：未入榜", screen);
            Assert.Contains("TextChangeNum: 剩余次数：5", screen);
            game.Run("click BtnChallenge");
            screen = Fight(game);
            // One win moves the points from 0 to 10 and the rank from unranked to 3, uses one
            // challenge (5 to 4) and brings up a different opponent.
            Assert.Contains("你击败了对手，获得了10点积分", screen);
            Assert.Contains("TextPoints: 积分：10", screen);
            Assert.Contains("TextPointRank: 排行：3", screen);
            Assert.Contains("TextChangeNum: 剩余次数：4", screen);
            Assert.Contains("TextName: 名称：散修苏瑶", screen);
            Assert.Empty(game.Errors);
        }
    }

    [Fact]
    public void APointsRaceChallengeNeedsAnAvatar()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = new GameSession(server.Port))
        {
            GameServerStandIn.AvatarRoleState state = NewPlayer(server, game, At(3, 10));
            OpenAvatar(game);
            string screen = game.Run("click BtnChallenge");
            Assert.Equal("无可参赛的化身", Flow.Message(screen));
            // A refused challenge leaves the server's ChallengeNum at 0.
            Assert.Equal(0, state.ChallengeNum);
        }
    }

    [Fact]
    public void TheRaceRewardsAreClaimedOnceEachWhenEarned()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewRacer(server, At(6, 10), 30, 40))
        {
            string screen = OpenAvatar(game);
            Assert.Contains("TextMyGrade: 我的成绩：冠军", screen);
            Assert.Contains("TextChampionName:     云中鹤", screen);
            Assert.Contains("TextDiamond: 1000仙玉", screen);
            // Part_ItemAvatarRaceReward3 names the reward entry clicked. The diamonds go from 1000
            // to 1100 both on screen and on the server's player record.
            screen = game.Run("click Part_ItemAvatarRaceReward3/BtnGetAward");
            Assert.Contains("TextDiamond: 1100", screen);
            Assert.Contains("TextBtnGetAward: 已领取", screen);
            Assert.Equal(1100, server.Accounts["tester01"].Roles[0].Player.Diamond);
            Assert.Empty(game.Errors);
        }
    }

    [Fact]
    public void TheFinalEightShowsTheBracketThePairingAndTheRoundsBattles()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewRacer(server, At(5, 12, 59), 1, 15))
        {
            string screen = OpenAvatar(game);
            Assert.Contains("Window_AvatarRaceEight", screen);
            Assert.Contains("TextName0: 云中鹤", screen);
            Assert.Contains("TextName0: 散修石坚", screen);
            Assert.Contains("TextName0: 散修柳青", screen);
            Assert.Contains("TextName1: 散修苏瑶", screen);
            screen = game.Run("wait 1");
            // After 1 s the clock reads 12:59:01, so the countdown to the next round shows less
            // than a minute.
            Assert.Contains("TextNextRoundTime: 剩余时间：00:00:", screen);
            screen = game.Run("click BtnInquire");
            Assert.Contains("TextPageNum: 第一轮", screen);
            Assert.Contains("TextNull: 暂无战绩", screen);
            game.Run("click Panel_BattlePlayBack/BtnMask");

            // The first match is fought: the next pairs the player, the first round's battle replays.
            screen = game.Run("wait 90");
            Assert.Contains("TextName0: 云中鹤", screen);
            Assert.Contains("TextName1: 散修石坚", screen);
            Assert.Contains("MarkBreakOut: 淘汰", screen);
            screen = game.Run("click BtnInquire");
            Assert.Contains("TextNameL: 散修柳青", screen);
            Assert.Contains("TextRound: 第1场", screen);
            Assert.Contains("TextResultR: 胜", screen);
            // BtnPlay replays the selected battle in the battle window.
            screen = game.Run("click BtnPlay");
            Assert.Contains("Window_Battle", screen);
            Assert.Contains("TextName: 散修苏瑶", screen);
            Assert.Empty(game.Errors);
        }
    }

    [Fact]
    public void TheKnockoutShowsTheGradeAndThePlayersOwnPairing()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewRacer(server, At(5, 11, 59), 1, 0))
        {
            string screen = OpenAvatar(game);
            Assert.Contains("TextTitle: 16强赛", screen);
            Assert.Contains("TextNextRound: 下一场次：1/1", screen);
            Assert.Contains("TextMyRank: 当前成绩：16强", screen);
            Assert.Contains("TextPlayer1: 中尸彭质", screen);

            // The round is fought: the player's avatar lost, its opponent is in the final eight.
            game.Run("wait 60");
            // BtnAvatar is clicked straight after BtnExit, without BtnActivity, so exiting returns
            // to the screen that holds the avatar entry.
            game.Run("click BtnExit");
            screen = game.Run("click BtnAvatar");
            Assert.Contains("Window_AvatarRaceEight", screen);
            Assert.Contains("TextName0: 中尸彭质", screen);
            Assert.DoesNotContain("TextName0: 云中鹤", screen);
            Assert.Empty(game.Errors);
        }
    }
}
