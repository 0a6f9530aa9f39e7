// Tests of the formation's pages (JOBS group K: runes and allies put into the formation, from the
// sect hub's formation window) and of learning a master's technique (group D, from the elder on the
// sect map); then the rules they rest on.
using System;
using Xunit;

public class FormationTests
{
    /// <summary>
    /// Adapts Flow.NewGame's role setup to the role's player. The changes are made on the server
    /// before the game logs in again, so the first screen already shows them.
    /// </summary>
    private static GameSession NewGame(GameServerStandIn server, Action<GamePlayer> setup)
    {
        return Flow.NewGame(server, r => setup(r.Player));
    }

    /// <summary>
    /// The server-side player behind the default account Flow.NewGame creates, and the only role it
    /// makes. The assertions read live state through it after each click.
    /// </summary>
    private static GamePlayer Role(GameServerStandIn server)
    {
        return server.Accounts["tester01"].Roles[0].Player;
    }

    /// <summary>The spells of the role's spell bag.</summary>
    private static string Learned(GameServerStandIn server)
    {
        // Spell indexes joined by commas in bag order, for example "2510,2520". With no spells it
        // is the empty string.
        return string.Join(",", Role(server).Hero.SpellList.ConvertAll(s => s.Idx));
    }

    [Fact]
    public void AMemberPutsRunesIntoTheFormationsRedPlaceAndTakesOneOut()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server, p => { p.MySect = Sect.SectType.TianGong; p.Level = 10; }))
        {
            game.Run("click BtnSectHub");
            game.Run("click BtnAlly");
            game.Run("click BtnFormation");
            // The first change button opens the rune window for the red place. Each rune is listed
            // with its count in the bag, and the places show as empty or locked.
            string screen = game.Run("click BtnChange@1");
            Assert.Contains("Window_AssemRune", screen);
            Assert.Contains("TextName: 赤焰符×2", screen);
            Assert.Contains("TextAttr1: 暴击:+10", screen);
            Assert.Contains("TextName: 烈火符×2", screen);
            Assert.Contains("TextBtn: 暂 未 装 配", screen);
            Assert.Contains("TextBtn: 暂 未 解 锁", screen);

            // Equipping takes one rune out of the bag (2 to 1) and records its index in the red
            // place on the server.
            screen = game.Run("click BtnEquip@1");
            Assert.Contains("TextName: 赤焰符×1", screen);
            Assert.Equal(new[] { 2502 }, Role(server).Format.RuneDic[Rune.RuneSubType.Red]);
            // A second copy of the same rune is refused, because a place holds one of each.
            screen = game.Run("click BtnEquip@1");
            Assert.Equal("该符文只能装配一个", Flow.Message(screen));
            game.Run("click MessageBox/BtnOk");
            game.Run("click BtnEquip@2");
            // The first click on the second rune fills the place's second slot. The next click is
            // refused as full, so the red place takes two runes.
            screen = game.Run("click BtnEquip@2");
            Assert.Equal("符文装配已满", Flow.Message(screen));
            game.Run("click MessageBox/BtnOk");
            // The red place's list keeps the order the runes were equipped in.
            Assert.Equal(new[] { 2502, 2501 }, Role(server).Format.RuneDic[Rune.RuneSubType.Red]);

            // Removing slot 0 drops the first rune. The other rune moves up, and the removed one's
            // bag count goes back to 2.
            screen = game.Run("click BtnEquipRune0");
            Assert.Equal(new[] { 2501 }, Role(server).Format.RuneDic[Rune.RuneSubType.Red]);
            Assert.Contains("TextName: 赤焰符×2", screen);
            screen = game.Run("click Window_AssemRune/BtnMask");
            Assert.DoesNotContain("Window_AssemRune", screen);
            // After the mask closes the window, the formation page shows 1 of 2 for the one rune
            // still placed.
            Assert.Contains("TextProgress: 1/2", screen);
            // No exception was thrown by game code during the whole flow.
            Assert.Empty(game.Errors);
        }
    }

    [Fact]
    public void AMemberPlacesARaisedAllyInTheFormationAndTakesItOut()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server, p =>
        {
            p.MySect = Sect.SectType.TianGong;
            p.Level = 10;
            // The ally keeps its default attributes here, since the placement test does not depend
            // on them.
            p.Child.SetChild(new ChildData(1, Child.DevelopState.Develop) { BirthIdx = 101, DispositionIdx = 201, FateIdx = 301, NatureIdx = 1 });
        }))
        {
            game.Run("click BtnSectHub");
            game.Run("click BtnAlly");
            game.Run("click BtnFormation");
            string screen = game.Run("click BtnFormat");
            Assert.Contains("Window_AssemChild", screen);
            Assert.Contains("TextName: 青竹", screen);
            Assert.Contains("TextBtn: 暂 未 添 加", screen);

            // Equipping puts ally 1 into the server's formation list, and both windows show its
            // name.
            screen = game.Run("click BtnEquip");
            Assert.Contains("TextBtn: 青竹", screen);
            Assert.Contains("Text: 已上阵", screen);
            Assert.Contains("TextChild0: 青竹", screen);
            Assert.Equal(new[] { 1 }, Role(server).Format.ChildList);

            // In the ally window the same button removes the ally: the server's list empties and
            // the slot text goes back to not added.
            screen = game.Run("click BtnEquipRune0");
            Assert.Empty(Role(server).Format.ChildList);
            Assert.DoesNotContain("TextBtn: 青竹", screen);
            Assert.Contains("TextChild0: 暂未添加", screen);
            Assert.Empty(game.Errors);
        }
    }

    // An ally's roots count for the formation once it stands there
    [Fact]
    public void AnAllyPlacedInTheFormationShowsItsRootsAndActivatesASoulBonus()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server, p =>
        {
            p.MySect = Sect.SectType.TianGong;
            p.Level = 10;
            ChildData ally = new ChildData(1, Child.DevelopState.Develop) { BirthIdx = 101, DispositionIdx = 201, FateIdx = 301, NatureIdx = 1 };
            // All attributes are set to 50, and the ally window shows metal and earth roots as top
            // grade.
            Array.ForEach(GameServerStandIn.ChildProms, prom => ally.PromDic[prom] = 50);
            p.Child.SetChild(ally);
        }))
        {
            game.Run("click BtnSectHub");
            game.Run("click BtnAlly");
            game.Run("click BtnFormation");
            string screen = game.Run("click BtnFormat");
            Assert.Contains("TextAttr0: 金系：上品", screen);
            Assert.Contains("TextAttr1: 土系：上品", screen);
            game.Run("click BtnEquip");
            game.Run("click Window_AssemChild/BtnMask");

            // Once the ally is placed, the soul page counts 60 for metal and earth and 0 for wood.
            // The lazy (.*\n)*? stops at the first state line after each soul's name, so the metal
            // soul is active and the five-element soul is not.
            screen = game.Run("click BtnFormatSoul");
            Assert.Contains("TextJin: 60", screen);
            Assert.Contains("TextMu: 0", screen);
            Assert.Contains("TextTu: 60", screen);
            Assert.Matches("TextName: 金锋阵魂\n(.*\n)*? +TextState: 已激活", screen);
            Assert.Matches("TextName: 五行阵魂\n(.*\n)*? +TextState: 未激活", screen);
            Assert.Empty(game.Errors);
        }
    }

    [Fact]
    public void TheElderTeachesATechniqueTheRoleIsReadyForAndRefusesOneAboveItsRealm()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server, p => p.MySect = Sect.SectType.TianJi))
        {
            game.Run("click BtnSectHub");
            string screen = game.Run("click NpcBtn");
            Assert.Contains("TextInteract: 学习", screen);
            screen = game.Run("click BtnInteract@1");
            Assert.Contains("Window_ObtainSpell", screen);
            Assert.Contains("NameText: 太乙玄功", screen);
            Assert.Contains("NameText: 九转金身", screen);
            Assert.Contains("LimitText: 人物境界:炼气一层", screen);
            Assert.Contains("TextAttributeA: 力量: 10", screen);

            // The second technique needs the first one and a higher realm. The realm check is the
            // refusal shown here, and nothing gets learned.
            screen = game.Run("click BgBtn@2");
            Assert.Contains("前置功法:太乙玄功1重", screen);
            screen = game.Run("click ObtainBtn");
            Assert.Equal("境界不足，无法习得", Flow.Message(screen));
            game.Run("click MessageBox/BtnOk");
            Assert.Equal(string.Empty, Learned(server));

            game.Run("click BgBtn@1");
            screen = game.Run("click ObtainBtn");
            // The first technique is learned as spell 2510 and leaves the list, while the second
            // one stays.
            Assert.Equal("2510", Learned(server));
            Assert.DoesNotContain("NameText: 太乙玄功", screen);
            Assert.Contains("TextName: 九转金身", screen);

            screen = game.Run("click ExitBtn");
            Assert.DoesNotContain("Window_ObtainSpell", screen);
            Assert.Contains("TextName: 传功长老", screen);

            game.Run("click BtnInteract@1");
            // The assemble button leaves the learning window and opens the role info window.
            screen = game.Run("click BtnAssem");
            Assert.Contains("WindowBig_RoleInfo", screen);
            Assert.DoesNotContain("Window_ObtainSpell", screen);
            Assert.Empty(game.Errors);
        }
    }

    // The technique before it, and the spell bag at the next login
    [Fact]
    public void ATechniqueWaitsForTheOneBeforeItAndTheLearnedOnesStayLearned()
    {
        using (GameServerStandIn server = Flow.Server())
        {
            // At level 11 the realm is enough, so the second technique is refused for the missing
            // first one instead.
            using (GameSession game = NewGame(server, p => { p.MySect = Sect.SectType.TianJi; p.Level = 11; }))
            {
                game.Run("click BtnSectHub");
                game.Run("click NpcBtn");
                game.Run("click BtnInteract@1");
                game.Run("click BgBtn@2");
                string screen = game.Run("click ObtainBtn");
                Assert.Equal("尚未习得前置功法", Flow.Message(screen));
                game.Run("click MessageBox/BtnOk");

                game.Run("click BgBtn@1");
                game.Run("click ObtainBtn");
                // Two clicks learn the first technique and then the one left on the list, in that
                // order.
                game.Run("click ObtainBtn");
                Assert.Equal("2510,2520", Learned(server));
            }
            // A new session on the same server logs in with the existing role, so BtnEnter goes
            // straight to the lobby.
            using (GameSession game = new GameSession(server.Port))
            {
                Flow.AccountLogin(game, "tester01", "secret99");
                game.Run("click BtnEnter");
                game.Run("click BtnSectHub");
                game.Run("click NpcBtn");
                string screen = game.Run("click BtnInteract@1");
                // With both techniques learned, the elder shows the all-learned text and no detail
                // pane.
                Assert.Contains("TextNull: 长老所传功法你已尽数习得", screen);
                Assert.DoesNotContain("RightBg", screen);
            }
        }
    }
}
