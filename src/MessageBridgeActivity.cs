/*
 * MessageBridge's requests and replies of the activities, and the pulls of the player's data by
 * kind. A PullInfo reply is applied to PlayerPrefsBridge by its kind (ApplyPullInfo, run from
 * ApplyToPrefs); a kind whose data the windows read from PlayerPrefsBridge has its case there. The
 * arena's snapshot is applied to ActivityData and then runs the SnapshotPVP handlers.
 */
using System.IO;
using NetPacket;

public partial class MessageBridge
{
    public IPacket C2S_PullInfo(PullInfoType type, int param = 0)
    {
        return new C2S_PullInfo { Type = type, Param = param };
    }

    /// <summary>The reply's kind; its data was applied to PlayerPrefsBridge before the handler ran.</summary>
    public S2C_PullInfo S2C_PullInfo(BinaryReader ios)
    {
        return Read<S2C_PullInfo>(ios);
    }

    private void ApplyPullInfo(BinaryReader ios)
    {
        S2C_PullInfo info = Read<S2C_PullInfo>(ios);
        switch (info.Type)
        {
            case PullInfoType.PVPActivity:
                S2C_SnaphotPVPActivity(ios);
                break;
            case PullInfoType.PrestigeTaskDailyFresh:
                ApplyPrestigeTask(Read<PullPrestigeTask>(ios));
                break;
            case PullInfoType.ChildDevelopInfo:
            case PullInfoType.ChildTravelInfo:
            case PullInfoType.ChildTowerInfo:
                ApplyChildPullInfo(info.Type, ios);
                break;
            default:
                ApplyCavePullInfo(info.Type, ios);
                ApplyAvatarPullInfo(info.Type, ios);
                ApplyRacePullInfo(info.Type, ios);
                ApplyFormationPullInfo(info.Type, ios);
                ApplyFestivalPullInfo(info.Type, ios);
                break;
        }
    }

    public S2C_SnaphotPVPActivity S2C_SnaphotPVPActivity(BinaryReader ios)
    {
        S2C_SnaphotPVPActivity packet = Read<S2C_SnaphotPVPActivity>(ios);
        PlayerPrefsBridge.Instance.ActivityData.InitPVPAccessor(packet);
        PlayerPrefsBridge.Instance.OnSnapShot(PrefsSnapShotEventType.SnapshotPVP);
        return packet;
    }

    private void ApplyPrestigeTask(PullPrestigeTask packet)
    {
        ActivityAccessor activity = PlayerPrefsBridge.Instance.ActivityData;
        activity.PrestigeTaskNum = packet.PrestigeTaskNum;
        activity.TaskNextRefreshTime = packet.TaskNextRefreshTime;
        activity.PrestigesDic.Clear();
        foreach (PrestigeItem item in packet.Prestiges)
        {
            activity.PrestigesDic[item.prestigeType] = item;
        }
        activity.IsInitPrestigeTask = true;
    }

    public IPacket C2S_FreshPVPPlyer()
    {
        return new C2S_FreshPVPPlayer();
    }

    public S2C_FreshPVPPlayer S2C_FreshPVPPlayer(BinaryReader ios)
    {
        S2C_FreshPVPPlayer packet = Read<S2C_FreshPVPPlayer>(ios);
        PlayerPrefsBridge.Instance.PlayerData.Gold = packet.Gold;
        return packet;
    }

    public IPacket C2S_GetPVPActivityReaward()
    {
        return new C2S_GetPVPActivityReward();
    }

    public S2C_GetPVPActivityReward S2C_GetPVPActivityReward(BinaryReader ios)
    {
        S2C_GetPVPActivityReward packet = Read<S2C_GetPVPActivityReward>(ios);
        PlayerPrefsBridge.Instance.AddGoods(packet.TranslateList);
        return packet;
    }
}
