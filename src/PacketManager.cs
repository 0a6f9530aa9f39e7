/*
 * Codes for the client's work with race and server data. They say which data set to pull from the
 * server, which race stage is running, which rank board is meant, which race is meant and which
 * race result is asked for. Every enum here counts up from its first member in declaration order.
 * Inserting a member therefore shifts the value of every member after it.
 */
using UnityEngine;
using System.Net.Sockets;

public enum PullInfoType
{
    None,
    TravelEventHistory,     // 游历事件记录
    MapEvent,               // [废弃]区域与副本事件
    MailList,               // 邮件信息
    Achievement,            // 成就信息
    PromAchieve,            // 属性奖励的成就提升信息
    PVPActivity,            // PVP活动
    ShopBuyInfo,            // 杂货铺购买信息
    TowerDailyFresh,        // 通天塔今日刷新
    PrestigeTaskDailyFresh, // 声望任务今日刷新
    FinishedTravelMap,      //已开放的游历地图
    FinishedDungeonMap,     //已开放的副本地图
    PartnerInfo,            //仙侣信息
    DailyRefreshNum,//每日刷新
    CareerInfo,//职位信息
    LevelLimitInfo,         //等级限制信息
    ChildDevelopInfo,       //孩子培育使用信息
    RuneInventory,          //符篆背包
    RuneWaterInventory,     //符篆水晶背包
    PVPResMapSectPoint,     //NPC资源争夺
    GetSectNotice,//宗门公告
    GetEightChampionList,//强制获取八强赛冠军列表
    PrepareSpell,//准备抽签信息
    FairyMapPlayer,//仙图组队信息
    Festivity,//活动信息
    FestivityWorldBoss,//世界BOSS
    ChildTravelInfo,//孩子游历信息
    AvatarData,//小傀儡信息
    AvatarRacePointRank,//小傀儡积分排行
    AvatarRaceMatch,//小倌聚淘汰赛信息
    AvatarChampionHistory,//小倌聚冠军历史
    AvatarBattleHistory,//小倌聚战斗历史信息
    ChildTowerInfo,//子女通天塔个人信息
    GodHoodSpell,
    GodhoodPlayerList,
    GodhoodNums,
    RaceChampionMsg,
    DistributeDiamond,
    ServerTest,
}

public enum RaceStage
{
    /// <summary>
    /// Stages alternate between a running stage and its End state, so each End value is one above
    /// its stage: RaceSect is 1 and RaceSectEnd 2, EightRace 5 and EightRaceEnd 6.
    /// </summary>
    None,
    RaceSect, // 宗门, 仙侣
    RaceSectEnd, // 宗门，仙侣 战斗结束
    RaceBreakout, // 百门, 百侣
    RaceBreakoutEnd, // 百门，百侣 战斗结束
    EightRace, // 争夺仙魔录
    EightRaceEnd, // 争夺仙魔录 战斗结束
}

public enum RankType
{
    /// <summary>
    /// The first boards come in pairs, 0 and 1, for Level, Sect, Gold and Achieve, so Level0 is 0
    /// and Achieve1 is 7.
    /// </summary>
    Level0, //等级 凡夫仙侣
    Level1, //等级 逍遥仙侣
    Sect0,  //宗门 凡夫仙侣
    Sect1,  //仙侣 逍遥仙侣
    Gold0,  //灵石财富 凡夫仙侣
    Gold1,  //逍遥仙侣 逍遥仙侣
    Achieve0,   //成就 凡夫仙侣
    Achieve1,   //逍遥仙侣 逍遥仙侣
    Tower,   //通天塔 凡夫仙侣
    Child, //后代 逍遥仙侣
    FailyMapEnter, //仙图
    ChildWorldBossOnce, //世界BOSS单次
    ChildWorldBossTotal, //世界BOSS总排名
    Race, //清零排行榜（重登录自动清零）
    /// <summary>
    /// Max, at 14, follows the last board and equals the number of boards.
    /// </summary>
    Max,    //Null
}

public enum RaceType
{
    /// <summary>
    /// None is -1, so Race0 takes 0 and Max takes 3, the number of races.
    /// </summary>
    None = -1,
    Race0,     //仙途赛    
    Race1,     //仙魔录   
    Race2,     //小倌聚
    Max,
}

public enum RaceInfoType
{
    /// <summary>
    /// None is 0, so the first real request, RaceSectPos, is 1.
    /// </summary>
    None,
    RaceSectPos,                // 宗门，仙侣 本地排名
    RaceSectPointRank,          // 宗门，仙侣 记分制排名
    RaceSectEndRank,            // 宗门，仙侣 本次争夺 个人战斗结果
    RaceBreakout,               // 百门，百侣 个人参赛队员
    RaceBreakoutEndWinner,      // 百门，百侣 个人赛结果
    RaceSectSinglePos,          // 百门，百侣 个人战斗结果
    BreakoutSingleGroup,        // 百门，百侣 百强赛个人分组
    BreakoutHistory,            // 百门，百侣 个人历史竞赛成绩
    EightRace,                  // 争夺仙魔录战斗信息
    EightRaceEndWinner,         // 争夺仙魔录 个人战斗结果
    EightRaceHistory,           // 争夺仙魔录 冠军历史战绩所有类型的都包括
    ChampionHistory,            // 各种比赛的冠军历史
}
