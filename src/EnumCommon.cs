/// <summary>
/// 目前只管公用不公用的随意更改 不要搞断外部的。
/// </summary>
public enum PromType : byte
{
    /// <summary>
    /// Members count up from None at 0, so Str is 1, Hp 7 and Attack 9; the type is a byte, so
    /// every value must stay below 256.
    /// </summary>
    None = 0,   //全局属性 没有此类型，不处理
    Str, //力道
    Mana, //灵力
    Mind, //心法
    Con, //体质
    Vit, //元气
    Luk, //机缘    
    Hp,
    Mp,
    Attack, //攻击
    DefPhysical, //物理防御
    DefMagic, //法术防御
    Hit, //命中
    Dodge, //闪避
    Crit, //暴击
    Resilience, //坚韧
    CritRate, //暴击伤害
    Tough, //韧性
    Block, //格挡
    Broken, //破击
    /// <summary>
    /// From DmgInc on, members come in increase and decrease pairs, so each Dec value is one above
    /// its Inc: DmgInc is 20 and DmgDec 21.
    /// </summary>
    DmgInc, //提升所有伤害
    DmgDec, //减少所有伤害
    YinDmgInc, //阴属性伤害提升
    YinDmgDec, //阴属性伤害降低
    YangDmgInc, //阳属性伤害提升
    YangDmgDec, //阳属性伤害降低
    IceDmgInc, //冰属性伤害提升
    IceDmgDec, //冰属性伤害降低
    FireDmgInc, //火属性伤害提升
    FireDmgDec, //火属性伤害降低
    ThunderDmgInc, //雷属性伤害提升
    ThunderDmgDec, //雷属性伤害降低
    PoisonDmgInc, //毒属性伤害提升
    PoisonDmgDec, //毒属性伤害降低
}

public enum VipAddition
{
    /// <summary>
    /// Counting starts at 0, so MAX_TRAIN_AVATAR_NUM is 4.
    /// </summary>
    MAX_PRESTIGE_TASK_NUM = 0,//最大历练任务数量, 每日会刷新, 防止11点刷新bug
    MAX_PRESTIGE_TASK_FREE_FRESH,//最大历练任务免费刷新次数
    MAX_TOWER_FAIL_NUM,//最大通天塔失败次数，仙币
    TIME_SPELL_LEARN,// 消除学习推演等待时间
    MAX_TRAIN_AVATAR_NUM,//最大培养小傀儡数量
}

//场景类型
public enum PVESceneType : byte
{
    /// <summary>
    /// Each scene's byte value is set by hand, so moving a member does not change its code, and a
    /// new scene needs a value that is not yet taken.
    /// </summary>
    None = 0,       //Null
    Retreat0 = 1,   //闭关 - 主角位置奇数 值 0
    Retreat1 = 2,   //闭关 - 主角位置ookok 值 1
    Travel = 3,     //游历
    DungeonMap = 4, //副本地图
    RankWithPlayer = 5,//天道榜(仅玩家)
    SectWithNpc = 6, //宗门(仅NPC)
    Tower = 7,      //通天塔
    PvpActivity = 8,//PVP活动
    RaceSectActivity = 9, //宗门，仙侣赛
    RaceBreakout = 10, //百门，百侣赛
    PVPResMap = 11, //NPC资源争夺
    RaceEight = 12, //争夺仙魔录
    ChildWorldBoss = 13,//世界BOSS
    NpcToNpc = 14,//NPC之间的战斗
    AvatarDevelop = 15,//小傀儡
    AvatarRacePoint = 16,//小傀儡积分赛
    AvatarRaceMatch = 17,//小傀儡一对一
    NimbusWorm = 18,//十方虫窝
    ChildTowerPVE = 19, //子女通天塔PVE
    ChildTowerPVP = 20, //子女通天塔PVP
    RankWithChild = 21,//天道榜(仅子女)
}

//技能触发时机
public enum PrepareSpellType
{
    None = 0, //不是准备技能 
    PlayerStart = 1,//准备阶段开始，进入战斗场景
    PlayerNext = 2,//轮次开始后
}

/// <summary>
/// Platforms count from Standalone at 0, so Android is 1 and iOS 2.
/// </summary>
public enum PlatformType
{
    Standalone = 0,
    Android,
    iOS,
};

public enum SmsType
{
    None = 0,
    BindPhone = 1,
    ResetPassword = 2,
    ForgetAccount = 3,
    ForgetPassport = 4,
}

//PC端打印货币支付日子约定
/// <summary>
/// [充值][type:输入数据][round:sdk通知 app充值请求服务器返回][result:服务器给app发货的返回]
/// </summary>
public enum PrefsSnapShotEventType
{
    /// <summary>
    /// Each snapshot kind has its own value set by hand, from 0 to 20; a new kind needs a value
    /// that is not yet taken.
    /// </summary>
    SnapshotRole = 0,                                           //数据类型：key=roleID type=GetRole
    SnapshotSpell = 1,                                          //数据类型：key=roleID type=byte[] round=Hand ret=SecCnt
    SnapShotEquip = 2,                                          //数据类型：key=roleID type=byte[] round=loginoutserver
    SnapShotTravelEvent = 3,                                    //data.ToarrayInt roleID + "_AddTravelEvent " result=服务器用
    SnapShotTravelBotting = 4,                                  //GetRole().GetRoleId() + "_TravelBotting" result=服务器用    
    SnapShotProduce = 5,                                        //GetRole().GetRoleId() + "SnapShotProduce" result=服务器用
    SnapShotProduceBotting = 6,
    SnapShotRetreat = 7,
    SnapshotBattleRecord = 8,                                   //战斗日志
    SnapshotAssem = 9,                                          //聚窍保存
    SnapshotPVP = 10,                                           //数擂赛赛后保存
    SnapshotPrestigeInfo = 11,                                  //声望保存
    SnapshotFormatAssem = 12,                                   //变化未改之前的聚窍
    SnapshotGoodsChatNum = 13,                                  //分享发送的次数
    SnapShotAddSoulBody = 14,
    SnapShotChildWorldBossInfo = 15,                            //子女世界BOSS信息
    SnapShotChildPetEquip = 16,                                 //子女法宝
    SnapshotChildTowerEquip = 17,
    SnapshotChildTowerRank = 18,
    SnapshotGodhood = 19,                                     //神格信息
    SnapshotGodChallengeNum = 20,  //挑战神格次数
}

public enum PrefsSaveType
{
    RolePos = 0,
}

public enum NpcStatus : byte
{
    Disable = 0,//不能使用
    Enable = 1,//可用
    Dead = 2,//死亡（废除）
}

//主角召唤类型
public enum PVEHeroType : byte
{
    /// <summary>
    /// None is 0, the value a byte field of this type holds before it is set.
    /// </summary>
    None = 0,//异常类型（有异常，请检查逻辑）
    Player = 1,//玩家
    Monster = 2,//怪兽
    Child = 3,//孩子
    Avatar = 4,//小傀儡
}

//复杂类型处理（主要需要扩展目录）
public enum TouchParamType
{
    /// <summary>
    /// Kinds count in declaration order, from SizeObj at 0 to Rect at 6.
    /// </summary>
    SizeObj//自适应物体大小
    , RectObj//自适应物体大小
    , PosObj
    , SizeBtw//根据两个点，获取相应信息
    , SizeXy
    , PosXy
    , Rect//直接矩阵运算
}

public enum OnceBadgeType
{
    /// <summary>
    /// Badge kinds count up from NewTravel at 0, so GodChange is 12.
    /// </summary>
    NewTravel = 0,
    NewDungeonMap,
    NewAuxSkill,
    NewRecipe,
    OpenActivity_PVP,
    OpenActivity_Tower,
    OpenPrestigeTask,
    OpenMarket,
    NewMail,
    NewPet,
    NewSpell,
    CaveCanLevelUp,
    GodChange,
}

public enum PlayFrameType
{
    /// <summary>
    /// None is 0, the value an unset frame-play field holds.
    /// </summary>
    None = 0,
    Normal = None,  //播放一次
    Repeat,
    PingPong,
    PingPongOnce,
}

public enum PlayFrameEndType
{
    None = 0,
    Disable,
    Destroy,
}

public enum RoleActionState : byte
{
    /// <summary>
    /// Byte codes in declaration order, from DoSkillAction at 0 to ShowBackAtk at 3.
    /// </summary>
    DoSkillAction = 0,
    ShowDmg,
    ShowDesc,
    ShowBackAtk,
}

public enum RoleAnimationType
{
    atk = 0,
    color,
    scale,
}

public enum WinDisplayType
{
    /// <summary>
    /// UnfullSreen is 0, the default value, and FullScreen is 1.
    /// </summary>
    UnfullSreen = 0,
    FullScreen,
}

#region - 十方乾坤新增 -
public enum TreeMapType : byte
{
    /// <summary>
    /// The two dungeon kinds have byte values set by hand, 0 and 1.
    /// </summary>
    Dungeon = 0,   //内部副本
    Sect = 1,      //宗门副本
}
#endregion
