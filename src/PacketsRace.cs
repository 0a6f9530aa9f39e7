/*
 * The packets of the races (大赛): pulling a race's data by kind (PullRaceInfo; the reply carries
 * the race's state and then the list of that kind), challenging a spot of the sect race (the reply
 * is the three rounds as WinLayer bits and the spots after it), the sect race's daily reward, the
 * battle histories (with the battles' records, for their replays), guesses and rewards, and the
 * champions' list of a GetEightChampionList pull.
 */
using System.Collections.Generic;
using System.IO;

namespace NetPacket
{
    public class C2S_PullRaceInfo : PacketBase
    {
        /// <summary>
        /// Type is sent as a single byte, so every RaceInfoType sent must have a value from 0 to
        /// 255. Casting the byte back in ReadFrom does not check the value, so an unknown byte
        /// becomes an unnamed enum value rather than an exception.
        /// </summary>
        public RaceInfoType Type;
        public bool NeedSelf;
        public override short NetCode { get { return (short)NetCode_S.PullRaceInfo; } }

        /// <summary>
        /// The request is two bytes on the wire: the kind, then the flag. ReadFrom takes them back
        /// in the same order that WriteTo puts them out.
        /// </summary>
        public override void ReadFrom(BinaryReader ios)
        {
            Type = (RaceInfoType)ios.ReadByte();
            NeedSelf = ios.ReadBoolean();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write((byte)Type);
            ios.Write(NeedSelf);
        }
    }

    /// <summary>The player's race state, sent with every race reply, with its guesses of the breakout's and the eight race's sessions (by group, or by result key).</summary>
    public class RaceState : PacketBase
    {
        /// <summary>
        /// CurStage is sent as one byte, like the other enums in these packets, so its values must
        /// stay within 0 to 255.
        /// </summary>
        public RaceStage CurStage;
        public int SectSessionNum;
        public int BreakoutSessionNum;
        public int EightRaceSession;
        public int SectChallengeNum;
        public bool SectDailyRewarded;
        public bool BreakoutRewarded;
        public int RankNum;
        public int Point;
        public long SectRaceBattleEndTime;
        public long SectRaceEndTime;
        public long BreakoutRaceBattleEndTime;
        public long BreakoutRaceEndTime;
        public long EightRaceBattleEndTime;
        public long EightRaceEndTime;
        public int EightRaceDay;
        public int EightTodayBattleRound;
        public long EightRaceNextTime;
        public int BreakoutBattleDay;
        public int BreakoutTodayBattleRound;
        public long BreakoutRaceNextTime;
        public long Diamond;
        public Dictionary<int, RaceGuessInfo> GuessInfoDic = new Dictionary<int, RaceGuessInfo>();
        public Dictionary<int, RaceGuessInfo> EightGuessInfoDic = new Dictionary<int, RaceGuessInfo>();
        public override short NetCode { get { return (short)NetCode_S.PullRaceInfo; } }

        /// <summary>
        /// The order of the fields read here is the wire layout, and WriteTo must list the same
        /// fields at the same widths. Swapping two Int32 fields would still parse but would
        /// exchange their values. Widening one of them to Int64 would shift every later field and
        /// the two guess tables.
        /// </summary>
        public override void ReadFrom(BinaryReader ios)
        {
            CurStage = (RaceStage)ios.ReadByte();
            SectSessionNum = ios.ReadInt32();
            BreakoutSessionNum = ios.ReadInt32();
            EightRaceSession = ios.ReadInt32();
            SectChallengeNum = ios.ReadInt32();
            SectDailyRewarded = ios.ReadBoolean();
            BreakoutRewarded = ios.ReadBoolean();
            RankNum = ios.ReadInt32();
            Point = ios.ReadInt32();
            SectRaceBattleEndTime = ios.ReadInt64();
            SectRaceEndTime = ios.ReadInt64();
            BreakoutRaceBattleEndTime = ios.ReadInt64();
            BreakoutRaceEndTime = ios.ReadInt64();
            EightRaceBattleEndTime = ios.ReadInt64();
            EightRaceEndTime = ios.ReadInt64();
            EightRaceDay = ios.ReadInt32();
            EightTodayBattleRound = ios.ReadInt32();
            EightRaceNextTime = ios.ReadInt64();
            BreakoutBattleDay = ios.ReadInt32();
            BreakoutTodayBattleRound = ios.ReadInt32();
            BreakoutRaceNextTime = ios.ReadInt64();
            Diamond = ios.ReadInt64();
            // The two guess tables follow the fixed fields: the breakout table first, then the
            // eight-player table. WriteTo writes them in the same order.
            GuessInfoDic = ReadGuesses(ios);
            EightGuessInfoDic = ReadGuesses(ios);
        }

        /// <summary>
        /// Each table is a count byte, then for each entry a four-byte key followed by whatever
        /// RaceGuessInfo.ReadFrom consumes. A zero count gives an empty dictionary, not null.
        /// </summary>
        private static Dictionary<int, RaceGuessInfo> ReadGuesses(BinaryReader ios)
        {
            Dictionary<int, RaceGuessInfo> guesses = new Dictionary<int, RaceGuessInfo>();
            int num = ios.ReadByte();
            for (int i = 0; i < num; i++)
            {
                int key = ios.ReadInt32();
                // Assigning through the indexer means a repeated key replaces the earlier entry
                // instead of throwing. With keys 3 and 3 on the wire, the dictionary holds one
                // entry: the second one read.
                guesses[key] = new RaceGuessInfo();
                guesses[key].ReadFrom(ios);
            }
            return guesses;
        }

        /// <summary>
        /// Writes each entry's fields inline: the key, IsRewarded, GuessUid, then GuessName as
        /// NetUtils UTF. The reader hands the bytes after the key to RaceGuessInfo.ReadFrom, so
        /// that method must consume exactly these three fields in this order for the stream to stay
        /// aligned.
        /// </summary>
        private static void WriteGuesses(BinaryWriter ios, Dictionary<int, RaceGuessInfo> guesses)
        {
            // The count goes out as one byte. A table of 256 entries would be announced as 0 while
            // all 256 entries still follow, and the reader would take those bytes for the fields
            // after the table.
            ios.Write((byte)guesses.Count);
            foreach (KeyValuePair<int, RaceGuessInfo> guess in guesses)
            {
                ios.Write(guess.Key);
                ios.Write(guess.Value.IsRewarded);
                ios.Write(guess.Value.GuessUid);
                NetUtils.WriteUTF(ios, guess.Value.GuessName);
            }
        }

        /// <summary>
        /// Mirrors ReadFrom field by field. The casts to byte and the Int32/Int64 overloads fix
        /// each field's width, so any change here must be made in ReadFrom too.
        /// </summary>
        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write((byte)CurStage);
            ios.Write(SectSessionNum);
            ios.Write(BreakoutSessionNum);
            ios.Write(EightRaceSession);
            ios.Write(SectChallengeNum);
            ios.Write(SectDailyRewarded);
            ios.Write(BreakoutRewarded);
            ios.Write(RankNum);
            ios.Write(Point);
            ios.Write(SectRaceBattleEndTime);
            ios.Write(SectRaceEndTime);
            ios.Write(BreakoutRaceBattleEndTime);
            ios.Write(BreakoutRaceEndTime);
            ios.Write(EightRaceBattleEndTime);
            ios.Write(EightRaceEndTime);
            ios.Write(EightRaceDay);
            ios.Write(EightTodayBattleRound);
            ios.Write(EightRaceNextTime);
            ios.Write(BreakoutBattleDay);
            ios.Write(BreakoutTodayBattleRound);
            ios.Write(BreakoutRaceNextTime);
            ios.Write(Diamond);
            WriteGuesses(ios, GuessInfoDic);
            WriteGuesses(ios, EightGuessInfoDic);
        }
    }

    /// <summary>
    /// The kind pulled, the race state, and the kind's rows: the sect race's spots, its points
    /// ranking or its chosen disciples; the breakout winners (Key is the group; RaceBreakout brings
    /// them too); the eight players (num is the points won, Key the wins of the current match). A
    /// null list (HasList false) means the server has none. Then the breakout groups of the day
    /// (RaceBreakout), and the eight-player race's champion once there is one (else null).
    /// </summary>
    public class S2C_PullRaceInfo : PacketBase
    {
        public RaceInfoType Type;
        public RaceState State = new RaceState();
        /// <summary>
        /// HasList is written as given and read back apart from the row count. An empty List
        /// therefore comes out of both "no list" and "a list with no rows"; only HasList tells them
        /// apart.
        /// </summary>
        public bool HasList;
        public List<NetRankBotting.RankItem> List = new List<NetRankBotting.RankItem>();
        /// <summary>
        /// Keys runs parallel to List, so Keys[i] belongs to List[i]. On the wire each key comes
        /// right before its row.
        /// </summary>
        public List<int> Keys = new List<int>();
        public S2C_PullBreakoutSingleGroup Groups = new S2C_PullBreakoutSingleGroup();
        public NetRankBotting.OtherRoleInfo Champion;
        public override short NetCode { get { return (short)NetCode_S.PullRaceInfo; } }

        public override void ReadFrom(BinaryReader ios)
        {
            // The fixed reading order is: kind, state, HasList flag, keyed rows, breakout groups,
            // then the optional champion.
            Type = (RaceInfoType)ios.ReadByte();
            // A new RaceState and new lists replace the old ones before reading. If a packet
            // object is read twice, the rows therefore do not pile onto those of the earlier read.
            State = new RaceState();
            State.ReadFrom(ios);
            HasList = ios.ReadBoolean();
            List = new List<NetRankBotting.RankItem>();
            Keys = new List<int>();
            // The row count is a signed 16-bit value. A negative count skips the loop and leaves
            // both lists empty, while the bytes of any rows stay unread.
            int num = ios.ReadInt16();
            for (int i = 0; i < num; i++)
            {
                Keys.Add(ios.ReadInt32());
                NetRankBotting.RankItem item = new NetRankBotting.RankItem();
                item.ReadFrom(ios);
                List.Add(item);
            }
            // Groups are always present on the wire, whatever the kind. When there are no groups
            // they take a single zero count byte.
            Groups = new S2C_PullBreakoutSingleGroup();
            Groups.ReadFrom(ios);
            // Champion is cleared first, so a reused packet does not keep an earlier champion when
            // the presence flag below is false.
            Champion = null;
            if (ios.ReadBoolean())
            {
                Champion = new NetRankBotting.OtherRoleInfo();
                Champion.ReadFrom(ios);
            }
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write((byte)Type);
            State.WriteTo(ios);
            ios.Write(HasList);
            // The row count comes from List alone. Any entries of Keys beyond List.Count are never
            // sent.
            ios.Write((short)List.Count);
            for (int i = 0; i < List.Count; i++)
            {
                // Missing keys are written as 0. With three rows and two keys, the third row goes
                // out with key 0, and the reader ends up with three keys.
                ios.Write(i < Keys.Count ? Keys[i] : 0);
                List[i].WriteTo(ios);
            }
            Groups.WriteTo(ios);
            // A presence byte comes before the champion, so a null Champion costs one byte and
            // ReadFrom knows whether a body follows.
            ios.Write(Champion != null);
            if (Champion != null)
            {
                Champion.WriteTo(ios);
            }
        }
    }

    /// <summary>
    /// Index travels as one byte, so a spot index above 255 would be cut to its low eight bits.
    /// UseDiamond follows it as a boolean byte.
    /// </summary>
    public class C2S_RaceEnterPVE : PacketBase
    {
        public int Index;
        public bool UseDiamond;
        public override short NetCode { get { return (short)NetCode_S.RaceEnterPVE; } }

        public override void ReadFrom(BinaryReader ios)
        {
            Index = ios.ReadByte();
            UseDiamond = ios.ReadBoolean();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write((byte)Index);
            ios.Write(UseDiamond);
        }
    }

    /// <summary>
    /// A challenge of a sect race spot: the rounds won as bits of WinLayer, the enemy as the duel
    /// shows it (hero, head icon, sect, weapon quality, name), then the race state and the spots
    /// after the challenge.
    /// </summary>
    public class S2C_RaceEnterPVE : PacketBase
    {
        /// <summary>
        /// WinLayer is written as one byte, so only its low eight bits cross the wire.
        /// </summary>
        public int WinLayer;
        public int HeroIdx;
        public int HeadIcon;
        public Sect.SectType Sect;
        public int WeaponQuality;
        public string Enemy = string.Empty;
        public RaceState State = new RaceState();
        public List<NetRankBotting.RankItem> PosList = new List<NetRankBotting.RankItem>();
        public List<int> TitleList = new List<int>();
        public override short NetCode { get { return (short)NetCode_S.RaceEnterPVE; } }

        public override void ReadFrom(BinaryReader ios)
        {
            // The enemy's details come first (win bits, hero, head icon, sect byte, weapon quality
            // byte, name). The race state, the spots and the title list follow them.
            WinLayer = ios.ReadByte();
            HeroIdx = ios.ReadInt32();
            HeadIcon = ios.ReadInt32();
            Sect = (Sect.SectType)ios.ReadByte();
            WeaponQuality = ios.ReadByte();
            Enemy = NetUtils.ReadUTF(ios);
            State = new RaceState();
            State.ReadFrom(ios);
            PosList = new List<NetRankBotting.RankItem>();
            // The spots use a signed 16-bit count, as in S2C_PullRaceInfo. Unlike those rows, no
            // key comes before each spot.
            int num = ios.ReadInt16();
            for (int i = 0; i < num; i++)
            {
                NetRankBotting.RankItem item = new NetRankBotting.RankItem();
                item.ReadFrom(ios);
                PosList.Add(item);
            }
            // TitleList comes last, read and written by the NetUtils int-list helpers. Those two
            // helpers must agree with each other on the count's width.
            TitleList = NetUtils.ReadInts(ios);
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write((byte)WinLayer);
            ios.Write(HeroIdx);
            ios.Write(HeadIcon);
            ios.Write((byte)Sect);
            ios.Write((byte)WeaponQuality);
            NetUtils.WriteUTF(ios, Enemy);
            State.WriteTo(ios);
            ios.Write((short)PosList.Count);
            foreach (NetRankBotting.RankItem item in PosList)
            {
                item.WriteTo(ios);
            }
            NetUtils.WriteInts(ios, TitleList);
        }
    }

    /// <summary>
    /// Declares no ReadFrom or WriteTo, so its body on the wire is whatever PacketBase's methods
    /// produce; only its net code sets it apart.
    /// </summary>
    public class C2S_RaceSectDailyReward : PacketBase
    {
        public override short NetCode { get { return (short)NetCode_S.RaceSectDailyReward; } }
    }

    /// <summary>The goods the sect race's daily reward gave, and the race state after it.</summary>
    public class S2C_RaceSectDailyReward : PacketBase
    {
        public List<GoodsDrop> GoodsList = new List<GoodsDrop>();
        public RaceState State = new RaceState();
        public override short NetCode { get { return (short)NetCode_S.RaceSectDailyReward; } }

        /// <summary>
        /// The goods list comes before the race state. WriteTo keeps the same order.
        /// </summary>
        public override void ReadFrom(BinaryReader ios)
        {
            GoodsList = RaceGoods.Read(ios);
            State = new RaceState();
            State.ReadFrom(ios);
        }

        public override void WriteTo(BinaryWriter ios)
        {
            RaceGoods.Write(ios, GoodsList);
            State.WriteTo(ios);
        }
    }

    /// <summary>A list of goods as the race replies carry it: kind, index and amount of each.</summary>
    public static class RaceGoods
    {
        /// <summary>
        /// Each good is three values: the loot type as one byte, then the goods index and the
        /// amount, each as Int32.
        /// </summary>
        public static List<GoodsDrop> Read(BinaryReader ios)
        {
            List<GoodsDrop> list = new List<GoodsDrop>();
            int num = ios.ReadByte();
            for (int i = 0; i < num; i++)
            {
                Loot.LootType type = (Loot.LootType)ios.ReadByte();
                int idx = ios.ReadInt32();
                // The constructor takes index, amount, type, while the type is read first. Index
                // is read into a local before the call and amount is read inside it. For type 2,
                // index 1001 and amount 5 on the wire, the result is GoodsDrop(1001, 5, type 2).
                list.Add(new GoodsDrop(idx, ios.ReadInt32(), type));
            }
            return list;
        }

        public static void Write(BinaryWriter ios, List<GoodsDrop> list)
        {
            // The count byte limits a list to 255 goods; a longer list would be announced with a
            // wrapped count.
            ios.Write((byte)list.Count);
            foreach (GoodsDrop drop in list)
            {
                ios.Write((byte)drop.MyType);
                ios.Write(drop.GoodsIdx);
                ios.Write(drop.Amount);
            }
        }
    }

    /// <summary>
    /// Asks for breakout groups by number. Both the count and each group number are single bytes.
    /// </summary>
    public class C2S_PullBreakoutSingleGroup : PacketBase
    {
        public List<int> Groups = new List<int>();
        public override short NetCode { get { return (short)NetCode_S.PullBreakoutSingleGroup; } }

        public override void ReadFrom(BinaryReader ios)
        {
            Groups = new List<int>();
            int num = ios.ReadByte();
            for (int i = 0; i < num; i++)
            {
                // Each group number is read as a byte, so only groups 0 to 255 can be asked for.
                Groups.Add(ios.ReadByte());
            }
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write((byte)Groups.Count);
            foreach (int group in Groups)
            {
                ios.Write((byte)group);
            }
        }
    }

    /// <summary>Breakout groups: each its number and its players (as RaceBreakoutGroup reads them).</summary>
    public class S2C_PullBreakoutSingleGroup : PacketBase
    {
        public List<RaceBreakoutGroup> Groups = new List<RaceBreakoutGroup>();
        public override short NetCode { get { return (short)NetCode_S.PullBreakoutSingleGroup; } }

        /// <summary>
        /// Reading is left to RaceBreakoutGroup.ReadFrom, while WriteTo writes each group inline.
        /// That method must read the same layout: group number byte, player count byte, then each
        /// player as BreakoutPlayer.WriteTo puts it.
        /// </summary>
        public override void ReadFrom(BinaryReader ios)
        {
            Groups = new List<RaceBreakoutGroup>();
            int num = ios.ReadByte();
            for (int i = 0; i < num; i++)
            {
                RaceBreakoutGroup group = new RaceBreakoutGroup();
                group.ReadFrom(ios);
                Groups.Add(group);
            }
        }

        public override void WriteTo(BinaryWriter ios)
        {
            // Group count, group number and player count are all single bytes, so each is limited
            // to 255.
            ios.Write((byte)Groups.Count);
            foreach (RaceBreakoutGroup group in Groups)
            {
                ios.Write((byte)group.GroupNum);
                ios.Write((byte)group.PlayerList.Count);
                foreach (BreakoutPlayer player in group.PlayerList)
                {
                    player.WriteTo(ios);
                }
            }
        }
    }

    /// <summary>Battle histories as RaceBreakoutGroup.BreakoutHistory reads them.</summary>
    public static class RaceHistory
    {
        /// <summary>
        /// Reading is left to BreakoutHistory.ReadFrom, while Write below lays each history out
        /// inline. The two must agree entry for entry.
        /// </summary>
        public static List<RaceBreakoutGroup.BreakoutHistory> Read(BinaryReader ios)
        {
            List<RaceBreakoutGroup.BreakoutHistory> list = new List<RaceBreakoutGroup.BreakoutHistory>();
            int num = ios.ReadByte();
            for (int i = 0; i < num; i++)
            {
                RaceBreakoutGroup.BreakoutHistory history = new RaceBreakoutGroup.BreakoutHistory();
                history.ReadFrom(ios);
                list.Add(history);
            }
            return list;
        }

        /// <summary>
        /// Each history is both player uids, a result count byte, then each result's BattleIdx and
        /// WinUid. Widths follow those fields' declared types through the matching BinaryWriter
        /// overloads.
        /// </summary>
        public static void Write(BinaryWriter ios, List<RaceBreakoutGroup.BreakoutHistory> list)
        {
            ios.Write((byte)list.Count);
            foreach (RaceBreakoutGroup.BreakoutHistory history in list)
            {
                ios.Write(history.PlayerUid0);
                ios.Write(history.PlayerUid1);
                ios.Write((byte)history.ResultList.Count);
                foreach (RaceBreakoutGroup.BreakoutResultElement ele in history.ResultList)
                {
                    ios.Write(ele.BattleIdx);
                    ios.Write(ele.WinUid);
                }
            }
        }
    }

    /// <summary>
    /// Group and Round each go out as one byte.
    /// </summary>
    public class C2S_PullBreakoutHistory : PacketBase
    {
        public int Group;
        public int Round;
        public override short NetCode { get { return (short)NetCode_S.PullBreakoutHistory; } }

        public override void ReadFrom(BinaryReader ios)
        {
            Group = ios.ReadByte();
            Round = ios.ReadByte();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write((byte)Group);
            ios.Write((byte)Round);
        }
    }

    /// <summary>A breakout group's battles of one round, and their records for the replays.</summary>
    public class S2C_PullBreakoutHistory : PacketBase
    {
        public int Group;
        public int Round;
        public List<RaceBreakoutGroup.BreakoutHistory> HistoryList = new List<RaceBreakoutGroup.BreakoutHistory>();
        public List<BattleRecordStr> Reports = new List<BattleRecordStr>();
        public override short NetCode { get { return (short)NetCode_S.PullBreakoutHistory; } }

        /// <summary>
        /// The wire order is group, round, histories, then the battle records through
        /// BattleRecordStr's report helpers. WriteTo follows the same order.
        /// </summary>
        public override void ReadFrom(BinaryReader ios)
        {
            Group = ios.ReadByte();
            Round = ios.ReadByte();
            HistoryList = RaceHistory.Read(ios);
            Reports = BattleRecordStr.ReadReport(ios);
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write((byte)Group);
            ios.Write((byte)Round);
            RaceHistory.Write(ios, HistoryList);
            BattleRecordStr.WriteReport(ios, Reports);
        }
    }

    /// <summary>
    /// Day goes out as one byte.
    /// </summary>
    public class C2S_PullEightHistory : PacketBase
    {
        public int Day;
        public override short NetCode { get { return (short)NetCode_S.PullEightHistory; } }

        public override void ReadFrom(BinaryReader ios)
        {
            Day = ios.ReadByte();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write((byte)Day);
        }
    }

    /// <summary>The eight-player race's battles of one day, and their records for the replays.</summary>
    public class S2C_PullEightHistory : PacketBase
    {
        public int Day;
        public List<RaceBreakoutGroup.BreakoutHistory> HistoryList = new List<RaceBreakoutGroup.BreakoutHistory>();
        public List<BattleRecordStr> Reports = new List<BattleRecordStr>();
        public override short NetCode { get { return (short)NetCode_S.PullEightHistory; } }

        /// <summary>
        /// Same layout as the breakout history reply, with a day byte in place of the group and
        /// round bytes.
        /// </summary>
        public override void ReadFrom(BinaryReader ios)
        {
            Day = ios.ReadByte();
            HistoryList = RaceHistory.Read(ios);
            Reports = BattleRecordStr.ReadReport(ios);
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write((byte)Day);
            RaceHistory.Write(ios, HistoryList);
            BattleRecordStr.WriteReport(ios, Reports);
        }
    }

    /// <summary>A guess of a breakout group's winner (Key is the group) or of an eight-player match's winner (Key is the result key).</summary>
    public class C2S_GuessRaceWinner : PacketBase
    {
        /// <summary>
        /// IsEight only chooses the net code. Neither ReadFrom nor WriteTo touches it, so a packet
        /// read from a stream has IsEight false and reports the breakout code until the receiver
        /// sets it from the code the packet came under.
        /// </summary>
        public bool IsEight;
        public int Key;
        public int PlayerUid;
        public override short NetCode { get { return (short)(IsEight ? NetCode_S.GuessEightRaceWinner : NetCode_S.GuessBreakoutWinner); } }

        public override void ReadFrom(BinaryReader ios)
        {
            // The body is the same for both kinds: Key then PlayerUid, each four bytes.
            Key = ios.ReadInt32();
            PlayerUid = ios.ReadInt32();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write(Key);
            ios.Write(PlayerUid);
        }
    }

    /// <summary>The guess made (Key as asked) and the jade left.</summary>
    public class S2C_GuessRaceWinner : PacketBase
    {
        public int Key;
        public bool IsRewarded;
        public int GuessUid;
        public string GuessName = string.Empty;
        public long Diamond;
        /// <summary>
        /// The base reports the breakout code. S2C_GuessEightRaceWinner overrides only the code, so
        /// both replies share this layout.
        /// </summary>
        public override short NetCode { get { return (short)NetCode_S.GuessBreakoutWinner; } }

        public override void ReadFrom(BinaryReader ios)
        {
            Key = ios.ReadInt32();
            IsRewarded = ios.ReadBoolean();
            GuessUid = ios.ReadInt32();
            GuessName = NetUtils.ReadUTF(ios);
            Diamond = ios.ReadInt64();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write(Key);
            ios.Write(IsRewarded);
            ios.Write(GuessUid);
            NetUtils.WriteUTF(ios, GuessName);
            ios.Write(Diamond);
        }
    }

    /// <summary>
    /// Adds nothing: same body and same breakout net code as its base.
    /// </summary>
    public class S2C_GuessBreakoutWinner : S2C_GuessRaceWinner
    {
    }

    public class S2C_GuessEightRaceWinner : S2C_GuessRaceWinner
    {
        public override short NetCode { get { return (short)NetCode_S.GuessEightRaceWinner; } }
    }

    /// <summary>A race reward asked for: a breakout guess (Key the group), an eight-player guess (Key the result key) or the breakout stage reward.</summary>
    public class C2S_GetRaceReward : PacketBase
    {
        /// <summary>
        /// Code is never written or read; it only supplies NetCode. A receiver must fill it in from
        /// the code the packet arrived under, or NetCode casts the enum's default.
        /// </summary>
        public NetCode_S Code;
        public int Key;
        public override short NetCode { get { return (short)Code; } }

        public override void ReadFrom(BinaryReader ios)
        {
            Key = ios.ReadInt32();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write(Key);
        }
    }

    /// <summary>The goods a race reward gave (Key as asked) and the jade after it.</summary>
    public class S2C_GetRaceReward : PacketBase
    {
        public int Key;
        public List<GoodsDrop> GoodsList = new List<GoodsDrop>();
        public long Diamond;
        /// <summary>
        /// GetBreakoutReward is the default code. The two guess-reward subclasses below override
        /// only the code and keep this layout.
        /// </summary>
        public override short NetCode { get { return (short)NetCode_S.GetBreakoutReward; } }

        public override void ReadFrom(BinaryReader ios)
        {
            Key = ios.ReadInt32();
            GoodsList = RaceGoods.Read(ios);
            Diamond = ios.ReadInt64();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write(Key);
            RaceGoods.Write(ios, GoodsList);
            ios.Write(Diamond);
        }
    }

    /// <summary>
    /// Adds nothing to its base: same body, same GetBreakoutReward code.
    /// </summary>
    public class S2C_GetBreakoutReward : S2C_GetRaceReward
    {
    }

    public class S2C_GetBreakoutGuessReward : S2C_GetRaceReward
    {
        public override short NetCode { get { return (short)NetCode_S.GetBreakoutGuessReward; } }
    }

    public class S2C_GetEightRaceGuessReward : S2C_GetRaceReward
    {
        public override short NetCode { get { return (short)NetCode_S.GetEightRaceGuessReward; } }
    }

    /// <summary>A preset of battle spells: when it is cast and the six spells (-1 idle, -2 normal attack, else a spell's place).</summary>
    public class C2S_PrepareSpell : PacketBase
    {
        /// <summary>
        /// The type byte comes first, then a length byte and the spells as Int32 values.
        /// </summary>
        public PrepareSpellType Type;
        public int[] Spells = new int[0];
        public override short NetCode { get { return (short)NetCode_S.PrepareSpell; } }

        public override void ReadFrom(BinaryReader ios)
        {
            Type = (PrepareSpellType)ios.ReadByte();
            // The array is sized from the length byte, so a zero length gives an empty array and
            // at most 255 spells can arrive.
            Spells = new int[ios.ReadByte()];
            for (int i = 0; i < Spells.Length; i++)
            {
                Spells[i] = ios.ReadInt32();
            }
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write((byte)Type);
            // The length is written from the array itself, so any count up to 255 round-trips, not
            // only six.
            ios.Write((byte)Spells.Length);
            foreach (int spell in Spells)
            {
                ios.Write(spell);
            }
        }
    }

    /// <summary>
    /// Reuses the request's fields, layout and net code unchanged.
    /// </summary>
    public class S2C_PrepareSpell : C2S_PrepareSpell
    {
    }

    /// <summary>The data of a PrepareSpell pull: each saved preset.</summary>
    public class PullPrepareSpell : PacketBase
    {
        /// <summary>
        /// Presets are written back to back with no separator. A reader finds the next preset only
        /// through each preset's own length byte.
        /// </summary>
        public List<C2S_PrepareSpell> Presets = new List<C2S_PrepareSpell>();
        public override short NetCode { get { return (short)NetCode_S.PullInfo; } }

        public override void ReadFrom(BinaryReader ios)
        {
            Presets = new List<C2S_PrepareSpell>();
            // At most 255 presets fit the count byte.
            int num = ios.ReadByte();
            for (int i = 0; i < num; i++)
            {
                C2S_PrepareSpell preset = new C2S_PrepareSpell();
                preset.ReadFrom(ios);
                Presets.Add(preset);
            }
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write((byte)Presets.Count);
            foreach (C2S_PrepareSpell preset in Presets)
            {
                preset.WriteTo(ios);
            }
        }
    }

    /// <summary>The data of a GetEightChampionList pull: the champions, oldest first (num is the session), and when to pull again.</summary>
    public class PullEightChampions : PacketBase
    {
        /// <summary>
        /// The wire holds a count byte, then each champion as RankItem writes it, then NextTime.
        /// </summary>
        public List<NetRankBotting.RankItem> Champions = new List<NetRankBotting.RankItem>();
        public long NextTime;
        public override short NetCode { get { return (short)NetCode_S.PullInfo; } }

        public override void ReadFrom(BinaryReader ios)
        {
            Champions = new List<NetRankBotting.RankItem>();
            int num = ios.ReadByte();
            for (int i = 0; i < num; i++)
            {
                NetRankBotting.RankItem item = new NetRankBotting.RankItem();
                item.ReadFrom(ios);
                Champions.Add(item);
            }
            // NextTime follows the list. If any RankItem reads more or fewer bytes than it wrote,
            // NextTime is misread.
            NextTime = ios.ReadInt64();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write((byte)Champions.Count);
            foreach (NetRankBotting.RankItem item in Champions)
            {
                item.WriteTo(ios);
            }
            ios.Write(NextTime);
        }
    }
}
