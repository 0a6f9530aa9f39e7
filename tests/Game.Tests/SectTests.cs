// Tests of the sect hub and the windows it opens, from the lobby's sect entry: choosing and
// joining a sect and its demo battle, the sect map with its people and the visits to other sects,
// the sect's activities and notice, and the formation with its level-up and souls; then the rules
// and refusals they rest on.
using System;
using Xunit;

public class SectTests
{
    /// <summary>
    /// A new player in the lobby; with setup, the server changes the new role first and the player
    /// enters the game again in a new run.
    /// </summary>
    private static GameSession NewGame(GameServerStandIn server, Action<GamePlayer> setup = null)
    {
        // Flow.NewGame takes a setup over the server's role record, so the GamePlayer action is
        // wrapped to act on its Player. A null setup passes on as null.
        return Flow.NewGame(server, setup == null ? null : (Action<GameServerStandIn.Role>)(r => setup(r.Player)));
    }

    private static GamePlayer Role(GameServerStandIn server)
    {
        // Setup and assertions both use this server-side record of tester01's first role.
        return server.Accounts["tester01"].Roles[0].Player;
    }

    [Fact]
    public void APlayerWithoutASectWatchesADemoBattleAndJoinsASectFromTheSectHub()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server))
        {
            // A player without a sect gets the sect list. 混沌海 is not listed there, and no ally
            // button is offered.
            string screen = game.Run("click BtnSectHub");
            Assert.Contains("Window_SectList", screen);
            Assert.Contains("TextSectName: 文曲殿", screen);
            Assert.DoesNotContain("混沌海", screen);
            Assert.Contains("TextOpenDemand: 炼气五层开启", screen);
            Assert.DoesNotContain("BtnAlly", screen);

            // @1 picks the first indexed sect button, which opens the detail of 天工宗, the sect
            // joined below.
            screen = game.Run("click Window_SectList/BtnSect@1");
            Assert.Contains("SectNameText: 天工宗", screen);
            // The demo battle runs by itself, so WaitFor holds until its end button appears
            // instead of reading the next screen at once.
            game.Run("click NpcToNpcBtn");
            screen = game.WaitFor("EndTBtn");
            Assert.Contains("TextName: 守山弟子", screen);
            // Ending the demo returns to the sect list with no battle window left, and watching it
            // does not join the sect.
            screen = game.Run("click EndTBtn");
            Assert.DoesNotContain("Window_Battle", screen);
            Assert.Contains("Window_SectList", screen);
            Assert.Equal(Sect.SectType.None, Role(server).MySect);

            // Only this click sets the server's sect. The screen moves to the new sect's map and
            // shows gold at 1200.
            screen = game.Run("click SetSectBtn");
            Assert.Contains("你加入了天工宗", screen);
            Assert.Contains("TextGold: 1200", screen);
            Assert.Contains("Window_SectMap", screen);
            Assert.Contains("TextSectName: 天工宗", screen);
            Assert.Contains("NameText: 传功长老", screen);
            Assert.Equal(Sect.SectType.TianGong, Role(server).MySect);
        }
    }

    [Fact]
    public void AMemberWalksTheSectMapMeetsItsPeopleAndVisitsAnotherSect()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server, p => p.MySect = Sect.SectType.TianJi))
        {
            // The setup stored the sect before re-entry, so the hub opens straight onto that
            // sect's map.
            string screen = game.Run("click BtnSectHub");
            Assert.Contains("TextSectName: 天机阁", screen);
            screen = game.Run("click NpcBtn");
            Assert.Contains("Window_NpcInteract", screen);
            Assert.Contains("TextDesc: 入我门来，当勤修不辍。门中诸事，可至大殿问询。", screen);
            Assert.Contains("TextInteract: 学习", screen);
            screen = game.Run("click BtnClose");
            Assert.Contains("Window_SectMap", screen);
            // Exiting the sect window while the NPC window is open closes both, and the hub is
            // then reopened for the notice check.
            game.Run("click NpcBtn");
            Assert.DoesNotContain("Window_NpcInteract", game.Run("click WindowBig_Sect/BtnExit"));
            game.Run("click BtnSectHub");
            screen = game.Run("click BtnSectNotice");
            // A plain member sees the notice's change button disabled, unlike the titled role in
            // the next test.
            Assert.Contains("BtnChange [button, disabled]", screen);
            game.Run("click BtnMask");

            // Map areas are indexed. The second holds 守山弟子, and the third opens the visit list,
            // which shows other sects but not the player's own.
            screen = game.Run("click BgBtn@2");
            Assert.Contains("NameText: 守山弟子", screen);
            screen = game.Run("click BgBtn@3");
            Assert.Contains("Window_VisitOtherSect", screen);
            Assert.DoesNotContain("TextName: 天机阁", screen);
            Assert.Contains("TextName: 混沌海", screen);
            // A visitor to 混沌海 gets its map without the notice button or 藏经阁.
            screen = game.Run("click ItemVisitSect5/BtnBg");
            Assert.Contains("TextSectName: 混沌海", screen);
            Assert.DoesNotContain("BtnSectNotice", screen);
            Assert.DoesNotContain("藏经阁", screen);
        }
    }

    [Fact]
    public void TheFirstDisciplePublishesTheSectNoticeFromTheSectActivities()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server, p => { p.MySect = Sect.SectType.BaiCao; p.TitleList.Add(2); }))
        {
            // Title 2 in the role's list is the one setup this test adds beyond the sect, and it
            // lets the role publish the notice.
            game.Run("click BtnSectHub");
            string screen = game.Run("click BtnSectNotice");
            Assert.Contains("WindowBig_SectActivity", screen);
            // The notice opens inside the activities window rather than over the map, and the
            // empty notice says only the first disciple can publish.
            Assert.Contains("TextNull: 首席弟子可发布", screen);
            Assert.DoesNotContain("Window_SectMap", screen);

            // The new role is below level ten, so the sect battle is refused. The contest tests
            // below set Level to 10.
            screen = game.Run("click BtnSectBattle");
            Assert.Equal("炼气十层开放", Flow.Message(screen));
            game.Run("click MessageBox/BtnOk");

            // The first click puts the notice into edit mode. After typing, the button reads 确 定,
            // and the second click publishes.
            game.Run("click BtnChange");
            screen = game.Run("type NoticeInput 本月十五大殿议事");
            Assert.Contains("TextBtnChange: 确 定", screen);
            screen = game.Run("click BtnChange");
            Assert.Equal("发布成功", Flow.Message(screen));
            // The published notice carries the publisher's title and role name along with its
            // text.
            Assert.Contains("首席弟子云中鹤发布", screen);
            Assert.Contains("本月十五大殿议事", screen);

            game.Run("click MessageBox/BtnOk");
            // Closing the mask leaves the activities window and returns to the sect map.
            screen = game.Run("click BtnMask");
            Assert.DoesNotContain("WindowBig_SectActivity", screen);
            Assert.Contains("Window_SectMap", screen);
        }
    }

    [Fact]
    public void AMemberLevelsUpTheFormationUntilTheSpiritStonesRunShort()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server, p => { p.MySect = Sect.SectType.TianGong; p.Level = 10; }))
        {
            game.Run("click BtnSectHub");
            // With a sect and level 10, the ally tab offers the formation.
            string screen = game.Run("click BtnAlly");
            Assert.Contains("BtnFormation", screen);
            screen = game.Run("click BtnFormation");
            // A first-tier formation lists its attributes, with slot 0 empty and slot 2 not yet
            // open.
            Assert.Contains("TextLevel: 一阶阵法", screen);
            Assert.Contains("TextAttr00: 力量: 10", screen);
            Assert.Contains("TextChild0: 暂未添加", screen);
            Assert.Contains("TextChild2: 暂未开放", screen);

            screen = game.Run("click BtnFormatSoul");
            Assert.Contains("TextName: 金锋阵魂", screen);
            Assert.Contains("TextState: 未激活", screen);
            game.Run("click Window_FormationSoul/BtnMask");

            // The rise costs 500 gold, and 500 is left afterwards, so the role held 1000 before
            // paying.
            screen = game.Run("click Window_Format/BtnLevelUp");
            Assert.Contains("TextCostGold: 500", screen);
            screen = game.Run("click Window_FormatLevelUp/BtnLevelUp");
            // A paid rise closes the dialog, redraws the tier and stores FormatId 2 on the server.
            Assert.DoesNotContain("Window_FormatLevelUp", screen);
            Assert.Contains("TextLevel: 二阶阵法", screen);
            Assert.Contains("TextGold: 500", screen);
            Assert.Equal(2, Role(server).Format.FormatId);

            game.Run("click Window_Format/BtnLevelUp");
            screen = game.Run("click Window_FormatLevelUp/BtnLevelUp");
            Assert.Equal("灵石不足", Flow.Message(screen));
            Assert.Equal(2, Role(server).Format.FormatId);
        }
    }

    [Fact]
    public void TheSectActivitiesShowTheSacredLandStandingsAndNoRewardBeforeTheContest()
    {
        using (GameServerStandIn server = Flow.Server())
        {
            // Pinning the server's clock makes the contest state the same on every run.
            server.FollowClock(() => 0, 1797249600000L); // a Monday noon, far from the weekend's contest
            using (GameSession game = NewGame(server, p => { p.MySect = Sect.SectType.QingQiu; p.Level = 10; }))
            {
                game.Run("click BtnSectHub");
                game.Run("click BtnSectNotice");
                string screen = game.Run("click BtnSectBattle");
                Assert.Contains("Window_PVPResMapInfo", screen);
                Assert.DoesNotContain("Window_SectNotice", screen);
                Assert.Contains("TextName: 谪仙楼", screen);
                // Before any contest, the standings show 谪仙楼 holding 100.00%.
                Assert.Contains("TextNum: 100.00%", screen);
                Assert.Contains("Text: 未开启", screen);
                // One second of game time lets the countdown text appear; the first screen does
                // not hold it.
                screen = game.Run("wait 1");
                Assert.Contains("TextActivityTime: 离下次活动开始还剩", screen);

                // The reward is refused because the contest has not opened yet, unlike the
                // closed-contest case below.
                screen = game.Run("click TBtnReward");
                Assert.Equal("活动尚未开启", Flow.Message(screen));
            }
        }
    }

    // The reward of a contest that has closed
    [Fact]
    public void AfterTheContestClosesAMemberTakesItsSectRewardOnce()
    {
        using (GameServerStandIn server = Flow.Server())
        {
            server.FollowClock(() => 0, 1797713970000L); // a Saturday 20:59:30, half a minute before the contest closes
            using (GameSession game = NewGame(server, p => { p.MySect = Sect.SectType.QingQiu; p.Level = 10; }))
            {
                game.Run("click BtnSectHub");
                game.Run("click BtnSectNotice");
                string screen = game.Run("click BtnSectBattle");
                // While the contest still runs, the reward state reads as unclaimable, and three
                // entries remain for the week.
                Assert.Contains("Text: 无法领奖", screen);
                Assert.Contains("TextEnterNum: 本周剩余进入次数：3", screen);
                Assert.Equal("活动尚未结束，请结束后再来领取奖励", Flow.Message(game.Run("click TBtnReward")));
                game.Run("click MessageBox/BtnOk");

                // Sixty-one seconds of game time pass the close, which was thirty seconds away.
                // The windows are then reopened to show the new state.
                game.Run("wait 61");
                game.Run("click BtnNotice");
                screen = game.Run("click BtnSectBattle");
                Assert.Contains("Text: 领奖", screen);
                screen = game.Run("click TBtnReward");
                // Claiming pays 1000 spirit stones and marks the reward as taken, so a second
                // click is refused.
                Assert.Contains("你获得了圣地争夺战门派奖励", screen);
                Assert.Contains("灵石×1000", screen);
                Assert.Contains("Text: 已领取", screen);
                Assert.Equal("你已经领取过奖励", Flow.Message(game.Run("click TBtnReward")));
            }
        }
    }
}
