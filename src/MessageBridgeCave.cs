/*
 * MessageBridge's requests and replies of the cave and of what it opens, and the cave's data that
 * comes in PullInfo replies (ApplyCavePullInfo) or in frames whose handlers do not read them
 * (ApplyCave, both run from ApplyToPrefs): the nimbus beasts, godhood, the preset spells, the
 * champion's message and the pushes of the role's productions, nimbus data and meditation's end
 * (ZazenFinish, also pushed when no window waits for it). A reader that carries role values sets
 * them on the player's data.
 */
using System.IO;
using Common;
using NetPacket;

public partial class MessageBridge
{
    /// <summary>
    /// Reads one pushed frame by its code and writes it straight into PlayerPrefsBridge. Codes not
    /// listed here go on to ApplyWorld with the same reader, so a case placed here takes its code
    /// out of that chain. Each case reads its packet from ios exactly once.
    /// </summary>
    private void ApplyCave(NetCode_S code, BinaryReader ios)
    {
        PlayerPrefsBridge prefs = PlayerPrefsBridge.Instance;
        switch (code)
        {
            case NetCode_S.NimbusLevelUp:
                S2C_NimbusLevelUp nimbus = Read<S2C_NimbusLevelUp>(ios);
                // NimbusDict keeps one level per NimbusType, so only the raised type is
                // overwritten; the role's nimbus and potential totals come from the same packet.
                prefs.FormatAccessor.NimbusDict[nimbus.Type] = nimbus.Level;
                prefs.PlayerData.Nimbus = nimbus.Nimbus;
                prefs.PlayerData.Potential = nimbus.Potential;
                break;
            case NetCode_S.SnapshotFormat:
                S2C_SnapshotFormat format = Read<S2C_SnapshotFormat>(ios);
                // The snapshot replaces the whole format and the nimbus total together.
                prefs.PlayerData.Format = format.Format;
                prefs.PlayerData.Nimbus = format.Nimbus;
                break;
            case NetCode_S.ZazenFinish:
                // Runs the same reader as the reply, so a pushed finish resets meditation and sets
                // growth just as an answered request does.
                S2C_ZazenFinish(ios);
                break;
            case NetCode_S.SnapShotProduceBotting:
                // A new ProduceAccessor is built from the packet and stored before OnSnapShot
                // runs, so the listeners of SnapShotProduceBotting read the new productions.
                prefs.PlayerData.Produce = new ProduceAccessor(Read<S2C_SnapShotProduceBotting>(ios));
                prefs.OnSnapShot(PrefsSnapShotEventType.SnapShotProduceBotting);
                break;
            case NetCode_S.PullGodhoodInfo:
                S2C_PullGodhoodInfo info = Read<S2C_PullGodhoodInfo>(ios);
                prefs.PlayerData.Godhood = info.Godhood;
                prefs.GodhoodAccessor.GodhoodPrepareSpells = info.PrepareSpells;
                prefs.GodhoodAccessor.GodChallengeNum = info.GodChallengeNum;
                // The counts and their next fetch time go through ApplyGodhoodNums, the same path
                // the GodhoodNums pull takes.
                ApplyGodhoodNums(info.Nums);
                // The init flag is raised only after godhood, spells, challenge count and counts
                // are all set.
                prefs.GodhoodAccessor.IsGodhoodInit = true;
                break;
            case NetCode_S.ChallengeGodhood:
                S2C_ChallengeGodhood challenge = Read<S2C_ChallengeGodhood>(ios);
                prefs.PlayerData.Godhood = challenge.Godhood;
                prefs.PlayerData.Diamond = challenge.Diamond;
                prefs.GodhoodAccessor.GodChallengeNum = challenge.GodChallengeNum;
                // Both notices fire after all three values are written, godhood first and then the
                // challenge count.
                prefs.OnSnapShot(PrefsSnapShotEventType.SnapshotGodhood);
                prefs.OnSnapShot(PrefsSnapShotEventType.SnapshotGodChallengeNum);
                break;
            case NetCode_S.SavePlayerCopyData:
                // Only the preset spells are kept from this frame.
                prefs.GodhoodAccessor.GodhoodPrepareSpells = Read<S2C_SavePlayerCopyData>(ios).Spells;
                break;
            case NetCode_S.SetRaceChampionMsg:
                prefs.CompensateAccessor.RaceChampionMsg = Read<S2C_SetRaceChampionMsg>(ios).Msg;
                break;
            default:
                // Nothing is read here for another code; ApplyWorld reads it.
                ApplyWorld(code, ios);
                break;
        }
    }

    /// <summary>
    /// Applies one PullInfo entry by its kind. The kinds shown are read here, and any other kind
    /// goes to the sect and then to the world appliers.
    /// </summary>
    private void ApplyCavePullInfo(PullInfoType type, BinaryReader ios)
    {
        PlayerPrefsBridge prefs = PlayerPrefsBridge.Instance;
        switch (type)
        {
            case PullInfoType.LevelLimitInfo:
                PullLevelLimit limit = Read<PullLevelLimit>(ios);
                LevelLimitAccessor accessor = prefs.LevelLimitAccessor;
                accessor.LimitIdx = limit.LimitIdx;
                accessor.LimitRoleNum = limit.LimitRoleNum;
                accessor.CancelLimitTime = limit.CancelLimitTime;
                accessor.IsLimitStart = limit.IsLimitStart;
                // IsInit is raised and SetNextFreshTime is called only after the four pulled
                // values are copied into the accessor.
                accessor.IsInit = true;
                accessor.SetNextFreshTime();
                break;
            case PullInfoType.DailyRefreshNum:
                PullDailyRefresh daily = Read<PullDailyRefresh>(ios);
                prefs.PlayerData.ExchangeGoldNum = daily.ExchangeGoldNum;
                // The exchange count goes to the role, while the next daily refresh time is kept
                // on PlayerPrefsBridge itself.
                prefs.DailyRefreshTime = daily.NextRefreshTime;
                break;
            case PullInfoType.GodhoodNums:
                ApplyGodhoodNums(Read<PullGodhoodNums>(ios));
                break;
            case PullInfoType.GodhoodPlayerList:
                PullGodhoodPlayers players = Read<PullGodhoodPlayers>(ios);
                // Players are stored per god index, so pulling one god's list replaces only that
                // entry and leaves the other gods' lists as they were.
                prefs.GodhoodAccessor.GodhoodInfos[players.GodIdx] = players.Players;
                break;
            case PullInfoType.RaceChampionMsg:
                PullRaceChampionMsg champion = Read<PullRaceChampionMsg>(ios);
                CompensateAccessor comp = prefs.CompensateAccessor;
                comp.ChampionPlayer = champion.ChampionPlayer;
                comp.RaceChampionMsg = champion.RaceChampionMsg;
                comp.IsBuyExp = champion.IsBuyExp;
                comp.NextRefreshTime = champion.NextRefreshTime;
                // The title list goes to the role, not to CompensateAccessor, though it arrives in
                // the champion pull.
                prefs.PlayerData.TitleList = champion.TitleList;
                // IsInit is raised last, once champion, message, exp flag, refresh time and titles
                // are set.
                comp.IsInit = true;
                break;
            case PullInfoType.DistributeDiamond:
                PullDistributeDiamond distribute = Read<PullDistributeDiamond>(ios);
                CompensateAccessor data = prefs.CompensateAccessor;
                data.AccumulateDiamond = distribute.AccumulateDiamond;
                data.DistributeDiamond = distribute.DistributeDiamond;
                data.IsGetDistributeDiamond = distribute.IsGetDistributeDiamond;
                data.StartGetRewardTime = distribute.StartGetRewardTime;
                data.EndGetRewardTime = distribute.EndGetRewardTime;
                data.CanGetDiamond = distribute.CanGetDiamond;
                data.NextFreshTime = distribute.NextFreshTime;
                // IsDistributeInit is separate from the champion pull's IsInit, so each part of
                // CompensateAccessor marks its own load.
                data.IsDistributeInit = true;
                break;
            default:
                // Both appliers get the same reader in turn, sect first and then world.
                ApplySectPullInfo(type, ios);
                ApplyWorldPullInfo(type, ios);
                break;
        }
    }

    /// <summary>
    /// Shared by the PullGodhoodInfo push and the GodhoodNums pull. It copies the counts and the
    /// time of their next fetch, and sets no init flag.
    /// </summary>
    private void ApplyGodhoodNums(PullGodhoodNums nums)
    {
        GodhoodAccessor accessor = PlayerPrefsBridge.Instance.GodhoodAccessor;
        accessor.GodhoodNums = nums.GodhoodNums;
        accessor.NextGetNumsTime = nums.NextGetNumsTime;
    }

    /// <summary>The role's level and exp; a level gained is told to the windows that wait for it (EvtType.LevelUp).</summary>
    private static void SetGrowth(int level, long exp)
    {
        GamePlayer player = PlayerPrefsBridge.Instance.PlayerData;
        // Compared before Level is overwritten, since afterwards the two would be equal. Example:
        // a stored level of 10 and a reply of 11 send a notice carrying 11, while a reply of 10 or
        // 9 sets the values silently.
        bool levelUp = level > player.Level;
        player.Level = level;
        player.Exp = exp;
        if (levelUp)
        {
            AppEvtMgr.Instance.SendNotice(new EvtItemData(EvtType.LevelUp), level);
        }
    }

    public IPacket C2S_CaveLevelUp(bool useDiamond)
    {
        return new C2S_CaveLevelUp { UseDiamond = useDiamond };
    }

    public S2C_CaveLevelUp S2C_CaveLevelUp(BinaryReader ios)
    {
        S2C_CaveLevelUp packet = Read<S2C_CaveLevelUp>(ios);
        GamePlayer player = PlayerPrefsBridge.Instance.PlayerData;
        // Cave level, gold and diamonds are assigned from the reply's totals, not reduced by a
        // cost computed here.
        player.CaveLevel = packet.Level;
        player.Gold = packet.Gold;
        player.Diamond = packet.Diamond;
        return packet;
    }

    public IPacket C2S_ZazenStart(int itemIdx)
    {
        return new C2S_ZazenStart { ItemIdx = itemIdx };
    }

    public S2C_ZazenStart S2C_ZazenStart(BinaryReader ios)
    {
        S2C_ZazenStart packet = Read<S2C_ZazenStart>(ios);
        PlayerPrefsBridge prefs = PlayerPrefsBridge.Instance;
        prefs.PlayerData.Exercise.ZazenStartTime = packet.StartTime;
        prefs.PlayerData.Exercise.ZazenUseItemIdx = packet.ItemIdx;
        // The item list is taken whole from the reply. Growth goes through SetGrowth, so a level
        // gained sends LevelUp.
        prefs.SetItems(packet.Items);
        SetGrowth(packet.Level, packet.Exp);
        prefs.PlayerData.Potential = packet.Potential;
        return packet;
    }

    public IPacket C2S_ZazenFinish()
    {
        return new C2S_ZazenFinish();
    }

    public S2C_ZazenFinish S2C_ZazenFinish(BinaryReader ios)
    {
        S2C_ZazenFinish packet = Read<S2C_ZazenFinish>(ios);
        GamePlayer player = PlayerPrefsBridge.Instance.PlayerData;
        // Start time and item index go back to zero, undoing what S2C_ZazenStart set. ApplyCave's
        // ZazenFinish push runs this same code.
        player.Exercise.ZazenStartTime = 0;
        player.Exercise.ZazenUseItemIdx = 0;
        SetGrowth(packet.Level, packet.Exp);
        player.Potential = packet.Potential;
        return packet;
    }

    public IPacket C2S_RetreatStart(int drugIdx)
    {
        return new C2S_RetreatStart { DrugIdx = drugIdx };
    }

    public S2C_RetreatStart S2C_RetreatStart(BinaryReader ios)
    {
        S2C_RetreatStart packet = Read<S2C_RetreatStart>(ios);
        PlayerPrefsBridge prefs = PlayerPrefsBridge.Instance;
        // Starting a retreat changes no growth, unlike S2C_ZazenStart; only the start time, the
        // item index and the items are set.
        prefs.PlayerData.Exercise.RetreatStartTime = packet.StartTime;
        prefs.PlayerData.Exercise.RetreatUseItemIdx = packet.ItemIdx;
        prefs.SetItems(packet.Items);
        return packet;
    }

    public IPacket C2S_RetreatFinish(bool useDiamond)
    {
        return new C2S_RetreatFinish { UseDiamond = useDiamond };
    }

    public S2C_RetreatFinish S2C_RetreatFinish(BinaryReader ios)
    {
        S2C_RetreatFinish packet = Read<S2C_RetreatFinish>(ios);
        GamePlayer player = PlayerPrefsBridge.Instance.PlayerData;
        // Zeroes what S2C_RetreatStart set, then applies growth, diamonds and career counts from
        // the reply.
        player.Exercise.RetreatStartTime = 0;
        player.Exercise.RetreatUseItemIdx = 0;
        SetGrowth(packet.Level, packet.Exp);
        player.Diamond = packet.Diamond;
        player.Career = packet.Career;
        return packet;
    }

    public IPacket C2S_ExchangeGold()
    {
        return new C2S_ExchangeGold();
    }

    public S2C_ExchangeGold S2C_ExchangeGold(BinaryReader ios)
    {
        S2C_ExchangeGold packet = Read<S2C_ExchangeGold>(ios);
        GamePlayer player = PlayerPrefsBridge.Instance.PlayerData;
        player.Gold = packet.Gold;
        player.Diamond = packet.Diamond;
        // The exchange count overwrites the value that the DailyRefreshNum pull set.
        player.ExchangeGoldNum = packet.ExchangeGoldNum;
        return packet;
    }

    public IPacket C2S_NimbusLevelUp(NimbusType type)
    {
        return new C2S_NimbusLevelUp { Type = type };
    }

    public IPacket C2S_PullGodhoodInfo(int godhood)
    {
        return new C2S_PullGodhoodInfo { Godhood = godhood };
    }

    public IPacket C2S_ChallengeGodhood(int godIdx, int pos)
    {
        return new C2S_ChallengeGodhood { GodIdx = godIdx, Pos = pos };
    }

    public S2C_ChallengeGodhood S2C_ChallengeGodhood(BinaryReader ios)
    {
        // Only reads the packet; the godhood, diamonds and challenge count it carries are written
        // in ApplyCave's ChallengeGodhood case.
        return Read<S2C_ChallengeGodhood>(ios);
    }

    public IPacket C2S_SavePlayerCopyData(int[] spells)
    {
        return new C2S_SavePlayerCopyData { Spells = spells };
    }

    public IPacket C2S_AuxSkillLevelUp(int type)
    {
        // The int is cast to AuxSkillLevel.SkillType as it stands, so it must hold a value of that
        // enum.
        return new C2S_AuxSkillLevelUp { Type = (AuxSkillLevel.SkillType)type };
    }

    public S2C_AuxSkillLevelUp S2C_AuxSkillLevelUp(BinaryReader ios)
    {
        S2C_AuxSkillLevelUp packet = Read<S2C_AuxSkillLevelUp>(ios);
        SetAuxSkill(packet.Type, packet.Level, packet.CurProficiency);
        return packet;
    }

    /// <summary>
    /// Looks up the entry for this level and type. When the lookup gives null, the list keeps its
    /// old entry and the proficiency is dropped. Otherwise the entry goes into the slot whose index
    /// is the type's numeric value.
    /// </summary>
    private static void SetAuxSkill(AuxSkillLevel.SkillType type, int level, int proficiency)
    {
        AuxSkillLevel skill = AuxSkillLevel.AuxSkillFetcher.GetAuxSkilleByCopy(level, type);
        if (skill != null)
        {
            skill.CurProficiency = proficiency;
            PlayerPrefsBridge.Instance.PlayerData.AuxSkillList[(int)type] = skill;
        }
    }

    public IPacket C2S_AuxSkillToolLevelUp(int pos)
    {
        return new C2S_AuxSkillToolLevelUp { Pos = pos };
    }

    public S2C_AuxSkillToolLevelUp S2C_AuxSkillToolLevelUp(BinaryReader ios)
    {
        S2C_AuxSkillToolLevelUp packet = Read<S2C_AuxSkillToolLevelUp>(ios);
        GamePlayer player = PlayerPrefsBridge.Instance.PlayerData;
        // The slot index also names the level type: Pos is cast to PropLevelType for the lookup,
        // so slot 2 holds the entry of type 2.
        player.PropLevelList[packet.Pos] = PropLevelUp.propLevelUpFetcher.GetPropLevelUpByCopy(packet.Level, (PropLevelUp.PropLevelType)packet.Pos);
        player.Diamond = packet.Diamond;
        return packet;
    }

    public IPacket C2S_StartProduce(int recipeId)
    {
        return new C2S_StartProduce { RecipeId = recipeId };
    }

    public S2C_StartProduce S2C_StartProduce(BinaryReader ios)
    {
        // Only reads the packet; nothing is written to the player's data when a production starts.
        return Read<S2C_StartProduce>(ios);
    }

    public IPacket C2S_FinishProduce(bool useDiamond, int recipeId)
    {
        return new C2S_FinishProduce { UseDiamond = useDiamond, RecipeId = recipeId };
    }

    public S2C_ProduceAccelerate S2C_ProduceAccelerate(BinaryReader ios)
    {
        S2C_ProduceAccelerate packet = Read<S2C_ProduceAccelerate>(ios);
        PlayerPrefsBridge.Instance.PlayerData.Diamond = packet.Diamond;
        return packet;
    }

    public S2C_FinishProduce S2C_FinishProduce(BinaryReader ios)
    {
        S2C_FinishProduce packet = Read<S2C_FinishProduce>(ios);
        // AddGoods adds the products to what is held, and the recipe's skill level and proficiency
        // go through SetAuxSkill.
        PlayerPrefsBridge.Instance.AddGoods(packet.TranslateList);
        SetAuxSkill(packet.SkillType, packet.SkillLevel, packet.CurProficiency);
        return packet;
    }

    public IPacket C2S_SetRaceChampionMsg(string msg)
    {
        return new C2S_SetRaceChampionMsg { Msg = msg };
    }

    public IPacket C2S_BuyExp()
    {
        return new C2S_BuyExp();
    }

    public S2C_BuyExp S2C_BuyExp(BinaryReader ios)
    {
        S2C_BuyExp packet = Read<S2C_BuyExp>(ios);
        // SetGrowth takes the reply's RoleExp. IsBuyExp is set true here, while the
        // RaceChampionMsg pull sets it from the server's value.
        SetGrowth(packet.Level, packet.RoleExp);
        PlayerPrefsBridge.Instance.PlayerData.Diamond = packet.Diamond;
        PlayerPrefsBridge.Instance.CompensateAccessor.IsBuyExp = true;
        return packet;
    }

    public IPacket C2S_GetDailyCompensateIncome(bool getDiamond)
    {
        return new C2S_GetDailyCompensateIncome { GetDiamond = getDiamond };
    }

    public S2C_GetDailyCompensateIncome S2C_GetDailyCompensateIncome(BinaryReader ios)
    {
        S2C_GetDailyCompensateIncome packet = Read<S2C_GetDailyCompensateIncome>(ios);
        // Growth is applied first, so any LevelUp notice goes out before the diamonds and the
        // taken flag change.
        SetGrowth(packet.Level, packet.Exp);
        PlayerPrefsBridge.Instance.PlayerData.Diamond = packet.Diamond;
        PlayerPrefsBridge.Instance.PlayerData.IsGetCompensateIncome = true;
        return packet;
    }

    public IPacket C2S_GetDistributeDiamond()
    {
        return new C2S_GetDistributeDiamond();
    }

    public S2C_GetDistributeDiamond S2C_GetDistributeDiamond(BinaryReader ios)
    {
        S2C_GetDistributeDiamond packet = Read<S2C_GetDistributeDiamond>(ios);
        PlayerPrefsBridge.Instance.PlayerData.Diamond = packet.RoleDiamond;
        // The flags of the DistributeDiamond pull are set as after a claim, taken true and
        // can-take false, and the role's diamonds come from RoleDiamond.
        PlayerPrefsBridge.Instance.CompensateAccessor.IsGetDistributeDiamond = true;
        PlayerPrefsBridge.Instance.CompensateAccessor.CanGetDiamond = false;
        return packet;
    }
}
