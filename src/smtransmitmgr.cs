/*
 * Task categories and task life-cycle states, each member tagged with a text label through the
 * EnumDesc attribute. States run from inactive through acceptable, in progress, finished and
 * rewarded, with rejected last.
 */
using System.Net.Sockets;
using UnityEngine;


public enum TaskType : byte
{
    [EnumDesc("新手任务")]
    Newer,
    [EnumDesc("日常任务")]
    Daily,
    [EnumDesc("主线任务")]
    MainLine,
    [EnumDesc("支线任务")]
    Branch,
}

// 任务状态参考自：
// https://msdn.microsoft.com/en-us/library/windows/desktop/ee604692.aspx#_alarms_and_plnr_Task_Status_Values
public enum TaskStateType : byte
{
    [EnumDesc("未激活")]
    Inactive,
    [EnumDesc("不可领取")]
    Unacceptable,
    [EnumDesc("可领取")]
    Acceptable,
    [EnumDesc("待完成")]
    Completing,
    [EnumDesc("已完成、待领奖")]
    Finished,
    [EnumDesc("已奖励")]
    Rewarded,
    [EnumDesc("已废弃")]
    Rejected,
}
