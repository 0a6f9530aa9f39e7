/*
 * MessageBridge's requests and replies of the sect: joining a sect, the sect notice, the formation's
 * level-up and the sacred-land contest's sect reward, and the sect's data that comes in PullInfo
 * replies (ApplySectPullInfo, run from ApplyToPrefs): the notice and the contest's sect points.
 */
using System.IO;
using NetPacket;

public partial class MessageBridge
{
    private void ApplySectPullInfo(PullInfoType type, BinaryReader ios)
    {
        PlayerPrefsBridge prefs = PlayerPrefsBridge.Instance;
        switch (type)
        {
            case PullInfoType.GetSectNotice:
                ApplySectNotice(Read<S2C_SetSectNotice>(ios));
                prefs.SectNoticeAccessor.NextFreshTime = AppTimer.CurTimeStampMsSecond + SectNoticeAccessor.FreshCD;
                break;
            case PullInfoType.PVPResMapSectPoint:
                PullPVPResSectPoint points = Read<PullPVPResSectPoint>(ios);
                ActivityAccessor activity = prefs.ActivityData;
                activity.pvpResSectPoint = points.SectPoints;
                activity.pvpResMapSession = points.Session;
                activity.pvpResMapRewardSession = points.RewardSession;
                activity.pvpResMapNum = points.EnterNum;
                activity.ResetPVPResSectFreshTime();
                break;
            default:
                ApplySoulPullInfo(type, ios);
                break;
        }
    }

    private static void ApplySectNotice(S2C_SetSectNotice notice)
    {
        SectNoticeAccessor accessor = PlayerPrefsBridge.Instance.SectNoticeAccessor;
        accessor.PlayerName = notice.PlayerName;
        accessor.SetTime = notice.SetTime;
        accessor.Content = notice.Content;
    }

    public IPacket C2S_SetSect(Sect.SectType sectType)
    {
        return new C2S_SetSect { Sect = sectType };
    }

    /// <summary>The sect joined becomes the role's, with the goods of its joining gift.</summary>
    public S2C_SetSect S2C_SetSect(BinaryReader ios)
    {
        S2C_SetSect packet = Read<S2C_SetSect>(ios);
        PlayerPrefsBridge.Instance.PlayerData.MySect = packet.Sect;
        PlayerPrefsBridge.Instance.AddGoods(packet.GoodsList);
        return packet;
    }

    public IPacket C2S_SetSectNotice(string content)
    {
        return new C2S_SetSectNotice { Content = content };
    }

    public S2C_SetSectNotice S2C_SetSectNotice(BinaryReader ios)
    {
        S2C_SetSectNotice packet = Read<S2C_SetSectNotice>(ios);
        ApplySectNotice(packet);
        return packet;
    }

    public IPacket C2S_FormatLevelUp()
    {
        return new C2S_FormatLevelUp();
    }

    /// <summary>The formation's new row and the spirit stones left; the formation windows are told (SnapshotFormatAssem).</summary>
    public S2C_FormatLevelUp S2C_FormatLevelUp(BinaryReader ios)
    {
        S2C_FormatLevelUp packet = Read<S2C_FormatLevelUp>(ios);
        PlayerPrefsBridge prefs = PlayerPrefsBridge.Instance;
        prefs.FormatAccessor.FormatId = packet.FormatId;
        prefs.PlayerData.Gold = packet.Gold;
        prefs.OnSnapShot(PrefsSnapShotEventType.SnapshotFormatAssem);
        return packet;
    }

    public IPacket C2S_PVPResMapSectReward()
    {
        return new C2S_PVPResMapSectReward();
    }

    public S2C_PVPResMapSectReward S2C_PVPResMapSectReward(BinaryReader ios)
    {
        S2C_PVPResMapSectReward packet = Read<S2C_PVPResMapSectReward>(ios);
        PlayerPrefsBridge.Instance.ActivityData.pvpResMapRewardSession = packet.RewardSession;
        PlayerPrefsBridge.Instance.AddGoods(packet.GoodsList);
        return packet;
    }
}
