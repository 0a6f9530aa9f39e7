/*
 * User sex, account type and payment channel codes; channels count up from None at 0, so AppStore
 * is 1 and AndroidOPPO 7.
 */
using LitJson;
using UnityEngine;

public enum TGTUserSex
{
    TGTSexMale = 0,      // 男
    TGTSexFemale = 1,    // 女
    TGTSexUnknown = 2,   // 保密
}

public enum TGTUserType
{
    TGTTypeAnonymous = 0, // 匿名
    TGTTypeRegistered = 1, // 注册
}

public enum PurchaserChannel
{
    None = 0,
    AppStore,
    AndroidAliPay,
    AndroidWeChatPay,
    AndroidYiJie,
    AndroidYingYongBao_QQ,
    AndroidYingYongBao_WX,
    AndroidOPPO,
}
