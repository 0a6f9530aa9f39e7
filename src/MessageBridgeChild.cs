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
    private void ApplyChildPullInfo(PullInfoType type, BinaryReader ios)
    {
        PlayerPrefsBridge prefs = PlayerPrefsBridge.Instance;
        switch (type)
        {
            case PullInfoType.ChildDevelopInfo:
                PullChildDevelop develop = Read<PullChildDevelop>(ios);
                prefs.ChildDevelopAccessor = develop.Develop;
                if (develop.Partner != null)
                {
                    prefs.PartnerAccessor = develop.Partner;
                    prefs.PartnerAccessor.IsInit = true;
                }
                break;
        }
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
        PlayerPrefsBridge.Instance.ChildAccessor.SetChild(packet.Child);
        return packet;
    }
}
