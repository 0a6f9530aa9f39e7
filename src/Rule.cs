/*
 * Describes one talent rule read from binary data: its page, a list of group bytes and a list of
 * spell ids. A set-once static fetcher backs GetName, and GetRulePosKey packs a list of positions
 * into one int.
 */
using System.IO;
using UnityEngine;

public class Rule : DescObject {
    private static IRuleFetcher mFetcher = null;
    private int[] mGroup = null;
    private int mPage = 0;
    private int[] mSpell;

    public Rule() {
    }

    public static IRuleFetcher RuleFetcher {
        get {
            return mFetcher;
        }
        set {
            if (mFetcher == null) {
                mFetcher = value;
            }
        }
    }

    /// <summary>
    /// 获取遗物的Key
    /// 用于Key遗物候补对象的Key
    /// </summary>
    /// <returns></returns>
    public static int GetRulePosKey(int[] selectPos)
    {
        int key = 0;
        for (int i = 0; i < selectPos.Length; i++)
        {
            // Base-100 packing with the first entry least significant: {3, 5, 2} gives 3 + 500 +
            // 20000 = 20503, and {position, page} equals RulePos.GetRulePosKey(page, position);
            // entries must stay below 100 to keep keys distinct.
            key += selectPos[i] * (int)Mathf.Pow(100, i);
        }
        return key;
    }

    /// <summary>
    /// MemberwiseClone is shallow, so the clone shares the Group and Spell arrays with the
    /// original.
    /// </summary>
    public Rule Clone() {
        return MemberwiseClone() as Rule;
    }

    public override void Serialize(BinaryReader ios) {
        base.Serialize(ios);
        mPage = ios.ReadByte();
        // Each list is a one-byte count followed by its entries, so it holds at most 255 items;
        // group entries are bytes, spells 32-bit ints.
        mGroup = new int[(int)ios.ReadByte()];
        for (int i = 0; i < mGroup.Length; i++)
        {
            mGroup[i] = ios.ReadByte();
        }

        mSpell = new int[(int)ios.ReadByte()];
        for (var i = 0; i < mSpell.Length; ++i)
        {
            mSpell[i] = ios.ReadInt32();
        }
    }

    public static string GetName(int idx)
    {
        var rule = RuleFetcher.GetRuleByCopy(idx);
        if (rule == null)
        {
            return string.Empty;
        }

        return rule.Name;
    }

    /// <summary>
    /// 获取父节点
    /// </summary>
    public int[] Group {
        get {
            return mGroup;
        }
    }

    /// <summary>
    /// 归属天赋页
    /// </summary>
    public int Page {
        get {
            return mPage;
        }
    }

    public int[] Spell
    {
        get
        {
            return mSpell;
        }
    }
}
