/*
 * Delegate signatures for typed event handlers and collider triggers, a code for the moment player
 * data is set, and string keys for role info.
 */
using UnityEngine;

// 与C#属性自动执行区分  需要与LUA代码中事件定义一致
//------------------------------------
// 委托
public delegate void U3DTypeEventDelegate(U3DTypeEvent evt);

public delegate void TriggerDelegate(Collider col);

public enum SetPlayerDataScene
{
    LoginGame = 0,  //登陆游戏时
    CreateRole = 1, //创建角色时
    LevelUp = 2,    //等级提升时
    EnterServer = 3, //进入游戏时
}

public struct RoleInfoType
{
    public const string enterGame = "enterGame";
    public const string createRole = "createRole";
    public const string levelUp = "levelUp";//其余是其他数据....
}
