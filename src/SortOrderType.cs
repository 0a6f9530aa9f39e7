/*
 * Sort bands of 10000 each for ground, role and upper layers, with UGUI above them.
 */
using UnityEngine;

public enum SortOrderType
{
    Ground = 0,      //地背景
    GroundMax = 9999,
    Role = 10000,    //人物
    RoleMax = 19999,
    Upper = 20000,   //地面UI
    UpperMax = 29999,
    //模型用40000
    Overlay = 30000, //UGUI
}
