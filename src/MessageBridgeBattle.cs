/*
 * MessageBridge's requests and replies of battle. The reply to entering a battle carries the role's
 * career counts, which it applies to the player's data as it reads.
 */
using System.IO;
using NetPacket;

public partial class MessageBridge
{
    public IPacket C2S_EnterPVE(BattleType battleType, int enemyId, PVESceneType sceneType, int param)
    {
        return new C2S_EnterPVE { MyBattleType = battleType, EnemyId = enemyId, SceneType = sceneType, Param = param };
    }

    public S2C_EnterPVE S2C_EnterPVE(BinaryReader ios)
    {
        S2C_EnterPVE packet = Read<S2C_EnterPVE>(ios);
        PlayerPrefsBridge.Instance.PlayerData.Career = packet.Career;
        return packet;
    }
}
