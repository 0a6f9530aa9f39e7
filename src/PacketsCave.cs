/*
 * The packets of the cave and of what it opens: upgrading the cave, meditation (Zazen) and retreat,
 * the level cap, exchanging jade for spirit stones and the day's counts, the nimbus beasts and the
 * worm, godhood, crafting (skills, tools and productions) and the champion's compensation. A reply
 * that changes the role carries the role's values after the change; the server pushes the role's
 * productions (S2C_SnapShotProduceBotting) and its nimbus data (S2C_SnapshotFormat) when they
 * change. The "Pull" classes are the data of a PullInfo reply of their kind.
 */
using System.Collections.Generic;
using System.IO;

namespace NetPacket
{
    /// <summary>A role's bag as replies carry it: a 16-bit count, then each good's place, idx and count.</summary>
    public static class PacketItems
    {
        public static List<NetSnapshotItem> Read(BinaryReader ios)
        {
            List<NetSnapshotItem> items = new List<NetSnapshotItem>();
            int num = ios.ReadInt16();
            for (int i = 0; i < num; i++)
            {
                NetSnapshotItem item = new NetSnapshotItem();
                item.ReadFrom(ios);
                items.Add(item);
            }
            return items;
        }

        public static void Write(BinaryWriter ios, List<NetSnapshotItem> items)
        {
            ios.Write((short)items.Count);
            foreach (NetSnapshotItem item in items)
            {
                ios.Write((short)item.Pos);
                ios.Write(item.Idx);
                ios.Write(item.Num);
            }
        }
    }

    public class C2S_CaveLevelUp : PacketBase
    {
        public bool UseDiamond;
        public override short NetCode { get { return (short)NetCode_S.CaveLevelUp; } }
        public override void ReadFrom(BinaryReader ios) { UseDiamond = ios.ReadBoolean(); }
        public override void WriteTo(BinaryWriter ios) { ios.Write(UseDiamond); }
    }

    /// <summary>The cave's new level and the role's spirit stones and jade after paying.</summary>
    public class S2C_CaveLevelUp : PacketBase
    {
        public int Level;
        public long Gold;
        public long Diamond;
        public override short NetCode { get { return (short)NetCode_S.CaveLevelUp; } }

        public override void ReadFrom(BinaryReader ios)
        {
            Level = ios.ReadByte();
            Gold = ios.ReadInt64();
            Diamond = ios.ReadInt64();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write((byte)Level);
            ios.Write(Gold);
            ios.Write(Diamond);
        }
    }

    public class C2S_ZazenStart : PacketBase
    {
        public int ItemIdx;
        public override short NetCode { get { return (short)NetCode_S.ZazenStart; } }
        public override void ReadFrom(BinaryReader ios) { ItemIdx = ios.ReadInt32(); }
        public override void WriteTo(BinaryWriter ios) { ios.Write(ItemIdx); }
    }

    /// <summary>
    /// The meditation's start and pill, the role's bag after the pill was taken, and the role's
    /// level, exp and potential with the income of a meditation that ran its time out before.
    /// </summary>
    public class S2C_ZazenStart : PacketBase
    {
        public long StartTime;
        public int ItemIdx;
        public List<NetSnapshotItem> Items = new List<NetSnapshotItem>();
        public int Level;
        public long Exp;
        public long Potential;
        public override short NetCode { get { return (short)NetCode_S.ZazenStart; } }

        public override void ReadFrom(BinaryReader ios)
        {
            StartTime = ios.ReadInt64();
            ItemIdx = ios.ReadInt32();
            Items = PacketItems.Read(ios);
            Level = ios.ReadInt16();
            Exp = ios.ReadInt64();
            Potential = ios.ReadInt64();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write(StartTime);
            ios.Write(ItemIdx);
            PacketItems.Write(ios, Items);
            ios.Write((short)Level);
            ios.Write(Exp);
            ios.Write(Potential);
        }
    }

    public class C2S_ZazenFinish : PacketBase
    {
        public override short NetCode { get { return (short)NetCode_S.ZazenFinish; } }
    }

    /// <summary>The role's level, exp and potential with the meditation's income.</summary>
    public class S2C_ZazenFinish : PacketBase
    {
        public int Level;
        public long Exp;
        public long Potential;
        public override short NetCode { get { return (short)NetCode_S.ZazenFinish; } }

        public override void ReadFrom(BinaryReader ios)
        {
            Level = ios.ReadInt16();
            Exp = ios.ReadInt64();
            Potential = ios.ReadInt64();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write((short)Level);
            ios.Write(Exp);
            ios.Write(Potential);
        }
    }

    public class C2S_RetreatStart : PacketBase
    {
        public int DrugIdx;
        public override short NetCode { get { return (short)NetCode_S.RetreatStart; } }
        public override void ReadFrom(BinaryReader ios) { DrugIdx = ios.ReadInt32(); }
        public override void WriteTo(BinaryWriter ios) { ios.Write(DrugIdx); }
    }

    /// <summary>The retreat's start and pill, and the role's bag after the pill and the breakthrough goods were taken.</summary>
    public class S2C_RetreatStart : PacketBase
    {
        public long StartTime;
        public int ItemIdx;
        public List<NetSnapshotItem> Items = new List<NetSnapshotItem>();
        public override short NetCode { get { return (short)NetCode_S.RetreatStart; } }

        public override void ReadFrom(BinaryReader ios)
        {
            StartTime = ios.ReadInt64();
            ItemIdx = ios.ReadInt32();
            Items = PacketItems.Read(ios);
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write(StartTime);
            ios.Write(ItemIdx);
            PacketItems.Write(ios, Items);
        }
    }

    public class C2S_RetreatFinish : PacketBase
    {
        public bool UseDiamond;
        public override short NetCode { get { return (short)NetCode_S.RetreatFinish; } }
        public override void ReadFrom(BinaryReader ios) { UseDiamond = ios.ReadBoolean(); }
        public override void WriteTo(BinaryWriter ios) { ios.Write(UseDiamond); }
    }

    /// <summary>
    /// Whether the breakthrough succeeded (PctSuccess) and the tribulation fights were won (the
    /// fewest and the most the level asks), then the role's level, exp, jade and career after it.
    /// </summary>
    public class S2C_RetreatFinish : PacketBase
    {
        public bool PctSuccess;
        public bool MinSufferSuccess;
        public bool MaxSufferSuccess;
        public int Level;
        public long Exp;
        public long Diamond;
        public CareerAccessor Career = new CareerAccessor();
        public override short NetCode { get { return (short)NetCode_S.RetreatFinish; } }

        public override void ReadFrom(BinaryReader ios)
        {
            PctSuccess = ios.ReadBoolean();
            MinSufferSuccess = ios.ReadBoolean();
            MaxSufferSuccess = ios.ReadBoolean();
            Level = ios.ReadInt16();
            Exp = ios.ReadInt64();
            Diamond = ios.ReadInt64();
            Career = new CareerAccessor();
            Career.ReadFrom(ios);
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write(PctSuccess);
            ios.Write(MinSufferSuccess);
            ios.Write(MaxSufferSuccess);
            ios.Write((short)Level);
            ios.Write(Exp);
            ios.Write(Diamond);
            Career.WriteTo(ios);
        }
    }

    /// <summary>The data of a LevelLimitInfo pull: the server's level cap and its unsealing (-1: not started).</summary>
    public class PullLevelLimit : PacketBase
    {
        public int LimitIdx;
        public int LimitRoleNum;
        public long CancelLimitTime;
        public bool IsLimitStart;
        public override short NetCode { get { return (short)NetCode_S.PullInfo; } }

        public override void ReadFrom(BinaryReader ios)
        {
            LimitIdx = ios.ReadInt32();
            LimitRoleNum = ios.ReadInt32();
            CancelLimitTime = ios.ReadInt64();
            IsLimitStart = ios.ReadBoolean();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write(LimitIdx);
            ios.Write(LimitRoleNum);
            ios.Write(CancelLimitTime);
            ios.Write(IsLimitStart);
        }
    }

    /// <summary>The data of a DailyRefreshNum pull: the day's counts and when they start again.</summary>
    public class PullDailyRefresh : PacketBase
    {
        public int ExchangeGoldNum;
        public long NextRefreshTime;
        public override short NetCode { get { return (short)NetCode_S.PullInfo; } }

        public override void ReadFrom(BinaryReader ios)
        {
            ExchangeGoldNum = ios.ReadByte();
            NextRefreshTime = ios.ReadInt64();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write((byte)ExchangeGoldNum);
            ios.Write(NextRefreshTime);
        }
    }

    public class C2S_ExchangeGold : PacketBase
    {
        public override short NetCode { get { return (short)NetCode_S.ExchangeGold; } }
    }

    /// <summary>The spirit stones the exchange gave, and the role's wealth and exchanges today after it.</summary>
    public class S2C_ExchangeGold : PacketBase
    {
        public int GetGold;
        public long Gold;
        public long Diamond;
        public int ExchangeGoldNum;
        public override short NetCode { get { return (short)NetCode_S.ExchangeGold; } }

        public override void ReadFrom(BinaryReader ios)
        {
            GetGold = ios.ReadInt32();
            Gold = ios.ReadInt64();
            Diamond = ios.ReadInt64();
            ExchangeGoldNum = ios.ReadByte();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write(GetGold);
            ios.Write(Gold);
            ios.Write(Diamond);
            ios.Write((byte)ExchangeGoldNum);
        }
    }

    public class C2S_NimbusLevelUp : PacketBase
    {
        public NimbusType Type;
        public override short NetCode { get { return (short)NetCode_S.NimbusLevelUp; } }
        public override void ReadFrom(BinaryReader ios) { Type = (NimbusType)ios.ReadByte(); }
        public override void WriteTo(BinaryWriter ios) { ios.Write((byte)Type); }
    }

    /// <summary>The beast raised (first: the panel reads that byte alone), its new level, and the role's nimbus and potential after paying.</summary>
    public class S2C_NimbusLevelUp : PacketBase
    {
        public NimbusType Type;
        public int Level;
        public long Nimbus;
        public long Potential;
        public override short NetCode { get { return (short)NetCode_S.NimbusLevelUp; } }

        public override void ReadFrom(BinaryReader ios)
        {
            Type = (NimbusType)ios.ReadByte();
            Level = ios.ReadInt16();
            Nimbus = ios.ReadInt64();
            Potential = ios.ReadInt64();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write((byte)Type);
            ios.Write((short)Level);
            ios.Write(Nimbus);
            ios.Write(Potential);
        }
    }

    /// <summary>The role's nimbus beasts and worm, and its nimbus, as they are after a change.</summary>
    public class S2C_SnapshotFormat : PacketBase
    {
        public FormatAccessor Format = new FormatAccessor();
        public long Nimbus;
        public override short NetCode { get { return (short)NetCode_S.SnapshotFormat; } }

        public override void ReadFrom(BinaryReader ios)
        {
            Format = new FormatAccessor();
            Format.ReadFrom(ios);
            Nimbus = ios.ReadInt64();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            Format.WriteTo(ios);
            ios.Write(Nimbus);
        }
    }

    public class C2S_PullGodhoodInfo : PacketBase
    {
        public int Godhood;
        public override short NetCode { get { return (short)NetCode_S.PullGodhoodInfo; } }
        public override void ReadFrom(BinaryReader ios) { Godhood = ios.ReadInt32(); }
        public override void WriteTo(BinaryWriter ios) { ios.Write(Godhood); }
    }

    /// <summary>How many players hold each special god's seats, and when to ask again.</summary>
    public class PullGodhoodNums : PacketBase
    {
        public Dictionary<int, int> GodhoodNums = new Dictionary<int, int>();
        public long NextGetNumsTime;
        public override short NetCode { get { return (short)NetCode_S.PullInfo; } }

        public override void ReadFrom(BinaryReader ios)
        {
            GodhoodNums = new Dictionary<int, int>();
            int num = ios.ReadByte();
            for (int i = 0; i < num; i++)
            {
                int god = ios.ReadInt32();
                GodhoodNums[god] = ios.ReadByte();
            }
            NextGetNumsTime = ios.ReadInt64();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write((byte)GodhoodNums.Count);
            foreach (KeyValuePair<int, int> pair in GodhoodNums)
            {
                ios.Write(pair.Key);
                ios.Write((byte)pair.Value);
            }
            ios.Write(NextGetNumsTime);
        }
    }

    /// <summary>The role's godhood, its preset spells, its challenges today, and the seats' counts.</summary>
    public class S2C_PullGodhoodInfo : PacketBase
    {
        public int Godhood;
        public int[] PrepareSpells = new int[0];
        public int GodChallengeNum;
        public PullGodhoodNums Nums = new PullGodhoodNums();
        public override short NetCode { get { return (short)NetCode_S.PullGodhoodInfo; } }

        public override void ReadFrom(BinaryReader ios)
        {
            Godhood = ios.ReadInt32();
            PrepareSpells = new int[ios.ReadByte()];
            for (int i = 0; i < PrepareSpells.Length; i++)
            {
                PrepareSpells[i] = ios.ReadInt32();
            }
            GodChallengeNum = ios.ReadByte();
            Nums = new PullGodhoodNums();
            Nums.ReadFrom(ios);
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write(Godhood);
            ios.Write((byte)PrepareSpells.Length);
            foreach (int spell in PrepareSpells)
            {
                ios.Write(spell);
            }
            ios.Write((byte)GodChallengeNum);
            Nums.WriteTo(ios);
        }
    }

    /// <summary>
    /// The data of a GodhoodPlayerList pull: a special god's seats in order, each its holder's
    /// level, uid (below 0 for the god's NPC) and name. The server writes Seats; the client reads Players.
    /// </summary>
    public class PullGodhoodPlayers : PacketBase
    {
        public class Seat
        {
            public int Level;
            public int Uid;
            public string Name = string.Empty;
        }

        public int GodIdx;
        public List<Seat> Seats = new List<Seat>();
        public List<GodhoodPlayer> Players = new List<GodhoodPlayer>();
        public override short NetCode { get { return (short)NetCode_S.PullInfo; } }

        public override void ReadFrom(BinaryReader ios)
        {
            GodIdx = ios.ReadInt32();
            Players = new List<GodhoodPlayer>();
            int num = ios.ReadByte();
            for (int i = 0; i < num; i++)
            {
                GodhoodPlayer player = new GodhoodPlayer();
                player.ReadFrom(ios);
                Players.Add(player);
            }
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write(GodIdx);
            ios.Write((byte)Seats.Count);
            foreach (Seat seat in Seats)
            {
                ios.Write((short)seat.Level);
                ios.Write(seat.Uid);
                NetUtils.WriteUTF(ios, seat.Name);
            }
        }
    }

    /// <summary>Pos is the special seat's place; a normal god has no places (0).</summary>
    public class C2S_ChallengeGodhood : PacketBase
    {
        public int GodIdx;
        public int Pos;
        public override short NetCode { get { return (short)NetCode_S.ChallengeGodhood; } }

        public override void ReadFrom(BinaryReader ios)
        {
            GodIdx = ios.ReadInt32();
            Pos = ios.ReadByte();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write(GodIdx);
            ios.Write((byte)Pos);
        }
    }

    /// <summary>
    /// Whether the seat's holder was a player, then the three rounds of the duel with it (a bit a
    /// round won) and the player as the duel shows it; then the role's godhood, challenges today
    /// and jade after the challenge. The battle's report follows as an EnterPVE frame.
    /// </summary>
    public class S2C_ChallengeGodhood : PacketBase
    {
        public bool HasPVPInfo;
        public int WinLayer;
        public BattleAnimationPlayer Player = new BattleAnimationPlayer();
        public int Godhood;
        public int GodChallengeNum;
        public long Diamond;
        public override short NetCode { get { return (short)NetCode_S.ChallengeGodhood; } }

        public override void ReadFrom(BinaryReader ios)
        {
            HasPVPInfo = ios.ReadBoolean();
            if (HasPVPInfo)
            {
                WinLayer = ios.ReadByte();
                Player = new BattleAnimationPlayer();
                Player.ReadFrom(ios);
            }
            Godhood = ios.ReadInt32();
            GodChallengeNum = ios.ReadByte();
            Diamond = ios.ReadInt64();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write(HasPVPInfo);
            if (HasPVPInfo)
            {
                ios.Write((byte)WinLayer);
                ios.Write((byte)Player.WeaponQuality);
                ios.Write((byte)Player.Sect);
                ios.Write(Player.HeroIdx);
                ios.Write(Player.HeadIcon);
                NetUtils.WriteUTF(ios, Player.Name);
            }
            ios.Write(Godhood);
            ios.Write((byte)GodChallengeNum);
            ios.Write(Diamond);
        }
    }

    /// <summary>The preset spells of godhood battles, one a round: a place in the spell bag, -1 idle, -2 the normal attack.</summary>
    public class C2S_SavePlayerCopyData : PacketBase
    {
        public int[] Spells = new int[0];
        public override short NetCode { get { return (short)NetCode_S.SavePlayerCopyData; } }

        public override void ReadFrom(BinaryReader ios)
        {
            Spells = new int[ios.ReadByte()];
            for (int i = 0; i < Spells.Length; i++)
            {
                Spells[i] = ios.ReadInt32();
            }
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write((byte)Spells.Length);
            foreach (int spell in Spells)
            {
                ios.Write(spell);
            }
        }
    }

    /// <summary>The preset spells as saved.</summary>
    public class S2C_SavePlayerCopyData : C2S_SavePlayerCopyData
    {
    }

    /// <summary>The role's productions: each one's recipe, number and finish time.</summary>
    public class S2C_SnapShotProduceBotting : PacketBase
    {
        public List<ProduceItem> ProduceItemList = new List<ProduceItem>();
        public override short NetCode { get { return (short)NetCode_S.SnapShotProduceBotting; } }

        public override void ReadFrom(BinaryReader ios)
        {
            ProduceItemList = new List<ProduceItem>();
            int num = ios.ReadByte();
            for (int i = 0; i < num; i++)
            {
                ProduceItem item = new ProduceItem();
                item.ReadFrom(ios);
                ProduceItemList.Add(item);
            }
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write((byte)ProduceItemList.Count);
            foreach (ProduceItem item in ProduceItemList)
            {
                ios.Write(item.RecipeID);
                ios.Write((byte)item.Num);
                ios.Write(item.FinishTime);
            }
        }
    }

    public class C2S_StartProduce : PacketBase
    {
        public int RecipeId;
        public override short NetCode { get { return (short)NetCode_S.StartProduce; } }
        public override void ReadFrom(BinaryReader ios) { RecipeId = ios.ReadInt32(); }
        public override void WriteTo(BinaryWriter ios) { ios.Write(RecipeId); }
    }

    /// <summary>The recipe now in production; the production comes in the productions' snapshot.</summary>
    public class S2C_StartProduce : C2S_StartProduce
    {
    }

    /// <summary>UseDiamond: pay jade to finish the production now; otherwise take what it made.</summary>
    public class C2S_FinishProduce : PacketBase
    {
        public bool UseDiamond;
        public int RecipeId;
        public override short NetCode { get { return (short)NetCode_S.FinishProduce; } }

        public override void ReadFrom(BinaryReader ios)
        {
            UseDiamond = ios.ReadBoolean();
            RecipeId = ios.ReadInt32();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write(UseDiamond);
            ios.Write(RecipeId);
        }
    }

    /// <summary>The role's jade after paying to finish a production now.</summary>
    public class S2C_ProduceAccelerate : PacketBase
    {
        public long Diamond;
        public override short NetCode { get { return (short)NetCode_S.ProduceAccelerate; } }
        public override void ReadFrom(BinaryReader ios) { Diamond = ios.ReadInt64(); }
        public override void WriteTo(BinaryWriter ios) { ios.Write(Diamond); }
    }

    /// <summary>
    /// What a finished production gave: the goods, the runes sold at once because the role holds
    /// as many as it may (rune, count), and the skill's proficiency it earned; then the skill's
    /// level and proficiency after it.
    /// </summary>
    public class S2C_FinishProduce : PacketBase
    {
        public List<GoodsDrop> TranslateList = new List<GoodsDrop>();
        public Dictionary<int, int> AutoSellRune = new Dictionary<int, int>();
        public int Prociency;
        public AuxSkillLevel.SkillType SkillType;
        public int SkillLevel;
        public int CurProficiency;
        public override short NetCode { get { return (short)NetCode_S.FinishProduce; } }

        public override void ReadFrom(BinaryReader ios)
        {
            S2C_GetPVPActivityReward drops = new S2C_GetPVPActivityReward();
            drops.ReadFrom(ios);
            TranslateList = drops.TranslateList;
            AutoSellRune = new Dictionary<int, int>();
            int num = ios.ReadByte();
            for (int i = 0; i < num; i++)
            {
                int rune = ios.ReadInt32();
                AutoSellRune[rune] = ios.ReadInt32();
            }
            Prociency = ios.ReadInt32();
            SkillType = (AuxSkillLevel.SkillType)ios.ReadByte();
            SkillLevel = ios.ReadInt16();
            CurProficiency = ios.ReadInt32();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            new S2C_GetPVPActivityReward { TranslateList = TranslateList }.WriteTo(ios);
            ios.Write((byte)AutoSellRune.Count);
            foreach (KeyValuePair<int, int> pair in AutoSellRune)
            {
                ios.Write(pair.Key);
                ios.Write(pair.Value);
            }
            ios.Write(Prociency);
            ios.Write((byte)SkillType);
            ios.Write((short)SkillLevel);
            ios.Write(CurProficiency);
        }
    }

    public class C2S_AuxSkillLevelUp : PacketBase
    {
        public AuxSkillLevel.SkillType Type;
        public override short NetCode { get { return (short)NetCode_S.AuxSkillLevelUp; } }
        public override void ReadFrom(BinaryReader ios) { Type = (AuxSkillLevel.SkillType)ios.ReadByte(); }
        public override void WriteTo(BinaryWriter ios) { ios.Write((byte)Type); }
    }

    /// <summary>The crafting skill's new level and the proficiency left over.</summary>
    public class S2C_AuxSkillLevelUp : PacketBase
    {
        public AuxSkillLevel.SkillType Type;
        public int Level;
        public int CurProficiency;
        public override short NetCode { get { return (short)NetCode_S.AuxSkillLevelUp; } }

        public override void ReadFrom(BinaryReader ios)
        {
            Type = (AuxSkillLevel.SkillType)ios.ReadByte();
            Level = ios.ReadInt16();
            CurProficiency = ios.ReadInt32();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write((byte)Type);
            ios.Write((short)Level);
            ios.Write(CurProficiency);
        }
    }

    /// <summary>Pos is the tool, as AuxSkillLevel.SkillType runs.</summary>
    public class C2S_AuxSkillToolLevelUp : PacketBase
    {
        public int Pos;
        public override short NetCode { get { return (short)NetCode_S.AuxSkillToolLevelUp; } }
        public override void ReadFrom(BinaryReader ios) { Pos = ios.ReadByte(); }
        public override void WriteTo(BinaryWriter ios) { ios.Write((byte)Pos); }
    }

    /// <summary>The tool's new level and the role's jade after paying.</summary>
    public class S2C_AuxSkillToolLevelUp : PacketBase
    {
        public int Pos;
        public int Level;
        public long Diamond;
        public override short NetCode { get { return (short)NetCode_S.AuxSkillToolLevelUp; } }

        public override void ReadFrom(BinaryReader ios)
        {
            Pos = ios.ReadByte();
            Level = ios.ReadInt16();
            Diamond = ios.ReadInt64();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write((byte)Pos);
            ios.Write((short)Level);
            ios.Write(Diamond);
        }
    }

    /// <summary>The data of a RaceChampionMsg pull: the elite race's champion, the message it left, whether the role listened to it today, when to ask again, and the role's titles.</summary>
    public class PullRaceChampionMsg : PacketBase
    {
        public NetRankBotting.OtherRoleInfo ChampionPlayer = new NetRankBotting.OtherRoleInfo();
        public string RaceChampionMsg = string.Empty;
        public bool IsBuyExp;
        public long NextRefreshTime;
        public List<int> TitleList = new List<int>();
        public override short NetCode { get { return (short)NetCode_S.PullInfo; } }

        public override void ReadFrom(BinaryReader ios)
        {
            ChampionPlayer = new NetRankBotting.OtherRoleInfo();
            ChampionPlayer.ReadFrom(ios);
            RaceChampionMsg = NetUtils.ReadUTF(ios);
            IsBuyExp = ios.ReadBoolean();
            NextRefreshTime = ios.ReadInt64();
            TitleList = NetUtils.ReadInts(ios);
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ChampionPlayer.WriteTo(ios);
            NetUtils.WriteUTF(ios, RaceChampionMsg);
            ios.Write(IsBuyExp);
            ios.Write(NextRefreshTime);
            NetUtils.WriteInts(ios, TitleList);
        }
    }

    public class C2S_SetRaceChampionMsg : PacketBase
    {
        public string Msg = string.Empty;
        public override short NetCode { get { return (short)NetCode_S.SetRaceChampionMsg; } }
        public override void ReadFrom(BinaryReader ios) { Msg = NetUtils.ReadUTF(ios); }
        public override void WriteTo(BinaryWriter ios) { NetUtils.WriteUTF(ios, Msg); }
    }

    /// <summary>The champion's message as published.</summary>
    public class S2C_SetRaceChampionMsg : C2S_SetRaceChampionMsg
    {
    }

    public class C2S_BuyExp : PacketBase
    {
        public override short NetCode { get { return (short)NetCode_S.BuyExp; } }
    }

    /// <summary>The exp the champion's insight gave, and the role's level, exp and jade after it.</summary>
    public class S2C_BuyExp : PacketBase
    {
        public int Exp;
        public int Level;
        public long RoleExp;
        public long Diamond;
        public override short NetCode { get { return (short)NetCode_S.BuyExp; } }

        public override void ReadFrom(BinaryReader ios)
        {
            Exp = ios.ReadInt32();
            Level = ios.ReadInt16();
            RoleExp = ios.ReadInt64();
            Diamond = ios.ReadInt64();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write(Exp);
            ios.Write((short)Level);
            ios.Write(RoleExp);
            ios.Write(Diamond);
        }
    }

    /// <summary>GetDiamond: the champion's jade; otherwise the exp of the champion's insight.</summary>
    public class C2S_GetDailyCompensateIncome : PacketBase
    {
        public bool GetDiamond;
        public override short NetCode { get { return (short)NetCode_S.GetDailyCompensateIncome; } }
        public override void ReadFrom(BinaryReader ios) { GetDiamond = ios.ReadBoolean(); }
        public override void WriteTo(BinaryWriter ios) { ios.Write(GetDiamond); }
    }

    /// <summary>The income taken (a wealth), and the role's level, exp and jade after it.</summary>
    public class S2C_GetDailyCompensateIncome : PacketBase
    {
        public GoodsDrop Drop = GoodsDrop.CreateWealth(GamePlayer.WealthType.Diamond, 0);
        public int Level;
        public long Exp;
        public long Diamond;
        public override short NetCode { get { return (short)NetCode_S.GetDailyCompensateIncome; } }

        public override void ReadFrom(BinaryReader ios)
        {
            Drop = GoodsDrop.CreateWealth((GamePlayer.WealthType)ios.ReadByte(), ios.ReadInt32());
            Level = ios.ReadInt16();
            Exp = ios.ReadInt64();
            Diamond = ios.ReadInt64();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write((byte)Drop.GoodsIdx);
            ios.Write(Drop.Amount);
            ios.Write((short)Level);
            ios.Write(Exp);
            ios.Write(Diamond);
        }
    }

    /// <summary>
    /// The data of a DistributeDiamond pull: the jade gathered today (unsettled) and the jade
    /// settled to share out, whether the role took its share, the time to take it in, whether
    /// there is a share for it, and when to ask again.
    /// </summary>
    public class PullDistributeDiamond : PacketBase
    {
        public int AccumulateDiamond;
        public long DistributeDiamond;
        public bool IsGetDistributeDiamond;
        public long StartGetRewardTime;
        public long EndGetRewardTime;
        public bool CanGetDiamond;
        public long NextFreshTime;
        public override short NetCode { get { return (short)NetCode_S.PullInfo; } }

        public override void ReadFrom(BinaryReader ios)
        {
            AccumulateDiamond = ios.ReadInt32();
            DistributeDiamond = ios.ReadInt64();
            IsGetDistributeDiamond = ios.ReadBoolean();
            StartGetRewardTime = ios.ReadInt64();
            EndGetRewardTime = ios.ReadInt64();
            CanGetDiamond = ios.ReadBoolean();
            NextFreshTime = ios.ReadInt64();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write(AccumulateDiamond);
            ios.Write(DistributeDiamond);
            ios.Write(IsGetDistributeDiamond);
            ios.Write(StartGetRewardTime);
            ios.Write(EndGetRewardTime);
            ios.Write(CanGetDiamond);
            ios.Write(NextFreshTime);
        }
    }

    public class C2S_GetDistributeDiamond : PacketBase
    {
        public override short NetCode { get { return (short)NetCode_S.GetDistributeDiamond; } }
    }

    /// <summary>The role's share of the settled jade, and its jade after it.</summary>
    public class S2C_GetDistributeDiamond : PacketBase
    {
        public int Diamond;
        public long RoleDiamond;
        public override short NetCode { get { return (short)NetCode_S.GetDistributeDiamond; } }

        public override void ReadFrom(BinaryReader ios)
        {
            Diamond = ios.ReadInt32();
            RoleDiamond = ios.ReadInt64();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write(Diamond);
            ios.Write(RoleDiamond);
        }
    }
}
