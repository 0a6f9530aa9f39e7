/*
 * Turns one tier of an Achievement, picked by index, into a flat entry for the UI. For an
 * unfinished tier, a progress suffix such as "(12/30)" is added to the description. The suffix is
 * either supplied by the caller or built by GetProgress from the player's live data in
 * PlayerPrefsBridge. Order folds the achievement's order and the tier index into one sortable
 * number. The copy constructor duplicates an entry field by field.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 用于显示在UI的Achieve类
/// </summary>
public class Achieve
{
    public string Name;     //名字
    public string Desc;     //描述
    public int Point;       //仙魄点数
    public bool IsGot;      //是否完成
    public int Order;

    public Achieve(Achievement achievement, int index, bool isGot, string progressStr = "")
    {
        Name = achievement.Names[index];
        // A finished tier shows its bare description, with no progress suffix.
        if (isGot)
        {
            Desc = achievement.Desc[index];
        }
        else
        {
            // Only an exact empty string falls back to GetProgress. A null progressStr is not
            // equal to string.Empty, so it is appended, and concatenating null leaves the
            // description unchanged.
            Desc = progressStr != string.Empty ? achievement.Desc[index] + progressStr : achievement.Desc[index] + GetProgress(achievement, index, isGot);
        }
        Point = achievement.Point[index];
        IsGot = isGot;
        // Example: achievement Order 7 and tier index 3 give 703. Tiers of one achievement then
        // sort together and in index order, as long as there are fewer than 100 tiers.
        Order = achievement.Order * 100 + index;
    }

    public Achieve(Achieve origin)
    {
        Name = origin.Name;
        Desc = origin.Desc;
        Point = origin.Point;
        IsGot = origin.IsGot;
        Order = origin.Order;
    }

    /// <summary>
    /// 获取进度
    /// </summary>
    public static string GetProgress(Achievement achievement, int index, bool isGot)
    {
        string str = string.Empty;
        switch (achievement.MyConType)
        {
            case Achievement.ConType.Level:
                str = string.Format("({0}/{1})", PlayerPrefsBridge.Instance.PlayerData.Level, achievement.ConValue[index]);
                break;
            case Achievement.ConType.CaveLevel:
                str = string.Format("({0}/{1})", PlayerPrefsBridge.Instance.PlayerData.CaveLevel, achievement.ConValue[index]);
                break;
            case Achievement.ConType.ZazenTime:
                // Both sides go through the same 3600 divisor, so current and target are shown in
                // one unit.
                str = string.Format("({0}/{1})", PlayerPrefsBridge.Instance.AchievementAccessor.ZazenTime / 3600, achievement.ConValue[index] / 3600);
                break;
            case Achievement.ConType.ObtainGold:
                // Both amounts are divided by 10000 and labelled 万 (ten thousand), so current and
                // target use the same scale.
                str = string.Format("({0}万/{1}万)", PlayerPrefsBridge.Instance.AchievementAccessor.AddGold / 10000, achievement.ConValue[index] / 10000);
                break;
            case Achievement.ConType.UseGold:
                str = string.Format("({0}万/{1}万)", PlayerPrefsBridge.Instance.AchievementAccessor.ConsumeGold / 10000, achievement.ConValue[index] / 10000);
                break;
            case Achievement.ConType.UseDiamond:
                str = string.Format("({0}/{1})", PlayerPrefsBridge.Instance.AchievementAccessor.ConsumeDiamond, achievement.ConValue[index]);
                break;
            case Achievement.ConType.AdvertNum:
                str = string.Format("({0}/{1})", PlayerPrefsBridge.Instance.AchievementAccessor.AdvertNum, achievement.ConValue[index]);
                break;
            case Achievement.ConType.MarketPurchase:
                str = string.Format("({0}/{1})", PlayerPrefsBridge.Instance.AchievementAccessor.MarketPurchase, achievement.ConValue[index]);
                break;
            case Achievement.ConType.JoinSect:
                // One-time conditions show "(0/1)" until they are got. The constructor calls this
                // only for unfinished tiers, so the empty branch matters only to other callers.
                str = isGot ? string.Empty : "(0/1)";
                break;
            case Achievement.ConType.PrestigeLevel:
                // Here ConProm is cast to a prestige type, which picks the prestige track to read.
                int prestigeLevel = PlayerPrefsBridge.Instance.PlayerData.GetPrestigeLevel((PrestigeLevel.PrestigeType)achievement.ConProm);
                str = string.Format("({0}/{1})", prestigeLevel, achievement.ConValue[index]);
                break;
            case Achievement.ConType.SpellNum:
                str = string.Format("({0}/{1})", PlayerPrefsBridge.Instance.GetSpellNumByLevel(achievement.ConProm), achievement.ConValue[index]);
                break;
            case Achievement.ConType.AuxSkillLevel:
                // ConProm is used directly as an index into AuxSkillList, so it must lie within
                // that list.
                str = string.Format("({0}/{1})", PlayerPrefsBridge.Instance.PlayerData.AuxSkillList[achievement.ConProm].Level, achievement.ConValue[index]);
                break;
            case Achievement.ConType.AuxSkillToolLevel:
                // The same direct indexing applies here, with ConProm as a position in
                // PropLevelList.
                str = string.Format("({0}/{1})", PlayerPrefsBridge.Instance.PlayerData.PropLevelList[achievement.ConProm].Level, achievement.ConValue[index]);
                break;
            case Achievement.ConType.RecipeNum:
                str = string.Format("({0}/{1})", PlayerPrefsBridge.Instance.GetRecipeNumByType((Recipe.RecipeType)achievement.ConProm), achievement.ConValue[index]);
                break;
            case Achievement.ConType.ProduceEquipNum:
                int num = 0;
                AchievementAccessor accessor = PlayerPrefsBridge.Instance.AchievementAccessor;
                // Sums ProduceEquip from index ConProm to the end. Example: ConProm 2 with counts
                // [5,4,3,2] gives 3 + 2 = 5, so lower indices are left out.
                for (int i = achievement.ConProm; i < accessor.ProduceEquip.Length; i++)
                {
                    num += accessor.ProduceEquip[i];
                }
                str = string.Format("({0}/{1})", num, achievement.ConValue[index]);
                break;
            case Achievement.ConType.PartnerScore:
                str = string.Format("({0}/{1})", PlayerPrefsBridge.Instance.GetPartnerFullScoreNum(), achievement.ConValue[index]);
                break;
            case Achievement.ConType.ProduceDrugNum:
                str = string.Format("({0}/{1})", PlayerPrefsBridge.Instance.AchievementAccessor.ProduceDrug, achievement.ConValue[index]);
                break;
            case Achievement.ConType.ProduceMine:
                str = string.Format("({0}/{1})", PlayerPrefsBridge.Instance.AchievementAccessor.GetMine, achievement.ConValue[index]);
                break;
            case Achievement.ConType.VisitPartnerNum:
                str = string.Format("({0}/{1})", PlayerPrefsBridge.Instance.AchievementAccessor.VisitPartner, achievement.ConValue[index]);
                break;
            case Achievement.ConType.GatherHerb:
                str = string.Format("({0}/{1})", PlayerPrefsBridge.Instance.AchievementAccessor.GetHerb, achievement.ConValue[index]);
                break;
            case Achievement.ConType.ObtainPet:
                // ConProm is passed through as the sub-filter within each pet kind. The three pet
                // cases differ only in the PetTypeEnum value.
                str = string.Format("({0}/{1})", PlayerPrefsBridge.Instance.GetPetNumByType(Pet.PetTypeEnum.Animal, achievement.ConProm), achievement.ConValue[index]);
                break;
            case Achievement.ConType.ObtainPuppet:
                str = string.Format("({0}/{1})", PlayerPrefsBridge.Instance.GetPetNumByType(Pet.PetTypeEnum.Puppet, achievement.ConProm), achievement.ConValue[index]);
                break;
            case Achievement.ConType.ObtainGhost:
                str = string.Format("({0}/{1})", PlayerPrefsBridge.Instance.GetPetNumByType(Pet.PetTypeEnum.Ghost, achievement.ConProm), achievement.ConValue[index]);
                break;
            case Achievement.ConType.UpLevelPet:
                str = string.Format("({0}/{1})", PlayerPrefsBridge.Instance.AchievementAccessor.LevelUpPet, achievement.ConValue[index]);
                break;
            case Achievement.ConType.EvolvePet:
                str = string.Format("({0}/{1})", PlayerPrefsBridge.Instance.AchievementAccessor.EvolvePet, achievement.ConValue[index]);
                break;
            case Achievement.ConType.FinishTravelEvent:
                // Travel and plot events are one-off conditions too, with the same "(0/1)" or
                // empty result as joining a sect.
                str = isGot ? string.Empty : "(0/1)";
                break;
            case Achievement.ConType.FinishPlotEvent:
                str = isGot ? string.Empty : "(0/1)";
                break;
            case Achievement.ConType.TowerFloor:
                str = string.Format("({0}/{1})", PlayerPrefsBridge.Instance.ActivityData.TowerFloorIndex, achievement.ConValue[index]);
                break;
            case Achievement.ConType.PrestigeTaskNum:
                int prestigeTaskNum = 0;
                AchievementAccessor proAccessor = PlayerPrefsBridge.Instance.AchievementAccessor;
                // The same suffix sum as the equipment case, applied to FinishPrestigeTask counts
                // starting at ConProm.
                for (int i = achievement.ConProm; i < proAccessor.FinishPrestigeTask.Length; i++)
                {
                    prestigeTaskNum += proAccessor.FinishPrestigeTask[i];
                }
                str = string.Format("({0}/{1})", prestigeTaskNum, achievement.ConValue[index]);
                break;
            case Achievement.ConType.ProduceRune:
                // These later conditions share one counter lookup, GetAchievementCount, keyed by
                // the ConType itself.
                str = string.Format("({0}/{1})", PlayerPrefsBridge.Instance.AchievementAccessor.GetAchievementCount(Achievement.ConType.ProduceRune), achievement.ConValue[index]);
                break;
            case Achievement.ConType.UseRuneWater:
                str = string.Format("({0}/{1})", PlayerPrefsBridge.Instance.AchievementAccessor.GetAchievementCount(Achievement.ConType.UseRuneWater), achievement.ConValue[index]);
                break;
            case Achievement.ConType.Soul:
                Dictionary<Soul.SoulType, int> dic = PlayerPrefsBridge.Instance.FormatAccessor.SoulDic;
                // A soul type missing from SoulDic counts as 0, not a failed lookup.
                str = string.Format("({0}/{1})", dic.ContainsKey((Soul.SoulType)achievement.ConProm) ? dic[(Soul.SoulType)achievement.ConProm] : 0, achievement.ConValue[index]);
                break;
            case Achievement.ConType.FormationLevel:
                Formation formation = Formation.FormationFetcher.GetFormationByCopy(PlayerPrefsBridge.Instance.FormatAccessor.FormatId);
                // Formation progress is pass or fail. It shows (1/1) once the current formation's
                // ForLevel reaches the tier's target, and (0/1) otherwise.
                str = string.Format("({0}/1)", formation.ForLevel >= achievement.ConValue[index] ? 1 : 0);
                break;
            case Achievement.ConType.ChildDevelopNum:
                str = string.Format("({0}/{1})", PlayerPrefsBridge.Instance.AchievementAccessor.GetAchievementCount(Achievement.ConType.ChildDevelopNum), achievement.ConValue[index]);
                break;
            case Achievement.ConType.PVEResMapMove:
                str = string.Format("({0}/{1})", PlayerPrefsBridge.Instance.AchievementAccessor.GetAchievementCount(Achievement.ConType.PVEResMapMove), achievement.ConValue[index]);
                break;
            case Achievement.ConType.PVPResMapWin:
                str = string.Format("({0}/{1})", PlayerPrefsBridge.Instance.AchievementAccessor.GetAchievementCount(Achievement.ConType.PVPResMapWin), achievement.ConValue[index]);
                break;
        }
        return str;
    }
}
