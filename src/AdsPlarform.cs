/*
 * Ad platform choices, numbered 1, 2 and 4, with no zero member.
 */
using UnityEngine;

public enum AdsPlarform
{
    IOS_Poly = 1,
    Android_Poly = 2,
    Android_OneWay = 4,
    
    Max = 5
}
