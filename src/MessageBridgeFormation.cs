/*
 * MessageBridge's requests and replies of the formation's pages and of learning a master's
 * technique: a rune put into its place or taken out, an ally placed or taken out (each reader sets
 * the formation on the player's data and tells the formation windows, SnapshotFormatAssem), the
 * rune bag that comes in a PullInfo reply (ApplyFormationPullInfo) and the technique learned, which
 * goes into the spell bag before the window's handler runs (ApplyFormation, from ApplyToPrefs).
 */
using System.Collections.Generic;
using System.IO;
using NetPacket;

public partial class MessageBridge
{
    private void ApplyFormation(NetCode_S code, BinaryReader ios)
    {
        switch (code)
        {
            case NetCode_S.SpellObtain:
                PlayerPrefsBridge.Instance.AddSpell(Read<S2C_SpellObtain>(ios).SpellIdx);
                break;
        }
    }

    private void ApplyFormationPullInfo(PullInfoType type, BinaryReader ios)
    {
        PlayerPrefsBridge prefs = PlayerPrefsBridge.Instance;
        switch (type)
        {
            case PullInfoType.RuneInventory:
                prefs.RuneList.Clear();
                foreach (KeyValuePair<int, int> pair in Read<PullRuneInventory>(ios).Runes)
                {
                    prefs.SetRuneNum(pair.Key, pair.Value);
                }
                prefs.IsRuneInventoryInit = true;
                break;
        }
    }

    public IPacket C2S_AssemRune(int runeIdx, bool isEquip)
    {
        return new C2S_AssemRune { RuneIdx = runeIdx, IsEquip = isEquip };
    }

    public S2C_AssemRune S2C_AssemRune(BinaryReader ios)
    {
        S2C_AssemRune packet = Read<S2C_AssemRune>(ios);
        PlayerPrefsBridge.Instance.FormatAccessor.RuneDic[packet.Place] = packet.Runes;
        PlayerPrefsBridge.Instance.OnSnapShot(PrefsSnapShotEventType.SnapshotFormatAssem);
        return packet;
    }

    public IPacket C2S_AssemChild(int childIdx, bool isEquip)
    {
        return new C2S_AssemChild { ChildIdx = childIdx, IsEquip = isEquip };
    }

    public S2C_AssemChild S2C_AssemChild(BinaryReader ios)
    {
        S2C_AssemChild packet = Read<S2C_AssemChild>(ios);
        PlayerPrefsBridge.Instance.FormatAccessor.ChildList = packet.ChildList;
        PlayerPrefsBridge.Instance.OnSnapShot(PrefsSnapShotEventType.SnapshotFormatAssem);
        return packet;
    }

    public IPacket C2S_SpellObtain(int spellObtainId, int column)
    {
        return new C2S_SpellObtain { SpellObtainId = spellObtainId, Column = column };
    }
}
