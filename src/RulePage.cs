/*
 * Describes a talent page read from binary data: its page number, a byte list of group sizes and a
 * level. GetRulePosPosition turns a group index and an index within that group into a 1-based slot
 * across the whole page, and the static GetName looks a page up through a fetcher that keeps only
 * its first assignment.
 */
using System.IO;
using UnityEngine;
public class RulePage : DescObject {
    private static IRulePageFetcher mFetcher = null;
    /// <summary>
    /// Starts empty rather than null, so Group never returns null before Serialize runs.
    /// </summary>
    private int[] mGroup = new int[0];
    private int mPage = 0;
    private int mNum;
    private int mLevel = 0;

    public RulePage() {
    }

    public static IRulePageFetcher RulePageFetcher {
        get {
            return mFetcher;
        }
        set {
            if (mFetcher == null) {
                mFetcher = value;
            }
        }
    }

    public RulePage Clone() {
        return MemberwiseClone() as RulePage;
    }

    public override void Serialize(BinaryReader ios) {
        base.Serialize(ios);
        mPage = ios.ReadByte();
        mGroup = new int[(int)ios.ReadByte()];
        for (int i = 0; i < mGroup.Length; i++)
        {
            mGroup[i] = ios.ReadByte();
        }
        // Level is a signed 16-bit value read after the group list.
        mLevel = ios.ReadInt16();
    }

    /// <summary>
    /// 获取某组原型在天赋上的实际位置
    /// </summary>
    /// <param name="group">当前操作天赋树的几个组件</param>
    /// <param name="indexInGroup">操作天赋树的某个组件在组件中的位置</param>
    public int GetRulePosPosition(int group,int indexInGroup)
    {
        if (group >= mGroup.Length)
        {
            // The error is only logged and execution continues; a group past the end makes the
            // loop below throw, while a group equal to the length sums every group.
            TDebug.LogErrorFormat("group越界：{0}", group);
        }
        int preGroupCount = 0;
        for (int i = 0; i < group; i++)
        {
            preGroupCount += mGroup[i];
        }
        // With group sizes {3, 4, 2}, group 2 and index 1 give 3 + 4 + 1 + 1 = 9.
        return preGroupCount + indexInGroup + 1;
    }

    /// <summary>
    /// 获取天赋名
    /// </summary>
    /// <param name="page">天赋id</param>
    /// <returns></returns>
    public static string GetName(int page)
    {
        var rulePage = RulePageFetcher.GetRulePageByCopy(page);
        if (rulePage == null)
        {
            return string.Empty;
        }

        return rulePage.Name;
    }

    public int Level
    {
        get {
            return mLevel;
        }
    }

    // 获取父节点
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

    /// <summary>
    /// 遗物个数
    /// </summary>
    public int Num{
        get{
            return mNum;
        }
    }
}
