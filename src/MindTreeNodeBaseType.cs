/*
 * Kinds of mind-tree node: objects, mods, and get, set or condition steps.
 */
using System;
using UnityEngine;

public enum MindTreeNodeBaseType
{
	Object,
	InteractMod,
	EnterOrLevelMod,
    //条件
    Get, //得到 
    Set, //设置
    SetWithCondition,//设置条件
    Condition,//条件

}
