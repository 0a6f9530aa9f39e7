using UnityEngine;
#if UNITY_IPHONE
using UnityEngine.iOS;
#endif


public enum NotifyType
{
    None = -1,
    ZazenFinish, //出关，默认0
    RetreatFinish,//闭关，默认1
    Max,//消息最大数
}

public enum TypePushRepeatIntervalType
{
    kYEAR = 1,
    kMONTH,
    kWEEK,
    kDAY,
    kHOUR,
    kMINUTE,
    kSECOND,
    kDELAY_TIME,
}
