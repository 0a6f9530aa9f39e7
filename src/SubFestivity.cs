/*
 * Describes one festival sub-event read from a binary stream: its type, map, commodity, start, end
 * and reward-end times, plus count-prefixed arrays of conditions, sub-conditions, hero names and
 * ids, rewards and sub-rewards. For the child world-boss type, mCondition holds damage thresholds
 * that GetWorldBossStage maps to a stage index, and GetCurStageBossReward turns that stage's
 * Reward entry into display text through the loot fetcher. TryGetCondition and TryGetSubCondition
 * give bounds-checked access. A single shared fetcher, settable once, serves lookups.
 */
using System;
using System.IO;
using System.Text;

public class SubFestivity : DescObject
{
    public enum SubFestivityType : int
    {
        None,
        DailyLogin,
        SearchMap,
        ChildWorldBoss      //子周年世界boss
    }

    public long mStartTime;
    public long mEndTime;
    public long mRewardEnd;
    public SubFestivityType mType;

    public int mMap;                //地图
    public int mCommodityId;        //商品ID

    public long[] mCondition = new long[] { };
    public int[] mSubCondition = new int[] { };

    public string[] mHeroName = new string[] { };
    public int[] mHeroId = new int[] { };

    public int[] mReward = new int[] { };      //奖励

    public int[] mSubReward = new int[] { };          //子奖励

    #region static interface
    private static ISubFestivityFetcher mFetcher;
    /// <summary>
    /// The first non-null assignment wins and any later set is silently ignored, so the fetcher can
    /// only be installed once per process.
    /// </summary>
    public static ISubFestivityFetcher SubFestivityFetcher
    {
        get { return mFetcher; }
        set
        {
            if (mFetcher == null)
            {
                mFetcher = value;
            }
        }
    }
    #endregion


    /// <summary>
    /// MemberwiseClone is shallow, so the clone shares every array with the original and a change
    /// to an element in one shows up in the other.
    /// </summary>
    public SubFestivity Clone()
    {
        return (SubFestivity)MemberwiseClone();
    }

    /// <summary>
    /// Fields must be read in exactly this order after the base fields, matching the stream layout;
    /// any reordering shifts every later read.
    /// </summary>
    public override void Serialize(BinaryReader ios)
    {
        base.Serialize(ios);

        mType = (SubFestivityType)ios.ReadByte();
        mMap = ios.ReadInt32();
        mCommodityId = ios.ReadInt32();
        mStartTime = ios.ReadInt64();
        mEndTime = ios.ReadInt64();
        mRewardEnd = ios.ReadInt64();

        // Each array is prefixed by a one-byte count, so no array can hold more than 255 entries,
        // and a count of 0 yields an empty array.
        int length = ios.ReadByte();
        mCondition = new long[length];
        for (int i = 0; i < length; i++)
        {
            mCondition[i] = ios.ReadInt64();
        }
        length = ios.ReadByte();
        mSubCondition = new int[length];
        for (int i = 0; i < length; i++)
        {
            mSubCondition[i] = ios.ReadInt32();
        }
        length = ios.ReadByte();
        mHeroName = new string[length];
        for (int i = 0; i < length; i++)
        {
            mHeroName[i] = NetUtils.ReadUTF(ios);
        }
        length = ios.ReadByte();
        mHeroId = new int[length];
        for (int i = 0; i < length; i++)
        {
            mHeroId[i] = ios.ReadInt32();
        }
        length = ios.ReadByte();
        mReward = new int[length];
        for (int i = 0; i < length; i++)
        {
            mReward[i] = ios.ReadInt32();
        }
        length = ios.ReadByte();
        mSubReward = new int[length];
        for (int i = 0; i < length; i++)
        {
            mSubReward[i] = ios.ReadInt32();
        }
    }
    #region 子周年世界boss
    /// <summary>
    /// 根据总伤害获取关卡
    /// </summary>
    /// <returns></returns>
    public int GetWorldBossStage(long totalDamage)
    {
        // Example with mCondition {100, 300, 600}: damage 50 gives stage 0, damage 150 is not
        // below 100 but is below 300 so gives 1, and damage 700 reaches the last threshold so
        // gives 3, one past the last index. Non-boss types always give 0, and at least one
        // threshold must exist.
        int stage = 0;
        if (mType != SubFestivityType.ChildWorldBoss)
        { return stage; }

        //超过最后一阶血即为最后一阶段
        if (totalDamage >= mCondition[mCondition.Length - 1])
        {
            stage = mCondition.Length;
        }
        else
        {
            for (int i = 0; i < mCondition.Length; i++)
            {
                if (totalDamage < mCondition[i])
                {
                    stage = i;
                    break;
                }
            }
        }

        return stage;
    }

    /// <summary>
    /// 获取当前关卡的Boss奖励
    /// </summary>
    /// <returns></returns>
    public string GetCurStageBossReward(int bossStage)
    {
        string reward = string.Empty;
        if (mType != SubFestivityType.ChildWorldBoss)
        { return reward; }
        // A stage at or beyond the reward count returns the literal text shown here rather than an
        // empty string.
        if (bossStage >= Reward.Length)
        { return "无"; }
        // The Reward entry for the stage is passed to the loot fetcher; a null result leaves the
        // builder empty, so an empty string is returned.
        Loot loot = Loot.LootFetcher.GetLootByCopy(Reward[bossStage]);
        StringBuilder builder = new StringBuilder();
        if (loot != null)
        {
            for (int i = 0; i < loot.LootsMisc.Length; i++)
            {
                GoodsDrop goodsDrop = new GoodsDrop(loot.LootsMisc[i],
                    loot.LootsNum[i], loot.LootsType[i]);
                // Items are joined by five spaces, with none after the last one.
                if (i == loot.LootsMisc.Length - 1)
                {
                    builder.Append(string.Format("{0}", goodsDrop.GetString()));
                }
                else
                {
                    builder.Append(string.Format("{0}     ", goodsDrop.GetString()));
                }
            }
        }
        return builder.ToString();
    }
    #endregion

    /// <summary>
    /// 尝试获取索引对应的condition
    /// </summary>
    public long TryGetCondition(int index)
    {
        if (mCondition.Length > index)
        {
            return mCondition[index];
        }

        // Past the end, the error is logged and 0 returned, so callers cannot tell a missing entry
        // from a stored 0.
        TDebug.LogError(string.Format("condition长度错误,length:{0},index:{1}", mCondition.Length, index));

        return 0;
    }

    /// <summary>
    /// 尝试获取子索引对应的condition
    /// </summary>
    public int TryGetSubCondition(int index)
    {
        if (mSubCondition.Length > index)
        {
            return mSubCondition[index];
        }

        TDebug.LogError(string.Format("subCondition长度错误,length:{0},index:{1}", mSubCondition.Length, index));

        return 0;
    }

    public long StartTime
    {
        get { return mStartTime; }
    }

    public long EndTime
    {
        get { return mEndTime; }
    }
    

    public long RewardEnd
    {
        get { return mRewardEnd; }
    }

    public SubFestivityType Type
    {
        get { return mType; }
    }

    /// <summary>
    /// The array getters return the stored arrays themselves, so a caller's changes alter this
    /// description.
    /// </summary>
    public long[] Condition
    {
        get { return mCondition; }
    }

    public int[] SubCondition
    {
        get { return mSubCondition; }
    }

    public string[] HeroName
    {
        get { return mHeroName; }
    }

    public int[] HeroId
    {
        get { return mHeroId; }
    }

    public int[] Reward
    {
        get { return mReward; }
    }

    public int[] SubReward
    {
        get { return mSubReward; }
    }

    public int CommodityId
    {
        get { return mCommodityId; }
    }

    public int Map
    {
        get { return mMap; }
    }
}
