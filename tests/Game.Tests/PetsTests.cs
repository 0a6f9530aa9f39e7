// Tests of the loadout, from the lobby's role entry (角色, WindowBig_RoleInfo on its loadout page):
// a companion fed and evolved with its result, sent to battle and let rest, and the loadout's
// presets saved, renamed and switched; then the same companion picker from an ally's page, in the
// sect hub's ally tab.
using Xunit;
using static Flow;

public class PetsTests
{
    /// <summary>
    /// Reads the server's own copy of the first role of account tester01, so assertions can check
    /// what the server stored and not only what the screen shows.
    /// </summary>
    private static GamePlayer Role(GameServerStandIn server)
    {
        return server.Accounts["tester01"].Roles[0].Player;
    }

    /// <summary>
    /// The displayed level runs one ahead of CurLevel: CurLevel 0 shows 一级, and after one feed
    /// CurLevel 1 shows 二级. One feed uses the only 聚气丹 held (1/1) and 100 灵石. Gold then reads 900,
    /// so the role starts with 1000.
    /// </summary>
    [Fact]
    public void AHeroFeedsItsSpiritBeastUntilItsMaterialRunsOut()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server))
        {
            game.Run("click BtnRoleInfo");
            string screen = game.Run("click BtnPet0");
            Assert.Contains("TextName: 赤焰狐", screen);
            Assert.Contains("TextLevel: 一级", screen);
            Assert.Contains("TextAttributeA: 攻击: 20", screen);
            Assert.Contains("TextAttributeB: 生命: 200", screen);
            Assert.Contains("TextCostMa1: 聚气丹: 1/1", screen);
            Assert.Contains("TextBtnLvUp: 喂养", screen);

            screen = game.Run("click BtnLearn");
            Assert.Contains("赤焰狐升级成功 / 消耗聚气丹×1 / 消耗灵石×100", screen);
            Assert.Contains("TextLevel: 二级", screen);
            Assert.Contains("TextAttributeA: 攻击: 22", screen);
            Assert.Contains("TextAttributeB: 生命: 220", screen);
            Assert.Contains("TextGold: 900", screen);
            Assert.Equal(1, Role(server).PetInventory[0].CurLevel);

            // With no 聚气丹 left, the second feed is refused and CurLevel stays 1, so a failed feed
            // changes nothing on the server.
            screen = game.Run("click BtnLearn");
            Assert.Equal("道具不足", Message(screen));
            Assert.Equal(1, Role(server).PetInventory[0].CurLevel);
        }
    }

    /// <summary>
    /// The setup runs on the new role before the session enters. CurLevel 9 shows 十级, the stage's
    /// last level, so the button reads 进化 and asks for 5000 灵石 and all five pills.
    /// </summary>
    [Fact]
    public void ABeastAtItsStagesLastLevelEvolvesOnceTheRoleHasTheRealm()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server, r =>
        {
            r.Player.PetInventory[0].CurLevel = 9;
            r.Player.Gold = 6000;
            r.Items[0].Num = 5;
        }))
        {
            game.Run("click BtnRoleInfo");
            string screen = game.Run("click BtnPet0");
            Assert.Contains("TextLevel: 十级", screen);
            Assert.Contains("TextBtnLvUp: 进化", screen);
            Assert.Contains("TextCostMa0: 灵石: 5000", screen);
            Assert.Contains("TextCostMa1: 聚气丹: 5/5", screen);
            Assert.Contains("进化条件: 炼气二层", screen);

            screen = game.Run("click BtnLearn");
            Assert.Equal("等级不足", Message(screen));
            // The refusal's message box is closed first so that the next click reaches BtnLearn.
            game.Run("click MessageBox/BtnOk");

            // The role's level is raised on the server while the session stays open, and the
            // second try then succeeds, so the realm is checked when the request arrives.
            Role(server).Level = 2;
            screen = game.Run("click BtnLearn");
            Assert.Contains("赤焰狐成功进化为赤焰灵狐！", screen);
            Assert.Contains("TextNameOld: 赤焰狐", screen);
            Assert.Contains("TextNameNew: 赤焰灵狐", screen);
            Assert.Contains("TextSpellDesc: 太清心法：", screen);
            // The evolution result window stays open until it is confirmed. After it closes, the
            // pet page shows the new name at 十一级, and gold has fallen from 6000 by the 5000 cost
            // to 1000.
            screen = game.Run("click Window_PetLevelUp/BtnOk");
            Assert.DoesNotContain("Window_PetLevelUp", screen);
            Assert.Contains("TextName: 赤焰灵狐", screen);
            Assert.Contains("TextLevel: 十一级", screen);
            Assert.Equal(3101, Role(server).PetInventory[0].Idx);
            Assert.Equal(1000, Role(server).Gold);
        }
    }

    /// <summary>
    /// Slot 0 of PetList holds 0 while the beast fights and -1 while it rests. Sending the beast to
    /// battle closes the picker. Letting it rest keeps the picker open with the button back on 参战,
    /// and only BtnMask then closes it.
    /// </summary>
    [Fact]
    public void AHeroSendsItsBeastToBattleAndLetsItRest()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server))
        {
            string screen = game.Run("click BtnRoleInfo");
            Assert.Contains("TextPet0: 灵兽：未携带", screen);
            screen = game.Run("click BtnPet0");
            // An empty slot opens the picker window, not the beast's detail window.
            Assert.DoesNotContain("Window_AssemInfo", screen);
            Assert.Contains("TextBtnEquip: 参战", screen);

            screen = game.Run("click BtnEquip");
            Assert.DoesNotContain("Window_AssemPetMini", screen);
            Assert.Contains("TextPet0: 灵兽：赤焰狐", screen);
            Assert.Equal(0, Role(server).PetList[0]);

            screen = game.Run("click BtnPet0");
            Assert.Contains("IconEquipMark", screen);
            Assert.Contains("TextBtnEquip: 休息", screen);
            screen = game.Run("click BtnEquip");
            Assert.Contains("Window_AssemPetMini", screen);
            Assert.Contains("TextBtnEquip: 参战", screen);
            Assert.Equal(-1, Role(server).PetList[0]);
            screen = game.Run("click BtnMask");
            Assert.Contains("TextPet0: 灵兽：未携带", screen);
        }
    }

    /// <summary>
    /// BtnPet1 followed by BtnEquip puts a puppet into slot 1 before the loadout is saved to the
    /// current preset.
    /// </summary>
    [Fact]
    public void AHeroSavesRenamesAndSwitchesItsLoadoutPresets()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server))
        {
            game.Run("click BtnRoleInfo");
            game.Run("click BtnPet1");
            game.Run("click BtnEquip");
            string screen = game.Run("click BtnSaveScheme");
            Assert.Equal("保存成功", Message(screen));
            game.Run("click MessageBox/BtnOk");

            screen = game.Run("click BtnCurScheme");
            // The preset in use cannot be switched to, so its switch button is disabled.
            Assert.Contains("BtnSwitch [button, disabled]", screen);
            game.Run("click BtnChangeName@1");
            // Only names of one to four characters are kept: the four-character name is accepted,
            // and the five-character one is refused with the range message.
            screen = game.Run("type NameInput@1 斗法之备");
            Assert.Contains("TextBtn: 斗法之备", screen);
            game.Run("click BtnChangeName@2");
            screen = game.Run("type NameInput@2 五个字的名");
            Assert.Equal("命名范围1-4个字", Message(screen));
            game.Run("click MessageBox/BtnOk");

            // Preset two was never saved with a puppet, so switching to it empties slot 1 (-1).
            // Switching back to preset one restores the saved slot value 1 together with its new
            // name.
            screen = game.Run("click BtnSwitch@2");
            Assert.Contains("切换方案成功", screen);
            Assert.Contains("TextBtn: 方案二", screen);
            Assert.Contains("TextPet1: 傀儡：未携带", screen);
            Assert.Equal(-1, Role(server).PetList[1]);

            game.Run("click BtnCurScheme");
            screen = game.Run("click BtnSwitch@1");
            Assert.Contains("TextBtn: 斗法之备", screen);
            Assert.Contains("TextPet1: 傀儡：木甲傀儡", screen);
            Assert.Equal(1, Role(server).PetList[1]);
        }
    }

    /// <summary>
    /// The ally is child 1 of a TianGong role at level 10. Its page is reached through the sect
    /// hub, the ally tab, the child list, the first detail and the skill tab. Unlike the role's
    /// slot, the ally's PetList slot 0 reads 3001 while the beast fights and -1 once it rests.
    /// </summary>
    [Fact]
    public void AnAllyCarriesABeastAndLetsItRest()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server, r =>
        {
            r.Player.MySect = Sect.SectType.TianGong;
            r.Player.Level = 10;
            r.Player.Child.SetChild(new ChildData(1, Child.DevelopState.Develop) { BirthIdx = 101, DispositionIdx = 201, FateIdx = 301, NatureIdx = 1 });
        }))
        {
            game.Run("click BtnSectHub");
            game.Run("click BtnAlly");
            game.Run("click BtnChild");
            game.Run("click BtnDetial@1");
            game.Run("click BtnSkill");
            string screen = game.Run("click RootPetItem/Btn@1");
            Assert.Contains("NameText: 赤焰狐", screen);
            Assert.DoesNotContain("IconEquipMark", screen);
            Assert.Contains("TextBtnEquip: 参战", screen);
            screen = game.Run("click BtnEquip");
            Assert.DoesNotContain("Window_AssemPetMini", screen);
            Assert.Contains("TextName: 赤焰狐", screen);
            Assert.Equal(3001, Role(server).Child.ChildDic[1].PetList[0]);

            screen = game.Run("click RootPetItem/Btn@1");
            Assert.Contains("TextBtnEquip: 休息", screen);
            screen = game.Run("click BtnEquip");
            Assert.Contains("TextBtnEquip: 参战", screen);
            Assert.Equal(-1, Role(server).Child.ChildDic[1].PetList[0]);
        }
    }
}
