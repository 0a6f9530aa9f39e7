// Tests of spell comprehension (守山弟子 on the sect map), the rules (the role window's tab) and
// the spirit roots and soul bodies (the sect hub's ally tab): comprehending a spell, comprehending rule
// positions and recombining a rule, awakening and feeding the spirit roots, the soul-body
// catalogue and the soul-body pages; then the refusals they rest on. Game time passes with wait:
// the server follows the game's clock.
using System;
using Xunit;

public class SoulTests
{
    /// <summary>
    /// A new player in the lobby; with setup, the server changes the new role first and the player
    /// enters the game again in a new run.
    /// </summary>
    private static GameSession NewGame(GameServerStandIn server, Action<GamePlayer> setup = null)
    {
        // The GamePlayer setup is wrapped to act on the role record that Flow.NewGame passes, and
        // a null setup stays null.
        return Flow.NewGame(server, setup == null ? null : (Action<GameServerStandIn.Role>)(r => setup(r.Player)));
    }

    /// <summary>From the lobby through the sect map to 守山弟子's 仙法领悟; returns the screen.</summary>
    private static string SpellLearn(GameSession game)
    {
        // The path depends on the map layout: BgBtn@2 is the area of 守山弟子, whose interact button
        // opens comprehension.
        game.Run("click BtnSectHub");
        game.Run("click BgBtn@2");
        game.Run("click NpcBtn");
        return game.Run("click BtnInteract");
    }

    /// <summary>From the lobby through the role window to its rules tab; returns the screen.</summary>
    private static string Rules(GameSession game)
    {
        game.Run("click BtnRoleInfo");
        return game.Run("click BtnRule");
    }

    private static GamePlayer Role(GameServerStandIn server)
    {
        // The server's record of tester01's first role, which the assertions compare with the
        // screen.
        return server.Accounts["tester01"].Roles[0].Player;
    }

    [Fact]
    public void APlayerComprehendsASpellAndCollectsItWhenTheTimeIsOver()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server, p => p.MySect = Sect.SectType.TianGong))
        {
            // Before any start, the idle text shows and there is no finish button.
            string screen = SpellLearn(game);
            Assert.Contains("静坐参悟，心神归一。", screen);
            Assert.DoesNotContain("BtnFinish", screen);

            screen = game.Run("click BtnSpellLearn");
            Assert.DoesNotContain("BtnSpellLearn [", screen);
            Assert.Contains("Text: 正在领悟", screen);
            // Starting hides the start button and stores a start time on the server; collecting
            // later resets it to 0.
            Assert.True(Role(server).SpellLearnTime > 0);
            // Finishing early is refused with 时间未到, and BtnOk closes that message.
            screen = game.Run("click BtnFinish");
            Assert.Equal("时间未到", Flow.Message(screen));
            game.Run("click BtnOk");

            // Six hundred seconds of game time are enough to finish, and show reads the screen
            // without acting.
            game.Run("wait 600");
            screen = game.Run("show");
            Assert.Contains("Text: 完成领悟", screen);
            screen = game.Run("click BtnFinish");
            // Collecting grants 300 potential, enables the start button again and clears
            // SpellLearnTime.
            Assert.Contains("你完成了领悟", screen);
            Assert.Contains("潜能×300", screen);
            Assert.Contains("BtnSpellLearn [button]", screen);
            Assert.Equal(0, Role(server).SpellLearnTime);
            Assert.Equal(300, Role(server).Potential);
        }
    }

    [Fact]
    public void APlayerComprehendsRulePositionsForJadeOrByWaitingUntilAllAreComprehended()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server))
        {
            game.Run("click BtnOk");
            string screen = Rules(game);
            Assert.Contains("NameText: 天道法则页", screen);
            Assert.Contains("TextCurRule: 暂未获得法则", screen);
            Assert.Contains("Text: 领悟法则", screen);

            // The first click starts a position. A second click before time is up offers to spend
            // jade to hurry it, and BtnOk accepts.
            screen = game.Run("click Btn_UnlockRulePos");
            Assert.Contains("Text: 加速领悟", screen);
            screen = game.Run("click Btn_UnlockRulePos");
            Assert.StartsWith("是否花费", Flow.Message(screen));
            screen = game.Run("click BtnOk");
            Assert.Equal("你在天道法则页中领悟了法则位【天雷引】", Flow.Message(screen));
            // Other tests show a new role holding 100 jade, so less than 100 here means the
            // speed-up was paid.
            Assert.True(Role(server).Diamond < 100);
            game.Run("click BtnOk");
            Assert.Contains("TextName: 天雷引", game.Run("show"));

            // The other three positions are each finished by waiting 61 seconds instead of paying.
            for (int i = 0; i < 3; i++)
            {
                game.Run("click Btn_UnlockRulePos");
                game.Run("wait 61");
                screen = game.Run("show");
                Assert.Contains("Text: 完成领悟", screen);
                screen = game.Run("click Btn_UnlockRulePos");
                Assert.Contains("领悟了法则位", Flow.Message(screen));
                game.Run("click BtnOk");
            }
            // RuleUnlock holds one bit per comprehended position: four positions set bits 1 to 4,
            // which gives 2+4+8+16 = 30.
            Assert.Equal(2 + 4 + 8 + 16, Role(server).Format.RulePageList[0].RuleUnlock);
            screen = game.Run("click Btn_UnlockRulePos");
            // With all four positions comprehended, a further click is refused.
            Assert.Equal("您已领悟完所有法则了", Flow.Message(screen));
        }
    }

    [Fact]
    public void APlayerRecombinesARuleFromOnePositionOfEachGroup()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server, p => p.Format.RulePageList.Add(new PageInfo { RuleUnlock = 2 + 4 + 8 + 16 })))
        {
            // The setup adds a page with all four position bits already set, so recombining can
            // start at once.
            Rules(game);
            // Outside recombining, picking a position shows no tip.
            string screen = game.Run("click BtnPos@1");
            Assert.DoesNotContain("TextTips", screen);

            // Recombining asks for a trigger-type position first, and position 2 can't be picked
            // at that step.
            screen = game.Run("click Btn_ChangeRule");
            Assert.Contains("TextTips: 请选择一个触发类法则位", screen);
            Assert.Contains("is disabled", game.Run("click BtnPos@2"));
            // Positions 1, 3 and 4 form no rule, so the server keeps Rule at 0.
            game.Run("click BtnPos@1");
            screen = game.Run("click BtnPos@3");
            Assert.Contains("TextTips: 请选择一个爆发类法则位", screen);
            screen = game.Run("click BtnPos@4");
            Assert.Equal("错误的重置组合", Flow.Message(screen));
            game.Run("click BtnOk");
            Assert.Equal(0, Role(server).Format.RulePageList[0].Rule);

            // Positions 1, 2 and 4 form rule 1, 烈焰掌, which is saved on the page.
            game.Run("click Btn_ChangeRule");
            game.Run("click BtnPos@1");
            game.Run("click BtnPos@2");
            screen = game.Run("click BtnPos@4");
            Assert.Contains("成功重组法则", screen);
            // The reward text spans lines, so newlines are replaced before matching.
            Assert.Contains("获得法则： / 烈焰掌", screen.Replace("\n", " / "));
            Assert.Equal(1, Role(server).Format.RulePageList[0].Rule);
        }
    }

    [Fact]
    public void AMemberAwakensFeedsItsSpiritRootsGainsASoulBodyAndForgetsIt()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server, p => { p.MySect = Sect.SectType.TianGong; p.Level = 10; }))
        {
            game.Run("click BtnSectHub");
            string screen = game.Run("click BtnAlly");
            Assert.Contains("Window_Soul", screen);
            Assert.DoesNotContain("Part_ItemSoulDevelop(Clone)", screen);
            // The inner ally button awakens the roots. The server then holds five of them, and a
            // progress of 5 of 100 shows.
            screen = game.Run("click Window_Soul/BtnAlly");
            Assert.Contains("TextType: 金系", screen);
            Assert.Contains("TextType: 土系", screen);
            Assert.Contains("TextProgress: 5/100", screen);
            Assert.Contains("TextNull: 此灵体页尚无灵体", screen);
            Assert.Equal(5, Role(server).Format.SoulDic.Count);

            // The catalogue is split by tab, and tab 1 lists bodies that the first tab does not.
            screen = game.Run("click BtnSoulBodys");
            Assert.Contains("TextItemName: 庚金灵体", screen);
            screen = game.Run("click BtnTab1");
            Assert.Contains("TextItemName: 雷元灵体", screen);
            game.Run("click Window_SoulBodyList/BtnMask");

            // One 金灵水 raises metal from 5 to 15 and the stock from 5 to 4, and this feed also
            // yields 庚金灵体 on page one.
            screen = game.Run("click BtnDevelop@1");
            Assert.Contains("TextJin: 金: 5", screen);
            Assert.Contains("TextItemName: 金灵水×5", screen);
            screen = game.Run("click BtnUse");
            Assert.Contains("TextJin: 金: 15", screen);
            Assert.Contains("TextItemName: 金灵水×4", screen);
            Assert.Contains("获得 灵体：庚金灵体", screen);
            screen = game.Run("click Window_SoulDevelop/BtnMask");
            Assert.Contains("TextName: 庚金灵体", screen);
            Assert.Contains("灵体页一", screen);

            // Forgetting costs 20 jade, so the role drops from 100 to 80 and the page is empty
            // again.
            screen = game.Run("click BtnDiscard");
            Assert.Equal("是否花费20仙玉遗忘该灵体？", Flow.Message(screen));
            screen = game.Run("click BtnOk");
            Assert.Contains("TextNull: 此灵体页尚无灵体", screen);
            Assert.Equal(80, Role(server).Diamond);

            // Picking the second page stores index 1, so pages count from 0.
            game.Run("click BtnCurPage");
            screen = game.Run("click BtnPage1");
            Assert.Contains("灵体页二", screen);
            Assert.Equal(1, Role(server).Format.CurSoulBodyPage);
        }
    }
}
