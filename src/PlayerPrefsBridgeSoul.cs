/*
 * The player's rune-water bag (水符, pulled with PullInfo RuneWaterInventory when the spirit-root
 * window first needs it) and the counts of what the client counts for the achievements
 * (AchievementAccessor), and the counts of the role's data that the achievements read.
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

    /// <summary>The role's spells of the level or above.</summary>
    public int GetSpellNumByLevel(int level)
    {
        return PlayerData.Hero.SpellList.FindAll(s => s.Level >= level).Count;
    }

    /// <summary>The recipes of the type that the role can make, as Window_RecipeDetial lists them.</summary>
    public int GetRecipeNumByType(Recipe.RecipeType type)
    {
        AuxSkillLevel.SkillType skillType = (AuxSkillLevel.SkillType)type;
        return Recipe.RecipeFetcher.GetRecipeAll(skillType, PlayerData.AuxSkillList[(int)skillType].Level, PlayerData.MySect).Count;
    }

    /// <summary>The partners at full score, as Window_Relationship checks them.</summary>
    public int GetPartnerFullScoreNum()
    {
        int num = 0;
        foreach (PartnerInfo info in PartnerAccessor.PartnerInfos.Values)
        {
            if (info.Score >= GameConstUtils.max_partner_score && info.MPartnerState != PartnerInfo.PartnerState.Lock)
            {
                num++;
            }
        }
        return num;
    }

    /// <summary>The companions of the bag of the kind, at the stage of the level or above.</summary>
    public int GetPetNumByType(Pet.PetTypeEnum type, int level)
    {
        return PlayerData.PetInventory.FindAll(p => p.Type == type && p.Level >= level).Count;
    }

    /// <summary>The achievements may have moved on: the open windows show their badges again.</summary>
    public void FreshPromAchieve()
    {
        UIRootMgr.Instance.FreshBadgeInOpenWindow();
    }
}

/// <summary>
/// The achievements' progress: the counts that only the server knows, as plain fields, and the
/// counts that the client keeps itself, by the achievement's condition.
/// </summary>
public class AchievementAccessor
{
    /// <summary>What the client counts itself: each kind is the achievement condition it counts for.</summary>
    public enum ClientCountType
    {
        None = Achievement.ConType.None,
        UseRuneWater = Achievement.ConType.UseRuneWater,
    }

    public long ZazenTime;
    public long AddGold;
    public long ConsumeGold;
    public long ConsumeDiamond;
    public int AdvertNum;
    public int MarketPurchase;
    public int[] ProduceEquip = new int[0];
    public int ProduceDrug;
    public int GetMine;
    public int GetHerb;
    public int VisitPartner;
    public int LevelUpPet;
    public int EvolvePet;
    public int[] FinishPrestigeTask = new int[0];

    private readonly Dictionary<Achievement.ConType, int> mClientCounts = new Dictionary<Achievement.ConType, int>();

    public void AddClientCount(ClientCountType type, int num)
    {
        mClientCounts[(Achievement.ConType)type] = GetAchievementCount((Achievement.ConType)type) + num;
    }

    public int GetAchievementCount(Achievement.ConType type)
    {
        int count;
        mClientCounts.TryGetValue(type, out count);
        return count;
    }
}
