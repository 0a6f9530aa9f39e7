// Tests of the activity window and the arena, from the lobby's activity
// entry, then the rules they rest on: the day's counts, the refusals the arena guards, the
// opponents and the badges kept per role.
using System;
using System.Text.RegularExpressions;
using Xunit;

public class ActivityTests
{
    /// <summary>From the lobby through the activity window's daily tab into the arena; returns the arena.</summary>
    private static string OpenArena(GameSession game)
    {
        // The lobby's activity button opens the activity window on its daily tab, and that tab's
        // arena button opens the arena; only the last screen is returned.
        game.Run("click BtnActivity");
        return game.Run("click BtnArena");
    }

    /// <summary>Challenges the opponent shown and plays the battle to its end; returns the battle's end screen.</summary>
    private static string Challenge(GameSession game)
    {
        string screen = game.Run("click BtnChallenge");
        // Each poll advances half a second of game time, at most 80 times (40 s), until the end
        // text appears. The assert then fails a battle that never ended, instead of letting a
        // later check fail obscurely.
        for (int i = 0; i < 80 && !screen.Contains("TextEnd: "); i++)
        {
            screen = game.Run("wait 0.5");
        }
        Assert.Contains("TextEnd: ", screen);
        return screen;
    }

    /// <summary>The element's lines, down to the next element at its depth or above.</summary>
    private static string Element(string screen, string name)
    {
        // The pattern captures the indentation of the first line starting with the name, then
        // takes each following line indented at least two spaces deeper. For example, "  BtnArena"
        // followed by "    BadgeTips" and "  BtnNext" yields the first two lines, so a badge is
        // checked only under its own element.
        Match m = Regex.Match(screen, "(?m)^( *)" + name + "\\b.*\n((\\1  .*\n)*)");
        Assert.True(m.Success, name + " not shown:\n" + screen);
        return m.Value;
    }

    [Fact]
    public void TheActivityWindowShowsTheDailyActivitiesAndThePrestigeTasks()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = new GameSession(server.Port))
        {
            Flow.NewPlayer(game, "tester01", "云中鹤");
            string screen = game.Run("click BtnActivity");
            // The open tab's button is shown disabled, and a new role sees badges on both the
            // prestige tasks and the arena.
            Assert.Contains("BtnDayActivity [button, disabled]", screen);
            Assert.Contains("TextArenaDesc: 每日可挑战5次，胜3场可领取奖励", screen);
            Assert.Contains("BadgeTips", Element(screen, "BtnPrestigeTask"));
            Assert.Contains("BadgeTips", Element(screen, "BtnArena"));

            // Switching to the prestige tasks hides the daily window and clears that tab's badge.
            screen = game.Run("click BtnPrestigeTask");
            Assert.DoesNotContain("Window_DailyActivity", screen);
            Assert.Contains("TextTaskNum: 今日还可接取任务：5次", screen);
            Assert.Contains("TextName: 天工宗", screen);
            Assert.Contains("TextFreeFresh: 免费刷新：1次", screen);
            Assert.Contains("TextTasks: 采集灵草（可接取） / 护送商队（可接取）", screen);
            Assert.Contains("TextTasks: 清剿山匪（可接取） / 寻访故人（可接取）", screen);
            Assert.DoesNotContain("BadgeTips", Element(screen, "BtnPrestigeTask"));

            screen = game.Run("click BtnDayActivity");
            Assert.Contains("Window_DailyActivity", screen);
            Assert.DoesNotContain("Window_PrestigeTask", screen);
            // Closing with the exit button removes the whole activity window. Reopening it shows
            // the prestige badge still cleared, so a seen badge outlasts the window.
            Assert.DoesNotContain("WindowBig_Activity", game.Run("click WindowBig_Activity/BtnExit"));
            screen = game.Run("click BtnActivity");
            Assert.DoesNotContain("BadgeTips", Element(screen, "BtnPrestigeTask"));
            Assert.Empty(game.Errors);
        }
    }

    [Fact]
    public void TheArenaShowsItsOpponentItsRulesAndLeadsBackToTheActivities()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = new GameSession(server.Port))
        {
            Flow.NewPlayer(game, "tester01", "云中鹤");
            string screen = OpenArena(game);
            // The arena replaces the activity window rather than opening over it. It opens with
            // its first tab selected, five challenges left, the first change free and the reward
            // button disabled at zero wins.
            Assert.DoesNotContain("WindowBig_Activity", screen);
            Assert.Contains("BtnTab0 [button, disabled]", screen);
            Assert.Contains("TextName: 散修柳青", screen);
            Assert.Contains("TextLevel: 炼气二层", screen);
            Assert.Contains("ImageBg [image: Head_2_M]", screen);
            Assert.Contains("TextChangeNum: 剩余次数：5", screen);
            Assert.Contains("TextSucessNum: 胜场奖励：0/3", screen);
            Assert.Contains("TipsFree: 本次免费", screen);
            Assert.Contains("BtnGetAward [button, disabled]", screen);

            screen = game.Run("click BtnQA");
            Assert.Contains("TextDesc: 　　论剑：每日可挑战其他道友，胜场达到要求后可领取胜场奖励。", screen);
            // Clicking the help window's mask closes it.
            Assert.DoesNotContain("Window_Introduce", game.Run("click Window_Introduce/BtnMask"));

            // Leaving the arena returns to the activity window, not the lobby, and having opened
            // the arena cleared its badge.
            screen = game.Run("click Window_Arena/BtnExit");
            Assert.DoesNotContain("Window_Arena", screen);
            Assert.Contains("Window_DailyActivity", screen);
            Assert.DoesNotContain("BadgeTips", Element(screen, "BtnArena"));
            Assert.Empty(game.Errors);
        }
    }

    [Fact]
    public void AChallengePlaysTheBattleAndTheArenaCountsIt()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = new GameSession(server.Port))
        {
            Flow.NewPlayer(game, "tester01", "云中鹤");
            OpenArena(game);
            string screen = Challenge(game);
            Assert.Contains("TextEnd: 胜 利", screen);
            // Either of two log phrasings passes, as long as the hit deals 90 damage.
            Assert.Matches("你(施展普通攻击，散修柳青受到|运起普通攻击攻向散修柳青，造成)90点伤害。", screen);
            screen = game.Run("click EndTBtn");
            Assert.DoesNotContain("Window_Battle", screen);
            // One win uses one of the five challenges and adds one to the win count, and the
            // opponent stays the same after a win.
            Assert.Contains("TextChangeNum: 剩余次数：4", screen);
            Assert.Contains("TextSucessNum: 胜场奖励：1/3", screen);
            Assert.Contains("TextName: 散修柳青", screen);
            Assert.Empty(game.Errors);
        }
    }

    [Fact]
    public void ChangingTheOpponentIsFreeOnceThenCostsSpiritStones()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = new GameSession(server.Port))
        {
            Flow.NewPlayer(game, "tester01", "云中鹤");
            OpenArena(game);
            // The first change costs nothing. Afterwards the gold reads 1000, each further change
            // costs 500 and the free tip is gone.
            string screen = game.Run("click BtnChangePlayer");
            Assert.Contains("TextTips: 更换对手成功", screen);
            Assert.Contains("TextName: 散修苏瑶", screen);
            Assert.Contains("ImageBg [image: Head_3_W]", screen);
            Assert.Contains("TextGold: 1000", screen);
            Assert.Contains("TextFreshCost: ×500", screen);
            Assert.DoesNotContain("TipsFree", screen);

            screen = game.Run("click BtnChangePlayer");
            Assert.Contains("TextName: 散修石坚", screen);
            Assert.Contains("TextGold: 500", screen);
            // The server's own record of the role's gold is checked, so the deduction is not only
            // shown by the client.
            Assert.Equal(500, server.Accounts["tester01"].Roles[0].Player.Gold);

            // Spirit stones that just pay for a change pay for it; with fewer the change is
            // refused at once.
            screen = game.Run("click BtnChangePlayer");
            // Opponents come round in a cycle of three, returning to the first after the third
            // change.
            Assert.Contains("TextName: 散修柳青", screen);
            Assert.Contains("TextGold: 0", screen);
            screen = game.Run("click BtnChangePlayer");
            // With 0 gold the refusal comes as a message box, and after it is dismissed the
            // opponent is unchanged.
            Assert.Equal("灵石不足", Flow.Message(screen));
            Assert.Contains("TextName: 散修柳青", game.Run("click MessageBox/BtnOk"));
            Assert.Empty(game.Errors);
        }
    }

    [Fact]
    public void ClaimTheWinRewardOnceEnoughWinsAreWon()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = new GameSession(server.Port))
        {
            Flow.NewPlayer(game, "tester01", "云中鹤");
            string screen = OpenArena(game);
            // The session refuses a click on a disabled button with a message instead of clicking
            // it.
            Assert.StartsWith("BtnGetAward is disabled", game.Run("click BtnGetAward"));
            for (int i = 0; i < 3; i++)
            {
                Challenge(game);
                screen = game.Run("click EndTBtn");
            }
            Assert.Contains("TextSucessNum: 胜场奖励：3/3", screen);
            Assert.Contains("BadgeTips", Element(screen, "BtnGetAward"));

            screen = game.Run("click BtnGetAward");
            // The reward is 500 spirit stones and 100 potential, so 1000 gold plus 500 gives 1500.
            Assert.Contains("获得 灵石×500 / 获得 潜能×100", screen);
            Assert.Contains("TextGold: 1500", screen);
            // After claiming, the button is disabled again but keeps its label, and a second claim
            // is refused.
            Assert.Matches("BtnGetAward \\[button, disabled\\]\n +TextBtnGetAward: 领取奖励\n", screen);
            Assert.StartsWith("BtnGetAward is disabled", game.Run("click BtnGetAward"));
            // The server's record agrees, so the reward was paid only once.
            Assert.Equal(1500, server.Accounts["tester01"].Roles[0].Player.Gold);
            Assert.Empty(game.Errors);
        }
    }

    [Fact]
    public void TheActivitiesShowTheBadgeOfAWinRewardWaiting()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = new GameSession(server.Port))
        {
            Flow.NewPlayer(game, "tester01", "云中鹤");
            OpenArena(game);
            for (int i = 0; i < 3; i++)
            {
                Challenge(game);
                game.Run("click EndTBtn");
            }
            string screen = game.Run("click Window_Arena/BtnExit");
            // A waiting reward badges both the daily tab and the arena entry, and claiming it
            // clears the arena badge.
            Assert.Contains("BadgeTips", Element(screen, "BtnDayActivity"));
            Assert.Contains("BadgeTips", Element(screen, "BtnArena"));
            game.Run("click BtnArena");
            game.Run("click BtnGetAward");
            screen = game.Run("click Window_Arena/BtnExit");
            Assert.DoesNotContain("BadgeTips", Element(screen, "BtnArena"));
        }
    }

    [Fact]
    public void OnceTheDaysChallengesAreUsedTheArenaTakesNoMoreUntilMidnightOfTheGamesClock()
    {
        using (GameServerStandIn server = Flow.Server())
        {
            // The game's clock starts at 23:50 local time, ten minutes before midnight.
            server.FollowClock(() => 0, new DateTimeOffset(new DateTime(2026, 12, 21, 23, 50, 0)).ToUnixTimeMilliseconds());
            using (GameSession game = Flow.NewGame(server))
            {
                OpenArena(game);
                // 散修苏瑶 is stronger than a new role: a lost challenge counts, but not as a win.
                game.Run("click BtnChangePlayer");
                string screen = Challenge(game);
                Assert.Contains("TextEnd: 失 败", screen);
                screen = game.Run("click EndTBtn");
                // The loss still uses a challenge, leaving 4, while the win count stays at 0.
                Assert.Contains("TextChangeNum: 剩余次数：4", screen);
                Assert.Contains("TextSucessNum: 胜场奖励：0/3", screen);
                for (int i = 0; i < 4; i++)
                {
                    Challenge(game);
                    screen = game.Run("click EndTBtn");
                }
                // After four more challenges none are left, and both the challenge and the change
                // buttons are disabled.
                Assert.Contains("TextChangeNum: 剩余次数：0", screen);
                Assert.Contains("BtnChallenge [button, disabled]", screen);
                Assert.Contains("BtnChangePlayer [button, disabled]", screen);
                Assert.StartsWith("BtnChallenge is disabled", game.Run("click BtnChallenge"));

                // Waiting 600 seconds takes the clock past midnight. Reopening the arena then
                // shows all five challenges again, and one more challenge brings the count to 4.
                game.Run("wait 600");
                game.Run("click Window_Arena/BtnExit");
                Assert.Contains("TextChangeNum: 剩余次数：5", game.Run("click BtnArena"));
                Challenge(game);
                Assert.Contains("TextChangeNum: 剩余次数：4", game.Run("click EndTBtn"));
                Assert.Empty(game.Errors);
            }
        }
    }

    [Fact]
    public void TheBadgesAPlayerHasSeenAreKeptForItsRoleOnly()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = new GameSession(server.Port))
        {
            Flow.NewPlayer(game, "tester01", "云中鹤");
            OpenArena(game);
            // Logging out and back in to the same account and role keeps the arena badge that role
            // had seen cleared.
            game.Run("click BtnSystem");
            game.Run("click BtnReLogin");
            Flow.AccountLogin(game, "tester01", "secret99");
            game.Run("click BtnEnter");
            Assert.DoesNotContain("BadgeTips", Element(game.Run("click BtnActivity"), "BtnArena"));

            game.Run("click WindowBig_Activity/BtnExit");
            game.Run("click BtnSystem");
            game.Run("click BtnReLogin");
            // A new account's new role still sees the arena badge, so seen badges are stored per
            // role.
            Flow.NewPlayer(game, "tester02", "林间月");
            Assert.Contains("BadgeTips", Element(game.Run("click BtnActivity"), "BtnArena"));
        }
    }
}
