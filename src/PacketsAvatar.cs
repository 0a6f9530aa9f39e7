/*
 * The packets of the avatar training and the avatar race: the avatar's state as a PullInfo reply
 * (the race's stage and times, the training run and the finished avatar), the race's points,
 * knockout, champions and knockout battles as PullInfo replies, and the training's requests
 * (start, choose the rewards, keep or replace, abandon) and the race's reward claim. A training
 * run is read by AvatarDevelopAccessor.ReadForm and an avatar by AvatarData.ReadFrom; AvatarWire
 * writes them in the same order.
 */
using System.Collections.Generic;
using System.IO;

namespace NetPacket
{
    /// <summary>
    /// Reading builds a new object and lets it parse itself, while writing lays the fields out
    /// here, so a field order changed in AvatarDevelopAccessor.ReadForm or AvatarData.ReadFrom has
    /// to be changed in WriteDevelop or WriteAvatar too, or every later field in the frame shifts.
    /// </summary>
    public static class AvatarWire
    {
        /// <summary>
        /// Returns a new accessor on each call, so a packet that reads again never shares its run
        /// with an earlier read.
        /// </summary>
        public static AvatarDevelopAccessor ReadDevelop(BinaryReader ios)
        {
            AvatarDevelopAccessor develop = new AvatarDevelopAccessor();
            develop.ReadForm(ios);
            return develop;
        }

        public static AvatarData ReadAvatar(BinaryReader ios)
        {
            AvatarData avatar = new AvatarData();
            avatar.ReadFrom(ios);
            return avatar;
        }

        public static void WriteDevelop(BinaryWriter ios, AvatarDevelopAccessor develop)
        {
            // CurStep and DevelopNum go out as one byte each, so only 0 to 255 come back
            // unchanged; a 300 would be written as 44.
            ios.Write((byte)develop.CurStep);
            ios.Write((byte)develop.DevelopNum);
            ios.Write(develop.NextRefreshTime);
            // The two random lists follow the times, first then second, as the reader takes them.
            NetUtils.WriteInts(ios, develop.FirstRandomList);
            NetUtils.WriteInts(ios, develop.SecondRandomList);
            // A run with no avatar still writes an empty avatar section, so the reader always
            // finds one to consume and WriteAvatar is never handed null.
            WriteAvatar(ios, develop.DevelopAvatarData ?? new AvatarData());
        }

        public static void WriteAvatar(BinaryWriter ios, AvatarData avatar)
        {
            // Pets come before spells; swapping the two calls would swap the lists on the reading
            // side without any error.
            NetUtils.WriteInts(ios, avatar.PetList);
            NetUtils.WriteInts(ios, avatar.SpellList);
            // The dictionary's size goes out as a byte, then five bytes an entry (a byte key, an
            // Int32 value); two entries take 1 + 10 = 11 bytes.
            ios.Write((byte)avatar.PromDic.Count);
            foreach (KeyValuePair<PromType, int> pair in avatar.PromDic)
            {
                ios.Write((byte)pair.Key);
                ios.Write(pair.Value);
            }
        }
    }

    /// <summary>PullInfo AvatarData: the race's stage and its times, the training run and the finished avatar.</summary>
    public class PullAvatarData : PacketBase
    {
        public AvatarRaceStage RaceStage;
        /// <summary>DevelopStartTime, DevelopBattleEndTime, DevelopEndTime, RacePointStartTime, RacePointBattleEndTime, RacePointEndTime, RaceMatchBattleEndTime, RaceMatchEndTime.</summary>
        public long[] Times = new long[8];
        /// <summary>
        /// Develop and Avatar start as instances, so WriteTo works on a packet that was never read.
        /// </summary>
        public AvatarDevelopAccessor Develop = new AvatarDevelopAccessor();
        public AvatarData Avatar = new AvatarData();
        /// <summary>
        /// Every Pull class in this file returns the same PullInfo code, so the net code alone does
        /// not pick the class that reads the body.
        /// </summary>
        public override short NetCode { get { return (short)NetCode_S.PullInfo; } }

        public override void ReadFrom(BinaryReader ios)
        {
            RaceStage = (AvatarRaceStage)ios.ReadByte();
            // No count is sent for Times; the reader always fills its eight slots, 64 bytes, and
            // WriteTo writes as many as the array holds, so the array must stay at length 8.
            for (int i = 0; i < Times.Length; i++)
            {
                Times[i] = ios.ReadInt64();
            }
            // The run is read before the avatar, matching the order in WriteTo.
            Develop = AvatarWire.ReadDevelop(ios);
            Avatar = AvatarWire.ReadAvatar(ios);
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write((byte)RaceStage);
            foreach (long t in Times)
            {
                ios.Write(t);
            }
            AvatarWire.WriteDevelop(ios, Develop);
            AvatarWire.WriteAvatar(ios, Avatar);
        }
    }

    /// <summary>PullInfo AvatarRacePointRank: the points race's rank, points, challenges and the opponent shown.</summary>
    public class PullAvatarRacePoint : PacketBase
    {
        /// <summary>
        /// -1 is the value before any read; it goes out as an Int32, so negative ranks survive the
        /// trip.
        /// </summary>
        public int PointRank = -1;
        public int Points;
        public int ChallengeNum;
        public long NextReFreshTime;
        public NetRankBotting.RankItem CurEnemy;
        public override short NetCode { get { return (short)NetCode_S.PullInfo; } }

        public override void ReadFrom(BinaryReader ios)
        {
            PointRank = ios.ReadInt32();
            Points = ios.ReadInt32();
            // The challenge count is a single byte on the wire, so it is 0 to 255 after a read.
            ChallengeNum = ios.ReadByte();
            NextReFreshTime = ios.ReadInt64();
            // Cleared first so a reused packet whose frame has no enemy does not keep the previous
            // one.
            CurEnemy = null;
            if (ios.ReadBoolean())
            {
                CurEnemy = new NetRankBotting.RankItem();
                CurEnemy.ReadFrom(ios);
            }
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write(PointRank);
            ios.Write(Points);
            ios.Write((byte)ChallengeNum);
            ios.Write(NextReFreshTime);
            // A boolean flag says whether an enemy follows; the reader relies on it to know
            // whether a RankItem comes next.
            ios.Write(CurEnemy != null);
            if (CurEnemy != null)
            {
                CurEnemy.WriteTo(ios);
            }
        }
    }

    /// <summary>PullInfo AvatarRaceMatch: the knockout's round and grade, the player's own match, the rewards and the champion, and the final eight.</summary>
    public class PullAvatarRaceMatch : PacketBase
    {
        public long RaceMatchNextBattleTime;
        public int RaceMatchTodayBattleRound;
        public int RaceMatchGradeIndex;
        /// <summary>
        /// -1 before any read; it goes out as an sbyte, so it has to stay between -128 and 127.
        /// </summary>
        public int MyRaceGrade = -1;
        public int MyRaceGroupState;
        public string MyRaceEnemyName = string.Empty;
        public long MyRaceMatchBattleTime;
        public Sect.SectType MyRaceEnemySect;
        public int CanGetRewardCode;
        public int GotRewardCode;
        public bool IsSelfChampion;
        public string ChampionName = string.Empty;
        public Sect.SectType ChampionSect;
        public List<BreakoutPlayer> EightPlayerList = new List<BreakoutPlayer>();
        public override short NetCode { get { return (short)NetCode_S.PullInfo; } }

        public override void ReadFrom(BinaryReader ios)
        {
            RaceMatchNextBattleTime = ios.ReadInt64();
            RaceMatchTodayBattleRound = ios.ReadByte();
            RaceMatchGradeIndex = ios.ReadByte();
            // Read as a signed byte, unlike its neighbours, so the -1 written as 0xFF comes back
            // as -1 and not as 255.
            MyRaceGrade = ios.ReadSByte();
            MyRaceGroupState = ios.ReadByte();
            // The enemy's name sits between the group state and the match time; both strings in
            // this packet go through NetUtils on either side.
            MyRaceEnemyName = NetUtils.ReadUTF(ios);
            MyRaceMatchBattleTime = ios.ReadInt64();
            MyRaceEnemySect = (Sect.SectType)ios.ReadByte();
            CanGetRewardCode = ios.ReadByte();
            GotRewardCode = ios.ReadByte();
            IsSelfChampion = ios.ReadBoolean();
            ChampionName = NetUtils.ReadUTF(ios);
            ChampionSect = (Sect.SectType)ios.ReadByte();
            // A new list on each read, so players from an earlier read are not kept.
            EightPlayerList = new List<BreakoutPlayer>();
            // A byte count comes before the players, so at most 255 round-trip.
            int count = ios.ReadByte();
            for (int i = 0; i < count; i++)
            {
                BreakoutPlayer player = new BreakoutPlayer();
                player.ReadFrom(ios);
                EightPlayerList.Add(player);
            }
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write(RaceMatchNextBattleTime);
            ios.Write((byte)RaceMatchTodayBattleRound);
            ios.Write((byte)RaceMatchGradeIndex);
            ios.Write((sbyte)MyRaceGrade);
            ios.Write((byte)MyRaceGroupState);
            NetUtils.WriteUTF(ios, MyRaceEnemyName);
            ios.Write(MyRaceMatchBattleTime);
            ios.Write((byte)MyRaceEnemySect);
            ios.Write((byte)CanGetRewardCode);
            ios.Write((byte)GotRewardCode);
            ios.Write(IsSelfChampion);
            NetUtils.WriteUTF(ios, ChampionName);
            ios.Write((byte)ChampionSect);
            // The count is cut to one byte; with more than 255 players the reader would take fewer
            // than WriteTo writes and read the rest as later data.
            ios.Write((byte)EightPlayerList.Count);
            foreach (BreakoutPlayer player in EightPlayerList)
            {
                player.WriteTo(ios);
            }
        }
    }

    /// <summary>PullInfo AvatarChampionHistory: the champions, the newest last, and the newest one's spells and companions.</summary>
    public class PullAvatarChampions : PacketBase
    {
        public List<NetRankBotting.RankItem> ChampionItem = new List<NetRankBotting.RankItem>();
        public List<int> ChampionSpell = new List<int>();
        public List<int> ChampionPet = new List<int>();
        public override short NetCode { get { return (short)NetCode_S.PullInfo; } }

        public override void ReadFrom(BinaryReader ios)
        {
            // Rebuilt on each read, with a byte count, as in the other lists here.
            ChampionItem = new List<NetRankBotting.RankItem>();
            int count = ios.ReadByte();
            for (int i = 0; i < count; i++)
            {
                NetRankBotting.RankItem item = new NetRankBotting.RankItem();
                item.ReadFrom(ios);
                ChampionItem.Add(item);
            }
            // The spell and companion lists come after all the champion items, spells first.
            ChampionSpell = NetUtils.ReadInts(ios);
            ChampionPet = NetUtils.ReadInts(ios);
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write((byte)ChampionItem.Count);
            foreach (NetRankBotting.RankItem item in ChampionItem)
            {
                item.WriteTo(ios);
            }
            NetUtils.WriteInts(ios, ChampionSpell);
            NetUtils.WriteInts(ios, ChampionPet);
        }
    }

    /// <summary>PullInfo AvatarBattleHistory: a knockout round's match of the final eight with its battles, and each battle's report (for a replay).</summary>
    public class PullAvatarBattleHistory : PacketBase
    {
        public int Round;
        /// <summary>
        /// An instance from the start, so WriteTo can run on a packet that was never read.
        /// </summary>
        public RaceBreakoutGroup.BreakoutHistory History = new RaceBreakoutGroup.BreakoutHistory();
        public List<byte[]> Reports = new List<byte[]>();
        public override short NetCode { get { return (short)NetCode_S.PullInfo; } }

        public override void ReadFrom(BinaryReader ios)
        {
            Round = ios.ReadByte();
            History = new RaceBreakoutGroup.BreakoutHistory();
            History.ReadFrom(ios);
            // ConvertAll runs the lambda once for each battle result, in order, and ignores the
            // element itself, so Reports gets exactly as many entries as ResultList and report i
            // belongs to result i; each entry is an Int32 length read before its bytes, e.g. three
            // results mean three length-and-bytes blocks.
            Reports = History.ResultList.ConvertAll(e => ios.ReadBytes(ios.ReadInt32()));
        }

        public override void WriteTo(BinaryWriter ios)
        {
            // The history is written field by field here rather than through its own writer: both
            // uids, a byte count, then each result's BattleIdx and WinUid, which is what
            // History.ReadFrom on the reading side has to consume.
            ios.Write((byte)Round);
            ios.Write(History.PlayerUid0);
            ios.Write(History.PlayerUid1);
            ios.Write((byte)History.ResultList.Count);
            foreach (RaceBreakoutGroup.BreakoutResultElement ele in History.ResultList)
            {
                ios.Write(ele.BattleIdx);
                ios.Write(ele.WinUid);
            }
            // No count of reports is written; the reader takes one report per battle result, so
            // Reports must hold exactly as many entries as History.ResultList.
            foreach (byte[] report in Reports)
            {
                // An Int32 length before each report's raw bytes lets the reader size its
                // ReadBytes call.
                ios.Write(report.Length);
                ios.Write(report);
            }
        }
    }

    /// <summary>
    /// This request carries only its net code; it has no fields of its own.
    /// </summary>
    public class C2S_StartAvatarDeveLop : PacketBase
    {
        public override short NetCode { get { return (short)NetCode_S.StartAvatarDeveLop; } }
    }

    /// <summary>The run just started (read by MessageBridge.ApplyToPrefs; the window does not read it).</summary>
    public class S2C_StartAvatarDeveLop : PacketBase
    {
        public AvatarDevelopAccessor Develop = new AvatarDevelopAccessor();
        public override short NetCode { get { return (short)NetCode_S.StartAvatarDeveLop; } }

        public override void ReadFrom(BinaryReader ios)
        {
            // The reply's whole body is the run, in the layout AvatarWire writes.
            Develop = AvatarWire.ReadDevelop(ios);
        }

        public override void WriteTo(BinaryWriter ios)
        {
            AvatarWire.WriteDevelop(ios, Develop);
        }
    }

    /// <summary>
    /// Like the start request, this one has no fields.
    /// </summary>
    public class C2S_ResetAvatarDevelop : PacketBase
    {
        public override short NetCode { get { return (short)NetCode_S.ResetAvatarDevelop; } }
    }

    /// <summary>The run abandoned (read by MessageBridge.ApplyToPrefs).</summary>
    public class S2C_ResetAvatarDevelop : PacketBase
    {
        public AvatarDevelopAccessor Develop = new AvatarDevelopAccessor();
        public override short NetCode { get { return (short)NetCode_S.ResetAvatarDevelop; } }

        public override void ReadFrom(BinaryReader ios)
        {
            Develop = AvatarWire.ReadDevelop(ios);
        }

        public override void WriteTo(BinaryWriter ios)
        {
            AvatarWire.WriteDevelop(ios, Develop);
        }
    }

    /// <summary>The rows picked: the spell or companion, then the attribute.</summary>
    public class C2S_AvatarDevelopChoose : PacketBase
    {
        /// <summary>
        /// One byte per pick, so each row index is 0 to 255.
        /// </summary>
        public byte Choose1;
        public byte Choose2;
        public override short NetCode { get { return (short)NetCode_S.AvatarDevelopChoose; } }

        public override void ReadFrom(BinaryReader ios)
        {
            Choose1 = ios.ReadByte();
            Choose2 = ios.ReadByte();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write(Choose1);
            ios.Write(Choose2);
        }
    }

    /// <summary>
    /// The run after the picks; isReplace: the run is over and its avatar was taken at once (there
    /// was none to compare it with), so Avatar is the new avatar.
    /// </summary>
    public class S2C_AvatarDevelopChoose : PacketBase
    {
        /// <summary>
        /// The flag comes first on the wire, before the run and the avatar.
        /// </summary>
        public bool isReplace;
        public AvatarDevelopAccessor Develop = new AvatarDevelopAccessor();
        public AvatarData Avatar = new AvatarData();
        public override short NetCode { get { return (short)NetCode_S.AvatarDevelopChoose; } }

        public override void ReadFrom(BinaryReader ios)
        {
            // Both the run and the avatar are always read, whatever the flag says, since WriteTo
            // always writes both.
            isReplace = ios.ReadBoolean();
            Develop = AvatarWire.ReadDevelop(ios);
            Avatar = AvatarWire.ReadAvatar(ios);
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write(isReplace);
            AvatarWire.WriteDevelop(ios, Develop);
            AvatarWire.WriteAvatar(ios, Avatar);
        }
    }

    public class C2S_AvatarDeveLopEndChoose : PacketBase
    {
        /// <summary>
        /// One boolean is the whole payload of this request.
        /// </summary>
        public bool IsReplace;
        public override short NetCode { get { return (short)NetCode_S.AvatarDeveLopEndChoose; } }

        public override void ReadFrom(BinaryReader ios)
        {
            IsReplace = ios.ReadBoolean();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write(IsReplace);
        }
    }

    /// <summary>The run over and the avatar kept (read by MessageBridge.ApplyToPrefs).</summary>
    public class S2C_AvatarDeveLopEndChoose : PacketBase
    {
        public AvatarDevelopAccessor Develop = new AvatarDevelopAccessor();
        public AvatarData Avatar = new AvatarData();
        public override short NetCode { get { return (short)NetCode_S.AvatarDeveLopEndChoose; } }

        public override void ReadFrom(BinaryReader ios)
        {
            // The run comes before the avatar, as in every reply here that carries both.
            Develop = AvatarWire.ReadDevelop(ios);
            Avatar = AvatarWire.ReadAvatar(ios);
        }

        public override void WriteTo(BinaryWriter ios)
        {
            AvatarWire.WriteDevelop(ios, Develop);
            AvatarWire.WriteAvatar(ios, Avatar);
        }
    }

    /// <summary>Index 0 training, 1 qualifying, 2 final eight, 3 champion.</summary>
    public class C2S_GetAvatarRaceReward : PacketBase
    {
        /// <summary>
        /// Sent as a single byte.
        /// </summary>
        public int Index;
        public override short NetCode { get { return (short)NetCode_S.GetAvatarRaceReward; } }

        public override void ReadFrom(BinaryReader ios)
        {
            Index = ios.ReadByte();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write((byte)Index);
        }
    }

    public class S2C_GetAvatarRaceReward : PacketBase
    {
        /// <summary>
        /// A single byte on the wire, 0 to 255.
        /// </summary>
        public int GotRewardCode;
        public List<GoodsDrop> GoodsList = new List<GoodsDrop>();
        public override short NetCode { get { return (short)NetCode_S.GetAvatarRaceReward; } }

        public override void ReadFrom(BinaryReader ios)
        {
            GotRewardCode = ios.ReadByte();
            GoodsList = new List<GoodsDrop>();
            // A byte count, so at most 255 drops come back.
            int num = ios.ReadByte();
            for (int i = 0; i < num; i++)
            {
                // Each drop is laid out as a type byte, an Int32 idx and an Int32 amount; the idx
                // is read into a local first, so the second ReadInt32 in the argument list is the
                // amount, even though the GoodsDrop constructor takes its arguments in a different
                // order than the wire.
                Loot.LootType type = (Loot.LootType)ios.ReadByte();
                int idx = ios.ReadInt32();
                GoodsList.Add(new GoodsDrop(idx, ios.ReadInt32(), type));
            }
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write((byte)GotRewardCode);
            ios.Write((byte)GoodsList.Count);
            foreach (GoodsDrop drop in GoodsList)
            {
                // The type is written first, then the idx and the amount, which is the order the
                // reader takes them.
                ios.Write((byte)drop.MyType);
                ios.Write(drop.GoodsIdx);
                ios.Write(drop.Amount);
            }
        }
    }
}
