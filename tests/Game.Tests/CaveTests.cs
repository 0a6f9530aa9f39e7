// Tests of the cave hub and every window it opens, from the lobby's cave entry: the cave's
// information and upgrade, meditation, pills, retreat and its result, the level cap, the jade
// exchange, crafting and its tools, the nimbus beasts and the worm, godhood, and the champion's
// compensation; then the rules and refusals they rest on. Game time passes with wait: the server
// follows the game's clock.
using System;
using System.Text.RegularExpressions;
using Xunit;
using static Flow;

/// <summary>
/// Drives the game through one session per test against a server whose stored accounts and roles
/// each test seeds and then reads back. Flow.Server and NewGame build both, and an optional setup
/// delegate edits the role before play. game.Run sends click, type or wait commands and returns the
/// screen as text. Asserts check that text, Flow.Message's box text and the server's stored player.
/// The helpers find an element's block, let game time pass until a text appears, fetch the first
/// role, add bag items and chain the retreat and godhood steps that several tests repeat. Each test
/// opens its own server, so jade (100), spirit stones (1000) and daily counters start fresh.
/// </summary>
public class CaveTests
{
    /// <summary>
    /// Reads the account's first role from the server's store, so asserts see what the server kept
    /// rather than what the screen shows. The account is tester01 unless another is named.
    /// </summary>
    private static GamePlayer Role(GameServerStandIn server, string account = "tester01")
    {
        return server.Accounts[account].Roles[0].Player;
    }

    /// <summary>
    /// Appends a stack with Pos equal to the item count, so positions stay consecutive when the
    /// bag's already were. It is called inside NewGame's setup delegate, on the stored role.
    /// </summary>
    private static void GiveItem(GameServerStandIn.Role role, int idx, int num)
    {
        role.Items.Add(new NetSnapshotItem { Pos = role.Items.Count, Idx = idx, Num = num });
    }

    /// <summary>The element's lines, down to the next element at its depth or above.</summary>
    private static string Element(string screen, string name)
    {
        // (?m) lets ^ match at each line start, and group 1 captures the element line's
        // indentation. The repeated group then takes every following line indented at least two
        // spaces deeper, so the match stops at the first sibling or shallower line. For example, "
        // BtnZazen\n    BadgeTips\n  BtnRetreat\n" yields only the first two lines. The \b keeps
        // Window_Retreat from matching Window_RetreatResult. The name is inserted unescaped, so it
        // is read as a pattern, and only the first match on the screen counts.
        Match m = Regex.Match(screen, "(?m)^( *)" + name + "\\b.*\n((\\1  .*\n)*)");
        // A missing element fails with the whole screen in the message, rather than yielding an
        // empty block on which a DoesNotContain check would pass.
        Assert.True(m.Success, name + " not shown:\n" + screen);
        return m.Value;
    }

    /// <summary>Lets game time pass, a few seconds a step, until the screen shows the text, or fails.</summary>
    private static string WaitFor(GameSession game, string text, float step = 1f)
    {
        string screen = game.Screen;
        // The current screen is checked before any wait, so no time passes when the text is
        // already shown. At most 200 waits follow: 200 seconds of game time at the default step,
        // or 100 at the 0.5 used for battles.
        for (int i = 0; i < 200 && !screen.Contains(text); i++)
        {
            // The invariant culture keeps "wait 0.5" with a decimal point; a culture that writes
            // decimal commas would send "wait 0,5".
            screen = game.Run("wait " + step.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }
        // Asserting on the last screen makes a timeout fail with that screen in the message;
        // returning it lets callers check it further.
        Assert.Contains(text, screen);
        return screen;
    }

    [Fact]
    public void TheCaveHubOpensOnItsInformationAndSwitchesBetweenItsFourTabs()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server))
        {
            // The hub opens on its information tab, whose own tab button is disabled while
            // selected.
            string screen = game.Run("click BtnCave");
            Assert.Contains("TextCaveLv: 简陋石洞", screen);
            Assert.Contains("CaveTexture [image: Cj_dongfu_0]", screen);
            Assert.Contains("BtnCaveInfo [button, disabled]", screen);
            Assert.Contains("Window_CaveInfo", screen);
            // Element keeps the badge check to BtnZazen's own block, since other tabs can carry
            // badges too. This badge goes once a meditation runs.
            Assert.Contains("BadgeTips", Element(screen, "BtnZazen"));

            screen = game.Run("click BtnZazen");
            // Each tab replaces the one before: the information window leaves with meditation, and
            // the cave picture leaves with the crafting tab.
            Assert.DoesNotContain("Window_CaveInfo", screen);
            Assert.Contains("TextTips: 注:每次打坐最多1小时", screen);
            screen = game.Run("click BtnRetreat");
            Assert.Contains("TextCurState: 当前境界: 炼气一层", screen);
            Assert.Contains("TextRetreatDemand: 闭关需求: 无需闭关", screen);
            screen = game.Run("click BtnLifeSkill");
            Assert.Contains("Window_Recipe", screen);
            Assert.DoesNotContain("CaveTexture", screen);
            Assert.DoesNotContain("BadgeTips", Element(screen, "BtnLifeSkill"));
            screen = game.Run("click BtnCaveInfo");
            Assert.Contains("CaveTexture", screen);

            // The path prefix picks the hub's own exit button; closing the hub also removes the
            // window of its open tab.
            screen = game.Run("click WindowBig_CaveChoose/BtnExit");
            Assert.DoesNotContain("WindowBig_CaveChoose", screen);
            Assert.DoesNotContain("Window_CaveInfo", screen);
            Assert.Empty(game.Errors);
        }
    }

    [Fact]
    public void TheCaveInformationShowsWhatTheCaveGivesAndOpensItsUpgrade()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server))
        {
            string screen = game.Run("click BtnCave");
            // These level-1 cave gains feed the meditation rates checked later (16 exp and 7
            // potential a minute).
            Assert.Contains("TextCaveProfitBaseExp: 打坐基础经验+5", screen);
            Assert.Contains("TextCaveProfitBasePoten: 打坐基础潜能+2", screen);
            Assert.Contains("TextCaveProfitExp: 打坐经验加成:+0%", screen);
            Assert.Contains("TextCaveProfitSucessPro: 突破成功率:+0%", screen);
            // Both the upgrade button and the information tab carry a badge here; the next test
            // shows the upgrade button's badge gone once the next level waits for the role's
            // level.
            Assert.Contains("BadgeTips", Element(screen, "BtnLvUpOpen"));
            Assert.Contains("BadgeTips", Element(screen, "BtnCaveInfo"));

            screen = game.Run("click BtnLvUpOpen");
            // The upgrade offers two prices, and the digit suffix pairs each price text with its
            // button: 500 spirit stones for BtnUpCave0, 50 jade for BtnUpCave1.
            Assert.Contains("TextNumCostUpCave0: 500", screen);
            Assert.Contains("TextNumCostUpCave1: 50", screen);
            Assert.Contains("TextProfitBaseExp: 打坐基础经验+5", screen);
            Assert.Contains("TextProfitSucessPro: 突破成功率+5%", screen);
            Assert.DoesNotContain("Window_CaveLevelUp", game.Run("click BtnUpCancel"));
            Assert.Empty(game.Errors);
        }
    }

    [Fact]
    public void UpgradeTheCaveWithSpiritStonesThenItsNextLevelWaitsForTheRolesLevel()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server))
        {
            game.Run("click BtnCave");
            game.Run("click BtnLvUpOpen");
            // Paying with stones asks for confirmation first, naming the 500 cost.
            Assert.Equal("是否花费500灵石升级洞府?", Flow.Message(game.Run("click BtnUpCave0")));
            string screen = game.Run("click MessageBox/BtnOk");
            Assert.DoesNotContain("Window_CaveLevelUp", screen);
            Assert.Contains("TextCaveLv: 清幽洞府", screen);
            Assert.Contains("TextCaveProfitExp: 打坐经验加成:+10%", screen);
            Assert.Contains("你的洞府升级成为清幽洞府", screen);
            // 1000 starting stones less 500 leave 500.
            Assert.Contains("TextGold: 500", screen);
            // The cave's next level needs role level 5. A level-1 role finds the button disabled,
            // and clicking a disabled button returns a screen that begins with that notice instead
            // of acting.
            Assert.Contains("TextNeedLevel: 人物等级需求：5级", screen);
            Assert.StartsWith("BtnLvUpOpen is disabled", game.Run("click BtnLvUpOpen"));
            Assert.DoesNotContain("BadgeTips", Element(screen, "BtnLvUpOpen"));
            // The server stored the new cave level, not only the screen.
            Assert.Equal(2, Role(server).CaveLevel);
            Assert.Empty(game.Errors);
        }
    }

    [Fact]
    public void AnUpgradeTheRoleCannotPayIsRefusedBeforeItIsAsked()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server, r => { r.Player.Level = 5; r.Player.CaveLevel = 2; }))
        {
            game.Run("click BtnCave");
            string screen = game.Run("click BtnLvUpOpen");
            Assert.Contains("TextNumCostUpCave1: 200", screen);
            // A shortfall is refused with a message straight away, before any confirmation; that
            // box is closed before the other price is tried.
            Assert.Equal("仙玉不足", Flow.Message(game.Run("click BtnUpCave1")));
            game.Run("click MessageBox/BtnOk");
            Assert.Equal("灵石不足", Flow.Message(game.Run("click BtnUpCave0")));
            // Neither refusal changed the stored cave level.
            Assert.Equal(2, Role(server).CaveLevel);
        }
    }

    [Fact]
    public void StartMeditationWithoutAPillAndItsTimeRunsDown()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server))
        {
            game.Run("click BtnCave");
            string screen = game.Run("click BtnZazen");
            // These rates per minute drive the totals that the early-end and full-hour tests
            // assert.
            Assert.Contains("TextBaseIncomeExp: 经验: 16/分钟", screen);
            Assert.Contains("TextBaseIncomePoten: 潜能: 7/分钟", screen);
            Assert.Contains("TextSitIncomeExp: 经验加成: 5%", screen);
            // Window_Zazen/BtnZazen is the window's start button, not the hub tab of the same
            // name; it opens the pill choice.
            screen = game.Run("click Window_Zazen/BtnZazen");
            Assert.Contains("TextSucessChance: 经验加成: 0%     潜能加成: 0%", screen);
            // Declining a pill starts the meditation at once.
            screen = game.Run("click BtnNoUse");
            Assert.DoesNotContain("Window_MedicineUse", screen);
            // The trailing newline makes only a line ending in exactly Window_Zazen count, so the
            // running meditation's Window_ZazenDetial line does not match.
            Assert.DoesNotContain("Window_Zazen\n", screen);
            Assert.Contains("TextSitEffectExp: 经验加成: 5%", screen);
            Assert.DoesNotContain("BadgeTips", Element(screen, "BtnZazen"));
            screen = game.Run("wait 30");
            // Thirty seconds into the hour, the countdown reads between 00:59:00 and 00:59:39; the
            // range allows for where the start fell within the wait.
            Assert.Matches("TextSitTime: 00:59:[0-3]\\d", screen);
            Assert.Contains("你盘膝而坐，闭目凝神", screen);
            // A running meditation shows on the server as a nonzero start time, which goes back to
            // 0 once it is paid.
            Assert.True(Role(server).Exercise.ZazenStartTime > 0);
            Assert.Empty(game.Errors);
        }
    }

    [Fact]
    public void EndingMeditationEarlyPaysTheMinutesSat()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server))
        {
            game.Run("click BtnCave");
            game.Run("click BtnZazen");
            game.Run("click Window_Zazen/BtnZazen");
            game.Run("click BtnNoUse");
            // Ten minutes of game time.
            game.Run("wait 600");
            // Ending before the hour asks for confirmation.
            Assert.Equal("是否提前结束打坐？", Flow.Message(game.Run("click BtnSitOver")));
            string screen = game.Run("click MessageBox/BtnOk");
            Assert.Contains("打坐已结束", screen);
            Assert.Contains("Window_Zazen", screen);
            // The tab's badge returns once no meditation runs.
            Assert.Contains("BadgeTips", Element(screen, "BtnZazen"));
            // Ten minutes at 16 exp and 7 potential a minute, 5% more: 168 exp, which raises the role a level.
            Assert.Equal(2, (int)Role(server).Level);
            // The 68 left over shows that the first level took 100 of the 168. Potential is 7 × 10
            // × 1.05 = 73.5, expected here as 73.
            Assert.Equal(68, Role(server).Exp);
            Assert.Equal(73, Role(server).Potential);
            Assert.Contains("TextLevel: 炼气二层", screen);
            Assert.Empty(game.Errors);
        }
    }

    [Fact]
    public void AMeditationThatRunsItsTimeOutIsPaidAtItsEndAndGoesBackToItsStart()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server))
        {
            game.Run("click BtnCave");
            game.Run("click BtnZazen");
            game.Run("click Window_Zazen/BtnZazen");
            game.Run("click BtnNoUse");
            // One second past the hour, so the countdown has run out.
            game.Run("wait 3601");
            // An hour at 16 exp a minute, 5% more: 1008 exp, four levels up, paid and told at the hour's end.
            string screen = game.WaitFor("TextLevel: 炼气五层");
            // After payment the meditation window is back at its start, and the running
            // meditation's detail window is gone.
            Assert.Contains("Window_Zazen", screen);
            Assert.DoesNotContain("Window_ZazenDetial", screen);
            Assert.Equal(5, (int)Role(server).Level);
            // The server cleared the start time, so a new meditation can begin.
            Assert.Equal(0, Role(server).Exercise.ZazenStartTime);
            Assert.Empty(game.Errors);
        }
    }

    [Fact]
    public void APillChosenForMeditationAddsItsBonusAndIsTaken()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server))
        {
            game.Run("click BtnCave");
            game.Run("click BtnZazen");
            string screen = game.Run("click Window_Zazen/BtnZazen");
            // A new role holds a single 聚气丹, offered with its 10% bonus.
            Assert.Contains("TextItemName: 聚气丹×1", screen);
            Assert.Contains("TextEffect: 打坐收益加成：10%", screen);
            // Using it adds its 10% to the 5% base for both exp and potential: 15%.
            screen = game.Run("click BtnUse");
            Assert.Contains("TextSitEffectExp: 经验加成: 15%", screen);
            Assert.Contains("TextSitEffectPoten: 潜能加成: 15%", screen);
            // That pill was the role's only item, so its bag on the server is now empty.
            Assert.Empty(server.Accounts["tester01"].Roles[0].Items);
            Assert.Empty(game.Errors);
        }
    }

    [Fact]
    public void WithNoPillForItTheMedicineWindowSaysWhereToGetOneAndBackStartsNothing()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server, r => { r.Items.Clear(); GiveItem(r, 103, 1); }))
        {
            game.Run("click BtnCave");
            game.Run("click BtnZazen");
            string screen = game.Run("click Window_Zazen/BtnZazen");
            Assert.Contains("TextNull: 　　暂无可用的打坐丹药。聚气丹可由炼丹炼制。", screen);
            Assert.DoesNotContain("TextItemName", screen);
            // Back closes the pill choice without starting, and the server keeps a start time of
            // 0.
            screen = game.Run("click ButtonBack");
            Assert.DoesNotContain("Window_MedicineUse", screen);
            Assert.Contains("Window_Zazen", screen);
            Assert.Equal(0, Role(server).Exercise.ZazenStartTime);
        }
    }

    /// <summary>A new player whose role is at the end of 炼气, with the exp and the 筑基丹 its breakthrough needs (and pills more).</summary>
    private static GameSession RetreatGame(GameServerStandIn server, int pills = 0)
    {
        // Level 10 with 1000 exp lets the retreat start at once. Item 102 is stacked one more than
        // pills: one is the breakthrough's requirement, and the rest are offered in the pill
        // choice.
        return NewGame(server, r =>
        {
            r.Player.Level = 10;
            r.Player.Exp = 1000;
            GiveItem(r, 102, 1 + pills);
        });
    }

    /// <summary>The cave's retreat tab.</summary>
    private static string OpenRetreat(GameSession game)
    {
        // BtnRetreat here is the hub tab, not the retreat window's start button.
        game.Run("click BtnCave");
        return game.Run("click BtnRetreat");
    }

    [Fact]
    public void StartARetreatToBreakThroughAndItsTimeRunsDown()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = RetreatGame(server))
        {
            string screen = OpenRetreat(game);
            Assert.Contains("TextCurState: 当前境界: 炼气十层", screen);
            Assert.Contains("TextRetreatTar: 突破目标: 筑基十层", screen);
            Assert.Contains("TextItemNeed: 道具需求: 筑基丹1个", screen);
            Assert.Contains("TextSoulNeed: 灵根需求:无", screen);
            Assert.Contains("TextRetreatDemand: 闭关需求: 立即闭关", screen);
            // Without a pill the chance is 80%; the pill offered in the pill test adds 20%.
            Assert.Contains("TextSucessChance: 突破成功率: 80%", screen);
            Assert.Contains("BadgeTips", Element(screen, "BtnRetreat"));

            // The window's start button leads to the pill choice for the breakthrough chance.
            screen = game.Run("click Window_Retreat/BtnRetreat");
            Assert.Contains("TextTitleChance: 当前成功率", screen);
            Assert.Contains("TextSucessChance: 突破成功率: 80%", screen);
            game.Run("click BtnNoUse");
            // A tenth of a second lets the screen refresh; the ten-minute countdown then reads
            // 10:00 or just below.
            screen = game.Run("wait 0.1");
            Assert.DoesNotContain("Window_Retreat\n", screen);
            Assert.Matches("TextRetreatTime: 00:(10:00|09:5\\d)", screen);
            Assert.Contains("BtnAccelerate [button]", screen);
            Assert.DoesNotContain("FinishRetreatBtn", screen);
            // Starting used the required pill: no item of index 102 remains on the server.
            Assert.Empty(server.Accounts["tester01"].Roles[0].Items.FindAll(i => i.Idx == 102));
            screen = game.Run("wait 60");
            // A minute on, the countdown is in its eighth or ninth minute.
            Assert.Matches("TextRetreatTime: 00:0[89]:\\d\\d", screen);
            Assert.Empty(game.Errors);
        }
    }

    [Fact]
    public void WhenTheRetreatIsOverFinishItAndSeeTheBreakthroughFail()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = RetreatGame(server))
        {
            OpenRetreat(game);
            game.Run("click Window_Retreat/BtnRetreat");
            game.Run("click BtnNoUse");
            // Ten minutes and one second end the retreat: the finish button replaces the speed-up
            // button.
            string screen = game.Run("wait 601");
            Assert.Contains("FinishRetreatBtn [button]", screen);
            Assert.DoesNotContain("BtnAccelerate", screen);
            Assert.Contains("你缓缓睁开双眼，只觉神清气爽，修行已毕。", screen);
            Assert.Contains("BadgeTips", Element(screen, "BtnRetreat"));

            // Its chance is 80%: the first try fails, and the retreat's goods are spent.
            screen = game.Run("click FinishRetreatBtn");
            Assert.Contains("TextFailMsg: 境界提升失败", screen);
            Assert.DoesNotContain("PanelSucess", screen);
            screen = game.Run("click BtnFailOk");
            Assert.DoesNotContain("Window_RetreatResult", screen);
            // The required pill was used at the start, so the requirement is unmet and the start
            // button is disabled. Element keeps that check to the retreat window's own block.
            Assert.Contains("TextRetreatDemand: 闭关需求: 条件未满足", screen);
            Assert.Contains("BtnRetreat [button, disabled]", Element(screen, "Window_Retreat"));
            Assert.Equal(10, (int)Role(server).Level);
            // The failure is counted in the role's career record, and the level stays at 10.
            Assert.Equal(1, Role(server).Career.RetreatLose);
            Assert.Empty(game.Errors);
        }
    }

    [Fact]
    public void SpeedARetreatUpWithJade()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = RetreatGame(server))
        {
            // Entering again, on the clock the server follows: right after the start the quote is what the server takes.
            game.Run("click BtnSystem");
            game.Run("click BtnReLogin");
            Flow.AccountLogin(game, "tester01", "secret99");
            game.Run("click BtnEnter");
            OpenRetreat(game);
            game.Run("click Window_Retreat/BtnRetreat");
            game.Run("click BtnNoUse");
            // The quote is 10 jade to finish the ten minutes at once.
            Assert.Equal("确认花费10仙玉立即完成闭关吗?", Flow.Message(game.Run("click BtnAccelerate")));
            string screen = game.Run("click MessageBox/BtnOk");
            Assert.Contains("Window_RetreatResult", screen);
            // The result window opens at once, as when the time runs out; 100 jade less 10 leave
            // 90, shown and stored.
            Assert.Contains("TextDiamond: 90", screen);
            Assert.Equal(90, Role(server).Diamond);
            Assert.Empty(game.Errors);
        }
    }

    [Fact]
    public void ABreakthroughWithAPillRaisesTheRealmAndEntersTheFairyRealm()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = RetreatGame(server, 1))
        {
            OpenRetreat(game);
            string screen = game.Run("click Window_Retreat/BtnRetreat");
            // With pills = 1 the stack holds two, and the one offered raises the 80% chance by 20%
            // to 100%.
            Assert.Contains("TextItemName: 筑基丹×2", screen);
            Assert.Contains("TextEffect: 炼气突破成功率+20%", screen);
            game.Run("click BtnUse");
            game.Run("wait 601");
            screen = game.Run("click FinishRetreatBtn");
            Assert.Contains("TextReslt: 提升至筑基一层", screen);
            Assert.Contains("TextAtk: 攻击: +5", screen);
            Assert.Contains("TextHp: 生命: +50", screen);
            Assert.Contains("TextMp: 灵力: +20", screen);
            Assert.Contains("TextFunc0: 开放宗门", screen);
            Assert.Contains("TextFunc1: 开放仙友", screen);
            // Only two unlocks are listed for this level.
            Assert.DoesNotContain("Func2", screen);
            Assert.Contains("TextLevel: 筑基一层", screen);

            // 筑基一层 opens the fairy realm: its story shows, and the lobby takes the fairy realm's look.
            screen = game.Run("click BtnOk");
            Assert.DoesNotContain("WindowBig_CaveChoose", screen);
            Assert.Contains("Window_FullScreenDialog", screen);
            Assert.Contains("LobbyBg [image: BG_Lobby_1]", screen);
            // Level 11 is 筑基一层 on the server.
            Assert.Equal(11, (int)Role(server).Level);
            Assert.Empty(game.Errors);
        }
    }

    [Fact]
    public void AtTheLevelCapTheRetreatShowsTheCapAndItsUnsealing()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server, r => { r.Player.Level = 20; r.Player.Exp = 2000; }))
        {
            game.Run("click BtnCave");
            string screen = game.Run("click BtnRetreat");
            Assert.Contains("TextRetreatTar: 突破目标: 结丹十层", screen);
            screen = game.Run("click Window_Retreat/BtnRetreat");
            // At the cap, the start button opens the limit window instead of the pill choice.
            Assert.DoesNotContain("Window_MedicineUse", screen);
            Assert.Contains("TextLimitLevel: 当前境界上限：筑基十层（20级）", screen);
            Assert.Contains("TextCondition: 解禁启动条件：1名修士达到筑基十层（20级）", screen);
            Assert.Contains("TextLimitTime: 解禁剩余时间：3天", screen);
            // One participant takes one hour off the three days: 71 hours left, above the one-day
            // floor.
            Assert.Contains("TextRoleNum: 　　达到筑基十层（20级）的修士将自动参与解禁行动，当前已有1位修士参与。", screen);
            Assert.Contains("TextDecTime: 　　每位参与解禁行动的修士可以减少解禁剩余时间1小时，最多将解禁剩余时间减少至1天。", screen);
            Assert.DoesNotContain("Window_LevelLimit", game.Run("click Window_LevelLimit/BtnExit"));
            // No retreat started on the server.
            Assert.Equal(0, Role(server).Exercise.RetreatStartTime);
            Assert.Empty(game.Errors);
        }
    }

    [Fact]
    public void OnceTheCapIsUnsealedARetreatThatNeedsNoGoodsStarts()
    {
        using (GameServerStandIn server = Flow.Server())
        {
            using (GameSession game = NewGame(server, r => { r.Player.Level = 20; r.Player.Exp = 2000; }))
            {
                game.Run("click BtnCave");
                game.Run("click BtnRetreat");
                // This first session only confirms that the cap is in force before time moves.
                Assert.Contains("Window_LevelLimit", game.Run("click Window_Retreat/BtnRetreat"));
            }
            // The unsealing a role's reaching the cap started takes three days less an hour: the player comes back after it.
            using (GameSession game = new GameSession(server.Port))
            {
                // The server is set to take this session's engine time as 72 hours past the real
                // clock, and the login that follows enters in that future.
                server.FollowClock(game.EngineSeconds, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + 72L * 3600 * 1000);
                Flow.AccountLogin(game, "tester01", "secret99");
                game.Run("click BtnEnter");
                game.Run("click BtnCave");
                // Once unsealed, the retreat needs no item.
                Assert.Contains("TextItemNeed: 道具需求:无", game.Run("click BtnRetreat"));
                Assert.Contains("Window_MedicineUse", game.Run("click Window_Retreat/BtnRetreat"));
                game.Run("click BtnNoUse");
                // This retreat runs 20 minutes, twice the ten of the 炼气 breakthrough.
                Assert.Matches("TextRetreatTime: 00:(20:00|19:5\\d)", game.Run("wait 0.1"));
                Assert.True(Role(server).Exercise.RetreatStartTime > 0);
                Assert.Empty(game.Errors);
            }
        }
    }

    [Fact]
    public void BelowTheCapTheRetreatAsksForNoCapAgain()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = RetreatGame(server))
        {
            OpenRetreat(game);
            game.Run("click Window_Retreat/BtnRetreat");
            // Backing out of the pill choice starts nothing, and the next press of the start
            // button shows the pill choice again, not the cap window.
            string screen = game.Run("click ButtonBack");
            Assert.DoesNotContain("Window_MedicineUse", screen);
            Assert.Contains("Window_MedicineUse", game.Run("click Window_Retreat/BtnRetreat"));
        }
    }

    [Fact]
    public void ExchangeJadeForSpiritStonesFromTheLobby()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server))
        {
            // The exchange opens straight from the lobby. The day's first exchange costs 10 jade
            // for 11000 stones.
            string screen = game.Run("click BtnAddGold");
            Assert.Contains("TextExchangeNum: 今日已兑换:0/3", screen);
            Assert.Contains("TextDiamondAmount: 10", screen);
            Assert.Contains("TextGoldAmount: 11000", screen);
            screen = game.Run("click TBtnOk");
            Assert.Contains("你进行了灵石兑换", screen);
            Assert.Contains("获得 灵石×11000", screen);
            // 1000 stones plus 11000 make 12000, and 100 jade less 10 leave 90; the next price
            // shows as 20.
            Assert.Contains("TextGold: 12000", screen);
            Assert.Contains("TextDiamond: 90", screen);
            Assert.Contains("TextExchangeNum: 今日已兑换:1/3", screen);
            Assert.Contains("TextDiamondAmount: 20", screen);
            // Clicking the mask outside the window closes it.
            Assert.DoesNotContain("Window_ExchangeGold", game.Run("click MaskBtn"));
            Assert.Equal(12000, Role(server).Gold);
            Assert.Empty(game.Errors);
        }
    }

    [Fact]
    public void TheDaysExchangesAreCountedAndAnExchangeTheRoleCannotPayIsRefused()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server, r => r.Player.Diamond = 75))
        {
            game.Run("click BtnAddGold");
            game.Run("click TBtnOk");
            game.Run("click TBtnOk");
            string screen = game.Run("click TBtnOk");
            Assert.Equal("仙玉不足", Flow.Message(screen));
            // The refused exchange is not counted.
            Assert.Contains("TextExchangeNum: 今日已兑换:2/3", screen);
            game.Run("click MessageBox/BtnOk");
            Assert.Equal(45, Role(server).Diamond);
        }
    }

    [Fact]
    public void TheDaysExchangesStartAgainWithTheDayAndEndAtTheirNumber()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server, r => r.Player.ExchangeGoldNum = 3))
        {
            string screen = game.Run("click BtnAddGold");
            Assert.Contains("TextExchangeNum: 今日已兑换:0/3", screen);
            game.Run("click TBtnOk");
            game.Run("click TBtnOk");
            screen = game.Run("click TBtnOk");
            Assert.Contains("TextExchangeNum: 今日已兑换:3/3", screen);
            // With no exchange left, the price reads 0 and a further try is refused.
            Assert.Contains("TextDiamondAmount: 0", screen);
            Assert.Equal("今日次数已用完", Flow.Message(game.Run("click TBtnOk")));
            // 10 + 20 + 50 = 80 spent of 100.
            Assert.Equal(20, Role(server).Diamond);
        }
    }

    [Fact]
    public void WithSpiritStonesAtTheirCapNoExchangeIsMade()
    {
        // A million stones is at the cap, so the exchange is refused and no jade is taken.
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server, r => r.Player.Gold = 1000000))
        {
            game.Run("click BtnAddGold");
            Assert.Equal("灵石已达上限，无法兑换", Flow.Message(game.Run("click TBtnOk")));
            Assert.Equal(100, Role(server).Diamond);
        }
    }

    [Fact]
    public void TheCraftingTabShowsEachSkillAndAProductionRunsUntilItsGoodsAreTaken()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server))
        {
            game.Run("click BtnCave");
            string screen = game.Run("click BtnLifeSkill");
            // Checks the first skill's row in order: name, level, disabled level-up button,
            // progress 0/20 and the idle mark. The optional group allows one line between name and
            // level.
            Assert.Matches("TextBtnEnter: 炼丹\n(.*\n)? +TextLevel: 炼丹入门\n +OpenModu\n +BtnLvUp \\[button, disabled\\]\n +ProScrollRoot\n +TextProgress: 0/20\n +MarkIdle: 空闲中", screen);
            Assert.Contains("TextBtnEnter: 采药", screen);
            // The third skill is locked until 炼气五层, so its enter button is disabled.
            Assert.Matches("BtnEnter \\[button, disabled\\]\n +TextBtnEnter: 炼器\n +TextOpenDemand: 开放境界：炼气五层", screen);

            // The @ suffix picks one of the buttons of that name by position; @1 is the first
            // skill's, @2 the second's.
            screen = game.Run("click BtnEnter@1");
            Assert.DoesNotContain("WindowBig_CaveChoose", screen);
            Assert.Contains("TextTitle: 炼丹", screen);
            Assert.Contains("TextProp: 青铜丹炉", screen);
            Assert.Contains("TextName: 聚气丹", screen);
            // The entry level offers only the first recipe; leveling the skill opens 筑基丹, as the
            // speed-up test shows.
            Assert.DoesNotContain("TextName: 筑基丹", screen);
            screen = game.Run("click BtnProduce@1");
            Assert.Contains("开始制作聚气丹", screen);
            Assert.Contains("TextProduce: 正在制作：聚气丹", screen);
            // The produce button is disabled while this production runs.
            Assert.Contains("BtnProduce [button, disabled]", screen);

            game.Run("click BtnBack");
            screen = game.Run("wait 1");
            Assert.Contains("Window_Recipe", screen);
            // Five minutes, less the second waited, read as 00:04 or 00:05 in the skill's row,
            // beside its speed-up button.
            Assert.Matches("TextLastTime: 00:0[45]:\\d\\d\n +BtnUpSpeed \\[button\\]", screen);
            // The skill's badge shows only once the goods are ready to take.
            Assert.DoesNotContain("BadgeTips", Element(screen, "BtnEnter"));
            screen = game.Run("wait 300");
            Assert.Contains("BtnGetAward [button]", screen);
            Assert.Contains("BadgeTips", Element(screen, "BtnEnter"));
            screen = game.Run("click BtnGetAward");
            Assert.Contains("获得 聚气丹×1", screen);
            Assert.Contains("获得 10点熟练度", screen);
            // Each production gives 10 proficiency toward the 20 this level needs.
            Assert.Contains("TextProgress: 10/20", screen);
            Assert.Contains("MarkIdle: 空闲中", screen);
            // The pill a new role holds plus the one made give two.
            Assert.Equal(2, server.Accounts["tester01"].Roles[0].Items.Find(i => i.Idx == 101).Num);
            Assert.Empty(game.Errors);
        }
    }

    [Fact]
    public void SpeedAProductionWithJadeAndLevelTheSkillUpWhenItsProficiencyIsFull()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server, r => r.Player.AuxSkillList[(int)AuxSkillLevel.SkillType.MakeDrug].CurProficiency = 10))
        {
            game.Run("click BtnCave");
            game.Run("click BtnLifeSkill");
            game.Run("click BtnEnter@1");
            game.Run("click BtnProduce@1");
            game.Run("click BtnBack");
            game.Run("wait 1");
            // Speeding up costs 5 jade: 100 less 5 leave 95.
            Assert.Equal("是否消耗5仙玉立即完成？", Flow.Message(game.Run("click BtnUpSpeed")));
            game.Run("click MessageBox/BtnOk");
            string screen = game.Run("wait 1");
            Assert.Contains("TextDiamond: 95", screen);
            Assert.Contains("BtnGetAward [button]", screen);
            screen = game.Run("click BtnGetAward");
            // With full proficiency, the progress text becomes a prompt and the level-up button is
            // enabled.
            Assert.Matches("BtnLvUp \\[button\\]\n +ProScrollRoot\n +TextProgress: 点击升级", screen);
            screen = game.Run("click BtnLvUp@1");
            Assert.Contains("TextLevel: 炼丹小成", screen);
            Assert.Contains("TextProgress: 0/50", screen);
            // The next level offers the 筑基丹 recipe that the entry level left out.
            Assert.Contains("TextName: 筑基丹", game.Run("click BtnEnter@1"));
            Assert.Empty(game.Errors);
        }
    }

    [Fact]
    public void AProductionSpeedUpTheRoleCannotPayIsRefused()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server, r => r.Player.Diamond = 2))
        {
            game.Run("click BtnCave");
            game.Run("click BtnLifeSkill");
            game.Run("click BtnEnter@1");
            game.Run("click BtnProduce@1");
            game.Run("click BtnBack");
            game.Run("wait 1");
            game.Run("click BtnUpSpeed");
            Assert.Equal("仙玉不足", Flow.Message(game.Run("click MessageBox/BtnOk")));
            Assert.Equal(2, Role(server).Diamond);
        }
    }

    [Fact]
    public void AProductionTheFullBagCannotHoldIsNeitherSpedUpNorTaken()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server, r => r.Items[0].Num = 999))
        {
            game.Run("click BtnCave");
            game.Run("click BtnLifeSkill");
            game.Run("click BtnEnter@1");
            game.Run("click BtnProduce@1");
            game.Run("click BtnBack");
            game.Run("wait 1");
            Assert.Equal("纳戒杂物已满，请清理后操作", Flow.Message(game.Run("click BtnUpSpeed")));
            game.Run("click MessageBox/BtnOk");
            game.Run("wait 300");
            Assert.Equal("纳戒杂物已满，请清理后操作", Flow.Message(game.Run("click BtnGetAward")));
            Assert.Single(Role(server).Produce.ProduceList);
            Assert.Equal(100, Role(server).Diamond);
        }
    }

    [Fact]
    public void UpgradeTheFurnaceWithJadeFromItsRecipes()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server))
        {
            game.Run("click BtnCave");
            game.Run("click BtnLifeSkill");
            game.Run("click BtnEnter@1");
            // BtnProp opens the tool of the skill entered, here its furnace.
            string screen = game.Run("click BtnProp");
            Assert.Contains("TextTitle: 青铜丹炉", screen);
            Assert.Contains("TextEffect: 升阶效果：提升炼制丹药成功率", screen);
            Assert.Contains("TextNumDiamond: 50", screen);
            Assert.Contains("TextLevelDemand: 境界需求：炼气一层", screen);
            // 100 jade less 50 leave 50. After this single step the window reports the furnace at
            // its top step.
            Assert.Equal("是否花费50仙玉升级丹炉?", Flow.Message(game.Run("click Window_PropLevelUp/BtnLvUp")));
            screen = game.Run("click MessageBox/BtnOk");
            Assert.Contains("你的丹炉升到了贰阶", screen);
            Assert.Contains("TextMaxLevel: 已升至最高阶", screen);
            Assert.Contains("TextDiamond: 50", screen);
            screen = game.Run("click Window_PropLevelUp/BtnBack");
            Assert.DoesNotContain("Window_PropLevelUp", screen);
            // The recipe page now names the upgraded furnace.
            Assert.Contains("TextProp: 赤铜丹炉", screen);
            Assert.Empty(game.Errors);
        }
    }

    [Fact]
    public void AToolUpgradeNeedsTheRealmItAsksAndTheJade()
    {
        // With 10 jade, below the furnace's 50, and a level-1 role, each rule can be met alone.
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server, r => r.Player.Diamond = 10))
        {
            game.Run("click BtnCave");
            game.Run("click BtnLifeSkill");
            game.Run("click BtnEnter@2");
            string screen = game.Run("click BtnProp");
            Assert.Contains("TextTitle: 青铜药锄", screen);
            Assert.Contains("TextLevelDemand: 境界需求：炼气五层", screen);
            // The herb tool's realm rule disables the button outright, while the furnace's jade
            // rule answers with a message.
            Assert.StartsWith("Window_PropLevelUp/BtnLvUp is disabled", game.Run("click Window_PropLevelUp/BtnLvUp"));
            game.Run("click BtnUpCancel");
            game.Run("click BtnBack");
            // The furnace asks only 炼气一层, so jade alone is short.
            game.Run("click BtnEnter@1");
            game.Run("click BtnProp");
            Assert.Equal("仙玉不足", Flow.Message(game.Run("click Window_PropLevelUp/BtnLvUp")));
        }
    }

    [Fact]
    public void TheNimbusWindowShowsTheFourBeastsAndTheWormsThenLeadsBackToTheCave()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server))
        {
            game.Run("click BtnCave");
            string screen = game.Run("click BtnEnterNimbus");
            Assert.DoesNotContain("WindowBig_CaveChoose", screen);
            // A new role has no nimbus; a beast's first level asks 50 potential and 100 nimbus.
            Assert.Contains("NimBusNumText: 灵气:0", screen);
            Assert.Matches("NimbusNameText: 青龙\n +NimbusLevText: 未觉醒\n +NimbusPromText: 攻击\\+0\n +ConsumeText: 升级消耗:50潜能、100灵气", screen);
            Assert.Contains("NimbusNameText: 玄武", screen);
            Assert.Contains("ProgressText: 三尸虫(0/3)", screen);
            Assert.Contains("CurrentText: 当前虫尸：上尸彭倨", screen);
            Assert.Contains("ChallengeCostText: 每次挑战消耗100灵气", screen);
            // The worm challenge is locked until the beasts reach the level shown, so its button
            // is disabled.
            Assert.Contains("LockText: 四灵等级1级", screen);
            Assert.Contains("BtnChallenge [button, disabled]", screen);

            screen = game.Run("click BtnShowProm");
            // The details panel lists each worm's gain and whether it is cut; clicking its mask
            // closes the panel.
            Assert.Matches("NameText: 上尸彭倨\n +PromText: 神识:5\n +ConditionText: 未斩除", screen);
            Assert.Contains("PromText: 力量:5、体魄:5", screen);
            Assert.DoesNotContain("RootDetailProm", game.Run("click WormDetailMask"));
            // BtnReturn goes back to the hub's information tab.
            screen = game.Run("click BtnReturn");
            Assert.DoesNotContain("Window_Nimbus", screen);
            Assert.Contains("Window_CaveInfo", screen);
            Assert.Empty(game.Errors);
        }
    }

    [Fact]
    public void LevelABeastUpWithNimbusAndPotential()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server, r => { r.Player.Nimbus = 1000; r.Player.Potential = 1000; }))
        {
            game.Run("click BtnCave");
            game.Run("click BtnEnterNimbus");
            string screen = game.Run("click BtnLevUp@1");
            Assert.Matches("NimbusNameText: 青龙\n +NimbusLevText: 一阶\n +NimbusPromText: 攻击\\+5\n +ConsumeText: 升级消耗:100潜能、200灵气", screen);
            Assert.Contains("AddtionTextAni: +5", screen);
            Assert.Contains("NimBusNumText: 灵气:900", screen);
            Assert.Equal(950, Role(server).Potential);
            // The level is stored per beast type in the role's Format dictionary.
            Assert.Equal(1, Role(server).Format.NimbusDict[NimbusType.QingLong]);
            Assert.Empty(game.Errors);
        }
    }

    [Fact]
    public void ABeastNeedsTheNimbusAndTheRealmItsNextLevelAsks()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server, r => r.Player.Potential = 1000))
        {
            game.Run("click BtnCave");
            game.Run("click BtnEnterNimbus");
            Assert.Equal("灵气不足", Flow.Message(game.Run("click BtnLevUp@1")));
        }
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server, r => { r.Player.Nimbus = 1000; r.Player.Potential = 1000; }))
        {
            game.Run("click BtnCave");
            game.Run("click BtnEnterNimbus");
            game.Run("click BtnLevUp@1");
            string screen = game.Run("click BtnLevUp@1");
            Assert.Matches("NimbusLevText: 二阶\n(.*\n)* +BtnLevUp \\[button, disabled\\]\n +Text: 炼气五层", screen);
            Assert.StartsWith("BtnLevUp@1 is disabled", game.Run("click BtnLevUp@1"));
        }
    }

    [Fact]
    public void TheArenasWinRewardGivesTheNimbusABeastsLevelUpTakes()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server))
        {
            game.Run("click BtnActivity");
            game.Run("click BtnArena");
            // Three arena battles, each waited to its end and closed, precede the win reward.
            for (int i = 0; i < 3; i++)
            {
                game.Run("click BtnChallenge");
                WaitFor(game, "TextEnd: ", 0.5f);
                game.Run("click EndTBtn");
            }
            Assert.Contains("获得 灵气×100", game.Run("click BtnGetAward"));
            game.Run("click BtnCave");
            // The reward's 100 nimbus pays a beast's first level exactly, leaving 0.
            Assert.Contains("NimBusNumText: 灵气:100", game.Run("click BtnEnterNimbus"));
            string screen = game.Run("click BtnLevUp@1");
            Assert.Matches("NimbusNameText: 青龙\n +NimbusLevText: 一阶", screen);
            Assert.Contains("NimBusNumText: 灵气:0", screen);
            Assert.Empty(game.Errors);
        }
    }

    [Fact]
    public void OnceTheFourBeastsAreStrongEnoughChallengeTheWorm()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server, r => { r.Player.Nimbus = 1000; r.Player.Potential = 1000; }))
        {
            game.Run("click BtnCave");
            game.Run("click BtnEnterNimbus");
            // Four first levels at 100 nimbus and 50 potential each leave 600 nimbus and 800
            // potential.
            for (int i = 1; i <= 4; i++)
            {
                game.Run("click BtnLevUp@" + i);
            }
            string screen = game.Run("click BtnChallenge");
            Assert.Contains("EnemyPart_BattleRole", screen);
            screen = WaitFor(game, "TextEnd: ", 0.5f);
            Assert.Contains("TextEnd: 胜 利", screen);
            Assert.Contains("TextName: 上尸彭倨", screen);
            screen = game.Run("click EndTBtn");
            Assert.Contains("ProgressText: 三尸虫(1/3)", screen);
            Assert.Contains("CurrentText: 当前虫尸：中尸彭质", screen);
            Assert.Contains("LockText: 四灵等级2级", screen);
            // 600 less the challenge's 100 leave 500.
            Assert.Contains("NimBusNumText: 灵气:500", screen);
            // The next worm asks the beasts at level 2, so the button is disabled again.
            Assert.Contains("BtnChallenge [button, disabled]", screen);
            Assert.Contains("ConditionText: 已斩除", game.Run("click BtnShowProm"));
            Assert.Empty(game.Errors);
        }
    }

    /// <summary>Sets the godhood battles' preset spells: the six offered, in order.</summary>
    internal static string PrepareGodhood(GameSession game)
    {
        // Opens the preset window and then its selection; picking positions 1 to 6 in turn fills
        // the six rounds in pick order, as the preset test shows by picking the fourth first. The
        // save's confirmation is accepted, and the screen after it is returned.
        game.Run("click BtnPrepare");
        game.Run("click Window_GodhoodSpell/BtnPrepare");
        for (int i = 1; i <= 6; i++)
        {
            game.Run("click RootWaitSelectItem/BtnBg@" + i);
        }
        game.Run("click Window_GodhoodSpell/BtnOk");
        return game.Run("click MessageBox/BtnOk");
    }

    /// <summary>Challenges the god of the row shown at place n and plays its battle; returns the screen after the battle closes.</summary>
    internal static string ChallengeGod(GameSession game, int n)
    {
        // Accepts the challenge's confirmation, waits for the end text in half-second steps and
        // closes the result.
        game.Run("click BtnChallenge@" + n);
        game.Run("click MessageBox/BtnOk");
        WaitFor(game, "TextEnd: ", 0.5f);
        return game.Run("click EndTBtn");
    }

    /// <summary>Challenges the seat at place n of the special god shown; returns the screen after its battle closes.</summary>
    internal static string ChallengeSeat(GameSession game, int n)
    {
        // A seat asks twice: once to fight and once to pay its jade price (20 at the first seat).
        game.Run("click BtnBattle@" + n);
        game.Run("click MessageBox/BtnOk");
        game.Run("click MessageBox/BtnOk");
        WaitFor(game, "TextEnd: ", 0.5f);
        return game.Run("click EndTBtn");
    }

    [Fact]
    public void GodhoodOpensOnceTheRoleReachesItsRealm()
    {
        using (GameServerStandIn server = Flow.Server())
        {
            using (GameSession game = NewGame(server))
            {
                game.Run("click BtnCave");
                // A level-1 role is refused with the realm at which godhood opens.
                Assert.Equal("神位挑战炼气五层开放", Flow.Message(game.Run("click BtnGodhood")));
            }
            // The level is raised on the server between sessions, and the new session logs in
            // again to load it.
            Role(server).Level = 5;
            using (GameSession game = new GameSession(server.Port))
            {
                Flow.AccountLogin(game, "tester01", "secret99");
                game.Run("click BtnEnter");
                game.Run("click BtnCave");
                string screen = game.Run("click BtnGodhood");
                Assert.DoesNotContain("WindowBig_CaveChoose", screen);
                Assert.Contains("TextMyGodhood: 当前神位：无", screen);
                Assert.Contains("TextStr: 力量：+0", screen);
                // Two challenges a day; the first god's place holds any number.
                Assert.Contains("TextChallengeNum: 剩余挑战次数：2", screen);
                Assert.Matches("TextName: 土地\n +TextLevelName: 一阶\n +TextNum: 无限", screen);
                // The help text's paragraphs are joined with " / " on the screen, and the check
                // pins only its first and last.
                Assert.Matches("TextDesc: 　　神位挑战：以预设配置挑战神位.* / .* / 　　每日挑战次数有限。\n", game.Run("click BtnQA"));
                game.Run("click Window_Introduce/BtnMask");
                screen = game.Run("click Window_Godhood/BtnExit");
                Assert.DoesNotContain("Window_Godhood", screen);
                Assert.Contains("Window_CaveInfo", screen);
                Assert.Empty(game.Errors);
            }
        }
    }

    [Fact]
    public void PresetTheSpellsOfTheSixRoundsOfAGodhoodBattle()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server, r => r.Player.Level = 5))
        {
            game.Run("click BtnCave");
            game.Run("click BtnGodhood");
            // Challenging before the presets are set is refused.
            Assert.Equal("请先完成挑战配置后挑战神位", Flow.Message(game.Run("click BtnChallenge@1")));
            game.Run("click MessageBox/BtnOk");
            string screen = game.Run("click BtnPrepare");
            Assert.Contains("TextTitle: 　　挑战神位前，需为六个回合各预设一式功法。", screen);
            screen = game.Run("click Window_GodhoodSpell/BtnPrepare");
            Assert.Matches("RootWaitSelectItem\n( +.*\n)*? +TextName: 普通攻击\n( +.*\n)*? +TextName: 调息", screen);
            Assert.Contains("TextName: 第6回合技能", screen);
            screen = game.Run("click RootWaitSelectItem/BtnBg@1");
            // The picked spell moves to the selected row.
            Assert.Matches("RootSelectItem\n +Part_BattleSpellSelect\\(Clone\\)\n +BtnBg \\[button\\]\n +TextName: 普通攻击", screen);
            // Saving with fewer than six set is refused.
            Assert.Equal("请先设置完预设技能", Flow.Message(game.Run("click Window_GodhoodSpell/BtnOk")));
            game.Run("click MessageBox/BtnOk");
            // Clicking the selected spell returns it, so all six are picked again.
            game.Run("click RootSelectItem/BtnBg@1");
            // The fourth offered is picked first, so round one uses it, and the battle log's first
            // round shows its 调息 line.
            foreach (int i in new[] { 4, 1, 2, 3, 5, 6 })
            {
                game.Run("click RootWaitSelectItem/BtnBg@" + i);
            }
            Assert.Equal("是否保存预设配置？", Flow.Message(game.Run("click Window_GodhoodSpell/BtnOk")));
            screen = game.Run("click MessageBox/BtnOk");
            Assert.DoesNotContain("Window_GodhoodSpell", screen);
            Assert.Equal("是否以预设配置挑战神位？", Flow.Message(game.Run("click BtnChallenge@1")));
            game.Run("click MessageBox/BtnOk");
            screen = WaitFor(game, "TextEnd: ", 0.5f);
            Assert.Contains("第1回合 / 你运功调息，暂不出手。", screen);
            Assert.Empty(game.Errors);
        }
    }

    [Fact]
    public void ChallengeANormalGodAndTakeItsGodhood()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server, r => r.Player.Level = 5))
        {
            game.Run("click BtnCave");
            game.Run("click BtnGodhood");
            PrepareGodhood(game);
            game.Run("click BtnChallenge@1");
            game.Run("click MessageBox/BtnOk");
            string screen = WaitFor(game, "TextEnd: ", 0.5f);
            Assert.Contains("TextName: 散修柳青", screen);
            Assert.Contains("TextEnd: 胜 利", screen);
            screen = game.Run("click EndTBtn");
            // Taking 土地 gives strength +5 and uses one of the two challenges. 山神 is then shown
            // with 0 of 2 places taken, and the next level's 河伯 appears.
            Assert.Contains("挑战成功，获得神位：土地", screen);
            Assert.Contains("TextMyGodhood: 当前神位：土地", screen);
            Assert.Contains("TextStr: 力量：+5", screen);
            Assert.Contains("TextChallengeNum: 剩余挑战次数：1", screen);
            Assert.Matches("TextName: 山神\n +TextLevelName: 一阶\n +TextNum: \\(0/2\\)", screen);
            Assert.Contains("TextName: 河伯", screen);
            Assert.Equal(1, Role(server).Godhood);
            Assert.Empty(game.Errors);
        }
    }

    [Fact]
    public void ChallengeASeatOfASpecialGodForJade()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server, r => r.Player.Level = 7))
        {
            game.Run("click BtnCave");
            game.Run("click BtnGodhood");
            PrepareGodhood(game);
            // Holding 土地 first lets the second challenge open 山神's seats, whose holders are listed
            // with their realms.
            ChallengeGod(game, 1);
            string screen = game.Run("click BtnChallenge@1");
            Assert.Matches("TextName: 散修苏瑶\n +TextLevel: 炼气四层", screen);
            Assert.Matches("TextName: 散修石坚\n +TextLevel: 炼气三层", screen);
            game.Run("click BtnBattle@1");
            // The first confirmation leads to a second that asks the 20 jade price.
            Assert.Equal("是否花费20仙玉挑战神位?", Flow.Message(game.Run("click MessageBox/BtnOk")));
            game.Run("click MessageBox/BtnOk");
            screen = WaitFor(game, "TextEnd: ", 0.5f);
            Assert.Contains("TextName: 散修苏瑶", screen);
            screen = game.Run("click EndTBtn");
            Assert.DoesNotContain("Window_GodhoodChallenge", screen);
            Assert.Contains("挑战成功，获得神位：山神", screen);
            Assert.Contains("TextMyGodhood: 当前神位：山神", screen);
            // 100 jade less 20 leave 80, and both daily challenges are used.
            Assert.Contains("TextDiamond: 80", screen);
            Assert.Contains("TextChallengeNum: 剩余挑战次数：0", screen);
            Assert.Empty(game.Errors);
        }
    }

    [Fact]
    public void TheDaysGodhoodChallengesRunOut()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server, r => r.Player.Level = 5))
        {
            game.Run("click BtnCave");
            game.Run("click BtnGodhood");
            PrepareGodhood(game);
            ChallengeGod(game, 1);
            game.Run("click BtnChallenge@1");
            string screen = ChallengeSeat(game, 1);
            Assert.Contains("TextChallengeNum: 剩余挑战次数：0", screen);
            // A third challenge on the same day is refused.
            Assert.Equal("今日挑战次数不足", Flow.Message(game.Run("click BtnChallenge@1")));
        }
    }

    [Fact]
    public void TheGodhoodListShowsTheGodsOfEachLevel()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server, r => r.Player.Level = 5))
        {
            game.Run("click BtnCave");
            game.Run("click BtnGodhood");
            string screen = game.Run("click BtnGodList");
            // The selected level's tab is disabled, and only that level's gods are listed until
            // another tab is chosen.
            Assert.Contains("Part_ItemGodLevel(Clone) [button, disabled]\n          Text: 壹阶", screen);
            Assert.Matches("TextItemName: 土地\n +TextStr: 力量：\\+5\n +TextMana: 机缘：\\+5", screen);
            Assert.Contains("TextItemName: 山神", screen);
            Assert.DoesNotContain("河伯", screen);
            screen = game.Run("click Part_ItemGodLevel(Clone)@2");
            Assert.Contains("TextItemName: 河伯", screen);
            Assert.DoesNotContain("TextItemName: 土地", screen);
            Assert.DoesNotContain("Window_GodhoodList", game.Run("click Window_GodhoodList/BtnMask"));
            Assert.Empty(game.Errors);
        }
    }

    [Fact]
    public void TheCompensationShowsTheChampionAndItsTwoTabs()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server))
        {
            game.Run("click BtnCave");
            string screen = game.Run("click BtnCompensate");
            // A role without the champion's title sees the server's champion, whose details fill
            // the window.
            Assert.Contains("Bg_RoleTx [image: BG_SP_1]", screen);
            Assert.Contains("IconHead [image: Icon_Head_2_M_Big]", screen);
            Assert.Contains("TextName: 玄天真人", screen);
            Assert.Contains("TextGod: 暂无", screen);
            Assert.Contains("TextSect: 天工宗", screen);
            Assert.Contains("TextAge: 312岁", screen);
            Assert.Contains("TextState: 筑基十层（20级）", screen);
            // The compensation tab's own button is disabled while it is shown; Element keeps the
            // check to the big window's block.
            Assert.Contains("BtnCompensate [button, disabled]", Element(screen, "WindowBig_Compensate"));
            Assert.Contains("TextRule: 　　至尊传道：", screen);
            Assert.Contains("TextNull: 本届至尊可发布", screen);
            // A role that is not the champion cannot change the message but may listen to the
            // insight.
            Assert.Matches("BtnChange \\[button, disabled\\]\n +Text: 更 改", screen);
            Assert.Matches("BtnGetReward \\[button\\]\n +Text: 聆听心得", screen);

            screen = game.Run("click BtnDiamond");
            // The trailing newline checks that exactly Window_Compensate is gone, while the jade
            // tab shows.
            Assert.DoesNotContain("Window_Compensate\n", screen);
            Assert.Contains("TextTotalDiamond0: 未结算仙玉：0仙玉", screen);
            Assert.Contains("TextTotalDiamond1: 已结算仙玉：1000仙玉", screen);
            // A level-1 role cannot take a share; the level-20 test takes 1000.
            Assert.Matches("BtnGetReward \\[button, disabled\\]\n +Text: 分宝", screen);
            Assert.Contains("Window_Compensate", game.Run("click WindowBig_Compensate/BtnCompensate"));
            // The mask closes the big window back to the hub.
            screen = game.Run("click WindowBig_Compensate/BtnMask");
            Assert.DoesNotContain("WindowBig_Compensate", screen);
            Assert.Contains("WindowBig_CaveChoose", screen);
            Assert.Empty(game.Errors);
        }
    }

    [Fact]
    public void ARoleFarBelowTheChampionHearsItsInsightFreeOnceADay()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server))
        {
            game.Run("click BtnCave");
            game.Run("click BtnCompensate");
            // A level-1 role listens free: 50 exp, after which the button shows it taken.
            string screen = game.Run("click BtnGetReward");
            Assert.Contains("聆听了至尊心得", screen);
            Assert.Contains("获得 经验×50", screen);
            Assert.Matches("BtnGetReward \\[button, disabled\\]\n +Text: 已领取", screen);
            Assert.Equal(50, Role(server).Exp);
            Assert.Empty(game.Errors);
        }
    }

    [Fact]
    public void ARoleNearTheChampionBuysItsInsightWithJade()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server, r => { r.Player.Level = 10; r.Player.Exp = 1800; }))
        {
            game.Run("click BtnCave");
            game.Run("click BtnCompensate");
            // At level 10 the insight is charged 100 jade after confirmation.
            Assert.Equal("是否花费100仙玉聆听心得？", Flow.Message(game.Run("click BtnGetReward")));
            string screen = game.Run("click MessageBox/BtnOk");
            // 500 exp offered, but the level needs a retreat and keeps twice its 1000 exp: 200 added.
            Assert.Contains("经验已满，无法继续获得", screen);
            Assert.Contains("实际获得 经验×200", screen);
            // 100 jade less 100 leave 0, and the 100 paid shows as unsettled jade.
            Assert.Contains("TextDiamond: 0", screen);
            Assert.Matches("BtnGetReward \\[button, disabled\\]\n +Text: 已领取", screen);
            Assert.Equal(2000, Role(server).Exp);
            Assert.Contains("TextTotalDiamond0: 未结算仙玉：100仙玉", game.Run("click BtnDiamond"));
            Assert.Empty(game.Errors);
        }
    }

    [Fact]
    public void AnInsightTheRoleCannotPayIsRefused()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server, r => { r.Player.Level = 10; r.Player.Diamond = 50; }))
        {
            game.Run("click BtnCave");
            game.Run("click BtnCompensate");
            game.Run("click BtnGetReward");
            Assert.Equal("仙玉不足", Flow.Message(game.Run("click MessageBox/BtnOk")));
            Assert.Equal(0, Role(server).Exp);
        }
    }

    [Fact]
    public void TheChampionPublishesItsMessageAndTakesItsDailyJade()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server, r => { r.Player.TitleList.Add(1); r.Player.MySect = Sect.SectType.BaiCao; }))
        {
            game.Run("click BtnCave");
            string screen = game.Run("click BtnCompensate");
            Assert.Contains("TextName: 云中鹤", screen);
            Assert.Contains("TextSect: 百草门", screen);
            Assert.Contains("TextState: 炼气一层（1级）", screen);
            Assert.Matches("BtnChange \\[button\\]\n +Text: 更 改", screen);
            // The first click opens the input and turns the button to confirm; the second
            // publishes the typed text.
            screen = game.Run("click BtnChange");
            Assert.Matches("BtnChange \\[button\\]\n +Text: 确 定", screen);
            Assert.DoesNotContain("TextNull", screen);
            game.Run("type NoticeInput 大道至简");
            screen = game.Run("click BtnChange");
            Assert.Equal("发布成功", Flow.Message(screen));
            screen = game.Run("click MessageBox/BtnOk");
            Assert.Contains("NoticeInput [input: 大道至简]", screen);
            Assert.Matches("BtnChange \\[button\\]\n +Text: 更 改", screen);

            // The champion's reward: 100 jade, 200 in all.
            screen = game.Run("click BtnGetReward");
            Assert.Contains("领取了至尊奖励", screen);
            Assert.Contains("获得 仙玉×100", screen);
            Assert.Contains("TextDiamond: 200", screen);
            Assert.Empty(game.Errors);
        }
    }

    [Fact]
    public void ARoleNearTheChampionTakesItsShareOfTheJade()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server, r => r.Player.Level = 20))
        {
            game.Run("click BtnCave");
            game.Run("click BtnCompensate");
            string screen = game.Run("click BtnDiamond");
            Assert.Matches("BtnGetReward \\[button\\]\n +Text: 分宝", screen);
            screen = game.Run("click Window_GetDistributeDiamond/BtnGetReward");
            Assert.Contains("获得 仙玉×1000", screen);
            Assert.Contains("TextDiamond: 1100", screen);
            Assert.Matches("BtnGetReward \\[button, disabled\\]\n +Text: 已领取", screen);
            Assert.Empty(game.Errors);
        }
    }
}
