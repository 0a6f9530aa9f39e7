/*
 * Builds every request (C2S_) and reads every reply (S2C_). A reader that carries player data
 * applies it to PlayerPrefsBridge as it reads. ApplyToPrefs is called by GameClient for every
 * frame before the window's handler runs, for the replies and snapshots whose data windows read
 * from PlayerPrefsBridge without parsing them.
 */
using System.IO;
using NetPacket;

public partial class MessageBridge
{
    private static MessageBridge mInstance;

    public static MessageBridge Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new MessageBridge();
            }
            return mInstance;
        }
    }

    private static T Read<T>(BinaryReader ios) where T : IPacket, new()
    {
        T packet = new T();
        packet.ReadFrom(ios);
        return packet;
    }

    public void ApplyToPrefs(NetCode_S code, BinaryReader ios)
    {
        switch (code)
        {
            case NetCode_S.EnterGame:
                S2C_EnterGame(ios);
                break;
            case NetCode_S.PullInfo:
                ApplyPullInfo(ios);
                break;
            case NetCode_S.SnaphotPVPActivity:
                S2C_SnaphotPVPActivity(ios);
                break;
            case NetCode_S.ChildTowerStartChallenge:
                ApplyChildTower(Read<S2C_ChildTowerStartChallenge>(ios).Tower);
                break;
            case NetCode_S.ChildTowerEnterPVP:
                ApplyChildTower(Read<S2C_ChildTowerEnterPVP>(ios).Tower);
                PlayerPrefsBridge.Instance.OnSnapShot(PrefsSnapShotEventType.SnapshotChildTowerRank);
                break;
            case NetCode_S.SnapshotPlayerAttributeLong:
                ApplyWealth(Read<S2C_SnapshotPlayerAttributeLong>(ios));
                break;
            default:
                ApplyCave(code, ios);
                ApplyAvatar(code, ios);
                ApplyFormation(code, ios);
                break;
        }
    }

    /// <summary>A push of the role's wealth: AttributeType its GamePlayer.WealthType, Attributes[0] the role's amount now, Attributes[1] its level.</summary>
    private static void ApplyWealth(S2C_SnapshotPlayerAttributeLong wealth)
    {
        GamePlayer player = PlayerPrefsBridge.Instance.PlayerData;
        switch ((GamePlayer.WealthType)wealth.AttributeType)
        {
            case GamePlayer.WealthType.Gold:
                player.Gold = wealth.Attributes[0];
                break;
            case GamePlayer.WealthType.Diamond:
                player.Diamond = wealth.Attributes[0];
                break;
            case GamePlayer.WealthType.Potentail:
                player.Potential = wealth.Attributes[0];
                break;
            case GamePlayer.WealthType.Exp:
                SetGrowth((int)wealth.Attributes[1], wealth.Attributes[0]);
                break;
        }
    }
}
