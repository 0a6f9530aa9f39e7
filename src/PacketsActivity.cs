/*
 * The packets of the activities: pulling a kind of the player's data (PullInfo; the reply is the
 * kind and then that kind's data), the arena's state as the server pushes it (the opponent shown
 * and the day's counts), changing the arena opponent and claiming the arena's win reward, and the
 * day's prestige tasks.
 */
using System.Collections.Generic;
using System.IO;

namespace NetPacket
{
    public class C2S_PullInfo : PacketBase
    {
        public PullInfoType Type;
        public int Param;
        public override short NetCode { get { return (short)NetCode_S.PullInfo; } }

        public override void ReadFrom(BinaryReader ios)
        {
            Type = (PullInfoType)ios.ReadByte();
            Param = ios.ReadInt32();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write((byte)Type);
            ios.Write(Param);
        }
    }

    /// <summary>The kind pulled; the kind's data (Info) follows it, read by MessageBridge.ApplyToPrefs.</summary>
    public class S2C_PullInfo : PacketBase
    {
        public PullInfoType Type;
        public IPacket Info;
        public override short NetCode { get { return (short)NetCode_S.PullInfo; } }

        public override void ReadFrom(BinaryReader ios)
        {
            Type = (PullInfoType)ios.ReadByte();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write((byte)Type);
            if (Info != null)
            {
                Info.WriteTo(ios);
            }
        }
    }

    /// <summary>The arena: the opponent shown (a role, or an NPC hero) and the day's challenges, wins, changes and reward.</summary>
    public class S2C_SnaphotPVPActivity : PacketBase
    {
        public int PlayerSex;
        public int PlayerSect;
        public int PlayerLevel;
        public int IconIdx;
        public string PlayerName = string.Empty;
        public int ChallangeNum;
        public int WinNum;
        public int PlayerId;
        public int WeaponQuality;
        public int FreshNum;
        public bool IsGotAward;
        public long NextFreshTime;
        public override short NetCode { get { return (short)NetCode_S.SnaphotPVPActivity; } }

        public override void ReadFrom(BinaryReader ios)
        {
            PlayerSex = ios.ReadByte();
            PlayerSect = ios.ReadByte();
            PlayerLevel = ios.ReadInt16();
            IconIdx = ios.ReadInt32();
            PlayerName = NetUtils.ReadUTF(ios);
            ChallangeNum = ios.ReadByte();
            WinNum = ios.ReadByte();
            PlayerId = ios.ReadInt32();
            WeaponQuality = ios.ReadByte();
            FreshNum = ios.ReadByte();
            IsGotAward = ios.ReadBoolean();
            NextFreshTime = ios.ReadInt64();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write((byte)PlayerSex);
            ios.Write((byte)PlayerSect);
            ios.Write((short)PlayerLevel);
            ios.Write(IconIdx);
            NetUtils.WriteUTF(ios, PlayerName);
            ios.Write((byte)ChallangeNum);
            ios.Write((byte)WinNum);
            ios.Write(PlayerId);
            ios.Write((byte)WeaponQuality);
            ios.Write((byte)FreshNum);
            ios.Write(IsGotAward);
            ios.Write(NextFreshTime);
        }
    }

    public class C2S_FreshPVPPlayer : PacketBase
    {
        public override short NetCode { get { return (short)NetCode_S.FreshPVPPlayer; } }
    }

    /// <summary>The role's spirit stones after the change was paid for; the new opponent comes in the arena's snapshot.</summary>
    public class S2C_FreshPVPPlayer : PacketBase
    {
        public long Gold;
        public override short NetCode { get { return (short)NetCode_S.FreshPVPPlayer; } }
        public override void ReadFrom(BinaryReader ios) { Gold = ios.ReadInt64(); }
        public override void WriteTo(BinaryWriter ios) { ios.Write(Gold); }
    }

    public class C2S_GetPVPActivityReward : PacketBase
    {
        public override short NetCode { get { return (short)NetCode_S.GetPVPActivityReward; } }
    }

    /// <summary>The goods the win reward gave.</summary>
    public class S2C_GetPVPActivityReward : PacketBase
    {
        public List<GoodsDrop> TranslateList = new List<GoodsDrop>();
        public override short NetCode { get { return (short)NetCode_S.GetPVPActivityReward; } }

        public override void ReadFrom(BinaryReader ios)
        {
            TranslateList = new List<GoodsDrop>();
            int num = ios.ReadByte();
            for (int i = 0; i < num; i++)
            {
                Loot.LootType type = (Loot.LootType)ios.ReadByte();
                int idx = ios.ReadInt32();
                TranslateList.Add(new GoodsDrop(idx, ios.ReadInt32(), type));
            }
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write((byte)TranslateList.Count);
            foreach (GoodsDrop drop in TranslateList)
            {
                ios.Write((byte)drop.MyType);
                ios.Write(drop.GoodsIdx);
                ios.Write(drop.Amount);
            }
        }
    }

    /// <summary>The data of a PrestigeTaskDailyFresh pull: the tasks taken today, the next daily refresh, and each faction's tasks.</summary>
    public class PullPrestigeTask : PacketBase
    {
        public int PrestigeTaskNum;
        public long TaskNextRefreshTime;
        public List<PrestigeItem> Prestiges = new List<PrestigeItem>();
        public override short NetCode { get { return (short)NetCode_S.PullInfo; } }

        public override void ReadFrom(BinaryReader ios)
        {
            PrestigeTaskNum = ios.ReadByte();
            TaskNextRefreshTime = ios.ReadInt64();
            Prestiges = new List<PrestigeItem>();
            int num = ios.ReadByte();
            for (int i = 0; i < num; i++)
            {
                PrestigeItem item = new PrestigeItem();
                item.ReadFrom(ios);
                Prestiges.Add(item);
            }
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write((byte)PrestigeTaskNum);
            ios.Write(TaskNextRefreshTime);
            ios.Write((byte)Prestiges.Count);
            foreach (PrestigeItem item in Prestiges)
            {
                ios.Write((byte)item.TaskNum);
                ios.Write((byte)item.prestigeType);
                ios.Write((byte)item.TaskFreeFreshNum);
                ios.Write(item.TaskStartTime);
                ios.Write((byte)item.TaskList.Length);
                foreach (PrestigeTaskItem task in item.TaskList)
                {
                    ios.Write((byte)task.State);
                    ios.Write(task.Idx);
                }
            }
        }
    }
}
