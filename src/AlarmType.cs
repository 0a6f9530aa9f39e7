/*
 * How a cooldown is timed: by the time left, or by a fixed point in time.
 */
using UnityEngine;
/// <summary>
/// 冷却事件集合
/// </summary>
public enum AlarmType
{
    None = 0,
    LastTime = 1,   //剩余时间计算
    Point = 2,      //时间点计算
}
