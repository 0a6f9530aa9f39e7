/*
 * Status codes the client checks itself. A code reads 9, then the kind (3 = a warning, not an
 * error; see ServerStatusHandle.IsError), then two digits for the module (01 global, 03 login,
 * 04 role, 05 lobby) and three for the case. Its text is the ErrorStatus row with that index.
 */
public static class ServerStatusCode
{
    public const int GLOBAL_WARN_CODE_DENG_JI_BU_ZU = 930010005;     //等级不足
    public const int GLOBAL_WARN_CODE_QIAN_NENG_BU_ZU = 930010006;   //潜能不足
    public const int GLOBAL_WARN_CODE_DAO_JU_BU_ZU = 930010007;      //道具不足
    public const int GLOBAL_WARN_CODE_JIN_BI_BU_ZU = 930010008;      //灵石不足
    public const int GLOBAL_WARN_CODE_ZHUAN_SHI_BU_ZU = 930010009;   //仙玉不足
    public const int LOGIN_WARN_ZHANG_HAO_ZHANG_HAO_FEI_FA = 930030005;   //账号非法
    public const int LOGIN_WARN_ZHANG_HAO_MI_MA_FEI_FA = 930030006;       //密码非法
    public const int LOBBY_WARN_JIN_RI_CI_SHU_YONG_WAN = 930050019;       //今日次数用完
}
