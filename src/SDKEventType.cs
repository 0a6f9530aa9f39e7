using UnityEngine;
#if UNITY_IPHONE
#endif

public enum SDKEventType
{
    EVENT_ERROR = 0,                //错误事件
    EVENT_LOGIN_RESULT = 1,         //登录事件
    EVENT_PAY_RESULT = 2,           //支付事件
    EVENT_LOGOUT = 3,               //退出登陆事件
    EVENT_UPDATE_FINISH = 4,		//更新完成             
    EVENT_INIT_FINISH = 5,			//SDK初始化完成
    EVENT_RELOGIN = 6,              //强制登出		
    EVENT_CANCEL_EXIT_GAME = 7,     //退出游戏弹窗时点击取消
    EVENT_RECEIVE_LOCAL_PUSH = 8,   //接受本地推送事件
    EVENT_SHARE_RESULT = 9,         //分享消息事件

    EVENT_GET_FRIEND_RESULT = 10,   //三方好友返回事件
    EVENT_GET_DATA = 11,  //获取数据之后返回给Unity
    Event_EXTRA_FUNCTION = 12,    //一些拓展功能
}
