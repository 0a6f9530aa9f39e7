// Tests of the allies (盟友) (JOBS group H), from the sect hub's ally tab: the development list and
// its start, the development's events, keeping or discarding a later development, the ally's
// information tabs, comprehending and forgetting spells; then the rules and refusals they rest on.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

public class ChildTests
{
    /// <summary>A new player of a sect at the formation's level (10: the sect hub's ally tab opens there), in the lobby; with setup, the server changes the new role further.</summary>
    private static GameSession NewGame(GameServerStandIn server, Action<GameServerStandIn.Role> setup = null)
    {
        // Sect and level are set before the caller's setup runs, so a setup may raise the level
        // further (RaisedAllyAtLevel11 sets 11) or override either; a level already above 10 is
        // kept as it is.
        return Flow.NewGame(server, role =>
        {
            role.Player.MySect = Sect.SectType.TianGong;
            if (role.Player.Level < 10)
            {
                role.Player.Level = 10;
            }
            setup?.Invoke(role);
        });
    }

    /// <summary>From the lobby through the sect hub's ally tab to its page (BtnChild or BtnChildTravel); returns the screen.</summary>
    private static string Allies(GameSession game, string page)
    {
        // Each navigation helper expects the session to start in the lobby and returns only the
        // screen of its last click.
        game.Run("click BtnSectHub");
        game.Run("click BtnAlly");
        return game.Run("click " + page);
    }

    /// <summary>From the lobby through the daily activities to the allies' tower; returns the screen.</summary>
    private static string Tower(GameSession game)
    {
        game.Run("click BtnActivity");
        return game.Run("click BtnChildTower");
    }

    /// <summary>An ally already raised: 青竹 (Child 1) at level 1 with every attribute at 60.</summary>
    private static void RaisedAlly(GameServerStandIn.Role role)
    {
        // Index 1 with state Develop makes the ally count as already raised, so its detail button
        // is enabled and no development story is needed first.
        ChildData data = new ChildData(1, Child.DevelopState.Develop) { BirthIdx = 101, DispositionIdx = 201, FateIdx = 301, NatureIdx = 1 };
        // Every attribute in ChildProms is set to 60, so the score and combat stats the
        // information test expects come from known values.
        foreach (PromType prom in GameServerStandIn.ChildProms)
        {
            data.PromDic[prom] = 60;
        }
        role.Player.Child.SetChild(data);
    }

    /// <summary>The element's lines, down to the next element at its depth or above.</summary>
    private static string Element(string screen, string name)
    {
        // (?m) makes ^ match at each line; group 1 captures the element's indent, (?!\w) keeps a
        // name from matching a longer one that starts with it, and the repeated group takes only
        // following lines indented at least two more spaces. For "  A\n    B\n  C\n",
        // Element(screen, "A") returns "  A\n    B\n" and stops at C. Only the first match is
        // used, so among clones it is the first one.
        Match m = Regex.Match(screen, "(?m)^( *)" + Regex.Escape(name) + "(?!\\w).*\n((\\1  .*\n)*)");
        // The whole screen goes into the failure message, so a missing element can be seen.
        Assert.True(m.Success, name + " not shown:\n" + screen);
        return m.Value;
    }

    /// <summary>Chooses the event's option (the first unless told) and goes on, for each of the rounds.</summary>
    private static string ChooseOptions(GameSession game, int rounds, int option = 1)
    {
        // With rounds at 0, the loop never runs and null is returned.
        string screen = null;
        for (int i = 0; i < rounds; i++)
        {
            // The option is picked by the @n suffix on the clone name. BtnContinue is skipped
            // after the last round because the screen there is the result (a message or the
            // compare window). For 3 rounds the clicks are: option, continue, option, continue,
            // option.
            screen = game.Run("click Part_ChildDevepOption(Clone)@" + option);
            if (i < rounds - 1)
            {
                screen = game.Run("click BtnContinue");
            }
        }
        return screen;
    }

    [Fact]
    public void TheAllyListShowsEachAllysStateAndADevelopmentStartsForJade()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server))
        {
            // A new player has no stored ally, so the first one shows an unknown fate and a
            // disabled detail button, while a later ally is still locked.
            string screen = Allies(game, "BtnChild");
            string first = Element(screen, "Part_ItemChild(Clone)");
            Assert.Contains("TextName: 青竹", first);
            Assert.Contains("TextFate: 未知", first);
            Assert.Contains("BtnDetial [button, disabled]", first);
            Assert.Contains("TextBtnDevelop: 开始培养", first);
            Assert.Contains("TextBtnDevelop: 暂未解锁", screen);

            // The prompt shows both prices. Paying with jade takes 20 of the starting 100, and the
            // 80 left is checked on screen and in the server's stored player.
            screen = game.Run("click BtnDevelop@1");
            Assert.Contains("TextMsg: 是否花费仙玉或潜能培养盟友？", screen);
            Assert.Contains("TextPotential: 100", screen);
            Assert.Contains("TextDiamond: 20", screen);
            screen = game.Run("click BtnUseDiamond");
            // The list panel gives way to the development window, which begins at round 1 of 3
            // with the birth event.
            Assert.DoesNotContain("PanelChildList", screen);
            Assert.Contains("TextTurn: 当前轮次：1/3", screen);
            Assert.Contains("事件：降生", screen);
            Assert.Contains("TextDiamond: 80", screen);
            Assert.Equal(80, server.Accounts["tester01"].Roles[0].Player.Diamond);
            Assert.Empty(game.Errors);
        }
    }

    [Fact]
    public void TheDevelopmentStoryGoesThroughItsEventsAndMakesTheAlly()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server))
        {
            Allies(game, "BtnChild");
            game.Run("click BtnDevelop@1");
            game.Run("click BtnUseDiamond");
            // An option first shows its result, a birth trait and a graded attribute, with a
            // continue button before the next round opens.
            string screen = game.Run("click Part_ChildDevepOption(Clone)@1");
            Assert.Contains("抉择：灵气入体", screen);
            Assert.Contains("TextBirth: 灵气入体", screen);
            Assert.Contains("TextAttr2: 良好", screen);
            Assert.Contains("BtnContinue [button]", screen);
            screen = game.Run("click BtnContinue");
            Assert.Contains("TextTurn: 当前轮次：2/3", screen);
            Assert.Contains("事件：拜师", screen);

            // The last two rounds end in a completion message. After it, the ally is stored under
            // index 1 and the list offers a second development.
            screen = ChooseOptions(game, 2);
            Assert.Equal("已完成培养", Flow.Message(screen));
            screen = game.Run("click MessageBox/BtnOk");
            string first = Element(screen, "Part_ItemChild(Clone)");
            Assert.Contains("TextFate: 顺天而行", first);
            Assert.Contains("TextBtnDevelop: 再次培养", first);
            Assert.True(server.Accounts["tester01"].Roles[0].Player.Child.ChildDic.ContainsKey(1));
            Assert.Empty(game.Errors);
        }
    }

    // Two developments of other choices give other attributes and roots
    [Fact]
    public void ALaterDevelopmentIsComparedAndReplacesTheAllysAttributes()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server))
        {
            Allies(game, "BtnChild");
            game.Run("click BtnDevelop@1");
            game.Run("click BtnUseDiamond");
            // The first development picks option 1 in every round and the second picks option 2,
            // so the compare window sets the kept attributes (left column) against the new ones
            // (right column).
            ChooseOptions(game, 3);
            game.Run("click MessageBox/BtnOk");
            Assert.Contains("TextMsg: 是否花费仙玉或潜能再次培养盟友？", game.Run("click BtnDevelop@1"));
            game.Run("click BtnUseDiamond");
            string screen = ChooseOptions(game, 3, 2);
            string compare = Element(screen, "Window_ChildCompare");
            Assert.Contains("TextAttr02: 体魄:  良好                 普通", compare);
            Assert.Contains("TextAttr00: 力量:  普通                 良好", compare);
            Assert.Contains("TextAttr13: 坚韧:  普通                 良好", compare);
            Assert.Contains("TextAttr20: 灵根:  金系上品                 木系上品", compare);

            // After the confirmed replacement, the stored values follow the right column:
            // constitution becomes 50 where it read 普通, and strength 75 where it read 良好.
            Assert.Equal("替换后盟友原有资质将被新的资质取代，是否替换？", Flow.Message(game.Run("click BtnReplace")));
            screen = game.Run("click MessageBox/BtnOk");
            Assert.DoesNotContain("Window_ChildCompare", screen);
            Assert.Contains("TextFate: 上善若水", Element(screen, "Part_ItemChild(Clone)"));
            ChildData ally = server.Accounts["tester01"].Roles[0].Player.Child.ChildDic[1];
            Assert.Equal(50, ally.GetPromValue(PromType.Con));
            Assert.Equal(75, ally.GetPromValue(PromType.Str));
            Assert.Empty(game.Errors);
        }
    }

    [Fact]
    public void TheAllysInformationShowsItsBaseAttributesAndCombatStatsByTab()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server, RaisedAlly))
        {
            Allies(game, "BtnChild");
            // The information window opens on its base attribute tab, and the score there comes
            // from the attributes RaisedAlly set.
            string screen = game.Run("click BtnDetial@1");
            string info = Element(screen, "Window_ChildInfo");
            Assert.Contains("TextName: 青竹【炼气】", info);
            Assert.Contains("TextPoint: 评分：660", info);
            Assert.Contains("TextBirth: 出生：灵气入体", info);
            Assert.Contains("TextDisposition: 心性：勤学苦练", info);
            Assert.Contains("TextNature: 性格：沉稳", info);
            Assert.Contains("TextSoul: 灵根：金系上品  土系上品", info);
            Assert.Contains("TextAttr10: 命中: 普通", info);

            // The detail tab hides the base panel and shows combat stats instead of grades.
            info = Element(game.Run("click BtnDetailAttr"), "Window_ChildInfo");
            Assert.DoesNotContain("PanelBaseAttr", info);
            Assert.Contains("TextStr: 力量: 69", info);
            Assert.Contains("TextHp: 生命: 400", info);

            // Going back closes only the information window and leaves the ally list underneath.
            screen = game.Run("click Window_ChildInfo/BtnBack");
            Assert.DoesNotContain("Window_ChildInfo", screen);
            Assert.Contains("PanelChildList", screen);
            Assert.Empty(game.Errors);
        }
    }

    [Fact]
    public void TheAllyComprehendsASpellFreeThenForJade()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server, RaisedAlly))
        {
            Allies(game, "BtnChild");
            game.Run("click BtnDetial@1");
            // The first comprehension of the day is free and costs no jade. After it the button
            // becomes a paid one at 20 jade, which the second comprehension takes after a
            // confirmation, leaving 100 minus 20, so 80.
            string screen = game.Run("click BtnSkill");
            Assert.Contains("TextFreeCount: 今日免费领悟次数：1", screen);
            screen = game.Run("click BtnObtainSpell");
            Assert.Equal("青竹成功领悟了功法：烈焰掌", Flow.Message(screen));
            screen = game.Run("click MessageBox/BtnOk");
            Assert.Contains("TextName: 烈焰掌", Element(screen, "RootSpellItem"));
            Assert.Contains("Text: 仙玉领悟", Element(screen, "BtnObtainSpell"));
            Assert.Contains("TextCostDiamond: 20", screen);

            Assert.Equal("是否花费20仙玉领悟盟友技能？", Flow.Message(game.Run("click BtnObtainSpell")));
            screen = game.Run("click MessageBox/BtnOk");
            Assert.Equal("青竹成功领悟了功法：玄冰诀", Flow.Message(screen));
            Assert.Equal(80, server.Accounts["tester01"].Roles[0].Player.Diamond);
            Assert.Empty(game.Errors);
        }
    }

    [Fact]
    public void TheAllyForgetsOneSpellForJadeOrAllOfThem()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server, role =>
        {
            RaisedAlly(role);
            // The ally starts with spells 1010, 1020 and 1030 already known, and Btn@1 selects the
            // first one listed.
            role.Player.Child.ChildDic[1].SpellList.AddRange(new[] { 1010, 1020, 1030 });
        }))
        {
            Allies(game, "BtnChild");
            game.Run("click BtnDetial@1");
            game.Run("click BtnSkill");
            string screen = game.Run("click Btn@1");
            Assert.Contains("TextSpellDesc: 掌心聚火", screen);
            Assert.Contains("TextDiscardCost: 10", screen);
            // Forgetting one spell costs 10 jade (100 to 90) and removes only that spell from the
            // list. The others stay until forget-all clears the server's spell list and disables
            // its own button.
            Assert.Equal("是否花费10仙玉遗忘该技能？", Flow.Message(game.Run("click BtnDiscard")));
            screen = game.Run("click MessageBox/BtnOk");
            Assert.DoesNotContain("烈焰掌", Element(screen, "RootSpellItem"));
            Assert.Contains("TextName: 玄冰诀", Element(screen, "RootSpellItem"));
            Assert.Equal(90, server.Accounts["tester01"].Roles[0].Player.Diamond);

            Assert.Equal("是否全部遗忘盟友技能？", Flow.Message(game.Run("click BtnDiscardAll")));
            screen = game.Run("click MessageBox/BtnOk");
            Assert.DoesNotContain("TextName:", Element(screen, "RootSpellItem"));
            Assert.Contains("BtnDiscardAll [button, disabled]", screen);
            Assert.Empty(server.Accounts["tester01"].Roles[0].Player.Child.ChildDic[1].SpellList);
            Assert.Empty(game.Errors);
        }
    }

    [Fact]
    public void TheRiskyOptionEndsTheDevelopmentInDeathAndBackGoesToTheList()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server))
        {
            Allies(game, "BtnChild");
            game.Run("click BtnDevelop@1");
            game.Run("click BtnUseDiamond");
            // Option 4 of the birth event ends in failure. Going back shows the first ally
            // unstarted again, and the server stores no ally at all.
            string screen = game.Run("click Part_ChildDevepOption(Clone)@4");
            Assert.Contains("TextDesc: 　　一道天雷落下，婴孩未能熬过此劫。", Element(screen, "PanelFailed"));
            screen = game.Run("click PanelFailed/BtnBack");
            Assert.DoesNotContain("PanelFailed", screen);
            Assert.Contains("TextBtnDevelop: 开始培养", Element(screen, "Part_ItemChild(Clone)"));
            // An empty ally dictionary shows that a failed development stores nothing, unlike a
            // finished one.
            Assert.Empty(server.Accounts["tester01"].Roles[0].Player.Child.ChildDic);
            Assert.Empty(game.Errors);
        }
    }

    [Fact]
    public void ReLoginAsAnotherAccountShowsNoneOfThePreviousRolesAllies()
    {
        using (GameServerStandIn server = Flow.Server())
        {
            // The second account and its role are created and that session closed first, so the
            // account exists when the first player switches to it.
            Flow.NewGame(server, r => { r.Player.MySect = Sect.SectType.TianGong; r.Player.Level = 10; }, "tester02", "风清扬").Dispose();
            using (GameSession game = NewGame(server))
            {
                Allies(game, "BtnChild");
                game.Run("click BtnDevelop@1");
                // A development is left open at round 1. After re-login as tester02, the page must
                // show no round and an unstarted first ally, so nothing of the previous role
                // carries into the new session.
                Assert.Contains("TextTurn: 当前轮次：1/3", game.Run("click BtnUseDiamond"));
                game.Run("click BtnSystem");
                game.Run("click BtnReLogin");
                Flow.AccountLogin(game, "tester02", "secret99");
                game.Run("click BtnEnter");
                string screen = Allies(game, "BtnChild");
                Assert.DoesNotContain("TextTurn", screen);
                Assert.Contains("TextBtnDevelop: 开始培养", Element(screen, "Part_ItemChild(Clone)"));
                Assert.Empty(game.Errors);
            }
        }
    }

    [Fact]
    public void AnAllyOfOneRoundIsNotOpenAndPotentialShortIsRefused()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server))
        {
            Allies(game, "BtnChild");
            // The message box is closed before the next click. Paying with potential is refused
            // for lack of it, and jade stays at 100 because neither refusal charges anything.
            Assert.Equal("暂未开放", Flow.Message(game.Run("click BtnDevelop@2")));
            game.Run("click MessageBox/BtnOk");
            game.Run("click BtnDevelop@1");
            Assert.Equal("潜能不足", Flow.Message(game.Run("click BtnUsePotential")));
            Assert.Equal(100, server.Accounts["tester01"].Roles[0].Player.Diamond);
        }
    }

    /// <summary>A raised ally and a role at level 11, whom the ally may level up under.</summary>
    private static void RaisedAllyAtLevel11(GameServerStandIn.Role role)
    {
        // The role is raised to 11 because at level 10 the level-up is refused.
        RaisedAlly(role);
        role.Player.Level = 11;
    }

    [Fact]
    public void AnExpeditionStartsAtTheFreeSiteWithItsIncomeLockedIn()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server, RaisedAlly))
        {
            // The first site shown is the free one, with rates per minute. Another site on the
            // same screen offers a higher experience rate.
            Allies(game, "BtnChildTravel");
            string screen = game.Run("click BtnTavel");
            string free = Element(screen, "Part_ItemChildTravel(Clone)");
            Assert.Contains("TextSiteName: 枯木林", free);
            Assert.Contains("TextExp: 经验：2/分钟", free);
            Assert.Contains("TextPotential: 潜能：1/分钟", free);
            Assert.Contains("TextExp: 经验：4/分钟", screen);

            // Once confirmed, the site shows a countdown from ten minutes; the pattern also allows
            // 09:5x for the few seconds before the screen is read. A disabled start button shows
            // that no second expedition can start meanwhile.
            Assert.Equal("开始探险后收益不会变化，是否开始探险?", Flow.Message(game.Run("click BtnStart@1")));
            screen = game.Run("click MessageBox/BtnOk");
            free = Element(screen, "Part_ItemChildTravel(Clone)");
            Assert.Contains("RemainTime", free);
            Assert.Matches("TextFinishTime: 00:(10:00|09:5\\d)", free);
            Assert.Contains("BtnStart [button, disabled]", screen);
            Assert.Empty(game.Errors);
        }
    }

    [Fact]
    public void AFinishedExpeditionPaysItsExpAndPotential()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server, RaisedAlly))
        {
            Allies(game, "BtnChildTravel");
            game.Run("click BtnTavel");
            game.Run("click BtnStart@1");
            game.Run("click MessageBox/BtnOk");
            // An hour of game time runs well past the ten-minute expedition. The travel tab is
            // reopened from the level tab before its badges are checked.
            game.Run("wait 3600");
            game.Run("click BtnLevel");
            string screen = game.Run("click BtnTavel");
            Assert.Contains("BadgeTips", Element(screen, "BtnFinish"));
            Assert.Contains("BadgeTips", Element(screen, "BtnTavel"));
            // Finishing pays 60 potential, shown in the reward text and stored on the server, and
            // removes the countdown.
            screen = game.Run("click BtnFinish");
            Assert.Contains("获得 潜能×60", screen);
            Assert.DoesNotContain("RemainTime", Element(screen, "Part_ItemChildTravel(Clone)"));
            Assert.Equal(60, server.Accounts["tester01"].Roles[0].Player.Potential);
            Assert.Empty(game.Errors);
        }
    }

    [Fact]
    public void ALevelUpStartsForItsCostAndCountsDown()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server, RaisedAllyAtLevel11))
        {
            // The level-up costs 200 spirit stones, taken at once when it starts (1000 to 800).
            // The item then shows a remaining time and a finish button.
            string screen = Allies(game, "BtnChildTravel");
            string item = Element(screen, "Part_ItemChildLevelUp(Clone)");
            Assert.Contains("TextName: 青竹 / 炼气", item);
            Assert.Contains("TextCost: 灵石×200", item);
            screen = game.Run("click BtnLevelUp@1");
            item = Element(screen, "Part_ItemChildLevelUp(Clone)");
            Assert.Contains("BtnFinish [button]", item);
            Assert.Contains("剩余时间：", item);
            Assert.Contains("TextGold: 800", screen);
            Assert.Equal(800, server.Accounts["tester01"].Roles[0].Player.Gold);
            Assert.Empty(game.Errors);
        }
    }

    [Fact]
    public void ALevelUpIsSpedUpForJade()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server, RaisedAllyAtLevel11))
        {
            Allies(game, "BtnChildTravel");
            game.Run("click BtnLevelUp@1");
            // Only the start and end of the speed-up message are fixed, so its price is left
            // unchecked; the test only checks that jade fell below 100 and the ally reached level
            // 2.
            string message = Flow.Message(game.Run("click BtnFinish"));
            Assert.StartsWith("是否花费", message);
            Assert.EndsWith("仙玉加速完成盟友升级？", message);
            string screen = game.Run("click MessageBox/BtnOk");
            Assert.Contains("青竹境界提升至筑基", screen);
            Assert.Contains("TextName: 青竹 / 筑基", Element(screen, "Part_ItemChildLevelUp(Clone)"));
            Assert.Equal(2, server.Accounts["tester01"].Roles[0].Player.Child.ChildDic[1].Level);
            Assert.True(server.Accounts["tester01"].Roles[0].Player.Diamond < 100);
            Assert.Empty(game.Errors);
        }
    }

    [Fact]
    public void AFinishedLevelUpShowsItsBadgeAndEndsFree()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server, RaisedAllyAtLevel11))
        {
            Allies(game, "BtnChildTravel");
            game.Run("click BtnLevelUp@1");
            // Waiting ten minutes lets the level-up end by itself. The item, reached by switching
            // tabs, shows as done with a badge, and finishing it then leaves jade at 100.
            game.Run("wait 600");
            game.Run("click BtnTavel");
            string screen = game.Run("click BtnLevel");
            string item = Element(screen, "Part_ItemChildLevelUp(Clone)");
            Assert.Contains("Text: 完成", item);
            Assert.Contains("BadgeTips", item);
            screen = game.Run("click BtnFinish");
            Assert.Contains("青竹境界提升至筑基", screen);
            Assert.Equal(100, server.Accounts["tester01"].Roles[0].Player.Diamond);
            Assert.Empty(game.Errors);
        }
    }

    [Fact]
    public void AnAllyMayNotLevelUpWithinTenLevelsOfTheRole()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server, RaisedAlly))
        {
            Allies(game, "BtnChildTravel");
            // With the role still at level 10, the level-up is refused before any spirit stones
            // are taken, so gold stays at 1000.
            Assert.Equal("盟友境界不能超过玩家境界", Flow.Message(game.Run("click BtnLevelUp@1")));
            Assert.Equal(1000, server.Accounts["tester01"].Roles[0].Player.Gold);
        }
    }

    /// <summary>Three strong allies (1, 4 and 5) raised; with team, they make the tower's team.</summary>
    private static Action<GameServerStandIn.Role> TowerAllies(GameServerStandIn server, bool team)
    {
        return role =>
        {
            foreach (int idx in new[] { 1, 4, 5 })
            {
                ChildData data = new ChildData(idx, Child.DevelopState.Develop);
                foreach (PromType prom in GameServerStandIn.ChildProms)
                {
                    data.PromDic[prom] = 3000;
                }
                role.Player.Child.SetChild(data);
                if (team)
                {
                    // The next team place is the dictionary's current count, so allies 1, 4 and 5
                    // take places 0, 1 and 2 in that order.
                    server.GetChildState(role).Tower.ChildTeamDic[server.GetChildState(role).Tower.ChildTeamDic.Count] = new ChildTowerData { Id = idx };
                }
            }
        };
    }

    /// <summary>Fights the battle the button starts to its end; returns the battle window.</summary>
    private static string Battle(GameSession game, string button)
    {
        string screen = game.Run("click " + button);
        // Waits in half-second steps, at most 80 of them (40 seconds of game time), until the end
        // text appears; if it never does, the battle window of the last wait is returned.
        for (int i = 0; i < 80 && !screen.Contains("TextEnd: "); i++)
        {
            screen = game.Run("wait 0.5");
        }
        return Element(screen, "Window_Battle");
    }

    [Fact]
    public void TheTowerTeamTakesAnAllyInEachPlace()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server, TowerAllies(server, false)))
        {
            string screen = Tower(game);
            string first = Element(screen, "Part_ChildTowerState(Clone)");
            // Without a team, the first place shows as vacant and starting is disabled.
            Assert.Contains("TextTitle: 先锋", first);
            Assert.Contains("TextNull: 空缺", first);
            Assert.Contains("Text: 上阵", first);
            Assert.Contains("BtnStart [button, disabled]", screen);

            screen = game.Run("click BtnSet@1");
            Assert.Contains("TextName: 青竹", Element(screen, "Window_ChildTowerList"));
            screen = game.Run("click Window_ChildTowerList/BtnBattle@1");
            Assert.DoesNotContain("Window_ChildTowerList", screen);
            first = Element(screen, "Part_ChildTowerState(Clone)");
            Assert.Contains("TextName: 青竹", first);
            Assert.Contains("TextHP: 生命：100%", first);
            Assert.Contains("Text: 更换", first);
            // An ally already placed is no longer offered for the next place.
            screen = game.Run("click BtnSet@2");
            Assert.DoesNotContain("青竹", Element(screen, "Window_ChildTowerList"));
            Assert.Empty(game.Errors);
        }
    }

    [Fact]
    public void TheTowerExpeditionSetsOutWithAFullTeam()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server, TowerAllies(server, true)))
        {
            Tower(game);
            // Setting out needs a confirmation and locks the team. Wave one then shows with its
            // reward, and the set buttons are gone.
            Assert.Equal("出征后不能更换阵容，是否出征？", Flow.Message(game.Run("click BtnStart")));
            string screen = game.Run("click MessageBox/BtnOk");
            Assert.Contains("TextTitle: 第一波", screen);
            Assert.Contains("TextReward: 灵石×100", screen);
            Assert.Contains("TextState: 出战中", screen);
            Assert.DoesNotContain("BtnSet", screen);
            Assert.Empty(game.Errors);
        }
    }

    [Fact]
    public void EachTowerBattleIsFoughtByTheTeamAndPassesTheWave()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server, TowerAllies(server, true)))
        {
            Tower(game);
            game.Run("click BtnStart");
            game.Run("click MessageBox/BtnOk");
            // Only the allies fight, so the role's own name never appears in the battle. Winning
            // wave one pays 100 spirit stones (1000 to 1100), moves on to wave two and leaves the
            // ally wounded but alive, at 10 to 99 percent health by the pattern.
            string battle = Battle(game, "BtnBattle");
            Assert.Contains("TextName: 青竹", Element(battle, "MyPart_BattleRole"));
            Assert.DoesNotContain("云中鹤", battle);
            string screen = game.Run("click EndTBtn");
            Assert.Contains("TextTitle: 第二波", screen);
            Assert.Contains("TextReward: 灵石×200", screen);
            Assert.Contains("TextGold: 1100", screen);
            Assert.Matches("TextHP: 生命：[1-9]\\d%", Element(screen, "Part_ChildTowerState(Clone)"));
            Assert.Equal(1100, server.Accounts["tester01"].Roles[0].Player.Gold);
            Assert.Empty(game.Errors);
        }
    }

    [Fact]
    public void AfterTheLastWaveTheRankingShowsAndTheSeasonRewardIsTaken()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server, TowerAllies(server, true)))
        {
            // The server's tower state is set to a started challenge at wave index 2, so one
            // battle reaches the ranking.
            server.GetChildState(server.Accounts["tester01"].Roles[0]).Tower.IsStartChallenge = true;
            server.GetChildState(server.Accounts["tester01"].Roles[0]).Tower.CurTowerIndex = 2;
            Tower(game);
            Battle(game, "BtnBattle");
            string rank = Element(game.Run("click EndTBtn"), "Window_ChildTowerRank");
            Assert.Contains("TextMyRank: 我的排名：1", rank);
            Assert.Contains("TextReward: 仙玉×50", rank);
            // Taking the season reward adds 50 jade (100 to 150) and leaves no reward to take.
            string screen = game.Run("click BtnGetReward");
            Assert.Contains("TextReward: 无", Element(screen, "Window_ChildTowerRank"));
            Assert.Equal(150, server.Accounts["tester01"].Roles[0].Player.Diamond);
            Assert.Empty(game.Errors);
        }
    }

    [Fact]
    public void ATowerChallengeOfAHigherRankFightsTheRivalsTeamAndTakesItsRank()
    {
        using (GameServerStandIn server = Flow.Server())
        {
            // The rival places one raised ally in the tower first, so that account already holds
            // first rank. Its session is closed before the player's opens.
            using (GameSession rival = Flow.NewGame(server, role =>
            {
                role.Player.MySect = Sect.SectType.TianGong;
                role.Player.Level = 10;
                RaisedAlly(role);
            }, "tester02", "风清扬"))
            {
                Tower(rival);
                rival.Run("click BtnSet@1");
                rival.Run("click Window_ChildTowerList/BtnBattle@1");
            }
            using (GameSession game = NewGame(server, TowerAllies(server, true)))
            {
                server.GetChildState(server.Accounts["tester01"].Roles[0]).Tower.IsStartChallenge = true;
                server.GetChildState(server.Accounts["tester01"].Roles[0]).Tower.CurTowerIndex = 2;
                Tower(game);
                Battle(game, "BtnBattle");
                string rank = Element(game.Run("click EndTBtn"), "Window_ChildTowerRank");
                Assert.Contains("TextMyRank: 我的排名：2", rank);
                Assert.Contains("TextRemainNum: 挑战次数：5", rank);
                // The player starts second with 5 challenges, and the rival's row offers a battle.
                // Winning it swaps the ranks, uses one challenge and removes the rival's battle
                // button.
                Assert.Matches("TextName: 风清扬\n(.*\n)*? +BtnBattle \\[button\\]", Element(rank, "ItemRoot"));

                rank = Element(game.Run("click ItemRoot/BtnBattle"), "Window_ChildTowerRank");
                Assert.Contains("TextMyRank: 我的排名：1", rank);
                Assert.Contains("TextRemainNum: 挑战次数：4", rank);
                Assert.DoesNotContain("BtnBattle", Element(rank, "ItemRoot"));
                Assert.Empty(game.Errors);
            }
        }
    }

    // An ally whose partner is befriended is unlocked when the player comes back
    [Fact]
    public void AnAllyUnlockedByAFriendshipIsOpenAfterTheNextLogin()
    {
        using (GameServerStandIn server = Flow.Server())
        {
            // The role is raised to 31 before the world partner visit. The visit takes game time,
            // so the loop waits in half-second steps, at most 40, for its message.
            using (GameSession game = NewGame(server, role => role.Player.Level = 31))
            {
                game.Run("click BtnWorld");
                game.Run("click BtnPartner");
                string screen = game.Run("click BtnVisit");
                for (int i = 0; i < 40 && Flow.Message(screen) == null; i++)
                {
                    screen = game.Run("wait 0.5");
                }
                Assert.StartsWith("你寻访时遇到青莲仙子", Flow.Message(screen));
            }
            // A new session logs in to the existing account without creating a role, and the
            // server is given that session's engine seconds before the ally page is read.
            using (GameSession game = new GameSession(server.Port))
            {
                Flow.AccountLogin(game, "tester01", "secret99");
                game.Run("click BtnEnter");
                server.FollowClock(game.EngineSeconds);
                string screen = Allies(game, "BtnChild");
                // The third ally now offers a development, and starting it records index 3 as the
                // server's current development.
                Assert.Matches("TextName: 灵犀\n(.*\n)*? +TextBtnDevelop: 开始培养", screen);
                game.Run("click BtnDevelop@3");
                screen = game.Run("click BtnUseDiamond");
                Assert.Contains("TextTurn: 当前轮次：1/3", screen);
                Assert.Equal(3, server.GetChildState(server.Accounts["tester01"].Roles[0]).Develop.ChildIdx);
                Assert.Empty(game.Errors);
            }
        }
    }
}
