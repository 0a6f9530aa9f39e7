/*
 * MessageBridge's requests and replies of the allies (盟友). Each reply applies what it carries to
 * PlayerPrefsBridge as it is read (the development to ChildDevelopAccessor, an ally to
 * ChildAccessor, jade and potential to the role), so the window's handler reads the new state.
 * The PullInfo kinds ChildDevelopInfo and ChildTravelInfo are applied in ApplyChildPullInfo.
 */
using System.IO;
using NetPacket;

public partial class MessageBridge
{
    /// <summary>
    /// Handles three ally kinds. For any other kind, nothing is read from ios.
    /// </summary>
    private void ApplyChildPullInfo(PullInfoType type, BinaryReader ios)
    {
        PlayerPrefsBridge prefs = PlayerPrefsBridge.Instance;
        switch (type)
        {
            case PullInfoType.ChildDevelopInfo:
                PullChildDevelop develop = Read<PullChildDevelop>(ios);
                // The whole ChildDevelopAccessor is replaced by the pulled object.
                prefs.ChildDevelopAccessor = develop.Develop;
                // Partner is optional. When it is absent, the earlier PartnerAccessor and its
                // IsInit stay as they were. When it is present, the new object is stored and
                // marked loaded.
                if (develop.Partner != null)
                {
                    prefs.PartnerAccessor = develop.Partner;
                    prefs.PartnerAccessor.IsInit = true;
                }
                break;
            case PullInfoType.ChildTravelInfo:
                ApplyChildTravel(Read<PullChildTravel>(ios));
                break;
            case PullInfoType.ChildTowerInfo:
                ApplyChildTower(Read<PullChildTower>(ios).Tower);
                break;
        }
    }

    /// <summary>
    /// Shared by the ChildTravelInfo pull and the StartChildTravel reply. It copies the level-up
    /// child, its finish time and the travel fields, then raises IsTravelInfoInit.
    /// </summary>
    private void ApplyChildTravel(PullChildTravel travel)
    {
        ChildAccessor accessor = PlayerPrefsBridge.Instance.ChildAccessor;
        accessor.CurLevelUpChild = travel.CurLevelUpChild;
        accessor.LevelUpFinishTime = travel.LevelUpFinishTime;
        accessor.TravelStartTime = travel.TravelStartTime;
        accessor.TravelCostDiamond = travel.TravelCostDiamond;
        accessor.TravelIncomeExp = travel.TravelIncomeExp;
        accessor.TravelIncomPotential = travel.TravelIncomPotential;
        accessor.IsTravelInfoInit = true;
    }

    public IPacket C2S_ChildDevelopStart(int childIdx, bool useDiamond)
    {
        return new C2S_ChildDevelopStart { ChildIdx = childIdx, UseDiamond = useDiamond };
    }

    public S2C_ChildDevelopStart S2C_ChildDevelopStart(BinaryReader ios)
    {
        S2C_ChildDevelopStart packet = Read<S2C_ChildDevelopStart>(ios);
        PlayerPrefsBridge.Instance.PlayerData.Diamond = packet.Diamond;
        PlayerPrefsBridge.Instance.PlayerData.Potential = packet.Potential;
        // Diamonds and potential are set first, then the development state is replaced as a whole.
        PlayerPrefsBridge.Instance.ChildDevelopAccessor = packet.Develop;
        return packet;
    }

    public IPacket C2S_ChildDevelop(int resultIdx)
    {
        return new C2S_ChildDevelop { ResultIdx = resultIdx };
    }

    public S2C_ChildDevelop S2C_ChildDevelop(BinaryReader ios)
    {
        S2C_ChildDevelop packet = Read<S2C_ChildDevelop>(ios);
        PlayerPrefsBridge.Instance.ChildDevelopAccessor = packet.Develop;
        // Child can be null; then the allies are left as they are and only the development state
        // changes.
        if (packet.Child != null)
        {
            PlayerPrefsBridge.Instance.ChildAccessor.SetChild(packet.Child);
        }
        return packet;
    }

    public IPacket C2S_ChildEndChoose(bool isReplace)
    {
        return new C2S_ChildEndChoose { IsReplace = isReplace };
    }

    public S2C_ChildEndChoose S2C_ChildEndChoose(BinaryReader ios)
    {
        S2C_ChildEndChoose packet = Read<S2C_ChildEndChoose>(ios);
        // Here Child goes to SetChild in every case, before the development state is replaced.
        PlayerPrefsBridge.Instance.ChildAccessor.SetChild(packet.Child);
        PlayerPrefsBridge.Instance.ChildDevelopAccessor = packet.Develop;
        return packet;
    }

    public IPacket C2S_ObtainChildSpell(int childIdx)
    {
        return new C2S_ObtainChildSpell { ChildIdx = childIdx };
    }

    public S2C_ObtainChildSpell S2C_ObtainChildSpell(BinaryReader ios)
    {
        S2C_ObtainChildSpell packet = Read<S2C_ObtainChildSpell>(ios);
        PlayerPrefsBridge.Instance.PlayerData.Diamond = packet.Diamond;
        // The spell count is set on the ChildDevelopAccessor held now, rather than replacing the
        // accessor.
        PlayerPrefsBridge.Instance.ChildDevelopAccessor.ObtainSpellNum = packet.ObtainSpellNum;
        PlayerPrefsBridge.Instance.ChildAccessor.SetChild(packet.Child);
        return packet;
    }

    public IPacket C2S_DiscardChildSpell(int childIdx, bool all, int spellIdx)
    {
        return new C2S_DiscardChildSpell { ChildIdx = childIdx, All = all, SpellIdx = spellIdx };
    }

    public S2C_DiscardChildSpell S2C_DiscardChildSpell(BinaryReader ios)
    {
        S2C_DiscardChildSpell packet = Read<S2C_DiscardChildSpell>(ios);
        PlayerPrefsBridge.Instance.PlayerData.Diamond = packet.Diamond;
        // Discarding writes the diamonds and the ally from the reply, and the development state
        // stays as it was.
        PlayerPrefsBridge.Instance.ChildAccessor.SetChild(packet.Child);
        return packet;
    }

    public IPacket C2S_StartChildTravel(bool useDiamond)
    {
        return new C2S_StartChildTravel { UseDiamond = useDiamond };
    }

    public S2C_StartChildTravel S2C_StartChildTravel(BinaryReader ios)
    {
        S2C_StartChildTravel packet = Read<S2C_StartChildTravel>(ios);
        PlayerPrefsBridge.Instance.PlayerData.Diamond = packet.Diamond;
        // Diamonds are set before ApplyChildTravel copies the travel state and raises
        // IsTravelInfoInit.
        ApplyChildTravel(packet.Travel);
        return packet;
    }

    public IPacket C2S_FinishChildTravel()
    {
        return new C2S_FinishChildTravel();
    }

    public S2C_FinishChildTravel S2C_FinishChildTravel(BinaryReader ios)
    {
        S2C_FinishChildTravel packet = Read<S2C_FinishChildTravel>(ios);
        GamePlayer player = PlayerPrefsBridge.Instance.PlayerData;
        // Level is set directly, not through SetGrowth, so this reply sends no LevelUp notice.
        player.Level = packet.Level;
        player.Exp = packet.RoleExp;
        player.Potential = packet.RolePotential;
        ChildAccessor accessor = PlayerPrefsBridge.Instance.ChildAccessor;
        // The travel start and both incomes go to zero, while TravelCostDiamond and the level-up
        // fields keep their values.
        accessor.TravelStartTime = 0;
        accessor.TravelIncomeExp = 0;
        accessor.TravelIncomPotential = 0;
        return packet;
    }

    public IPacket C2S_StartChildLevelUp(int childIdx)
    {
        return new C2S_StartChildLevelUp { ChildIdx = childIdx };
    }

    public S2C_StartChildLevelUp S2C_StartChildLevelUp(BinaryReader ios)
    {
        S2C_StartChildLevelUp packet = Read<S2C_StartChildLevelUp>(ios);
        GamePlayer player = PlayerPrefsBridge.Instance.PlayerData;
        // Gold, diamonds and potential are assigned from the reply's totals.
        player.Gold = packet.Gold;
        player.Diamond = packet.Diamond;
        player.Potential = packet.Potential;
        // CurLevelUpChild and LevelUpFinishTime hold the running level-up until
        // S2C_FinishChildLevelUp zeroes them.
        PlayerPrefsBridge.Instance.ChildAccessor.CurLevelUpChild = packet.ChildIdx;
        PlayerPrefsBridge.Instance.ChildAccessor.LevelUpFinishTime = packet.FinishTime;
        return packet;
    }

    public IPacket C2S_FinishChildLevelUp(bool useDiamond)
    {
        return new C2S_FinishChildLevelUp { UseDiamond = useDiamond };
    }

    public S2C_FinishChildLevelUp S2C_FinishChildLevelUp(BinaryReader ios)
    {
        S2C_FinishChildLevelUp packet = Read<S2C_FinishChildLevelUp>(ios);
        PlayerPrefsBridge.Instance.PlayerData.Diamond = packet.Diamond;
        ChildAccessor accessor = PlayerPrefsBridge.Instance.ChildAccessor;
        ChildData data;
        // If ChilIdx is not in ChildDic, the new level is dropped, but the level-up state below is
        // still cleared.
        if (accessor.ChildDic.TryGetValue(packet.ChilIdx, out data))
        {
            data.Level = packet.Level;
        }
        accessor.CurLevelUpChild = 0;
        accessor.LevelUpFinishTime = 0;
        return packet;
    }

    /// <summary>
    /// Replaces the tower state and then fires SnapshotChildTowerEquip. It is used by the
    /// ChildTowerInfo pull, the team setting and the PVP reward.
    /// </summary>
    private void ApplyChildTower(ChildTowerAccessor tower)
    {
        PlayerPrefsBridge.Instance.ChildTowerAccessor = tower;
        PlayerPrefsBridge.Instance.OnSnapShot(PrefsSnapShotEventType.SnapshotChildTowerEquip);
    }

    public IPacket C2S_ChildTowerSetTeam(int index, int childIdx)
    {
        return new C2S_ChildTowerSetTeam { Index = index, ChildIdx = childIdx };
    }

    public S2C_ChildTowerSetTeam S2C_ChildTowerSetTeam(BinaryReader ios)
    {
        S2C_ChildTowerSetTeam packet = Read<S2C_ChildTowerSetTeam>(ios);
        ApplyChildTower(packet.Tower);
        return packet;
    }

    public IPacket C2S_ChildTowerStartChallenge()
    {
        return new C2S_ChildTowerStartChallenge();
    }

    public IPacket C2S_ChildTowerEnterPVP(bool useDiamond, int rankPos)
    {
        return new C2S_ChildTowerEnterPVP { UseDiamond = useDiamond, RankPos = rankPos };
    }

    public IPacket C2S_ChildTowerPVPReward()
    {
        return new C2S_ChildTowerPVPReward();
    }

    public S2C_ChildTowerPVPReward S2C_ChildTowerPVPReward(BinaryReader ios)
    {
        S2C_ChildTowerPVPReward packet = Read<S2C_ChildTowerPVPReward>(ios);
        // Gold and diamonds are written before the tower, so the listeners of both notices read
        // the new totals.
        PlayerPrefsBridge.Instance.PlayerData.Gold = packet.Gold;
        PlayerPrefsBridge.Instance.PlayerData.Diamond = packet.Diamond;
        ApplyChildTower(packet.Tower);
        // Two notices follow in order: the equip one from ApplyChildTower, then this rank one.
        PlayerPrefsBridge.Instance.OnSnapShot(PrefsSnapShotEventType.SnapshotChildTowerRank);
        return packet;
    }
}
