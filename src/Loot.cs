/*
 * One loot (掉落): the goods a reward gives, as three lists paired by position: the kind of each
 * good, its id (a GamePlayer.WealthType number for money, else the row id in the kind's table) and
 * its amount. The static helpers turn loot ids into GoodsDrop lists and display texts, and
 * EnsureGetGoodsDrop checks a reward before the caller claims it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class Loot : DescObject
{
    public enum LootType
    {
        None,
        Money,  // 货币, id 为 GamePlayer.WealthType
        Item,   // 道具
        Equip,  // 法宝
        Pet,    // 伙伴
        Rune,   // 符咒
    }

    private static ILootFetcher mFetcher;
    private LootType[] mLootsType = new LootType[0];
    private int[] mLootsMisc = new int[0];
    private int[] mLootsNum = new int[0];

    public Loot()
    {
    }

    public Loot(Loot origin)
        : base(origin)
    {
        mLootsType = origin.mLootsType;
        mLootsMisc = origin.mLootsMisc;
        mLootsNum = origin.mLootsNum;
    }

    /// <summary>
    /// Set once at start; later assignments are ignored.
    /// </summary>
    public static ILootFetcher LootFetcher
    {
        get { return mFetcher; }
        set { if (mFetcher == null) mFetcher = value; }
    }

    /// <summary>
    /// After the base fields: the kinds (one-byte count, bytes), the ids and the amounts (each a
    /// one-byte count and int32).
    /// </summary>
    public override void Serialize(BinaryReader ios)
    {
        base.Serialize(ios);
        int size = ios.ReadByte();
        mLootsType = new LootType[size];
        for (int i = 0; i < size; i++)
        {
            mLootsType[i] = (LootType)ios.ReadByte();
        }
        size = ios.ReadByte();
        mLootsMisc = new int[size];
        for (int i = 0; i < size; i++)
        {
            mLootsMisc[i] = ios.ReadInt32();
        }
        size = ios.ReadByte();
        mLootsNum = new int[size];
        for (int i = 0; i < size; i++)
        {
            mLootsNum[i] = ios.ReadInt32();
        }
    }

    /// <summary>
    /// The goods of every loot in lootIds, in order; an id with no row adds nothing.
    /// </summary>
    public static List<GoodsDrop> GetGoodsDropList(List<int> lootIds)
    {
        List<GoodsDrop> result = new List<GoodsDrop>();
        if (lootIds == null || mFetcher == null)
        {
            return result;
        }
        for (int i = 0; i < lootIds.Count; i++)
        {
            Loot loot = mFetcher.GetLootByCopy(lootIds[i]);
            if (loot == null)
            {
                continue;
            }
            int count = Mathf.Min(loot.mLootsType.Length, Mathf.Min(loot.mLootsMisc.Length, loot.mLootsNum.Length));
            for (int j = 0; j < count; j++)
            {
                result.Add(new GoodsDrop(loot.mLootsMisc[j], loot.mLootsNum[j], loot.mLootsType[j]));
            }
        }
        return result;
    }

    /// <summary>
    /// One "name×amount" text per good of the loots in lootIds.
    /// </summary>
    public static List<string> GetGoodsListString(int[] lootIds)
    {
        List<string> result = new List<string>();
        if (lootIds == null)
        {
            return result;
        }
        List<GoodsDrop> drops = GetGoodsDropList(new List<int>(lootIds));
        for (int i = 0; i < drops.Count; i++)
        {
            result.Add(drops[i].GetString());
        }
        return result;
    }

    /// <summary>
    /// The goods of the loots in lootIds as id to kind; null when none of the ids has a row.
    /// </summary>
    public static Dictionary<int, LootType> GetLootsId(int[] lootIds)
    {
        if (lootIds == null)
        {
            return null;
        }
        bool found = false;
        Dictionary<int, LootType> result = new Dictionary<int, LootType>();
        for (int i = 0; i < lootIds.Length; i++)
        {
            Loot loot = mFetcher == null ? null : mFetcher.GetLootByCopy(lootIds[i]);
            if (loot == null)
            {
                continue;
            }
            found = true;
            for (int j = 0; j < loot.mLootsMisc.Length && j < loot.mLootsType.Length; j++)
            {
                result[loot.mLootsMisc[j]] = loot.mLootsType[j];
            }
        }
        return found ? result : null;
    }

    public static void EnsureGetGoodsDrop(Action callBack, List<int> lootIds)
    {
        EnsureGetGoodsDrop(callBack, lootIds == null ? new int[0] : lootIds.ToArray());
    }

    /// <summary>
    /// Runs callBack once the rewards in lootIds can be claimed. A loot id above 0 with no row
    /// stops with a message (the local config is out of date). If the spirit stones or potential
    /// of the rewards would pass the player's cap (max_gold, max_potential), the player is asked
    /// first and callBack runs on OK; otherwise it runs at once.
    /// </summary>
    public static void EnsureGetGoodsDrop(Action callBack, params int[] lootIds)
    {
        List<int> ids = new List<int>();
        for (int i = 0; lootIds != null && i < lootIds.Length; i++)
        {
            if (lootIds[i] <= 0)
            {
                continue;
            }
            if (mFetcher == null || mFetcher.GetLootByCopy(lootIds[i]) == null)
            {
                TDebug.LogErrorFormat("掉落配置缺失:{0}", lootIds[i]);
                UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("本地配置缺失，请重新启动游戏", Color.black);
                return;
            }
            ids.Add(lootIds[i]);
        }

        long gold = 0;
        long potential = 0;
        List<GoodsDrop> drops = GetGoodsDropList(ids);
        for (int i = 0; i < drops.Count; i++)
        {
            if (drops[i].MyType != LootType.Money)
            {
                continue;
            }
            if (drops[i].GoodsIdx == (int)GamePlayer.WealthType.Gold)
            {
                gold += drops[i].Amount;
            }
            else if (drops[i].GoodsIdx == (int)GamePlayer.WealthType.Potentail)
            {
                potential += drops[i].Amount;
            }
        }

        string overflow = null;
        GamePlayer player = PlayerPrefsBridge.Instance == null ? null : PlayerPrefsBridge.Instance.PlayerData;
        if (player != null)
        {
            if (gold > 0 && GameConstUtils.max_gold > 0 && (int)player.Gold + gold > GameConstUtils.max_gold)
            {
                overflow = "灵石";
            }
            else if (potential > 0 && GameConstUtils.max_potential > 0 && (int)player.Potential + potential > GameConstUtils.max_potential)
            {
                overflow = "潜能";
            }
        }

        if (overflow != null)
        {
            UIRootMgr.Instance.MessageBox.ShowInfo_HaveCancel(string.Format("{0}即将达到上限，超出的部分将无法获得，是否继续领取？", overflow), callBack);
            return;
        }
        if (callBack != null)
        {
            callBack();
        }
    }

    public LootType[] LootsType { get { return mLootsType; } }
    public int[] LootsMisc { get { return mLootsMisc; } }
    public int[] LootsNum { get { return mLootsNum; } }
}
