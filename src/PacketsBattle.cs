/*
 * The packets of battle: entering a battle against an enemy (PVE), answered with the battle's
 * report (the records of its matches) and the role's career counts after it.
 */
using System.Collections.Generic;
using System.IO;

namespace NetPacket
{
    /// <summary>EnemyId names the enemy's hero; Param is the scene's own value (for My_Auto_Fight, the hero that fights for the player).</summary>
    public class C2S_EnterPVE : PacketBase
    {
        public BattleType MyBattleType;
        public int EnemyId;
        public PVESceneType SceneType;
        public int Param;
        public override short NetCode { get { return (short)NetCode_S.EnterPVE; } }

        public override void ReadFrom(BinaryReader ios)
        {
            MyBattleType = (BattleType)ios.ReadByte();
            EnemyId = ios.ReadInt32();
            SceneType = (PVESceneType)ios.ReadByte();
            Param = ios.ReadInt32();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write((byte)MyBattleType);
            ios.Write(EnemyId);
            ios.Write((byte)SceneType);
            ios.Write(Param);
        }
    }

    public class S2C_EnterPVE : PacketBase
    {
        public List<BattleRecordStr> Records = new List<BattleRecordStr>();
        public CareerAccessor Career = new CareerAccessor();
        public override short NetCode { get { return (short)NetCode_S.EnterPVE; } }

        public override void ReadFrom(BinaryReader ios)
        {
            Records = BattleRecordStr.ReadReport(ios);
            Career = new CareerAccessor();
            Career.ReadFrom(ios);
        }

        public override void WriteTo(BinaryWriter ios)
        {
            BattleRecordStr.WriteReport(ios, Records);
            Career.WriteTo(ios);
        }
    }
}
