/*
 * Lookup contracts for game configuration tables, one interface per table, each keyed by an index,
 * id, level, enum type or string key. Single-row lookups are named ByCopy or NoCopy, and some
 * tables offer both forms for the same key. List methods return a whole table or a subset filtered
 * by one or more keys. Some tables also link to each other through their keys, such as rule pages,
 * rule positions and rules.
 */
using System.Collections.Generic;

public interface IAchieveRewardFetcher
{
    /// <summary>
    /// Returns one reward by id, while the list method takes no key and returns the whole reward
    /// set.
    /// </summary>
    AchieveReward GetAchieveRewardByCopy(int id);
    List<AchieveReward> GetAchieveRewardAllByNoCopy();
}

public interface IAchievementFetcher
{
    Achievement GetAchievementByCopy(int idx);
    /// <summary>
    /// These two overloads filter by Achievement.AchieveType or AchieveSubType, and the
    /// compile-time type of the argument decides which one runs.
    /// </summary>
    List<Achievement> GetAchievementsByCopy(Achievement.AchieveType achieveType);
    List<Achievement> GetAchievementsByCopy(Achievement.AchieveSubType achieveSubType);
}

public interface IAuxSkillFetcher
{
    /// <summary>
    /// Keyed by level and skill type together, so one level can give a different row for each type.
    /// </summary>
    AuxSkillLevel GetAuxSkilleByCopy(int level, AuxSkillLevel.SkillType type);
}

public interface IAvatarResultFetcher
{
    /// <summary>
    /// Keyed by order rather than by an index.
    /// </summary>
    AvatarResult GetAvatarResultByCopy(int order);
}

public interface IBookSpellFetcher
{
    BookSpell GetBookSpellByCopy(int idx);
    BookSpell GetBookSpellByNoCopy(int idx);
}

public interface ICampFetcher
{
    /// <summary>
    /// Keyed by the Camp.CampType enum, so each camp type reaches at most one row.
    /// </summary>
    Camp GetCampByCopy(Camp.CampType campType);
}

public interface ICampLevelFetcher
{
    CampLevel GetCampLevelByCopy(int idx);
}

public interface ICaveFetcher
{
    /// <summary>
    /// Rows are keyed by cave level, and the list form returns every level.
    /// </summary>
    Cave GetCaveByCopy(int level);
    List<Cave> GetCaveListNoCopy();
}

public interface IChildEventFetcher
{
    ChildEvent GetChildEventByCopy(int idx);
}

public interface IChildFetcher
{
    /// <summary>
    /// Child rows are keyed by level, and the second method returns them all.
    /// </summary>
    Child GetChildByCopy(int level);
    List<Child> GetChildAllByCopy();
}

public interface IChildLevelUpFetcher
{
    ChildLevelUp GetChildLevelUpByCopy(int level);
}

public interface IChildNatureFetcher
{
    ChildNature GetChildNatureByCopy(int idx);
}

public interface IChildResultFetcher
{
    ChildResult GetChildResultByCopy(int idx);
}

public interface IChildTowerFetcher
{
    /// <summary>
    /// Keyed by a tower index.
    /// </summary>
    ChildTower GetChildTowerByCopy(int index);
}

public interface ICommodityFetcher
{
    Commodity GetCommodityByCopy(int idx);
}

public interface IDialogFetcher
{
    Dialog GetDialogByCopy(int idx);
}

public interface IEquipFetcher
{
    Equip GetEquipByCopy(int idx);
}

public interface IErrorStatusFetcher
{
    ErrorStatus GetErrorStatusByCopy(int idx);
}

public interface IFestivityFetcher
{
    Festivity GetFestivityByCopy(int idx);
    /// <summary>
    /// Returns every festivity, with no filter.
    /// </summary>
    List<Festivity> GetFestivityByCopyAll();
}

public interface IFormationFetcher
{
    Formation GetFormationByCopy(int id);
}

public interface IFormationSoulFetcher
{
    FormationSoul GetFormationSoulByCopy(int id);
    List<FormationSoul> GetFormationSoulAll();
    /// <summary>
    /// Filters formation souls against a dictionary keyed by Soul.SoulType with an int per type.
    /// </summary>
    List<FormationSoul> GetFormationSoulActive(Dictionary<Soul.SoulType, int> souldDic);
}

public interface IGameConstFetcher
{
    /// <summary>
    /// This is the only lookup keyed by a string, and it has only a NoCopy form.
    /// </summary>
    GameConst GetGameConstNoCopy(string key);
}

public interface IGodFetcher
{
    God GetGodByCopy(int idx);
    /// <summary>
    /// These overloads narrow step by step: by level alone; by current god, level and type; or by
    /// current god with two level-and-type pairs.
    /// </summary>
    List<God> GetLevelGodByCopy(int level);
    List<God> GetLevelGodByCopy(int curGod, int level, God.GodType type);
    List<God> GetLevelGodByCopy(int curGod, int level0, God.GodType type0, int level1, God.GodType type1);
}

public interface IGuideStepFetcher
{
    GuideStep GetGuideStepByCopy(int idx);
    /// <summary>
    /// Uses the same index as the ByCopy form above.
    /// </summary>
    GuideStep GetGuideStepNoCopy(int idx);
}

public interface IHeadIconFetcher
{
    HeadIcon GetHeadIconByCopy(int idx);
}

public interface IHeroFetcher
{
    Hero GetHeroByCopy(int idx);
}

public interface IItemFetcher
{
    Item GetItemByCopy(int idx);
    List<Item> GetItemsAll();
}

public interface ILevelLimitFetcher
{
    LevelLimit GetLevelLimitByCopy(int idx);
}

public interface ILevelUpFetcher
{
    HeroLevelUp GetLevelUpByCopy(int level);
    HeroLevelUp GetLevelUpByNoCopy(int level);
    /// <summary>
    /// Takes a level and returns a HeroLevelUp row, named for the level the next soul needs.
    /// </summary>
    HeroLevelUp GetNextSoulNeedLv(int level);
}

public interface ILobbyDialogueFetcher
{
    LobbyDialogue GetLobbyDialogueByCopy(string key);
    /// <summary>
    /// Returns a plain string for the key instead of a LobbyDialogue row.
    /// </summary>
    string GetLobbyDialogStrNoCopy(string key);
}

public interface ILootFetcher
{
    Loot GetLootByCopy(int idx);
}

public interface IMapDataFetcher
{
    MapData GetMapDataByCopy(int idx);
    /// <summary>
    /// Lists map data filtered by MapData.MapType.
    /// </summary>
    List<MapData> GetMapDataListNoCopy(MapData.MapType mapType);
}

public interface IMapEventFetcher
{
    MapEvent GetMapEventByCopy(int idx);
    MapEvent GetMapEventByNoCopy(int idx);
}

public interface IMindTreeMapFetcher
{
    MindTreeMap GetMindTreeMapByCopy(int idx);
}

public interface INimbusFetcher
{
    /// <summary>
    /// Keyed by the NimbusType enum rather than by a number.
    /// </summary>
    Nimbus GetNimbusByCopy(NimbusType ty);
}

public interface INimbusLevelUpFetcher
{
    /// <summary>
    /// Keyed by level.
    /// </summary>
    NimbusLevelUp GetNimbusLevelUpFetcherByCopy(int level);
}

public interface INimbusWormFetcher
{
    NimbusWorm GetNimbusWormByCopy(int id);
}

public interface IPVEDialogueFetcher
{
    PVEDialogue GetPVEDialogueByCopy(int idx);
    /// <summary>
    /// Filters by PVELoggerType and an int description type together.
    /// </summary>
    List<PVEDialogue> GetPVEDialogueByTypeByCopy(PVELoggerType ty, int descType);
    /// <summary>
    /// Takes the same two filters but returns a single row, and takes a bool isCopy argument
    /// instead of having a ByCopy and NoCopy pair.
    /// </summary>
    PVEDialogue GetPVEDialogueByTypeByCopyRandom(PVELoggerType ty, int descType, bool isCopy);
}

public interface IPartnerEventFetcher
{
    PartnerEvent GetPartnerEventByCopy(int idx);
}

public interface IPartnerFetcher
{
    Partner GetPartnerByCopy(int idx);
}

public interface IPartnerGroupFetcher
{
    /// <summary>
    /// Partner groups are keyed by level.
    /// </summary>
    PartnerGroup GetPartnerGroupByCopy(int level);
}

public interface IPetFetcher
{
    Pet GetPetByCopy(int idx);
}

public interface IPetLevelUpFetcher
{
    PetLevelUp GetPetLevelUpByCopy(int idx);
}

public interface IPrestigeLevelFetcher
{
    /// <summary>
    /// Keyed by level and PrestigeLevel.PrestigeType together, so one level has a row for each
    /// type.
    /// </summary>
    PrestigeLevel GetPrestigeLevelByCopy(int level, PrestigeLevel.PrestigeType ty);
}

public interface IPrestigeTaskFetcher
{
    PrestigeTask GetPrestigeTaskByCopy(int idx);
}

public interface IPropLevelUpFetcher
{
    /// <summary>
    /// Keyed by level and PropLevelUp.PropLevelType together.
    /// </summary>
    PropLevelUp GetPropLevelUpByCopy(int level, PropLevelUp.PropLevelType type);
}

public interface IRechargeFetcher
{
    Recharge GetRechargeByCopy(int id);
    /// <summary>
    /// Takes no key and returns a single Recharge row, while the method below returns a list.
    /// </summary>
    Recharge GetMonthRechargeByCopy();
    List<Recharge> GetRechargesByCopy();
}

public interface IRecipeFetcher
{
    Recipe GetRecipeByCopy(int idx);
    /// <summary>
    /// Filters recipes by skill type, level and sect all at once.
    /// </summary>
    List<Recipe> GetRecipeAll(AuxSkillLevel.SkillType type, int level, Sect.SectType sect);
}

public interface IResourceMapEventFetcher
{
    ResourceMapEvent GetResourceMapEventByCopy(int idx);
}

public interface IRuleFetcher
{
    Rule GetRuleByCopy(int idx);
    /// <summary>
    /// Finds a rule either by index or by an int position key.
    /// </summary>
    Rule GetRuleCopyByPosKey(int rulePosKey);
}

public interface IRulePageFetcher
{
    /// <summary>
    /// Rule pages are keyed by page number.
    /// </summary>
    RulePage GetRulePageByCopy(int page);
    List<RulePage> GetAllRulePageByCopy();
}

public interface IRulePosFetcher
{
    RulePos GetRulePosByCopy(int idx);
    /// <summary>
    /// Finds a rule position by a page number and a position on that page.
    /// </summary>
    RulePos GetRulePosCopyByPosKey(int page, int position);
}

public interface IRuneFetcher
{
    Rune GetRuneByCopy(int idx);
    Rune GetRuneByNoCopy(int idx);
}

public interface ISectFetcher
{
    /// <summary>
    /// Returns one row per sect type, or all sects.
    /// </summary>
    Sect GetSectByCopy(Sect.SectType sectType);
    List<Sect> GetAllSect();
}

public interface IShopFetcher
{
    Shop GetShopByCopy(int idx);
}

public interface ISoulBodyFetcher
{
    SoulBody GetSoulBodyByCopy(int idx);
    /// <summary>
    /// Lists soul bodies filtered by SoulBody.ClassType.
    /// </summary>
    List<SoulBody> GetSoulBodyListByCopy(SoulBody.ClassType type);
}

public interface ISoulFetcher
{
    /// <summary>
    /// Keyed by the Soul.SoulType enum, in both forms.
    /// </summary>
    Soul GetSoulByCopy(Soul.SoulType soulType);
    Soul GetSoulByNoCopy(Soul.SoulType soulType);
}

public interface ISpellFetcher
{
    Spell GetSpellByCopy(int idx);
    Spell GetSpellByNoCopy(int idx);
}

public interface ISpellLevelUpFetcher
{
    SpellLevelUp GetSpellLevelUpByCopy(int level);
}

public interface ISpellObtainFetcher
{
    SpellObtain GetSpellObtainByCopy(int idx);
}

public interface IStockFetcher
{
    Stock GetStockByCopy(int idx);
}

public interface ISubFestivityFetcher
{
    SubFestivity GetSubFestivityByCopy(int idx);
    /// <summary>
    /// Finds a sub-festivity by its type within the festivity that festivityIdx names.
    /// </summary>
    SubFestivity GetSubFestivityCopyByType(SubFestivity.SubFestivityType subFestivityType, int festivityIdx);
}

public interface ITitleFetcher
{
    Title GetTitleByCopy(int id);
}

public interface ITowerFetcher
{
    Tower GetTowerByCopy(int idx);
    /// <summary>
    /// Takes no key and returns a list named for towers with special rewards.
    /// </summary>
    List<Tower> GetSpeRewardTowersNoCopy();
}

public interface ITravelEventFetcher
{
    TravelEvent GetTravelEventByCopy(int idx);
}

public interface ITravelFetcher
{
    Travel GetTravelByCopy(int idx);
    /// <summary>
    /// Returns the travel rows as a list with no filter.
    /// </summary>
    List<Travel> GetTravelList();
}

public interface ITravelSmallEventFetcher
{
    TravelSmallEvent GetTravelSmallEventByCopy(int idx);
}
