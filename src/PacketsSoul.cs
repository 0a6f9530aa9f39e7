/*
 * The packets of spell comprehension (技能领悟), of the rules (法则: recombining a page's rule and
 * comprehending its next position) and of the spirit roots (灵根: the first evaluation, feeding rune
 * water, and the soul bodies on their pages), and the rune-water bag pulled with PullInfo
 * RuneWaterInventory.
 */
using System.Collections.Generic;
using System.IO;

namespace NetPacket
{
    /// <summary>
    /// Requests and replies for spell comprehension, for rules (recombining a page's rule and
    /// comprehending its next position) and for spirit roots and soul bodies, plus the rune-water
    /// bag read as a PullInfo. Requests carry at most a page, an index, a flag or a list of
    /// positions. Replies carry the state to store: start times and jade left as longs, and goods
    /// through SectPacketUtils. SoulPacketUtils holds the shared shapes: a map of root values keyed
    /// by a one-byte kind, and a list of small ints sent one byte each. Soul-body lists use
    /// NetUtils' int-list helpers instead. Pages always go on the wire as one byte.
    /// </summary>
    public class C2S_SpellLearn : PacketBase
    {
        public override short NetCode { get { return (short)NetCode_S.SpellLearn; } }
        /// <summary>
        /// The request has no body; its code alone is the message.
        /// </summary>
        public override void ReadFrom(BinaryReader ios) { }
        public override void WriteTo(BinaryWriter ios) { }
    }

    /// <summary>When the comprehension started.</summary>
    public class S2C_SpellLearn : PacketBase
    {
        /// <summary>
        /// The start time travels as a 64-bit value.
        /// </summary>
        public long SpellLearnTime;
        public override short NetCode { get { return (short)NetCode_S.SpellLearn; } }
        public override void ReadFrom(BinaryReader ios) { SpellLearnTime = ios.ReadInt64(); }
        public override void WriteTo(BinaryWriter ios) { ios.Write(SpellLearnTime); }
    }

    public class C2S_SpellLearnFinish : PacketBase
    {
        public override short NetCode { get { return (short)NetCode_S.SpellLearnFinish; } }
        public override void ReadFrom(BinaryReader ios) { }
        public override void WriteTo(BinaryWriter ios) { }
    }

    /// <summary>What the finished comprehension gave.</summary>
    public class S2C_SpellLearnFinish : PacketBase
    {
        public List<GoodsDrop> GoodsList = new List<GoodsDrop>();
        public override short NetCode { get { return (short)NetCode_S.SpellLearnFinish; } }
        /// <summary>
        /// Goods use the same one-byte-count list as the sect and sacred-land rewards.
        /// </summary>
        public override void ReadFrom(BinaryReader ios) { GoodsList = SectPacketUtils.ReadGoods(ios); }
        public override void WriteTo(BinaryWriter ios) { SectPacketUtils.WriteGoods(ios, GoodsList); }
    }

    /// <summary>A page's rule made of one position of each group, in group order.</summary>
    public class C2S_RuleChange : PacketBase
    {
        public int Page;
        /// <summary>
        /// Each position travels as one byte through SoulPacketUtils, so each value and the list's
        /// length must fit in 0 to 255.
        /// </summary>
        public List<int> Positions = new List<int>();
        public override short NetCode { get { return (short)NetCode_S.RuleChange; } }

        public override void ReadFrom(BinaryReader ios)
        {
            Page = ios.ReadByte();
            // Positions [2, 0, 1] arrive as the bytes 03 02 00 01: the count first, then one byte
            // per position.
            Positions = SoulPacketUtils.ReadBytes(ios);
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write((byte)Page);
            SoulPacketUtils.WriteBytes(ios, Positions);
        }
    }

    /// <summary>The page's new rule.</summary>
    public class S2C_RuleChange : PacketBase
    {
        public int Page;
        /// <summary>
        /// The server answers with one 32-bit rule value, not the list of positions that was sent.
        /// </summary>
        public int Rule;
        public override short NetCode { get { return (short)NetCode_S.RuleChange; } }

        public override void ReadFrom(BinaryReader ios)
        {
            Page = ios.ReadByte();
            Rule = ios.ReadInt32();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write((byte)Page);
            ios.Write(Rule);
        }
    }

    public class C2S_RulePosUnlock : PacketBase
    {
        public int Page;
        public override short NetCode { get { return (short)NetCode_S.RulePosUnlock; } }
        /// <summary>
        /// Only the page is sent, and the reply S2C_RulePosUnlock carries no page.
        /// </summary>
        public override void ReadFrom(BinaryReader ios) { Page = ios.ReadByte(); }
        public override void WriteTo(BinaryWriter ios) { ios.Write((byte)Page); }
    }

    /// <summary>When the comprehension of the page's next position started.</summary>
    public class S2C_RulePosUnlock : PacketBase
    {
        public long RuleUnlockTime;
        public override short NetCode { get { return (short)NetCode_S.RulePosUnlock; } }
        public override void ReadFrom(BinaryReader ios) { RuleUnlockTime = ios.ReadInt64(); }
        public override void WriteTo(BinaryWriter ios) { ios.Write(RuleUnlockTime); }
    }

    public class C2S_RuleUnlockFinish : PacketBase
    {
        public bool UseDiamond;
        public override short NetCode { get { return (short)NetCode_S.RuleUnlockFinish; } }
        /// <summary>
        /// UseDiamond travels as one boolean; the reply reports the jade left in Diamond.
        /// </summary>
        public override void ReadFrom(BinaryReader ios) { UseDiamond = ios.ReadBoolean(); }
        public override void WriteTo(BinaryWriter ios) { ios.Write(UseDiamond); }
    }

    /// <summary>The position comprehended (or not) on its page, the page's unlocked positions and the jade left.</summary>
    public class S2C_RuleUnlockFinish : PacketBase
    {
        public int Page;
        public int RulePosition;
        public bool IsSuccess;
        public int RuleUnlock;
        public long Diamond;
        public override short NetCode { get { return (short)NetCode_S.RuleUnlockFinish; } }

        public override void ReadFrom(BinaryReader ios)
        {
            Page = ios.ReadByte();
            // The position goes as one byte and the page's unlocked positions as a 32-bit value.
            RulePosition = ios.ReadByte();
            IsSuccess = ios.ReadBoolean();
            RuleUnlock = ios.ReadInt32();
            Diamond = ios.ReadInt64();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write((byte)Page);
            ios.Write((byte)RulePosition);
            ios.Write(IsSuccess);
            ios.Write(RuleUnlock);
            ios.Write(Diamond);
        }
    }

    public class C2S_EvaluateSoul : PacketBase
    {
        public override short NetCode { get { return (short)NetCode_S.EvaluateSoul; } }
        /// <summary>
        /// Like the other empty requests, nothing but the code is sent.
        /// </summary>
        public override void ReadFrom(BinaryReader ios) { }
        public override void WriteTo(BinaryWriter ios) { }
    }

    /// <summary>The spirit roots found: each kind's value.</summary>
    public class S2C_EvaluateSoul : PacketBase
    {
        public Dictionary<Soul.SoulType, int> SoulDic = new Dictionary<Soul.SoulType, int>();
        public override short NetCode { get { return (short)NetCode_S.EvaluateSoul; } }
        /// <summary>
        /// Read and written through SoulPacketUtils, the same map shape that S2C_DevelopSoul uses.
        /// </summary>
        public override void ReadFrom(BinaryReader ios) { SoulDic = SoulPacketUtils.ReadSouls(ios); }
        public override void WriteTo(BinaryWriter ios) { SoulPacketUtils.WriteSouls(ios, SoulDic); }
    }

    /// <summary>Forget the soul body Idx of the current page, or all of the page's.</summary>
    public class C2S_DiscardSoulBody : PacketBase
    {
        public int Idx;
        public bool All;
        public override short NetCode { get { return (short)NetCode_S.DiscardSoulBody; } }

        public override void ReadFrom(BinaryReader ios)
        {
            // Idx goes as 32 bits and is followed by All as one boolean.
            Idx = ios.ReadInt32();
            All = ios.ReadBoolean();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write(Idx);
            ios.Write(All);
        }
    }

    /// <summary>The soul bodies left on the page and the jade left.</summary>
    public class S2C_DiscardSoulBody : PacketBase
    {
        public int Page;
        public List<int> SoulBodys = new List<int>();
        public long Diamond;
        public override short NetCode { get { return (short)NetCode_S.DiscardSoulBody; } }

        public override void ReadFrom(BinaryReader ios)
        {
            Page = ios.ReadByte();
            // The soul bodies use NetUtils' int-list format, not the byte lists of
            // SoulPacketUtils.
            SoulBodys = NetUtils.ReadInts(ios);
            Diamond = ios.ReadInt64();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            ios.Write((byte)Page);
            NetUtils.WriteInts(ios, SoulBodys);
            ios.Write(Diamond);
        }
    }

    public class C2S_SwitchSoulBodyPage : PacketBase
    {
        public int Page;
        public override short NetCode { get { return (short)NetCode_S.SwitchSoulBodyPage; } }
        public override void ReadFrom(BinaryReader ios) { Page = ios.ReadByte(); }
        public override void WriteTo(BinaryWriter ios) { ios.Write((byte)Page); }
    }

    /// <summary>The soul-body page now in use.</summary>
    public class S2C_SwitchSoulBodyPage : PacketBase
    {
        public int Page;
        public override short NetCode { get { return (short)NetCode_S.SwitchSoulBodyPage; } }
        public override void ReadFrom(BinaryReader ios) { Page = ios.ReadByte(); }
        public override void WriteTo(BinaryWriter ios) { ios.Write((byte)Page); }
    }

    /// <summary>Feed one rune water of the bag to the spirit roots.</summary>
    public class C2S_DevelopSoul : PacketBase
    {
        public int RuneIdx;
        public override short NetCode { get { return (short)NetCode_S.DevelopSoul; } }
        public override void ReadFrom(BinaryReader ios) { RuneIdx = ios.ReadInt32(); }
        public override void WriteTo(BinaryWriter ios) { ios.Write(RuneIdx); }
    }

    /// <summary>The roots' new values, the rune water's count left, and the soul bodies gained on the current page.</summary>
    public class S2C_DevelopSoul : PacketBase
    {
        public Dictionary<Soul.SoulType, int> SoulDic = new Dictionary<Soul.SoulType, int>();
        public int RuneIdx;
        public int RuneNum;
        public int[] GetSoulBodys = new int[0];
        public override short NetCode { get { return (short)NetCode_S.DevelopSoul; } }

        public override void ReadFrom(BinaryReader ios)
        {
            SoulDic = SoulPacketUtils.ReadSouls(ios);
            RuneIdx = ios.ReadInt32();
            RuneNum = ios.ReadInt32();
            // The list from ReadInts becomes an array; List<int>.ToArray is a member of List, so
            // it needs no LINQ.
            GetSoulBodys = NetUtils.ReadInts(ios).ToArray();
        }

        public override void WriteTo(BinaryWriter ios)
        {
            SoulPacketUtils.WriteSouls(ios, SoulDic);
            ios.Write(RuneIdx);
            ios.Write(RuneNum);
            // The array is wrapped in a new list only because WriteInts takes a List<int>.
            NetUtils.WriteInts(ios, new List<int>(GetSoulBodys));
        }
    }

    /// <summary>The rune-water bag (PullInfo RuneWaterInventory): each rune water's idx and count.</summary>
    public class PullRuneWater : PacketBase
    {
        public Dictionary<int, int> RuneWaters = new Dictionary<int, int>();
        public override short NetCode { get { return (short)NetCode_S.PullInfo; } }

        public override void ReadFrom(BinaryReader ios)
        {
            // The bag is rebuilt on each read, so kinds missing from this packet do not linger
            // from an earlier one.
            RuneWaters = new Dictionary<int, int>();
            int num = ios.ReadByte();
            for (int i = 0; i < num; i++)
            {
                int idx = ios.ReadInt32();
                // The indexer lets a repeated idx keep its last count instead of throwing. The
                // pairs (5, 2) and then (5, 7) leave 5 mapped to 7.
                RuneWaters[idx] = ios.ReadInt32();
            }
        }

        public override void WriteTo(BinaryWriter ios)
        {
            // At most 255 kinds fit, since the count is a single byte, and they are written in the
            // dictionary's enumeration order.
            ios.Write((byte)RuneWaters.Count);
            foreach (KeyValuePair<int, int> pair in RuneWaters)
            {
                ios.Write(pair.Key);
                ios.Write(pair.Value);
            }
        }
    }

    public static class SoulPacketUtils
    {
        /// <summary>
        /// Reads a one-byte count, then for each entry a one-byte kind and a 32-bit value.
        /// </summary>
        public static Dictionary<Soul.SoulType, int> ReadSouls(BinaryReader ios)
        {
            Dictionary<Soul.SoulType, int> dic = new Dictionary<Soul.SoulType, int>();
            int num = ios.ReadByte();
            for (int i = 0; i < num; i++)
            {
                Soul.SoulType type = (Soul.SoulType)ios.ReadByte();
                // A repeated kind keeps the later value rather than throwing.
                dic[type] = ios.ReadInt32();
            }
            return dic;
        }

        public static void WriteSouls(BinaryWriter ios, Dictionary<Soul.SoulType, int> dic)
        {
            ios.Write((byte)dic.Count);
            foreach (KeyValuePair<Soul.SoulType, int> pair in dic)
            {
                // Kinds go as one byte, so Soul.SoulType values must fit in 0 to 255.
                ios.Write((byte)pair.Key);
                ios.Write(pair.Value);
            }
        }

        /// <summary>
        /// Each value is read as one byte and widened to int, so every entry lies between 0 and
        /// 255.
        /// </summary>
        public static List<int> ReadBytes(BinaryReader ios)
        {
            List<int> list = new List<int>();
            int num = ios.ReadByte();
            for (int i = 0; i < num; i++)
            {
                list.Add(ios.ReadByte());
            }
            return list;
        }

        public static void WriteBytes(BinaryWriter ios, List<int> list)
        {
            ios.Write((byte)list.Count);
            foreach (int value in list)
            {
                // The cast keeps only the low 8 bits, so 300 would go out as 44 (300 − 256).
                ios.Write((byte)value);
            }
        }
    }
}
