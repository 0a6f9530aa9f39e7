/*
 * The player's data of the cave and of what it opens: the level cap, godhood and the champion's
 * compensation (each pulled from the server when a window first needs it), the role's nimbus
 * beasts, meditation, retreat and productions (with the role's data), the goods in the bag (and
 * whether the bag and the equipment bag have room) and the spells in the spell bag, and the day's
 * counts, pulled again once the day turns.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class PlayerPrefsBridge
{
    public LevelLimitAccessor LevelLimitAccessor = new LevelLimitAccessor();
    public GodhoodAccessor GodhoodAccessor = new GodhoodAccessor();
    public CompensateAccessor CompensateAccessor = new CompensateAccessor();
    /// <summary>When the day's counts start again; they are pulled again after it.</summary>
    public long DailyRefreshTime;

    public FormatAccessor FormatAccessor
    {
        get { return PlayerData.Format; }
    }

    /// <summary>The role has reached the fairy realm: the cave shows its fairy look.</summary>
    public bool IsEvolute
    {
        get { return PlayerData.Level >= GameConstUtils.module_fairy_map; }
    }

    public Exercise GetExercise()
    {
        return PlayerData.Exercise;
    }

    public long GetCurSitStartTime()
    {
        return PlayerData.Exercise.ZazenStartTime;
    }

    public long GetCurRetreatStartTime()
    {
        return PlayerData.Exercise.RetreatStartTime;
    }

    /// <summary>A retreat runs and its time is over: it waits to be finished.</summary>
    public bool RetreatFinish()
    {
        HeroLevelUp levelUp = HeroLevelUp.LevelUpFetcher.GetLevelUpByNoCopy(PlayerData.Level);
        return GetCurRetreatStartTime() > 0 && levelUp != null
            && GetCurRetreatStartTime() + levelUp.RetreatTime <= AppTimer.CurTimeStampMsSecond;
    }

    /// <summary>The cave is below its highest level, the role's level allows the next, and it can pay in spirit stones or jade.</summary>
    public bool GetCaveCanLevelUp()
    {
        int caveLevel = Mathf.Max(1, PlayerData.CaveLevel);
        Cave cave = Cave.CaveFetcher.GetCaveByCopy(caveLevel);
        return cave != null && caveLevel < Cave.MaxCaveLevel && PlayerData.Level >= cave.Limit
            && (PlayerData.Gold >= cave.CostGold || PlayerData.Diamond >= cave.CostDiamond);
    }

    public Item GetItemByIdx(int idx)
    {
        return ItemList.Find(i => i.Idx == idx);
    }

    public int GetItemNum(int idx)
    {
        Item item = GetItemByIdx(idx);
        return item == null ? 0 : item.CurNum;
    }

    /// <summary>
    /// The bag has room for one more good of the kind: the goods of that kind it holds are fewer than
    /// the kind's capacity (max_item_inventory). Goods with a use (pills) are sundries, the rest materials.
    /// </summary>
    public bool GetItemCanObtain(ItemInventoryType type)
    {
        int num = 0;
        foreach (Item item in ItemList)
        {
            if ((item.EffectType == Item.ItemEffectType.None) == (type == ItemInventoryType.Stuff))
            {
                num += item.CurNum;
            }
        }
        return num < GameConstUtils.max_item_inventory[(int)type];
    }

    /// <summary>The equipment bag has room for one more treasure (max_equip_inventory).</summary>
    public bool GetEquipCanObtain()
    {
        return PlayerData.Hero.EquipList.Count < GameConstUtils.max_equip_inventory;
    }

    /// <summary>The spell at a place of the spell bag (from 1), or null.</summary>
    public Spell GetSpellByPosInInventory(int pos)
    {
        List<Spell> spells = PlayerData.Hero.SpellList;
        return pos > 0 && pos <= spells.Count ? spells[pos - 1] : null;
    }

    /// <summary>The place of the spell in the spell bag (from 1), or 0.</summary>
    public int GetSpellIndexOf(int spellIdx)
    {
        return PlayerData.Hero.SpellList.FindIndex(s => s.Idx == spellIdx) + 1;
    }

    public ProduceAccessor GetProduceAccessor()
    {
        return PlayerData.Produce;
    }

    /// <summary>The production the crafting skill runs, or null.</summary>
    public ProduceItem GetProduceItem(AuxSkillLevel.SkillType type)
    {
        return PlayerData.Produce.ProduceList.Find(p => Recipe.RecipeFetcher.GetRecipeByCopy(p.RecipeID).SkillType == type);
    }

    public ProduceItem GetProduceItem(int recipeId)
    {
        return PlayerData.Produce.ProduceList.Find(p => p.RecipeID == recipeId);
    }

    /// <summary>Runs onFresh with the day's counts: at once, or after pulling them again when the day turned.</summary>
    public static void CheckDailyRefreshTime(Action onFresh)
    {
        if (AppTimer.CurTimeStampMsSecond < Instance.DailyRefreshTime)
        {
            onFresh();
            return;
        }
        UIRootMgr.Instance.IsLoading = true;
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullInfo, ios =>
        {
            UIRootMgr.Instance.IsLoading = false;
            GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullInfo, null);
            onFresh();
        });
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_PullInfo(PullInfoType.DailyRefreshNum));
    }
}

/// <summary>
/// The role's nimbus beasts (their levels, by kind), how many worms of the worm nest it has cut
/// down, and its spirit roots (each kind's value).
/// </summary>
public partial class FormatAccessor
{
    public static readonly NimbusType[] NimbusTypes = { NimbusType.QingLong, NimbusType.ZhuQue, NimbusType.BaiHu, NimbusType.XuanWu };

    public Dictionary<NimbusType, int> NimbusDict = new Dictionary<NimbusType, int>();
    public int NimbusWormIndex;
    public Dictionary<Soul.SoulType, int> SoulDic = new Dictionary<Soul.SoulType, int>();

    public FormatAccessor()
    {
        foreach (NimbusType type in NimbusTypes)
        {
            NimbusDict[type] = 0;
        }
    }

    /// <summary>How many kinds of spirit root reach the value.</summary>
    public int GetSoulCount(int soulValue)
    {
        int num = 0;
        foreach (int value in SoulDic.Values)
        {
            if (value >= soulValue)
            {
                num++;
            }
        }
        return num;
    }

    public void ReadFrom(System.IO.BinaryReader ios)
    {
        foreach (NimbusType type in NimbusTypes)
        {
            NimbusDict[type] = ios.ReadInt16();
        }
        NimbusWormIndex = ios.ReadByte();
        SoulDic.Clear();
        int num = ios.ReadByte();
        for (int i = 0; i < num; i++)
        {
            Soul.SoulType type = (Soul.SoulType)ios.ReadByte();
            SoulDic[type] = ios.ReadInt32();
        }
        ReadFormation(ios);
        ReadSoul(ios);
    }

    public void WriteTo(System.IO.BinaryWriter ios)
    {
        foreach (NimbusType type in NimbusTypes)
        {
            ios.Write((short)NimbusDict[type]);
        }
        ios.Write((byte)NimbusWormIndex);
        ios.Write((byte)SoulDic.Count);
        foreach (KeyValuePair<Soul.SoulType, int> pair in SoulDic)
        {
            ios.Write((byte)pair.Key);
            ios.Write(pair.Value);
        }
        WriteFormation(ios);
        WriteSoul(ios);
    }
}

/// <summary>
/// The elite race's champion and its compensation: the champion and the message it left, whether
/// the role listened to its insight today (pulled with RaceChampionMsg, again after
/// NextRefreshTime), and the jade shared out among the roles near its level (pulled with
/// DistributeDiamond, again after NextFreshTime).
/// </summary>
public class CompensateAccessor
{
    public bool IsInit;
    public long NextRefreshTime;
    public NetRankBotting.OtherRoleInfo ChampionPlayer = new NetRankBotting.OtherRoleInfo();
    public string RaceChampionMsg = string.Empty;
    public bool IsBuyExp;

    public bool IsDistributeInit;
    public long NextFreshTime;
    public int AccumulateDiamond;
    public long DistributeDiamond;
    public bool IsGetDistributeDiamond;
    public long StartGetRewardTime;
    public long EndGetRewardTime;
    public bool CanGetDiamond;
}
