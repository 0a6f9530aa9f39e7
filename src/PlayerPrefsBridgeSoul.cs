/*
 * The player's rune-water bag (水符, pulled with PullInfo RuneWaterInventory when the spirit-root
 * window first needs it) and the counts of what the client counts for the achievements
 * (AchievementAccessor).
 */
using System.Collections.Generic;

public partial class PlayerPrefsBridge
{
    public bool IsRuneWaterInventoryInit;
    public List<Rune> RuneWaterList = new List<Rune>();
    public AchievementAccessor AchievementAccessor = new AchievementAccessor();

    /// <summary>The bag's rune waters of the kind that are left, as copies with their counts.</summary>
    public List<Rune> GetRuneWaterListCopy(Rune.RuneSubType subType)
    {
        List<Rune> list = new List<Rune>();
        foreach (Rune rune in RuneWaterList)
        {
            if (rune.SubType == subType && rune.CurNum > 0)
            {
                list.Add(rune.Clone());
            }
        }
        return list;
    }

    /// <summary>Sets the count of a rune water of the bag (a rune water not there yet is added).</summary>
    public void SetRuneWaterNum(int idx, int num)
    {
        Rune rune = RuneWaterList.Find(r => r.Idx == idx);
        if (rune == null)
        {
            rune = Rune.RuneFetcher.GetRuneByCopy(idx);
            if (rune == null)
            {
                return;
            }
            RuneWaterList.Add(rune);
        }
        rune.CurNum = num;
    }

    /// <summary>Counts what the player did for the achievements that the client counts.</summary>
    public void FreshAchieveProgress(AchievementAccessor.ClientCountType type, int num)
    {
        AchievementAccessor.AddClientCount(type, num);
        FreshPromAchieve();
    }

    /// <summary>The achievements may have moved on: the open windows show their badges again.</summary>
    public void FreshPromAchieve()
    {
        UIRootMgr.Instance.FreshBadgeInOpenWindow();
    }
}

/// <summary>The achievements' progress that the client counts itself, by kind.</summary>
public class AchievementAccessor
{
    public enum ClientCountType
    {
        None,
        UseRuneWater,
    }

    private readonly Dictionary<ClientCountType, int> mClientCounts = new Dictionary<ClientCountType, int>();

    public void AddClientCount(ClientCountType type, int num)
    {
        int count;
        mClientCounts.TryGetValue(type, out count);
        mClientCounts[type] = count + num;
    }

    public int GetClientCount(ClientCountType type)
    {
        int count;
        mClientCounts.TryGetValue(type, out count);
        return count;
    }
}
