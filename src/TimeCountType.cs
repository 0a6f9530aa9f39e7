/*
 * Timer kinds: none at 0, travel at 1, SDK logout at 2.
 */
using UnityEngine;

public enum TimeCountType
{
    None = 0,
    Travel = 1, //游历或历练
    SDKLoginOutTime = 2,//SDK退出时间
}
