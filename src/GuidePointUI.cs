/*
 * Names each interface element a beginner guide step can point at, grouped by screen: lobby
 * buttons, world tabs, cave, inventory, sect, activity, shop and head tabs. The values run
 * contiguously from 0 to 24 and are stored as a short.
 */
using UnityEngine;

/// <summary>
/// 新手引导指定的UIType
///
/// 1.当 PointId 只对应某一个UIType
///  第一当步骤需要当某个界面打开之后才执行。
///     在打开此界面内部主动执行 HandlerFreshGuideStep
///  第二当self是Text,id来自外部ShowMsg
///   join guide_text on id,然后把s_idlist 换数据。在外部执行ShowMsg。
///   与text互斥，分开处理
/// 2.当 PointId 需要统一执行。
///   在每个Update前一帧执行UpdateGuideStep
///   当是Text类型需要匹配时外部赋值
/// </summary>
public enum GuidePointUI : short
{
    Lobby_WorldBtn = 0,       //大厅-世界界面
    Lobby_RoleInfoBtn = 1,    //大厅-人物信息
    Lobby_CaveBtn = 2,        //大厅-洞府界面
    Lobby_RankBtn = 3,      //大厅榜单界面
    Lobby_ShopBtn = 4,    //大厅-商城界面
    Lobby_ActivityBtn = 5,    //大厅-福利活动界面
    Lobby_InventoryBtn = 6,   //大厅-背包
    Lobby_HeadBtn = 7,        //大厅-头衔
    Lobby_VipBtn = 8,         //大厅-VIP
    Lobby_SectBtn = 9,         //大厅-门府

    World_TravelTab = 10,         //游历界面
    World_DungeonMapTab = 11,         //野外界面

    /// <summary>
    /// Nested tabs extend the parent's name by one level: for example, 12 is the skill tab, 13 its
    /// skill type and 14 that type's recipe tab.
    /// </summary>
    Cave_AuxSkillTab = 12,     //合成界面-辅修技能
    Cave_AuxSkillTab_SkillType = 13,     //合成界面-辅修技能-技能种类
    Cave_AuxSkillTab_SkillType_RecipeTab = 14,     //合成界面-辅修技能-技能种类-配方种类

    Inventory_PetTab = 15,      //背包界面-仙宠
    Inventory_PetTab_PetType = 16,      //背包界面-仙宠-仙宠种类
    Inventory_SpellTab = 17,     //背包界面-法术
    Inventory_SpellTab_SpellType = 18,     //背包界面-法术-法术种类

    Sect_ChildTab_ChildTravelTab =19,       //门府-子嗣-子嗣游历

    //活动界面
    Activity_PrestigeTaskTab = 20, //活动界面-江湖令
    Activity_Tower = 21, //活动界面-永恒之塔
    Activity_PVP = 22, //活动界面-擂台赛

    Shop_MarketTab = 23, //商城界面-摆摊
    Head_MailTab = 24, //头衔界面-Tab页-天道线使用
    
    /// <summary>
    /// Max (25) lies one past the last element and equals their count only while the values stay
    /// contiguous from 0.
    /// </summary>
    Max = 25
}
