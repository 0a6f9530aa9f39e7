/*
 * One level of the player's cave (洞府); Idx is the level. It gives the base meditation income,
 * the meditation bonuses and the retreat success bonus (both in 1/10000), and what upgrading to the
 * next level needs: a hero level and spirit stones or jade.
 */
using System.Collections.Generic;
using System.IO;

public class Cave : DescObject
{
    private static ICaveFetcher mFetcher;
    private int mBaseExp;           // 打坐基础经验/分钟
    private int mBasePotential;     // 打坐基础潜能/分钟
    private int mPercentExp;        // 打坐经验加成(万分比)
    private int mPercentPotential;  // 打坐潜能加成(万分比)
    private int mRetreatProp;       // 突破成功率加成(万分比)
    private int mLimit;             // 升级所需人物等级
    private int mCostGold;          // 升级灵石
    private int mCostDiamond;       // 升级仙玉

    public Cave()
    {
    }

    public Cave(Cave origin)
        : base(origin)
    {
        mBaseExp = origin.mBaseExp;
        mBasePotential = origin.mBasePotential;
        mPercentExp = origin.mPercentExp;
        mPercentPotential = origin.mPercentPotential;
        mRetreatProp = origin.mRetreatProp;
        mLimit = origin.mLimit;
        mCostGold = origin.mCostGold;
        mCostDiamond = origin.mCostDiamond;
    }

    /// <summary>
    /// Set once at start; later assignments are ignored.
    /// </summary>
    public static ICaveFetcher CaveFetcher
    {
        get { return mFetcher; }
        set { if (mFetcher == null) mFetcher = value; }
    }

    /// <summary>
    /// After the base fields: eight int32, in the order of the fields above.
    /// </summary>
    public override void Serialize(BinaryReader ios)
    {
        base.Serialize(ios);
        mBaseExp = ios.ReadInt32();
        mBasePotential = ios.ReadInt32();
        mPercentExp = ios.ReadInt32();
        mPercentPotential = ios.ReadInt32();
        mRetreatProp = ios.ReadInt32();
        mLimit = ios.ReadInt32();
        mCostGold = ios.ReadInt32();
        mCostDiamond = ios.ReadInt32();
    }

    /// <summary>
    /// The highest cave level in the table; 0 when it is empty.
    /// </summary>
    public static int MaxCaveLevel
    {
        get
        {
            int max = 0;
            List<Cave> list = mFetcher == null ? null : mFetcher.GetCaveListNoCopy();
            for (int i = 0; list != null && i < list.Count; i++)
            {
                if (list[i].Idx > max)
                {
                    max = list[i].Idx;
                }
            }
            return max;
        }
    }

    public int BaseExp { get { return mBaseExp; } }
    public int BasePotential { get { return mBasePotential; } }
    public int PercentExp { get { return mPercentExp; } }
    public int PercentPotential { get { return mPercentPotential; } }
    public int RetreatProp { get { return mRetreatProp; } }
    public int Limit { get { return mLimit; } }
    public int CostGold { get { return mCostGold; } }
    public int CostDiamond { get { return mCostDiamond; } }
}
