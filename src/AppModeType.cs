/*
 * Run mode of the app: release, keep as is, or full debug, numbered 0 to 2.
 */
using UnityEngine;

public enum AppModeType
{
    /// <summary>
    /// 发布模式
    /// </summary>
    Release = 0,
    /// <summary>
    /// 保持原样
    /// </summary>
    KeepOrigin = 1,
    /// <summary>    
    /// 测试模式
    /// </summary>  
    FullDebug = 2
}
