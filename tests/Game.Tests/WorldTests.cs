// Tests of the world hub from the lobby's world entry: the plot dungeons and the fairy
// realm's maps, a map's players, their profile and a challenge, and idle
// travel; then the rules they rest on.
using System;
using System.Text.RegularExpressions;
using Xunit;
using static Flow;

/// <summary>
/// Each test builds its own server and its role through NewGame and Server, both imported from
/// Flow. Each test ends by checking that game.Errors stayed empty.
/// </summary>
public class WorldTests
{
    /// <summary>Visits a partner and waits for the visit's roulette to end; returns the screen then.</summary>
    private static string Visit(GameSession game, string until)
    {
        // The visit window must open before polling starts.
        string screen = game.Run("click BtnVisit");
        Assert.Contains("Window_VisitPartner", screen);
        for (int i = 0; i < 40 && !screen.Contains(until); i++)
        {
            screen = game.Run("wait 0.5");
        }
        Assert.Contains(until, screen);
        return screen;
    }

    /// <summary>The element's lines, down to the next element at its depth or above.</summary>
    private static string Element(string screen, string name)
    {
        // (?m) makes ^ match at every line start. ( *) captures the element's indent, and the
        // lines that follow are kept while they start with that indent plus two spaces. For "  A\n
        // B: 1\n  C\n" with name A, the result is "  A\n    B: 1\n". The \b stops Window_Battle
        // from matching Window_BattleX. The name is used as part of the pattern, so the names
        // passed here are plain letters, digits and underscores. Only the first match is returned.
        Match m = Regex.Match(screen, "(?m)^( *)" + name + "\\b.*\n((\\1  .*\n)*)");
        // On failure, the message carries the whole dump so the missing element can be looked for.
        Assert.True(m.Success, name + " not shown:\n" + screen);
        return m.Value;
    }

    [Fact]
    public void OnAFairyMapThePlayerSeesAnotherPlayersProfileAndChallengesHim()
    {
        using (GameServerStandIn server = Flow.Server())
        {
            // The using block is empty, so this session ends at once. Only tester02's role, with
            // level 20 and the changed spell and pet slots, stays on the server for the next
            // player to meet.
            using (GameSession other = NewGame(server, r =>
            {
                r.Player.Level = 20;
                r.Player.Hero.SpellList.Add(Spell.SpellFetcher.GetSpellByCopy(1010));
                r.Player.SpellList[0] = 1;
                r.Player.PetList[0] = 0;
            }, "tester02", "风清扬"))
            {
            }
            // Level 11 lets TBtnFairyMap open the realm. At the default level it only shows a
            // message, as the locked-realm test below checks.
            using (GameSession game = NewGame(server, r => r.Player.Level = 11))
            {
                string screen = game.Run("click BtnWorld");
                Assert.Contains("Window_SiteHang", screen);
                screen = game.Run("click TBtnFairyMap");
                Assert.Contains("TextTitle: 仙界秘境", screen);
                screen = game.Run("click Window_ChoosePlotDungeon/BtnEnter");
                Assert.Contains("TextMapName: 瑶池仙境", screen);
                Assert.Contains("NameText: 蟠桃园", screen);

                screen = game.Run("click BtnPlayer");
                // Narrowing to the list window keeps matches from other windows out of these
                // checks.
                string list = Element(screen, "Window_FairyMapPlayer");
                Assert.Matches("TextName: 风清扬\n +TextState: 筑基十层", list);
                Assert.Contains("TextName: [幻]云中鹤", list);
                Assert.Contains("TextName: 守山弟子", list);

                // The @ index picks one of several same-named elements. @1 opens 风清扬's entry here
                // and @3 later opens 守山弟子's.
                screen = game.Run("click BgBtn@1");
                Assert.Contains("BtnRoleInfo", Element(screen, "RootBtn"));
                screen = game.Run("click BtnRoleInfo");
                string profile = Element(screen, "Window_OtherRoleInfo");
                Assert.Contains("TextName: 风清扬", profile);
                Assert.Contains("TextName: 烈焰掌", Element(profile, "ItemSpell0"));
                Assert.Contains("TextName: 赤焰狐", Element(profile, "ItemPet0"));
                // The profile opens over the fairy map and does not leave to Window_DungeonMap.
                Assert.DoesNotContain("Window_DungeonMap", screen);
                screen = game.Run("click Window_OtherRoleInfo/BtnExit");
                Assert.Contains("Window_FairyMapPlayer", screen);
                game.Run("click BgBtn@3");
                profile = Element(game.Run("click BtnRoleInfo"), "Window_OtherRoleInfo");
                Assert.Contains("TextName: 守山弟子", profile);
                Assert.Contains("IconHead [image: Icon_Head_1_M]", profile);
                game.Run("click Window_OtherRoleInfo/BtnExit");

                game.Run("click BgBtn@1");
                screen = game.Run("click BtnPK");
                // A battle runs on its own. This polls at most 80 half waits until TextEnd shows
                // that it is over.
                for (int i = 0; i < 80 && !screen.Contains("TextEnd: "); i++)
                {
                    screen = game.Run("wait 0.5");
                }
                Assert.Contains("风清扬", Element(screen, "Window_Battle"));
                screen = game.Run("click EndTBtn");
                Assert.Contains("Window_FairyMapPlayer", screen);
                // The challenge counts as one battle in tester01's career on the server.
                Assert.Equal(1, server.Accounts["tester01"].Roles[0].Player.Career.BattleCount);
                Assert.Empty(game.Errors);
            }
        }
    }

    [Fact]
    public void ThePlayerTravelsAtASiteDoesItsEventAndThenRereadsTheSitesStory()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server))
        {
            string screen = game.Run("click BtnWorld");
            Assert.Contains("TextIncomStone: 灵石:21/分钟", Element(screen, "Part_ItemRiskSite"));
            // Starting travel at the first site closes the world chooser and shows the site being
            // travelled.
            screen = game.Run("click ButtonStartRisk@1");
            Assert.Contains("TextHangSite: 青石镇", screen);
            Assert.DoesNotContain("WindowBig_WorldChoose", screen);
            // Two waits in, the scroll view holds the arrival story and the site's event is
            // offered.
            screen = game.Run("wait 2");
            Assert.Contains("你踏入青石镇", Element(screen, "TextScrollView"));
            Assert.Contains("TextEventName: 山道遇险", screen);

            game.Run("click ButtonDetial");
            screen = game.Run("click BtnStart");
            Assert.Contains("TextCondition: 等级达到1级", screen);
            Assert.Contains("TextIncome0: 灵石", screen);
            // Entering resolves the event at once, with its result and income.
            screen = game.Run("click ButtonEnter");
            Assert.Contains("TextResult: 成功", screen);
            Assert.Contains("TextIncome0: 灵石×200", screen);
            // This is the event's 200 on top of the role's starting gold. The 1200 here and the
            // 1231 in the idle test both point to a start of 1000.
            Assert.Equal(1200, server.Accounts["tester01"].Roles[0].Player.Gold);
            screen = game.Run("click ButtonOK");
            Assert.DoesNotContain("Window_HangEventDetial", screen);
            // A finished event leaves the hang screen, but it stays listed as done under
            // ButtonSiteEvents.
            Assert.DoesNotContain("TextEventName: 山道遇险", screen);
            screen = game.Run("click ButtonSiteEvents");
            Assert.Matches("TextName: 山道遇险\n +TextResult: 已完成", Element(screen, "RootEventItem"));
            Assert.DoesNotContain("Window_HangSiteEvents", game.Run("click ButtonClose"));

            screen = game.Run("click ButtonExit");
            // Back on the world screen, the site's part shows it both as travelling and as
            // travelled.
            Assert.Contains("历练中", Element(screen, "Part_ItemRiskSite"));
            Assert.Contains("已历练", Element(screen, "Part_ItemRiskSite"));
            game.Run("click Window_SiteHang/BtnPlot");
            screen = game.Run("click Window_SiteHang/BtnEnter");
            Assert.Contains("初入仙途，行至青石镇", Element(screen, "Window_HangUpPlot"));
            screen = game.Run("click ButtonExit");
            // After the story has been reread and closed, BtnPlot shows as disabled.
            Assert.Contains("BtnPlot [button, disabled]", Element(screen, "Window_SiteHang"));
            Assert.Empty(game.Errors);
        }
    }

    [Fact]
    public void APartnerMetOnAVisitBecomesAFriendWhoseRewardIsTakenOnce()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server, r => r.Player.Level = 31))
        {
            game.Run("click BtnWorld");
            string screen = game.Run("click BtnPartner");
            // "." doesn't cross a newline, so each ".*\n" skips exactly one line of the dump
            // between the name and the award button.
            Assert.Matches("TextName: 青莲仙子\n.*BtnGetAward \\[button, disabled\\]\n +TextDesc: 青莲仙子云游四方，行踪难觅。", screen);
            Assert.Contains("TextBtnVisit: 寻访（5）", screen);
            Assert.Contains("TextDesc: 　　寻访：选定境界外出寻访", game.Run("click Window_Partner/BtnQA"));
            game.Run("click Window_Introduce/BtnMask");

            screen = Visit(game, "你寻访时遇到");
            Assert.Equal("你寻访时遇到青莲仙子，礼貌性地打了个招呼，略微提升了友好度", Flow.Message(screen));
            screen = game.Run("click BtnOk");
            // Each visit uses one of the counted visits, going from 5 to 4 here. The visit-event
            // test reaches 3 after two visits.
            Assert.Contains("TextBtnVisit: 寻访（4）", screen);
            // Going to travel and back to BtnPartner rebuilds the list, which now shows the award
            // button enabled.
            game.Run("click BtnTravel");
            screen = game.Run("click BtnPartner");
            Assert.Matches("TextName: 青莲仙子\n.*BtnGetAward \\[button\\]\n +TextDesc: 领取奖励", screen);

            screen = game.Run("click BtnGetAward@1");
            Assert.Matches("TextName: 青莲仙子\n.*\n +TextDesc: 生死之交", screen);
            // 1000 start plus a 200 reward gives 1200.
            Assert.Equal(1200, server.Accounts["tester01"].Roles[0].Player.Gold);
            // The disabled button refuses a second click, so the reward is paid once.
            Assert.StartsWith("BtnGetAward@1 is disabled", game.Run("click BtnGetAward@1"));

            // The relations of the group, a child for two partners befriended
            screen = game.Run("click BtnDetial");
            string relation = Element(screen, "Window_Relationship");
            // The second partner of the group is still shown as not befriended.
            Assert.Matches("TextName0: 青莲仙子\n.*\n +TextName1: 赤松子\n +TexNull0: 尚未结交", relation);
            Assert.Empty(game.Errors);
        }
    }

    [Fact]
    public void TheFairyRealmAndThePartnersWaitForTheirRealmsAndASiteLockedStaysClosed()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server))
        {
            string screen = game.Run("click BtnWorld");
            // At the default level, the second site shows an opening demand and its start button
            // refuses the click.
            Assert.Contains("TextOpenDemand: 开放境界：炼气五层", screen);
            Assert.StartsWith("ButtonStartRisk@2 is disabled", game.Run("click ButtonStartRisk@2"));
            screen = game.Run("click TBtnFairyMap");
            Assert.Equal("仙界秘境筑基一层开放", Flow.Message(screen));
            // Dismissing the message leaves the player on Window_SiteHang rather than in the
            // realm.
            Assert.Contains("Window_SiteHang", game.Run("click BtnOk"));
            screen = game.Run("click BtnPartner");
            Assert.Equal("仙友元婴一层开放", Flow.Message(screen));
            game.Run("click BtnOk");
            screen = game.Run("click BtnPlotDung");
            Assert.Contains("TextOpenDemand: 开放境界：炼气五层", Element(screen, "Window_ChoosePlotDungeon"));
            Assert.Empty(game.Errors);
        }
    }

    // The badge of a plot dungeon whose map event's reward waits stays once the tab was seen
    [Fact]
    public void APlotDungeonWhoseMapEventRewardWaitsShowsItsBadge()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server))
        {
            game.Run("click BtnWorld");
            string screen = game.Run("click BtnPlotDung");
            Assert.Contains("TextName: 青竹林", screen);
            // Element keeps each check inside one button's own lines, so a badge under
            // TBtnFairyMap can't satisfy the BtnPlotDung check.
            Assert.Contains("BadgeTips", Element(screen, "BtnPlotDung"));
            Assert.DoesNotContain("BadgeTips", Element(screen, "TBtnFairyMap"));
            Assert.Empty(game.Errors);
        }
    }

    // The income's exp raises the role's level as meditation's does
    [Fact]
    public void IdleTravelPaysTheSitesIncomeForEachMinuteGone()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server))
        {
            game.Run("click BtnWorld");
            game.Run("click ButtonStartRisk@1");
            // If a wait is in seconds, 660 is 11 minutes. 11 × 21 stones a minute is 231, and 1000
            // + 231 gives the 1231 checked below.
            game.Run("wait 660");
            string screen = game.Run("click ButtonSiteEvents");
            Assert.Contains("TextGold: 1231", screen);
            Assert.Contains("TextLevel: 炼气二层", screen);
            Assert.Contains("TextHangSite: 青石镇", screen);
            Assert.Equal(1231, server.Accounts["tester01"].Roles[0].Player.Gold);
            Assert.Empty(game.Errors);
        }
    }

    [Fact]
    public void SwitchingTheTravelSiteAsksFirstAndCancellingKeepsTheTravel()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server, r => r.Player.Level = 5))
        {
            game.Run("click BtnWorld");
            game.Run("click ButtonStartRisk@1");
            game.Run("click ButtonExit");
            string screen = game.Run("click ButtonStartRisk@2");
            // With a site already being travelled, starting another asks first.
            Assert.Equal("当前有地点正在挂机，点击确定后切换挂机地点", Flow.Message(screen));
            screen = game.Run("click BtnCancel");
            // After cancelling, the first site is still being travelled.
            Assert.Contains("历练中", Element(screen, "Part_ItemRiskSite"));
            game.Run("click ButtonStartRisk@2");
            screen = game.Run("click BtnOk");
            Assert.Contains("TextHangSite: 黑风岭", screen);
            Assert.Empty(game.Errors);
        }
    }

    [Fact]
    public void APartnersVisitEventIsFinishedByPayingItsGiftForItsFriendship()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server, r => r.Player.Level = 31))
        {
            game.Run("click BtnWorld");
            game.Run("click BtnPartner");
            Visit(game, "你寻访时遇到");
            game.Run("click BtnOk");
            // The first visit met the partner. This second visit waits until the visit event panel
            // appears.
            string screen = Visit(game, "PanelVisitEvent");
            string panel = Element(screen, "PanelVisitEvent");
            Assert.Contains("TextName: 赤松子", panel);
            Assert.Contains("TextFriendliness: 友情: 0/10", panel);
            Assert.Contains("TextBtnL: 寒暄几句", panel);
            Assert.Contains("TextBtnR: 赠灵石", panel);
            // While the panel is open, BtnVisit is not on screen at all.
            Assert.StartsWith("no element BtnVisit", game.Run("click BtnVisit"));

            screen = game.Run("click BtnR");
            Assert.Contains("你与赤松子的友情度增加了10点", screen);
            Assert.DoesNotContain("PanelVisitEvent", screen);
            // The gift costs 100 stones: 1000 start minus 100 leaves 900. The friendship also
            // fills from 0 to its 10.
            Assert.Contains("TextGold: 900", screen);
            Assert.Equal(900, server.Accounts["tester01"].Roles[0].Player.Gold);
            // Two visits used leave 3 of 5.
            Assert.Contains("TextBtnVisit: 寻访（3）", screen);
            Assert.Empty(game.Errors);
        }
    }
}
